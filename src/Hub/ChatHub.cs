/*
 * Relays chat messages over SignalR between authenticated users and stores each one as a Chat row.
 * A static ConnectionMapping shared by every hub instance maps user names to connection ids:
 * JoinChat adds the caller's connection and LeaveChat removes it. SendMessage accepts only a
 * sender name equal to the caller's identity name, looks both users up by exact email among active
 * rows, pushes the text to the sender's and the receiver's registered connections, then saves.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using mitch.Utility;
using Mitch.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mitch.Hub
{
    [Authorize]
    public class ChatHub : Microsoft.AspNetCore.SignalR.Hub
    {
        private mitchdbContext Database;


        public ChatHub()
        {
            this.Database = new mitchdbContext();
        }

        /// <summary>
        /// Static because SignalR creates a hub instance per call; the mapping must outlive those
        /// instances.
        /// </summary>
        private static readonly ConnectionMapping<string> _connections = new ConnectionMapping<string>();


        public async Task JoinChat(string user)
        {
            if (user != Context.User.Identity.Name)
            {
                throw new HubException(ExitValue.ERR_PRIV_DESC);
            }
            await Clients.All.SendAsync("JoinChat", user);
            _connections.Add(user, Context.ConnectionId);
        }

        public async Task LeaveChat(string user)
        {
            await Clients.All.SendAsync("LeaveChat", user);
            _connections.Remove(user, Context.ConnectionId);
        }



        public async Task SendMessage(string name, string who, string message)
        {
            if (name != Context.User.Identity.Name)
            {
                throw new HubException(ExitValue.ERR_PRIV_DESC);
            }
            Chat ch = new Chat();

            User sender = Database.User.Where(x => x.Email == name && x.Active == 1).FirstOrDefault<User>();

            User destinatario = Database.User.Where(x => x.Email == who && x.Active == 1).FirstOrDefault<User>();
            if (sender == null || destinatario == null)
            {
                throw new HubException(ExitValue.ERR_NOTFOUND_DESC);
            }

            ch.IdReceiver = destinatario.Id;
            ch.IdSender = sender.Id;

            // The sender's own connections receive the message too, so every open client of the
            // sender shows it.
            foreach (var connectionId in _connections.GetConnections(name))
            {
                await Clients.Client(connectionId).SendAsync("ReceiveMessage", name, message);
            }

            ch.Message = message;
            ch.CreateDate = DateTime.Now;

            foreach (var connectionId in _connections.GetConnections(who))
            {
                await Clients.Client(connectionId).SendAsync("ReceiveMessage", name, message);
            }
            // Saved after delivery, so clients may already have the message when the save fails
            // and the caller gets the exception.
            Database.Chat.Add(ch);
            Database.SaveChanges();
        }
    }
}
