/*
 * Checks that each of the four Home pages answers HTTP 200 with an HTML body when requested
 * without any token.
 */
using System.Threading.Tasks;
using Xunit;

namespace Mitch.Tests
{
    [Collection("host")]
    public class HomeTests
    {
        private readonly HostFixture host;

        public HomeTests(HostFixture host)
        {
            this.host = host;
        }

        [Theory]
        [InlineData("Index")]
        [InlineData("ConfirmMail")]
        [InlineData("Privacy")]
        [InlineData("Error")]
        public async Task PageAnswers(string page)
        {
            var response = await host.CreateClient().GetAsync("/api/mitch/v1/Home/" + page);
            Assert.Equal(200, (int)response.StatusCode);
            // The content type can carry a charset suffix, so the check only requires it to begin
            // with text/html.
            Assert.StartsWith("text/html", response.Content.Headers.ContentType.ToString());
        }
    }
}
