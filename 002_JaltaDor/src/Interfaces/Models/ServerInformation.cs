/*
 * Server entry read from the saved server list.
 */
namespace JaltaDor.Interfaces.Models
{
    public class ServerInformation
    {
        public string ServerName { get; set; }
        public string Port { get; set; }
        public string IPAddress { get; set; }
    }
}
