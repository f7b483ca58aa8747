using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaDor.Models
{
    /// <summary>
    /// The server the program connects to, the servers it connected to before and which page tabs
    /// were opened; saved in the profile folder when the program closes.
    /// </summary>
    public class HostInformation
    {
        public HostInformation()
        {
            ConnectionParameters = new ConnectionInfo();
            ConnectedServers = new List<string>();
        }

        public string HostName { get; set; }
        public ConnectionStatus Status { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// No plain password is written to disk.
        /// </summary>
        [XmlIgnore]
        public string Password { get; set; }
        public uint Port { get; set; }
        public string IPAddress { get; set; }
        public ConnectionInfo ConnectionParameters { get; set; }
        public List<string> ConnectedServers { get; set; }
        public bool IsAutoConnected { get; set; }
        public bool IsLevelUpClicked { get; set; }
        public bool IsResourceesClicked { get; set; }
        public bool IsMoreFreeToolsClicked { get; set; }
    }
}
