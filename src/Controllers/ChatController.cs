/*
 * Stores, lists and deletes chat messages between two users for an authenticated caller. Each
 * action loads the users involved from the controller's database context and checks that the
 * caller's identity name equals the stored email of a permitted participant. Only then does it
 * read or change Chat rows and save. Every outcome, including exceptions, is returned as a
 * ResponseDTO carrying an ExitValue code rather than an HTTP error.
 */
using System;
using System.Linq;
using mitch.Utility;
using mitch.DTO;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Mitch.Models;
using mitch.DTO.Chat;

namespace Mitch.Controllers
{
    [Authorize]
    public class ChatController : ControllerBase
    {
        /// <summary>
        /// Created in the constructor, so all work done by one controller instance shares this
        /// context and its tracked entities.
        /// </summary>
        private mitchdbContext Database;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ChatController()
        {
            Database = new mitchdbContext();
        }
      



        [ActionName("message")]
        [System.Web.Http.Cors.EnableCors(origins: "*", headers: "*", methods: "*")]
        public ResponseDTO<object> POST([FromBody] MessageDTO Dto)
        {
            // A missing or unbindable body is rejected before any database access.
            if (Dto == null)
            {
                return new ResponseDTO<object>(ExitValue.ERR_VALID_CODE, ExitValue.ERR_VALID_DESC);
            }

            try
            {
                log.Info("ChatController - POST - START");
                User us = Database.User.Where(v => v.Id == Dto.id_user_sender).FirstOrDefault();
                User ur = Database.User.Where(v => v.Id == Dto.id_user_receiver).FirstOrDefault();


                if (us == null || ur == null)
                {
                    log.Error("ChatController - POST - ERROR - Utente non esistente");
                    return new ResponseDTO<object>(ExitValue.ERR_NOTFOUND_CODE, ExitValue.ERR_NOTFOUND_DESC);
                }
                // Only the sender must be the caller, so nobody can post in another user's name;
                // the receiver just has to exist.
                if (us.Email != User.Identity.Name)
                {
                    return new ResponseDTO<object>(ExitValue.ERR_PRIV_CODE, ExitValue.ERR_PRIV_DESC);
                }

                Chat chat = new Chat();
                // Navigation properties are set instead of the foreign key ids, and EF fills
                // IdSender and IdReceiver from them on save.
                chat.IdReceiverNavigation = ur;
                chat.IdSenderNavigation = us;
                chat.Message = Dto.message;
                chat.CreateDate = DateTime.Now;
                Database.Chat.Add(chat);

                Database.SaveChanges();

                log.Info("ChatController - POST - END - SUCCESS");

                // The payload is the new message's Id, read after SaveChanges has written back the
                // stored key.
                return new ResponseDTO<object>(chat.Id);
            }
            catch (Exception e)
            {

                // Any failure, including a failed save, is logged and reported as an internal
                // error instead of propagating.
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);

            }
        }

