/*
 * Plain data holders: FirewallRule carries the state of one firewall rule as read by Program, and
 * NetworkProfile carries the category and interface of one connection profile.
 */
namespace TelviTec
{
    class FirewallRule
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Enabled { get; set; }
        public string Profile { get; set; }
    }
    class NetworkProfile
    {
        public string Name { get; set; }
        public string InterfaceAlias { get; set; }
        public string NetworkCategory { get; set; }
        public int InterfaceIndex { get; set; }
    }
}
