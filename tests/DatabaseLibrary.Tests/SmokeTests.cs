using Xunit;
namespace DatabaseLibrary.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void StripVersion() { Assert.Equal(10110600, DbTools.StripVersion("10.11.6-MariaDB")); }
    }
}
