/*
 * Emails a user's name, surname and professions as HTML to a given address, on behalf of the
 * authenticated caller who owns that user. GETShare loads the user together with their
 * professions, checks ownership and hands the entity to SendShareEmail. SendShareEmail builds the
 * body and sends it through SMTP, using the server, credentials and sender address from the "Smtp"
 * configuration section. A send failure comes back as false and is returned as a generic error
 * code.
 */
using System.Net;
using System.Net.Mail;
using mitch.Utility;
using mitch.DTO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using mitch.DTO.User;
using Mitch.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Mitch.Controllers
{
    [Authorize]
    public class MailController : ControllerBase
    {
        /// <summary>
        /// Each access reads the configuration section again, and a missing key yields null, which
        /// makes the send fail inside the try.
        /// </summary>
        private string SMTP_SERVER => Smtp["Server"];
        private string SENDER_USERNAME => Smtp["Username"];
        private string SENDER_PASSWORD => Smtp["Password"];
        private string FROM_ADDRESS => Smtp["From"];
        private readonly IConfiguration Smtp;
 
        private readonly mitchdbContext Database;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public MailController(IConfiguration configuration)
        {
            Smtp = configuration.GetSection("Smtp");
            Database = new mitchdbContext();
        }
        [ActionName("share")]
        [System.Web.Http.Cors.EnableCors(origins: "*", headers: "*", methods: "*")]
        public async Task<ResponseDTO<object>> GETShare(long fromid, string tomail)
        {
           
            try
            {
                // Include and ThenInclude load the professions and their descriptions, which
                // SendShareEmail iterates.
                User us = Database.User.Include(u => u.UserProfession).ThenInclude(p => p.IdProfessionNavigation).Where(u => u.Id == fromid).FirstOrDefault();
                // An unknown id and another user's id give the same privilege error.
                if (us == null || us.Email != User.Identity.Name)
                {
                    return new ResponseDTO<object>(ExitValue.ERR_PRIV_CODE, ExitValue.ERR_PRIV_DESC);
                }

                // The subject is fixed and no attachment is passed.
                bool res = await SendShareEmail("Mitch", us, null, tomail);
                if (!res)
                {
                    return new ResponseDTO<object>(ExitValue.ERR_GENERIC_CODE, ExitValue.ERR_GENERIC_DESC);
                }

                return new ResponseDTO<object>();
            }
            catch (System.Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }
        }
        /// <summary>
        /// Reports any failure as false instead of throwing.
        /// </summary>
        public async Task<bool> SendShareEmail(string mailObject, User User, string filePath, string mailTo)
        {
            try
            {
                string body = "Buongiorno, <br> Invio gentilmente i miei riferimenti per raggiungermi su Mitch! <br><br> <b>Nome:</b> " + User.Name + "<br><b>Cognome:</b> " + User.Surname;
                

                string ptext = "<br><b>Professione: </b>";
                // Each description is appended with a trailing ", ": professions A and B give the
                // label followed by " A,  B, ". With none, only the label remains.
                foreach(var item in User.UserProfession)
                {
                    ptext = ptext + " " + item.IdProfessionNavigation.Description + ", "; 
                }
                body = body + " " + ptext;
                body = body + " <br><br><b>Raggiungimi su Mitch da Android:</b><br><a href=\"https://store.example/apps/android\">https://store.example/apps/android</a>" +
                    "<br><br><b>o da iOS:</b><br><a href=\"https://store.example/apps/ios\">https://store.example/apps/ios</a>"; 
                body = body + "<br><br>Scarica l'app e ricercami come " + User.Name + "<br>Ci vediamo su Mitch!";
            

                using MailMessage mail = new MailMessage();
                using SmtpClient SmtpServer = new SmtpClient(SMTP_SERVER);
                mail.From = new MailAddress(FROM_ADDRESS);
                mail.To.Add(mailTo);
                mail.Subject = mailObject;
                mail.Body = body;
                mail.IsBodyHtml = true;
                // Attaches the file only for a non-empty path.
                if (!string.IsNullOrEmpty(filePath))
                {
                    mail.Attachments.Add(new Attachment(filePath));
                }
               
                
                SmtpServer.Port = 587;
                SmtpServer.UseDefaultCredentials = false;
                SmtpServer.Credentials = new NetworkCredential(SENDER_USERNAME, SENDER_PASSWORD);
                SmtpServer.EnableSsl = true;
                // The method contains no await, so this send blocks the request and the returned
                // task is already complete.
                SmtpServer.Send(mail);
                

                return true;
            }
            catch (System.Exception e)
            {
                // Address, connection and authentication errors all end here.
                log.Error(e);
                return false;
            }
        }
    }
}
