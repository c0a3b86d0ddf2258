/*
 * Holds the auto-update server's address and port, with defaults until set. It derives from
 * ObjectPersistence<Config>, which is generic over this class.
 */
using ObjectPersistenceLib;

namespace AutoUpdateClientLib
{
    public class Config : ObjectPersistence<Config>
    {
        private string autoUpdateServerIP = "203.0.113.66";
        private int autoUpdateServerPort = 7002;

        public string AutoUpdateServerIP
        {
            get { return autoUpdateServerIP; }
            set { autoUpdateServerIP = value; }
        }

        public int AutoUpdateServerPort
        {
            get { return autoUpdateServerPort; }
            set { autoUpdateServerPort = value; }
        }

    }
}
