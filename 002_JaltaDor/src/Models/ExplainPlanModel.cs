namespace JaltaDor.Models
{
    /// <summary>
    /// One row of a query's explain plan.
    /// </summary>
    public class ExplainPlanModel
    {
        public string ID { get; set; }
        public string SelectType { get; set; }
        public string Table { get; set; }
        public string Type { get; set; }
        public string Rows { get; set; }
        public string Key { get; set; }
        public string KeyLength { get; set; }
        public string Extra { get; set; }
    }
}
