/*
 * Plain row of the server's process list, with every text column set on construction.
 */
namespace JaltaDor.Models
{
    /// <summary>
    /// One session of the server's process list.
    /// </summary>
    public class QueryMonitorModel
    {
        public QueryMonitorModel()
        {
            // Text columns start empty rather than null. SID and Time start at 0.
            User = Host = Database = Command = State = QueryString = LockorBlock = string.Empty;
        }

        public int SID { get; set; }
        public string User { get; set; }
        public string Host { get; set; }
        public string Database { get; set; }
        public string Command { get; set; }
        public int Time { get; set; }
        public string State { get; set; }
        public string QueryString { get; set; }
        public string LockorBlock { get; set; }
    }
}
