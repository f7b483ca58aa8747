namespace JaltaDor.Models
{
    /// <summary>
    /// A saved server as the browse dialog lists it.
    /// </summary>
    public class HostMachineInfo
    {
        public string MachineName { get; set; }
        public string Domain { get; set; }
    }
}
