using System.Collections.Generic;
using System.Text;
using Core.Http;
using Xunit;

namespace CoreTests
{
    public class UriUtilTests
    {
        [Fact]
        public void EncodesDecodesParsesAndMakesRequestBytes()
        {
            var encoded = UriUtil.Encode("a b&c=ü", true);
            Assert.Equal("a+b%26c%3D%C3%BC", encoded);
            Assert.Equal("a b&c=ü", UriUtil.Decode(encoded, true));
            Assert.Equal(new Dictionary<string, string> { { "name", "Ann B" }, { "n", "1" } }, UriUtil.ParseQueryString("http://127.0.0.1/p?Name=Ann%20B&n=1"));
            Assert.Equal("id=7&name=Ann%20B", Encoding.ASCII.GetString(HttpUtil.GetRequestBytes(new { id = 7, name = "Ann B" })));
        }

        [Theory]
        [InlineData(false, "a%20b%2Bc")]
        [InlineData(true, "a+b%2Bc")]
        public void FormDataWritesSpacesAsPlus(bool isFormData, string expected)
        {
            Assert.Equal(expected, UriUtil.Encode("a b+c", isFormData));
            Assert.Equal("a b+c", UriUtil.Decode(expected, isFormData));
        }

        [Fact]
        public void LongDataIsEscapedInChunks()
        {
            var data = new string('a', 70000) + " é";
            Assert.Equal(new string('a', 70000) + "+%C3%A9", UriUtil.Encode(data, true));
            Assert.Equal(string.Empty, UriUtil.Encode(null));
        }

        [Fact]
        public void QueryParsingLowersKeysSkipsEmptyPiecesAndKeepsTheLastValue()
        {
            Assert.Equal(new Dictionary<string, string> { { "a", "2" } }, UriUtil.ParseQueryString("?A=1&b=&&=3&a=2"));
            Assert.Equal("1 2", UriUtil.ParseQueryString("x=1+2", true)["x"]);
            Assert.Empty(UriUtil.ParseQueryString("  "));
            Assert.True(UriUtil.IsValidUrl("http://127.0.0.1/"));
            Assert.False(UriUtil.IsValidUrl("not a url"));
        }

        [Fact]
        public void RequestBytesCoverEachPayloadKind()
        {
            Assert.Empty(HttpUtil.GetRequestBytes((object)null));
            var raw = new byte[] { 1, 2 };
            Assert.Same(raw, HttpUtil.GetRequestBytes(raw));
            Assert.Equal("k=v%201", Encoding.ASCII.GetString(HttpUtil.GetRequestBytes(new Dictionary<string, string> { { "k", "v 1" } })));
            Assert.Equal(new byte[] { 0xE9, (byte)'?' }, HttpUtil.GetRequestBytes("é€"));
        }
    }
}
