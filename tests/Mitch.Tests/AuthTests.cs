/*
 * Exercises the Auth actions through the shared test host. The tests cover social sign-up and
 * signing in again, password login and the token it yields, and the cases where sign-in is
 * refused. Each test makes fresh users through HostFixture.SignUp. The tests check the JSON
 * answers and also read the database directly, including the push id a successful login stores on
 * the user. Refusals arrive as codes inside a successful response, except a request with no token,
 * which gets a real HTTP 401.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Mitch.Models;
using Xunit;

namespace Mitch.Tests
{
    /// <summary>
    /// Joins the xUnit collection that shares one HostFixture; tests in one collection do not run
    /// in parallel with each other.
    /// </summary>
    [Collection("host")]
    public class AuthTests
    {
        private readonly HostFixture host;

        public AuthTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Posts the email and password as JSON; the query carries the push id by default, and
        /// tests extend it with is_from_dashboard.
        /// </summary>
        private Task<System.Text.Json.JsonElement> Login(string email, string password, string query = "pushid=P2") =>
            host.Call(HttpMethod.Post, "Auth/login?" + query, JsonContent.Create(new { email, password }));

        [Fact]
        public async Task SocialSignUpCreatesTheUserThenSignsItIn()
        {
            using (var db = new mitchdbContext())
            {
                // Seeds the LBF user type when it is missing, because the test expects a new
                // social user to be given that type.
                if (db.UserType.Find("LBF") == null)
                {
                    db.UserType.Add(new UserType { Code = "LBF", Description = "LBF" });
                    db.SaveChanges();
                }
            }
            var (token, id, email) = await host.SignUp();
            Assert.False(string.IsNullOrEmpty(token));

            var again = await host.Call(HttpMethod.Post, "Auth/loginSocial?pushid=P9", JsonContent.Create(new { email, name = "Anna", social = "google" }));
            // A second social login with the same email answers the existing id in payload[1]
            // instead of creating another user.
            Assert.Equal(id.ToString(), again.GetProperty("payload")[1].GetString());

            using (var db = new mitchdbContext())
            {
                User user = db.User.Single(u => u.Id == id);
                Assert.Equal("LBF", user.CodeUserType);
                // The push id from the latest social login (P9) replaces the P1 given at sign-up.
                Assert.Equal("P9", user.Onesignalid);
                Assert.Equal(0, user.Position.XCoordinate);
            }
        }

        [Fact]
        public async Task LoginAnswersATokenThatOpensAuthorizedActions()
        {
            var (_, id, email) = await host.SignUp("segretò");

            // The test expects the upper-cased email and the password containing ò to be accepted.
            var answer = await Login(email.ToUpper(), "segretò");
            Assert.Equal("200", HostFixture.Code(answer));
            Assert.Equal(id.ToString(), answer.GetProperty("payload")[1].GetString());

            // payload[0] is the token, and an authorized action accepts it as a bearer token.
            var banners = await host.Call(HttpMethod.Get, "Banner/getAll", token: answer.GetProperty("payload")[0].GetString());
            Assert.Equal("200", HostFixture.Code(banners));
            using (var db = new mitchdbContext())
            {
                Assert.Equal("P2", db.User.Single(u => u.Id == id).Onesignalid);
            }
        }

        [Fact]
        public async Task SignInRefusals()
        {
            var (_, id, email) = await host.SignUp("segreto");

            // A wrong password is answered with the code 400023 in the body, and the push id must
            // stay unset after the failed attempt.
            Assert.Equal("400023", HostFixture.Code(await Login(email, "sbagliata")));
            using (var db = new mitchdbContext())
            {
                Assert.Null(db.User.Single(u => u.Id == id).Onesignalid);
            }
            Assert.Equal("401", HostFixture.Code(await Login("nobody@example.com", "segreto")));
            // Dashboard login is refused with 401 while the user's Ruolo is not admin; the same
            // call succeeds below once Ruolo is set to "admin".
            Assert.Equal("401", HostFixture.Code(await Login(email, "segreto", "pushid=P2&is_from_dashboard=true")));
            // Social login for an unknown email with no social field is refused instead of
            // creating a user.
            var noSocial = await host.Call(HttpMethod.Post, "Auth/loginSocial?pushid=P1", JsonContent.Create(new { email = "nobody@example.com", name = "N" }));
            Assert.Equal("401", HostFixture.Code(noSocial));

            using (var db = new mitchdbContext())
            {
                db.User.Single(u => u.Id == id).Ruolo = "admin";
                db.SaveChanges();
            }
            Assert.Equal("200", HostFixture.Code(await Login(email, "segreto", "pushid=P2&is_from_dashboard=true")));

            // With no token at all, the framework answers a real HTTP 401 rather than a JSON code,
            // so this bypasses Call, which would throw.
            var response = await host.CreateClient().GetAsync("/api/mitch/v1/Banner/getAll");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }
    }
}