        [ActionName("messages")]
        [System.Web.Http.Cors.EnableCors(origins: "*", headers: "*", methods: "*")]
        public ResponseDTO<object> GETMessage(long user1, long user2)
        {

            try
            {
                log.Info("ChatController - GET - START");
                String username = User.Identity.Name;
                // Only an active account counts as the caller; an inactive or unknown caller fails
                // the participant check below.
                User user = Database.User.Where(u => u.Email == username && u.Active == 1).FirstOrDefault();
                ResponseDTO<object> d = new ResponseDTO<object>();

                User us = Database.User.Find(user1);
                User ur = Database.User.Find(user2);

                // Existence is checked before privilege, so unknown ids get NOT FOUND even when
                // the caller is not one of them.
                if (us == null || ur == null)
                {
                    d = new ResponseDTO<object>(ExitValue.ERR_NOTFOUND_CODE, ExitValue.ERR_NOTFOUND_DESC);
                    log.Info("ChatController - GET - END - " + d);
                    return d;
                }
                if (user == null || (user.Id != user1 && user.Id != user2))
                {
                    return new ResponseDTO<object>(ExitValue.ERR_PRIV_CODE, ExitValue.ERR_PRIV_DESC);
                }

                // Covers both directions of the conversation and materialises it, so the trimming
                // below runs in memory.
                List<Chat> chats = Database.Chat.Where(x => (x.IdSender == user1 && x.IdReceiver == user2) || (x.IdSender == user2 && x.IdReceiver == user1)).ToList();

                List<MessageDTO> messages = new List<MessageDTO>();

                if (chats != null && chats.Count() > 0)
                {
                    // Keeps the last 100 rows in the order the query returned them: 250 rows give
                    // start 150 and 100 messages; 40 rows give -60, clamped to 0, so all 40 are
                    // kept.
                    int start = chats.Count() - 100;

                    if (start < 0)
                        start = 0;

                    chats = chats.Skip(start).ToList();
                    foreach (var item in chats)
                    {
                        // Messages addressed to the caller are marked read on the tracked entity,
                        // and the DTO already carries the new value.
                        if (item.IdReceiver == user.Id)
                        {
                            item.IsMessageRead = 1;

                        }

                        // The .Value reads throw if a sender, receiver or date is null, and the
                        // catch then turns that into an internal error.
                        MessageDTO m = new MessageDTO
                        {
                            id = item.Id,
                            id_user_sender = item.IdSender.Value,
                            id_user_receiver = item.IdReceiver.Value,
                            message = item.Message,
                            date = item.CreateDate.Value,
                            is_message_read = item.IsMessageRead
                        };

                        messages.Add(m);
                    }

                }

                // Persists the read flags set above, so fetching messages changes stored state.
                Database.SaveChanges();

                d = new ResponseDTO<object>(messages);

                log.Info("ChatController - GET - END - SUCCESS");

                return d;
            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }

        }

        [ActionName("delmessages")]
        [System.Web.Http.Cors.EnableCors(origins: "*", headers: "*", methods: "*")]
        public ResponseDTO<object> DELETEMessages(long user1, long user2)
        {

            try
            {
                log.Info("ChatController - DELETEMessages - START");
                ResponseDTO<object> d = new ResponseDTO<object>();

                User us = Database.User.Find(user1);
                User ur = Database.User.Find(user2);

                if (us == null || ur == null)
                {
                    d = new ResponseDTO<object>(ExitValue.ERR_NOTFOUND_CODE, ExitValue.ERR_NOTFOUND_DESC);
                    log.Info("ChatController - DELETEMessages - END - " + d);
                    return d;
                }
                // Either participant may delete the conversation, unlike POST, which requires the
                // caller to be the sender.
                if (us.Email != User.Identity.Name && ur.Email != User.Identity.Name)
                {
                    return new ResponseDTO<object>(ExitValue.ERR_PRIV_CODE, ExitValue.ERR_PRIV_DESC);
                }

                List<Chat> chats = Database.Chat.Where(x => (x.IdSender == user1 && x.IdReceiver == user2) || (x.IdSender == user2 && x.IdReceiver == user1)).ToList();

                

                // An empty conversation skips the save but still reports success.
                if (chats != null && chats.Count() > 0)
                {
                   

                    Database.Chat.RemoveRange(chats);
                    Database.SaveChanges();

                }

               
                d = new ResponseDTO<object>();

                log.Info("ChatController - DELETEMessages - END - SUCCESS");

                return d;
            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }

        }

        [ActionName("delsinglemsg")]
        [System.Web.Http.Cors.EnableCors(origins: "*", headers: "*", methods: "*")]
        public ResponseDTO<object> PUTDelSingleMessage(long id)
        {

            try
            {
                log.Info("ChatController - DelSingleMessage - START");
                ResponseDTO<object> d = new ResponseDTO<object>();

               // A missing id leaves chat null, and the call still returns an empty success
               // response.
               Chat chat = Database.Chat.Where(x => x.Id == id).FirstOrDefault();
                String username = User.Identity.Name;

                if (chat != null)
                {
                    // The caller, matched by email, must be the sender or receiver of this
                    // message; unlike GETMessage, no Active check is made here.
                    if (!Database.User.Any(u => u.Email == username && (u.Id == chat.IdSender || u.Id == chat.IdReceiver)))
                    {
                        return new ResponseDTO<object>(ExitValue.ERR_PRIV_CODE, ExitValue.ERR_PRIV_DESC);
                    }


                    Database.Chat.Remove(chat);
                    Database.SaveChanges();

                }


                d = new ResponseDTO<object>();

                log.Info("ChatController - DelSingleMessage - END - SUCCESS");

                return d;
            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }

        }


    }
}
