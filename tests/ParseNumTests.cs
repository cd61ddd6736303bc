/*
 * ParseNum reads "#x" hex, "0x" hex and plain decimal alike, each giving 26 here.
 */
using Ec_Link;
using Xunit;

namespace Ec_Link.Tests
{
    public class ParseNumTests
    {
        [Fact]
        public void ParseNum_ReadsTheNumberFormsOfEsiFiles()
        {
            Assert.Equal(26, ECInfoConverter.ParseNum("#x1A"));
            Assert.Equal(26, ECInfoConverter.ParseNum("0x1A"));
            Assert.Equal(26, ECInfoConverter.ParseNum("26"));
        }
    }
}
