namespace JaltaDor.Models
{
    /// <summary>
    /// One stage of a query's profile.
    /// </summary>
    public class ExecutionStatisticsModel
    {
        public string Status { get; set; }
        public string Duration { get; set; }
        public string CPU_User { get; set; }
        public string CPU_System { get; set; }
        public string DBBlockInput { get; set; }
        public string DBBlockOut { get; set; }
    }
}
