/*
 * Tests the chat REST actions and the SignalR hub against the shared host. Send and Messages wrap
 * Chat/message and Chat/messages and check the JSON answers. Each test signs up two fresh users
 * and exchanges messages between them. The tests then check read marking, deleting one message and
 * deleting a whole conversation, and the refusals when a caller acts for another user. A hub test
 * checks delivery to both sides and that the message is stored afterwards.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;

namespace Mitch.Tests
{
    [Collection("host")]
    public class ChatTests
    {
        private readonly HostFixture host;

        public ChatTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Posts the message with snake_case field names, requires code 200 and answers the new
        /// message id found in payload.
        /// </summary>
        private async Task<long> Send(string token, long from, long to, string message)
        {
            var answer = await host.Call(HttpMethod.Post, "Chat/message", JsonContent.Create(new { id_user_sender = from, id_user_receiver = to, message }), token);
            Assert.Equal("200", HostFixture.Code(answer));
            return answer.GetProperty("payload").GetInt64();
        }

        /// <summary>
        /// Answers the conversation between the two users as an array; the tests find entries by id
        /// and do not rely on their order.
        /// </summary>
        private async Task<JsonElement[]> Messages(string token, long user1, long user2)
        {
            var answer = await host.Call(HttpMethod.Get, $"Chat/messages?user1={user1}&user2={user2}", token: token);
            return answer.GetProperty("payload").EnumerateArray().ToArray();
        }

        [Fact]
        public async Task ReadingAConversationMarksWhatTheCallerReceived()
        {
            var a = await host.SignUp();
            var b = await host.SignUp();
            // The accented text checks that the message comes back unchanged after storage.
            long toB = await Send(a.token, a.id, b.id, "Ciao, è così");
            long toA = await Send(b.token, b.id, a.id, "Sì");

            // b is the one reading here, so only what b received should be marked.
            var messages = await Messages(b.token, a.id, b.id);

            Assert.Equal(2, messages.Length);
            var received = messages.Single(m => m.GetProperty("id").GetInt64() == toB);
            Assert.Equal("Ciao, è così", received.GetProperty("message").GetString());
            Assert.Equal(b.id, received.GetProperty("id_user_receiver").GetInt64());
            // Reading marks the message b received (toB) as read with the value 1.
            Assert.Equal(1, received.GetProperty("is_message_read").GetInt32());
            var sent = messages.Single(m => m.GetProperty("id").GetInt64() == toA);
            // toA was sent by b, the caller, so it stays unmarked. GetProperty would throw if the
            // field were absent, so it is present but not a number.
            Assert.NotEqual(JsonValueKind.Number, sent.GetProperty("is_message_read").ValueKind);
        }

        [Fact]
        public async Task DeletingOneMessageThenTheConversation()
        {
            var a = await host.SignUp();
            var b = await host.SignUp();
            long first = await Send(a.token, a.id, b.id, "uno");
            await Send(a.token, a.id, b.id, "due");

            // Deleting a single message goes through PUT with the message id, and only "due"
            // remains.
            await host.Call(HttpMethod.Put, "Chat/delsinglemsg?id=" + first, token: a.token);
            Assert.Equal("due", Assert.Single(await Messages(a.token, a.id, b.id)).GetProperty("message").GetString());

            // The users are passed in swapped order (b, a), yet the a–b conversation is deleted,
            // so the order of user1 and user2 makes no difference.
            await host.Call(HttpMethod.Delete, $"Chat/delmessages?user1={b.id}&user2={a.id}", token: a.token);
            Assert.Empty(await Messages(a.token, a.id, b.id));
        }

        [Fact]
        public async Task ChatRefusals()
        {
            var a = await host.SignUp();
            var b = await host.SignUp();
            // a writes to itself, so this message and conversation belong to a alone.
            long mine = await Send(a.token, a.id, a.id, "mio");
            // a's token claiming b as the sender is answered with 403.
            var asOther = await host.Call(HttpMethod.Post, "Chat/message", JsonContent.Create(new { id_user_sender = b.id, id_user_receiver = a.id, message = "x" }), a.token);
            Assert.Equal("403", HostFixture.Code(asOther));
            // b may not read, delete or edit a's conversation or a's message, and each attempt is
            // answered with 403.
            Assert.Equal("403", HostFixture.Code(await host.Call(HttpMethod.Get, $"Chat/messages?user1={a.id}&user2={a.id}", token: b.token)));
            Assert.Equal("403", HostFixture.Code(await host.Call(HttpMethod.Delete, $"Chat/delmessages?user1={a.id}&user2={a.id}", token: b.token)));
            Assert.Equal("403", HostFixture.Code(await host.Call(HttpMethod.Put, "Chat/delsinglemsg?id=" + mine, token: b.token)));
            // The refused calls left a's message in place.
            Assert.Single(await Messages(a.token, a.id, a.id));
            // An unknown receiver id answers 404, and an empty JSON body answers 400.
            var unknown = await host.Call(HttpMethod.Post, "Chat/message", JsonContent.Create(new { id_user_sender = a.id, id_user_receiver = -1, message = "x" }), a.token);
            Assert.Equal("404", HostFixture.Code(unknown));
            Assert.Equal("400", HostFixture.Code(await host.Call(HttpMethod.Post, "Chat/message", new StringContent("", Encoding.UTF8, "application/json"), a.token)));
            // Without a token the framework answers a real HTTP 401.
            var response = await host.CreateClient().GetAsync($"/api/mitch/v1/Chat/messages?user1={a.id}&user2={a.id}");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        /// <summary>
        /// Connects to the test server's hub by long polling, because that transport travels as
        /// plain HTTP requests through the in-memory handler taken from host.Server. The user's
        /// bearer token goes along through AccessTokenProvider.
        /// </summary>
        private async Task<HubConnection> Join((string token, long id, string email) user, TaskCompletionSource<string> received)
        {
            var connection = new HubConnectionBuilder()
                .WithUrl(host.Server.BaseAddress + "chathub", options =>
                {
                    options.Transports = HttpTransportType.LongPolling;
                    options.HttpMessageHandlerFactory = _ => host.Server.CreateHandler();
                    options.AccessTokenProvider = () => Task.FromResult(user.token);
                })
                .Build();
            // The first ReceiveMessage completes the task with "name: message"; TrySetResult
            // ignores any later message.
            connection.On<string, string>("ReceiveMessage", (name, message) => received.TrySetResult(name + ": " + message));
            await connection.StartAsync();
            // Joins the chat under the user's own email.
            await connection.InvokeAsync("JoinChat", user.email);
            return connection;
        }

        [Fact]
        public async Task HubDeliversToBothSidesAndStoresTheMessage()
        {
            var a = await host.SignUp();
            var b = await host.SignUp();
            var atA = new TaskCompletionSource<string>();
            var atB = new TaskCompletionSource<string>();
            // await using disposes both connections when the test ends.
            await using var connectionA = await Join(a, atA);
            await using var connectionB = await Join(b, atB);
            // Joining under another user's email, or sending as another user, makes the hub throw
            // a HubException on the caller.
            await Assert.ThrowsAsync<HubException>(() => connectionA.InvokeAsync("JoinChat", b.email));
            await Assert.ThrowsAsync<HubException>(() => connectionA.InvokeAsync("SendMessage", b.email, a.email, "falso"));
            // An unknown receiver throws too, with "Risorsa non trovata" in the message.
            var unknown = await Assert.ThrowsAsync<HubException>(() => connectionA.InvokeAsync("SendMessage", a.email, "nobody@example.com", "x"));
            Assert.Contains("Risorsa non trovata", unknown.Message);

            await connectionA.InvokeAsync("SendMessage", a.email, b.email, "Ciao dal hub");

            // Sender and receiver both get the message, prefixed with the sender's email; each
            // wait gives up after 10 seconds.
            Assert.Equal(a.email + ": Ciao dal hub", await atA.Task.WaitAsync(System.TimeSpan.FromSeconds(10)));
            Assert.Equal(a.email + ": Ciao dal hub", await atB.Task.WaitAsync(System.TimeSpan.FromSeconds(10)));
            // The hub also stores the message, with a as the sender, so the REST read finds
            // exactly one message.
            var stored = Assert.Single(await Messages(b.token, a.id, b.id));
            Assert.Equal(a.id, stored.GetProperty("id_user_sender").GetInt64());
            Assert.Equal("Ciao dal hub", stored.GetProperty("message").GetString());
            await connectionB.InvokeAsync("LeaveChat", b.email);
        }
    }
}
