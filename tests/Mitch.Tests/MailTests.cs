/*
 * Tests Mail/share end to end. A signed-up user gets a surname and two professions written
 * directly in the database. The test checks that calls with no token, with another user's token or
 * with an invalid recipient are refused. It then finds the delivered mail in the maildir named by
 * MITCH_TEST_MAILDIR and checks that the body carries the user's name, surname and both
 * professions.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Mitch.Models;
using Xunit;

namespace Mitch.Tests
{
    [Collection("host")]
    public class MailTests
    {
        private readonly HostFixture host;

        public MailTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public async Task ShareMailsTheContactWithItsProfessions()
        {
            var user = await host.SignUp();
            using (var db = new mitchdbContext())
            {
                User model = db.User.Single(u => u.Id == user.id);
                model.Surname = "Rossi";
                // Each profession is created together with its UserProfession link row in the same
                // SaveChanges.
                model.UserProfession.Add(new UserProfession { IdProfessionNavigation = new Profession { Description = "Idraulico" } });
                model.UserProfession.Add(new UserProfession { IdProfessionNavigation = new Profession { Description = "Elettricista" } });
                db.SaveChanges();
            }
            string to = Guid.NewGuid().ToString("N") + "@example.com";

            var other = await host.SignUp();
            // No token gives HTTP 401, and another user's token gives 403 in the body.
            Assert.Equal(HttpStatusCode.Unauthorized, (await host.CreateClient().GetAsync($"/api/mitch/v1/Mail/share?fromid={user.id}&tomail={to}")).StatusCode);
            Assert.Equal("403", HostFixture.Code(await host.Call(HttpMethod.Get, $"Mail/share?fromid={user.id}&tomail={to}", token: other.token)));
            // A recipient that is not an address, such as "nessuno", is answered with 410.
            Assert.Equal("410", HostFixture.Code(await host.Call(HttpMethod.Get, $"Mail/share?fromid={user.id}&tomail=nessuno", token: user.token)));

            var answer = await host.Call(HttpMethod.Get, $"Mail/share?fromid={user.id}&tomail={to}", token: user.token);

            Assert.Equal("200", HostFixture.Code(answer));
            // Delivered messages appear in the maildir's new subfolder.
            string maildir = Path.Combine(Environment.GetEnvironmentVariable("MITCH_TEST_MAILDIR"), "new");
            // Picks the single message addressed to this test's recipient; Single throws if there
            // is none or more than one.
            string mail = Directory.GetFiles(maildir).Select(File.ReadAllText).Single(m => m.Contains("To: " + to));
            // Removes quoted-printable soft line breaks (=CRLF or =LF), so wrapped lines join up
            // again before the text is searched.
            string body = mail.Replace("=\r\n", "").Replace("=\n", "");
            Assert.Contains("<b>Nome:</b> Anna", body);
            Assert.Contains("<b>Cognome:</b> Rossi", body);
            Assert.Contains("Idraulico", body);
            Assert.Contains("Elettricista", body);
        }
    }
}
