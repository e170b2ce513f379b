/*
 * Tests the banner actions: CSV import, picture upload and serving, deletion, and the token check
 * on them. The host's working directory is src, so uploads land in files under it. Each test
 * removes what it leaves there, namely the imported CSV copy and the banner's picture folder.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mitch.Models;
using Xunit;

namespace Mitch.Tests
{
    [Collection("host")]
    public class BannerTests
    {
        private readonly HostFixture host;

        public BannerTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Builds a multipart form whose single part is named file and carries the given file name.
        /// </summary>
        private static MultipartFormDataContent File(string name, byte[] bytes) =>
            new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", name } };

        [Fact]
        public async Task CsvImportReplacesTheBanners()
        {
            var user = await host.SignUp();
            // Semicolon-separated, with a header row and two banners.
            var csv = Encoding.UTF8.GetBytes("url;priority\nhttp://a.example/1.png;1\nhttp://a.example/2.png;2\n");
            await host.Call(HttpMethod.Post, "Banner/uploadBanner", File("banner.csv", csv), user.token);
            // The import runs twice, and exactly two banners remain afterwards, which shows an
            // import replaces the rows rather than appending to them.
            var answer = await host.Call(HttpMethod.Post, "Banner/uploadBanner", File("banner.csv", csv), user.token);
            Assert.Equal("200", HostFixture.Code(answer));

            var banners = await host.Call(HttpMethod.Get, "Banner/getAll", token: user.token);
            var urls = banners.GetProperty("payload").EnumerateArray().Select(b => b.GetProperty("url").GetString());
            Assert.Equal(new[] { "http://a.example/1.png", "http://a.example/2.png" }, urls.OrderBy(u => u));
            // The import keeps a copy at ImportCSV/bannerImport.csv under src, which the test
            // deletes.
            System.IO.File.Delete(Path.Combine(HostFixture.SrcDir, "ImportCSV", "bannerImport.csv"));
        }

        [Fact]
        public async Task PictureIsServedThenDeletedWithItsBanner()
        {
            var user = await host.SignUp();
            long id;
            using (var db = new mitchdbContext())
            {
                // The row is inserted directly with a placeholder URL, so the upload below has a
                // banner id to attach to.
                var banner = new Banner { Url = "none" };
                db.Banner.Add(banner);
                db.SaveChanges();
                id = banner.Id;
            }
            var picture = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };

            // The server must answer a URL relative to src under Documenti/banner/<id>/ and serve
            // the exact same bytes back at that path.
            var answer = await host.Call(HttpMethod.Post, "Banner/uploadfoto?id_banner=" + id, File("foto.png", picture), user.token);
            string url = answer.GetProperty("payload").GetProperty("url").GetString();
            Assert.StartsWith($"Documenti/banner/{id}/", url);
            Assert.Equal(picture, await host.CreateClient().GetByteArrayAsync("/" + url));

            var deleted = await host.Call(HttpMethod.Delete, "Banner/delete?id=" + id, token: user.token);
            Assert.Equal("200", HostFixture.Code(deleted));
            // Deleting the banner removes its picture file. The folder stays behind, and
            // Directory.Delete also throws if anything is left inside it.
            Assert.False(System.IO.File.Exists(Path.Combine(HostFixture.SrcDir, url)));
            Directory.Delete(Path.Combine(HostFixture.SrcDir, "Documenti", "banner", id.ToString()));

            // A second delete of the same id answers 404.
            Assert.Equal("404", HostFixture.Code(await host.Call(HttpMethod.Delete, "Banner/delete?id=" + id, token: user.token)));
            // An upload without a token is refused with HTTP 401 before any CSV handling.
            var response = await host.CreateClient().PostAsync("/api/mitch/v1/Banner/uploadBanner", File("banner.csv", new byte[0]));
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }
    }
}
