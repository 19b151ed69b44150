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
            // The schema stream is read again on a second call.
            Assert.True(validator.Validate());
        }

        [Fact]
        public void SchemaBreachesAndMalformedXmlFailWithTheirMessage()
        {
            XMLValidator breach = Validator("<ping>abc</ping>");
            XMLValidator malformed = Validator("<ping>42</pong>");
            Assert.False(breach.Validate());
            Assert.False(malformed.Validate());
            // Each validator keeps its own errors.
            Assert.Contains("abc", (string)Assert.Single(breach.GetErrors()));
            Assert.DoesNotContain("abc", (string)Assert.Single(malformed.GetErrors()));
        }
    }
}
