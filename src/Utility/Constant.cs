/*
 * Holds the OneSignal app id and REST key and the geocoding key as public static fields that any
 * code can read or reassign.
 */
namespace Mitch.Utility
{
    public class Constant
    {
        public Constant()
        {
        }

        public static string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";
        public static string ONESIGNAL_REST_API_KEY = "YOUR_ONESIGNAL_REST_API_KEY";


        public static string GEOCODE_KEY = "YOUR_GEOCODE_API_KEY";
    }
}
