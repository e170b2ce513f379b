/*
 * Starts the application once in memory for every test class in the host collection and gives the
 * helpers they call it through. The working directory is switched to src before the host starts,
 * so the relative paths the app uses resolve there. Call adds the route prefix and the bearer
 * token and parses the JSON answer. SignUp creates a user with a unique email through social
 * login.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Mitch.Tests
{
    // The real Program.CreateHostBuilder and Startup, run from src/ as `cd src && dotnet run` does.
    public class HostFixture : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Computed once when the type is first used, and used by the tests to find the files the
        /// app writes.
        /// </summary>
        public static readonly string SrcDir = FindSrc();

        protected override IHost CreateHost(IHostBuilder builder)
        {
            // This has to happen before base.CreateHost, so the app starts with src as its current
            // directory.
            Directory.SetCurrentDirectory(SrcDir);
            return base.CreateHost(builder);
        }

        private static string FindSrc()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output folder until a folder holds src/Mitch.csproj. If no
            // folder does, dir becomes null at the root and the loop throws a
            // NullReferenceException.
            while (!File.Exists(Path.Combine(dir.FullName, "src", "Mitch.csproj")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "src");
        }

        public async Task<JsonElement> Call(HttpMethod method, string path, HttpContent body = null, string token = null)
        {
            var request = new HttpRequestMessage(method, "/api/mitch/v1/" + path) { Content = body };
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            var response = await CreateClient().SendAsync(request);
            // Throws on any non-success HTTP status. Refusals the app reports inside the JSON
            // status come back as results, while HTTP 401 has to be checked with CreateClient
            // directly.
            response.EnsureSuccessStatusCode();
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        /// <summary>
        /// The code is read as a string, for example "200" or "400023".
        /// </summary>
        public static string Code(JsonElement answer) => answer.GetProperty("status").GetProperty("code").GetString();

        // signs a new user up through Auth/loginSocial and answers its token, id and email
        public async Task<(string token, long id, string email)> SignUp(string password = null)
        {
            // The "N" format gives 32 hex digits without hyphens, so each call signs up a user no
            // other test has used.
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            var answer = await Call(HttpMethod.Post, "Auth/loginSocial?pushid=P1",
                JsonContent.Create(new { email, name = "Anna", social = "google", password }));
            Assert.Equal("200", Code(answer));
            var payload = answer.GetProperty("payload");
            // payload[0] is the token and payload[1] the user id as a string, which is parsed to
            // long here.
            return (payload[0].GetString(), long.Parse(payload[1].GetString()), email);
        }
    }

    /// <summary>
    /// Ties the name "host" to one HostFixture shared by every class marked [Collection("host")].
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
