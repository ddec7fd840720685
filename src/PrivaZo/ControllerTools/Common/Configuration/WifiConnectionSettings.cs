/*
 * Wi-Fi connection options: an on/off switch, an address and an access point name.
 */
namespace PrivaZo.ControllerTools.Common.Configuration
{
    public class WifiConnectionSettings
    {
        public bool Enabled { get; set; }

        public string Address { get; set; }

        public string AccessPoint { get; set; }
    }
}
