/*
 * Drives DashboardModel and the dashboard view model against the live test server. xUnit runs the
 * constructor anew for every test, so each test gets a fresh container and a known
 * explorer_dashboard.items table with two rows. The query-monitor tests start a long SLEEP or a
 * lock wait on a separate connection through RunElsewhere and poll until the server runs it. They
 * then read the model's grid and end the statement with StopQueryProcess so the background task
 * finishes. Other tests cover rollback versus commit, plan and statistics exports, killing
 * sessions, refresh and the run-query refusals, with Recorder in place of views.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;
using JaltaDor.ViewModels;
using MelretroMySQLQueryExplore.Helper;
using JaltaDor.Exceptions;
using MySql.Data.MySqlClient;
using Xunit;

namespace JaltaDor.Tests
{
    /// <summary>
    /// The dashboard's jobs through DashboardModel, as the dashboard's view model calls it.
    /// </summary>
    public class DashboardTests
    {
        /// <summary>
        /// This is the first entry of the database list. Passed as the database filter, it selects
        /// sessions of every database, as the tests below expect.
        /// </summary>
        private const string AllDatabases = "Select Database (blank for all)";
        /// <summary>
        /// Resolved after the container is rebuilt, so it uses the HostInformation that
        /// NewContainer pointed at the test server. Tests that later change that HostInformation
        /// change where this model's next calls go.
        /// </summary>
        private readonly IDashboardModel _model;

        public DashboardTests()
        {
            TestServer.NewContainer();
            using (var connection = TestServer.Open())
            {
                TestServer.Execute(connection, "CREATE DATABASE IF NOT EXISTS explorer_dashboard");
                TestServer.Execute(connection, "CREATE DATABASE IF NOT EXISTS explorer_other");
                // Dropping and recreating the table resets it to the two known rows, since another
                // test commits a change to row 1.
                TestServer.Execute(connection, "DROP TABLE IF EXISTS explorer_dashboard.items");
                TestServer.Execute(connection, "CREATE TABLE explorer_dashboard.items (id INT PRIMARY KEY, name VARCHAR(20)) ENGINE=InnoDB");
                TestServer.Execute(connection, "INSERT INTO explorer_dashboard.items VALUES (1, 'first'), (2, 'second')");
            }
            _model = (IDashboardModel)MelretroAppContainer.ResolveInstance(typeof(IDashboardModel));
        }

        /// <summary>
        /// Runs the statement on a thread-pool task so the test thread can keep polling while the
        /// statement blocks. An exception is returned as the task's result rather than thrown, so a
        /// statement ended by StopQueryProcess lets Wait() return without an AggregateException.
        /// </summary>
        private static Task<object> RunElsewhere(MySqlConnection connection, string sql)
        {
            return Task.Run(() =>
            {
                try
                {
                    // A 60-second timeout outlasts the 20- and 30-second sleeps, so the client
                    // does not cancel them before the test ends them.
                    return new MySqlCommand(sql, connection) { CommandTimeout = 60 }.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    return (object)ex;
                }
            });
        }

        /// <summary>
        /// Blocks, within WaitFor's 30-second limit, until the process list shows the connection's
        /// own server thread executing a statement. Without this wait the grid could be read before
        /// the query reached the server.
        /// </summary>
        private static void WaitUntilRunning(MySqlConnection connection)
        {
            TestServer.WaitFor(() => Convert.ToInt32(TestServer.Scalar(
                "SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE COMMAND = 'Query' AND ID = " + connection.ServerThread)) == 1);
        }

        [Fact]
        public void QueryMonitorListsRunningSessionsAndFiltersByDatabase()
        {
            using (var other = TestServer.Open("explorer_dashboard"))
            {
                var sleeping = RunElsewhere(other, "SELECT SLEEP(20)");
                WaitUntilRunning(other);

                // Single fails if this connection's thread appears zero times or more than once,
                // so its row must be unique in the grid.
                var row = _model.PopulateQueryMonitorGrid(AllDatabases, false).Single(r => r.SID == other.ServerThread);
                Assert.Equal(TestServer.User, row.User);
                Assert.Equal("explorer_dashboard", row.Database);
                Assert.Equal("SELECT SLEEP(20)", row.QueryString);
                // The session's current database is explorer_dashboard. Filtering by that name
                // must keep it, and filtering by explorer_other must drop it.
                Assert.Contains(_model.PopulateInitialQueryMonitorGrid("explorer_dashboard", false), r => r.SID == other.ServerThread);
                Assert.DoesNotContain(_model.PopulateQueryMonitorGrid("explorer_other", false), r => r.SID == other.ServerThread);

                // Ending only the statement lets SLEEP(20) return early, so the Wait below does
                // not take the full 20 seconds.
                _model.StopQueryProcess(other.ServerThread);
                sleeping.Wait();
            }
        }

        [Fact]
        public void QueryMonitorMarksTheWaitingSessionLockedAndTheHolderBlocked()
        {
            using (var holder = TestServer.Open("explorer_dashboard"))
            using (var waiter = TestServer.Open("explorer_dashboard"))
            {
                // The open transaction keeps its row lock on id 2 while the holder then sleeps, so
                // the waiter's update of the same row queues behind it.
                TestServer.Execute(holder, "START TRANSACTION");
                TestServer.Execute(holder, "UPDATE items SET name = 'held' WHERE id = 2");
                var holding = RunElsewhere(holder, "SELECT SLEEP(20)");
                var waiting = RunElsewhere(waiter, "UPDATE items SET name = 'waited' WHERE id = 2");
                WaitUntilRunning(holder);
                WaitUntilRunning(waiter);

                // Polled because lock state appears only once the waiter is actually waiting. The
                // holder must show as Blocked, since it blocks another session, and the waiter as
                // Locked.
                TestServer.WaitFor(() =>
                {
                    var sessions = _model.PopulateQueryMonitorGrid(AllDatabases, true);
                    return sessions.Any(r => r.SID == holder.ServerThread && r.LockorBlock == "Blocked")
                        && sessions.Any(r => r.SID == waiter.ServerThread && r.LockorBlock == "Locked");
                });

                // Ending the sleep and then rolling back on the holder releases the row lock, so
                // the waiter's update can finish and its task be awaited.
                _model.StopQueryProcess(holder.ServerThread);
                holding.Wait();
                TestServer.Execute(holder, "ROLLBACK");
                waiting.Wait();
            }
        }

        [Fact]
        public void QueryMonitorWorksOnAServerWithoutInnodbTrx()
        {
            var hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
            // Changing the shared HostInformation's port sends the model's later connections to
            // the second server, whose port comes from MELRETRO_TEST_PORT_WITHOUT_INNODB_TRX.
            hostInformation.ConnectionParameters.Port = TestServer.PortWithoutInnodbTrx;
            using (var other = TestServer.Open(port: TestServer.PortWithoutInnodbTrx))
            {
                var sleeping = RunElsewhere(other, "SELECT SLEEP(20)");
                // Polled through the model rather than WaitUntilRunning, which queries the main
                // server. An empty LockorBlock means the session is listed with no lock state.
                TestServer.WaitFor(() => _model.PopulateQueryMonitorGrid(AllDatabases, false).Any(r => r.SID == other.ServerThread && r.LockorBlock == ""));
                Assert.Contains(_model.PopulateInitialQueryMonitorGrid(AllDatabases, false), r => r.SID == other.ServerThread);

                _model.StopQueryProcess(other.ServerThread);
                sleeping.Wait();
            }
        }

        [Fact]
        public void RunQuerystringRollsBackByDefaultAndCommitsWhenAsked()
        {
            const string update = "UPDATE explorer_dashboard.items SET name = 'changed' WHERE id = 1";

            // With no second argument the update runs but is rolled back, so the row still reads
            // first. Passing "Commit" below keeps the change.
            _model.RunQuerystring(update);
            Assert.Equal("first", TestServer.Scalar("SELECT name FROM explorer_dashboard.items WHERE id = 1"));

            _model.RunQuerystring(update, "Commit");
            Assert.Equal("changed", TestServer.Scalar("SELECT name FROM explorer_dashboard.items WHERE id = 1"));

            // The test expects at least one stage for the statement, and every stage must have a
            // non-empty Status.
            var statistics = _model.PullExecutionStatistics(update + ";");
            Assert.NotEmpty(statistics);
            Assert.All(statistics, stage => Assert.False(string.IsNullOrEmpty(stage.Status)));

            // A failed query leaves no transaction open, and a failure outside the server reaches the caller.
            Assert.Throws<MySqlException>(() => _model.RunQuerystring("UPDATE explorer_dashboard.items SET id = 2 WHERE id = 1"));
            // Setting id 1 to 2 violates the primary key, so the update above fails. Zero
            // INNODB_TRX rows for the model's own static connection means that failure left no
            // transaction open.
            Assert.Equal(0L, Convert.ToInt64(TestServer.Scalar(
                "SELECT COUNT(*) FROM information_schema.INNODB_TRX WHERE trx_mysql_thread_id = " + DashboardModel.Connection.ServerThread)));
            // An empty query string is expected to surface as ConnectToServerException, not as a
            // MySqlException.
            Assert.Throws<ConnectToServerException>(() => _model.RunQuerystring(""));
        }

        [Fact]
        public void ExplainPlanAndStatisticsAreExported()
        {
            const string select = "SELECT * FROM explorer_dashboard.items WHERE name = 'first'";
            // A GUID-named folder under the temp path keeps each run's exports apart. It is
            // deleted at the end only if every assertion before that passes.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            _model.RunQuerystring(select);
            var statistics = _model.PullExecutionStatistics(select);
            var plan = _model.PullExplainPlan(select);
            Assert.Contains(plan, row => row.Table == "items" && row.SelectType == "SIMPLE");

            _model.ExportExplainPlanToPlainText(Path.Combine(folder, "plan.txt"), plan);
            // The JSON export is given the query text, not the plan rows. The file must hold a
            // JSON object that names the table.
            _model.ExportExplainPlanToJSON(Path.Combine(folder, "plan.json"), select);
            _model.ExecuteStatisticToCSV(Path.Combine(folder, "statistics.csv"), statistics);

            Assert.Contains("Table = items", File.ReadAllText(Path.Combine(folder, "plan.txt")));
            string json = File.ReadAllText(Path.Combine(folder, "plan.json"));
            Assert.StartsWith("{", json);
            Assert.Contains("\"table_name\": \"items\"", json);
            string[] lines = File.ReadAllLines(Path.Combine(folder, "statistics.csv"));
            // The CSV has one line per statistics stage with no header row, each in the form
            // "Status =<status>, Duration = <duration>".
            Assert.Equal(statistics.Count, lines.Length);
            Assert.StartsWith("Status =" + statistics[0].Status + ", Duration = " + statistics[0].Duration, lines[0]);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void KillProcessEndsASessionAndStopQueryProcessOnlyItsStatement()
        {
            using (var killed = TestServer.Open())
            using (var stopped = TestServer.Open())
            {
                // KillProcess takes the thread ID as a string and ends the whole connection, so
                // that connection's next command must fail.
                _model.KillProcess(killed.ServerThread.ToString());
                Assert.ThrowsAny<Exception>(() => TestServer.Execute(killed, "SELECT 1"));

                var sleeping = RunElsewhere(stopped, "SELECT SLEEP(30)");
                WaitUntilRunning(stopped);
                // StopQueryProcess ends only the running SLEEP. The task must finish within 10
                // seconds, and the same connection must still answer SELECT 1.
                _model.StopQueryProcess(stopped.ServerThread);
                Assert.True(sleeping.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(1, Convert.ToInt32(new MySqlCommand("SELECT 1", stopped).ExecuteScalar()));

                // A kill that the server refuses reaches the caller.
                using (var connection = TestServer.Open())
                {
                    TestServer.Execute(connection, "DROP USER IF EXISTS explorer_limited");
                    TestServer.Execute(connection, "CREATE USER explorer_limited IDENTIFIED BY 'limited'");
                }
                var hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
                // The shared HostInformation now logs in as a user created with no grants. The
                // server refuses that user's kill of another user's session, and the connection it
                // targeted stays usable.
                hostInformation.ConnectionParameters.UserName = "explorer_limited";
                hostInformation.ConnectionParameters.Password = "limited".ConvertToSecureString();
                Assert.ThrowsAny<Exception>(() => _model.KillProcess(stopped.ServerThread.ToString()));
                Assert.Equal(1, Convert.ToInt32(new MySqlCommand("SELECT 1", stopped).ExecuteScalar()));
            }

            // Confirming a kill with no session chosen lets the sampling go on.
            MelretroAppContainer.Context[typeof(IMelretroConfirmationBox)] = new Recorder();
            // Resolved after the Recorder is registered as the confirmation box, so the view model
            // gets the Recorder.
            var dashboard = (DashBoardViewModel)MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel));
            dashboard.KillQueryConfirmationCommand.Execute(null);
            Assert.False(dashboard.IsKillProcessOn);
        }

        [Fact]
        public void RefreshKeepsTheChosenDatabase()
        {
            // Recorder is registered as the dashboard view before the view model is resolved.
            MelretroAppContainer.Context[typeof(IDashboardView)] = new Recorder();
            // The monitor grid's views are WPF's, which Mono lacks: with no SynchronizationContext
            // the work posted to them fails on the worker threads, which leave it.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            var dashboard = (IDashboardViewModel)MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel));
            dashboard.DatabaseSelectedItem = "explorer_dashboard";
            // The PropertyChanged handler can run on a worker thread, so both the handler and the
            // polling below lock this list.
            var chosen = new System.Collections.Generic.List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)dashboard).PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "DatabaseSelectedItem")
                    lock (chosen) chosen.Add(dashboard.DatabaseSelectedItem);
            };

            // The list reloads off the test thread. The test waits for the first
            // DatabaseSelectedItem notification, then expects explorer_dashboard both in the list
            // and still selected.
            dashboard.RefreshCommand.Execute(null);

            TestServer.WaitFor(() => { lock (chosen) return chosen.Count > 0; });
            Assert.Contains("explorer_dashboard", dashboard.Databases);
            Assert.Equal("explorer_dashboard", dashboard.DatabaseSelectedItem);
        }

        [Fact]
        public void RunQueryRefusesDdlEmptyAndTwoStatementsWithTheirMessages()
        {
            var messages = new Recorder();
            MelretroAppContainer.Context[typeof(IMelretroMessageBox)] = messages;
            var dashboard = (IDashboardViewModel)MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel));

            // Four runs, in order: no query set yet, a CREATE TABLE, an empty string, and two
            // statements. Each refusal posts one message, so exactly four are awaited, in this
            // order.
            dashboard.RunQueryCommand.Execute(null);
            dashboard.QueryString = "CREATE TABLE explorer_dashboard.refused (id INT)";
            dashboard.RunQueryCommand.Execute(null);
            dashboard.QueryString = "";
            dashboard.RunQueryCommand.Execute(null);
            dashboard.QueryString = "select 1; select 2";
            dashboard.RunQueryCommand.Execute(null);

            TestServer.WaitFor(() => messages.Messages.Count == 4);
            Assert.Equal("Error: Please enter a valid query.", messages.Messages[0]);
            // DDL is refused with a message about Execution Statistics and Explain Plan. The final
            // check confirms the refused table was never created.
            Assert.StartsWith("Error: MySQL does not allow for Execution Statistics and Explain Plan", messages.Messages[1]);
            Assert.Equal("Error: Please enter a valid query.", messages.Messages[2]);
            Assert.Equal("Error: Can not execute more than one Query at a time.", messages.Messages[3]);
            Assert.Equal(0L, Convert.ToInt64(TestServer.Scalar(
                "SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_NAME = 'refused'")));
        }
    }
}
