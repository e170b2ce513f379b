/*
 * Sends mail through one SMTP server on port 587 with SSL and fixed credentials. SendEmail sends a
 * plain-text body with an optional attachment. SendShareEmail first builds an Italian HTML body
 * from the user's name, surname, nickname and professions plus an app store link, then sends it
 * the same way. Both catch every exception and report only true or false.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using Mitch.Models;

namespace mitch.Services
{
    class MailService
    {
        private const string SMTP_SERVER = "";
        private const string SENDER_USERNAME = "";
        private const string SENDER_PASSWORD = "";
        private const string FROM_ADDRESS = "";

        public async Task<bool> SendEmail(string mailObject, string body, string filePath, string mailTo)
        {
            try
            {
                // The using declarations dispose the message, its attachments and the client when
                // the try block ends, on success or failure.
                using var mail = new MailMessage();
                using var smtp = new SmtpClient(SMTP_SERVER);
                mail.From = new MailAddress(FROM_ADDRESS);
                mail.To.Add(mailTo);
                mail.Subject = mailObject;
                mail.Body = body;

                if (!string.IsNullOrEmpty(filePath))
                {
                    // A null or empty path sends no attachment. A path that cannot be opened
                    // throws, and the method returns false.
                    mail.Attachments.Add(new Attachment(filePath));
                }

                smtp.Port = 587;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = new NetworkCredential(SENDER_USERNAME, SENDER_PASSWORD);
                smtp.EnableSsl = true;

                // Send blocks until the server takes the message, so the returned task is already
                // complete.
                smtp.Send(mail);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> SendShareEmail(string mailObject, Mitch.Models.User User, string filePath, string mailTo, int IsAndroid)
        {
            try
            {
                string body = "Buongiorno, <br> Invio gentilmente i miei riferimenti per raggiungermi su Mitch! <br><br> <b>Nome:</b> " + User.Name +
                    "<br><b>Cognome:</b> " + User.Surname + "<br><b>Nickname:</b> " + User.Nickname;

                var professions = "<br><b>Professione: </b>";
                // Each UserProfession needs its IdProfessionNavigation loaded; otherwise the null
                // access throws and the method returns false. Two professions A and B give
                // "<br><b>Professione: </b> A B".
                foreach (UserProfession p in User.UserProfession)
                {
                    professions = professions + " " + p.IdProfessionNavigation.Description;
                }


                // When IsAndroid equals 1, the link text is the full store URL. Any other value
                // shows "Test" as the text of the same link.
                if (IsAndroid == 1)
                {
                   body = body + " " + professions + " <br><br><b>Raggiungimi su Mitch da qui:</b>" +
                   "<br><a href=\"https://play.google.com/store/apps/details?id=com.example.mitch\">https://play.google.com/store/apps/details?id=com.example.mitch</a>" +
                   "<br><br>Scarica l'app e ricercami come " + User.Nickname + "<br>Ci vediamo su Mitch!";
                }
                else
                {
                    body = body + " " + professions + " <br><br><b>Raggiungimi su Mitch da qui:</b><br><a href=\"https://play.google.com/store/apps/details?id=com.example.mitch\"> Test</a>" +
                  "<br><br>Scarica l'app e ricercami come " + User.Nickname + "<br>Ci vediamo su Mitch!";
                }

                using MailMessage mail = new MailMessage();
                using SmtpClient smtp = new SmtpClient(SMTP_SERVER);
                mail.From = new MailAddress(FROM_ADDRESS);
                mail.To.Add(mailTo);
                mail.Subject = mailObject;
                mail.Body = body;
                // Needed because this body carries markup, unlike SendEmail, which sends plain
                // text.
                mail.IsBodyHtml = true;

                if (!string.IsNullOrEmpty(filePath))
                {
                    mail.Attachments.Add(new Attachment(filePath));
                }

                smtp.Port = 587;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = new NetworkCredential(SENDER_USERNAME, SENDER_PASSWORD);
                smtp.EnableSsl = true;

                smtp.Send(mail);
                return true;


            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
