/*
 * Holds static app-wide state: the server base URL that models use to build image paths, the
 * current navigation service and a device id.
 */
using Prism.Navigation;

namespace MobileEltaRaSale.Helpers
{
    public class MGConstants
    {
        public static string MainUrl { get; set; } 
        public static INavigationService CurrentNavigation { get; set; }
        public static string deviceid { get; set; }
        
    }
}
