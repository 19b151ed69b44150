using System.IO;
using System.Text;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class XMLValidatorTests
    {
        const string Schema = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='ping' type='xs:int'/></xs:schema>";

        static XMLValidator Validator(string xml)
        {
            return new XMLValidator(xml, new MemoryStream(Encoding.UTF8.GetBytes(Schema)));
        }

        [Fact]
        public void AValidDocumentPasses()
        {
            XMLValidator validator = Validator("<ping>42</ping>");
            Assert.True(validator.Validate());
            Assert.Empty(validator.GetErrors());
        }

        [Fact]
        public void SchemaBreachesAndMalformedXmlFailWithTheirMessage()
        {
            XMLValidator breach = Validator("<ping>abc</ping>");
            Assert.False(breach.Validate());
            Assert.Contains("abc", (string)Assert.Single(breach.GetErrors()));

            XMLValidator malformed = Validator("<ping>42</pong>");
            Assert.False(malformed.Validate());
            Assert.Single(malformed.GetErrors());
        }
    }
}
