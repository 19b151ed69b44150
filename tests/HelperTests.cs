using System;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class HelperTests
    {
        [Theory]
        [InlineData("https://www.Example.com/a?b=c", "www.example.com")]
        [InlineData("Example.com:8080/path", "example.com")]
        [InlineData("", "")]
        public void HostComesFromTheUrl(string url, string host)
        {
            Assert.Equal(host, Helper.GetHostFromUrl(url));
        }

        [Fact]
        public void DateAndTimeAreUtcAndZeroPadded()
        {
            Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), Helper.GetCurrentDate());
            Assert.Matches(@"^([01]\d|2[0-3]):[0-5]\d:[0-5]\d:\d{3}$", Helper.GetCurrentTime());
            Assert.Equal(DateTime.UtcNow.ToString("HH"), Helper.GetCurrentTime().Substring(0, 2));
        }
    }
}
