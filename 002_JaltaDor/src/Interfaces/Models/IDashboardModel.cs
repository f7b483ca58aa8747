/*
 * Defines the dashboard model contract for working against a MySQL server. It lists databases,
 * fills query-monitor rows, runs queries, and pulls explain plans and execution statistics. It can
 * also export those results to files, kill or stop processes, read the server version and set the
 * profiler on a connection. Lists come back as ObservableCollection instances, which raise change
 * notifications when items are added or removed.
 */
using JaltaDor.Models;
using MySql.Data.MySqlClient;
using System.Collections.ObjectModel;

namespace JaltaDor.Interfaces.Models
{
    public interface IDashboardModel
    {
        ObservableCollection<string> PopulateDatabases();

        ObservableCollection<QueryMonitorModel> PopulateQueryMonitorGrid(object obj,bool isqueryexecuting);

        void ExportExplainPlanToPlainText(string filename,ObservableCollection<ExplainPlanModel> ExplainPlanList);
        void ExportExplainPlanToJSON(string filename, string QueryString);

        void ExecuteStatisticToCSV(string filename,ObservableCollection<ExecutionStatisticsModel> ExecutionStatisticList);

        /// <summary>
        /// When callers omit transactionType, it defaults to "Rollback".
        /// </summary>
        void RunQuerystring(string QueryString, string transactionType = "Rollback");

        ObservableCollection<ExplainPlanModel> PullExplainPlan(string Query);

        ObservableCollection<ExecutionStatisticsModel> PullExecutionStatistics(string Query);

        bool IsValidConnection();

        /// <summary>
        /// KillProcess takes the process id as a string, while StopQueryProcess takes an int.
        /// </summary>
        void KillProcess(string ProcessId);
        void StopQueryProcess(int ProcessId);
        void SaveServerInfo(ServerInformation serverInfo);

        ObservableCollection<QueryMonitorModel> PopulateInitialQueryMonitorGrid(object obj, bool isqueryexecuting);
        string GetMySqlVersion();

        void SetProfiler(MySqlConnection connection, string profilervalue);
    }
}
