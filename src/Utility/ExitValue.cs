/*
 * Pairs of status codes and Italian descriptions used to fill StatusDTO and ErrorDTO, each a
 * public static string that stays reassignable. The codes are strings, so they go straight into
 * the Code properties.
 */
namespace mitch.Utility
{
    public class ExitValue
    {
        public ExitValue() { }

        /// <summary>
        /// The three-digit codes 400 to 409 and 500 reuse HTTP status numbers, while 410 stands for
        /// a generic error and 600 for a concurrency conflict.
        /// </summary>
        public static string ERR_VALID_CODE = "400";
        public static string ERR_VALID_DESC = "Dati input mancanti";

        public static string ERR_AUTH_CODE = "401";
        public static string ERR_AUTH_DESC = "Accesso non autorizzato";

        public static string ERR_LIC_CODE = "402";
        public static string ERR_LIC_DESC = "Licenza non abilitata";

        public static string ERR_PRIV_CODE = "403";
        public static string ERR_PRIV_DESC = "Privilegi non sufficienti";

        public static string ERR_NOTFOUND_CODE = "404";
        public static string ERR_NOTFOUND_DESC = "Risorsa non trovata";

        public static string ERR_EXIST_CODE = "409";
        public static string ERR_EXIST_DESC = "Risorsa esistente";

        public static string ERR_GENERIC_CODE = "410";
        public static string ERR_GENERIC_DESC = "Errore generico";

        /// <summary>
        /// The description asks the user to reload the page and retry because someone changed the
        /// data in the meantime.
        /// </summary>
        public static string ERR_CONCURRENCY_CODE = "600";
        public static string ERR_CONCURRENCY_DESC = "Un utente ha modificato questi dati mentre lavoravi. Ricaricare la pagina e ritentare";

        public static string ERR_INNER_CODE = "500";
        public static string ERR_INNER_DESC = "Errore interno";

        /// <summary>
        /// Longer codes refine a base code with a suffix, such as 40001 under 400 for a missing
        /// mail and 40901 under 409 for an existing client.
        /// </summary>
        public static string ERR_VALID_MAIL_CODE = "40001";
        public static string ERR_VALID_MAIL_DESC = "Mail mancante";

        public static string ERR_VALID_PASSWORD_CODE = "40002";
        public static string ERR_VALID_PASSWORD_DESC = "Password mancante";

        public static string ERR_PASSWORD_CODE = "400023";
        public static string ERR_PASSWORD_DESC = "Password errata";

        public static string ERR_VALID_NOME_CODE = "40001";
        public static string ERR_VALID_NOME_DESC = "Nome mancante";

        public static string ERR_VALID_COGNOME_CODE = "40002";
        public static string ERR_VALID_COGNOME_DESC = "Cognome mancante";

        public static string ERR_VALID_CF_CODE = "40003";
        public static string ERR_VALID_CF_DESC = "Codice fiscale mancante";

        public static string ERR_VALID_DESC_CODE = "40005";
        public static string ERR_VALID_DESC_DESC = "Descrizione mancante";

        public static string ERR_VALID_IDCLI_CODE = "40006";
        public static string ERR_VALID_IDCLI_DESC = "id cliente mancante";

        public static string ERR_VALID_DATE_CODE = "40007";
        public static string ERR_VALID_DATE_DESC = "Data mancante";

        /// <summary>
        /// The descriptions for the id and comune checks hold only the field name.
        /// </summary>
        public static string ERR_VALID_ID_CODE = "40008";
        public static string ERR_VALID_ID_DESC = "id";

        public static string ERR_VALID_COMUNE_CODE = "40009";
        public static string ERR_VALID_COMUNE_DESC = "Comune";

        public static string ERR_CLIENTE_EXIST_CODE = "40901";
        public static string ERR_CLIENTE_EXIST_DESC = "Email o codice fiscale già presenti";

        public static string ERR_MEZZO_EXIST_CODE = "40902";
        public static string ERR_MEZZO_EXIST_DESC = "Codice già presente";



    }
}
