/*
 * Helpers for tests that run against the live database servers, with connection details read from
 * environment variables. NewContainer rebuilds the static app container with its HostInformation
 * pointed at the first server. Open, Execute and Scalar give tests their own connections alongside
 * the model's, and WaitFor polls a condition for up to 30 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MelretroMySQLQueryExplore.Helper;
using JaltaDor.Helper;
using JaltaDor.Models;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JaltaDor.Tests
{
    /// <summary>
    /// The throwaway MariaDB that test.sh starts, and a fresh container whose HostInformation
    /// points at it.
    /// </summary>
    public static class TestServer
    {
        /// <summary>
        /// Each property reads its environment variable on every access, and uint.Parse throws if
        /// the variable is unset.
        /// </summary>
        public static uint Port { get { return uint.Parse(Environment.GetEnvironmentVariable("MELRETRO_TEST_PORT")); } }
        public static uint PortWithoutInnodbTrx { get { return uint.Parse(Environment.GetEnvironmentVariable("MELRETRO_TEST_PORT_WITHOUT_INNODB_TRX")); } }
        public static string User { get { return Environment.GetEnvironmentVariable("MELRETRO_TEST_USER"); } }
        public static string Password { get { return Environment.GetEnvironmentVariable("MELRETRO_TEST_PASSWORD"); } }

        /// <summary>
        /// A container that starts from no saved HostInformation, pointed at the test server.
        /// </summary>
        public static MelretroAppContainer NewContainer()
        {
            // Clearing the static Context and deleting the saved host file first makes the new
            // container start from defaults, not from state an earlier test left.
            MelretroAppContainer.Context.Clear();
            File.Delete(IOHelper.HostInformationPath);
            var container = new MelretroAppContainer();
            var hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
            hostInformation.HostName = "127.0.0.1";
            hostInformation.ConnectionParameters.ServerName = "127.0.0.1";
            hostInformation.ConnectionParameters.UserName = User;
            hostInformation.ConnectionParameters.Password = Password.ConvertToSecureString();
            hostInformation.ConnectionParameters.Port = Port;
            // The selected database is static on DashboardModel and would otherwise carry over
            // from one test to the next.
            DashboardModel.SelectedDatabase = null;
            return container;
        }

        /// <summary>
        /// Each call opens a new connection that the caller must dispose. The port defaults to the
        /// main server's.
        /// </summary>
        public static MySqlConnection Open(string database = null, uint? port = null)
        {
            var builder = new MySqlConnectionStringBuilder { Server = "127.0.0.1", Port = port ?? Port, UserID = User, Password = Password };
            if (database != null)
            {
                builder.Database = database;
            }
            var connection = new MySqlConnection(builder.ToString());
            connection.Open();
            return connection;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Fails the test once 30 seconds pass, with the condition checked about every 50
                // milliseconds.
                Assert.True(watch.Elapsed.TotalSeconds < 30, "timed out");
                Thread.Sleep(50);
            }
        }

        public static void Execute(MySqlConnection connection, string sql)
        {
            new MySqlCommand(sql, connection).ExecuteNonQuery();
        }

        /// <summary>
        /// Opens and disposes its own connection, so the result reflects what other sessions have
        /// committed.
        /// </summary>
        public static object Scalar(string sql)
        {
            using (var connection = Open())
            {
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }
    }
}
