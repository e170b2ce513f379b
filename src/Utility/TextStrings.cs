/*
 * Italian subject and lead-in line for the password-change mail, kept as public static strings.
 */
namespace mitch.Utility
{
    public class TextStrings
    {
        public TextStrings()
        {
        }

        public static string PASS_MAIL_OBJ = "Mitch: Richiesta di modifica password";
        public static string PASS_MAIL_TEXT = "Il codice da inserire in app per procedere al cambio password è:";

    }
}
