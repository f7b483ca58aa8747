/*
 * Checks the dashboard model's database list, resolved from a fresh container pointed at the test
 * server. The list must start with the placeholder entry, include a user database created just
 * beforehand, and leave out the server's system schemas.
 */
using System.Linq;
using JaltaDor.Interfaces.Models;
using JaltaDor.Helper;
using Xunit;

namespace JaltaDor.Tests
{
    public class DashboardModelTests
    {
        [Fact]
        public void PopulateDatabasesListsUserDatabasesAfterThePlaceholder()
        {
            TestServer.NewContainer();
            using (var connection = TestServer.Open())
            {
                // IF NOT EXISTS lets the test run again against a server that kept this database
                // from an earlier run.
                TestServer.Execute(connection, "CREATE DATABASE IF NOT EXISTS explorer_listed");
            }
            var model = (IDashboardModel)MelretroAppContainer.ResolveInstance(typeof(IDashboardModel));

            var databases = model.PopulateDatabases();

            Assert.Equal("Select Database (blank for all)", databases.First());
            Assert.Contains("explorer_listed", databases);
            Assert.DoesNotContain("information_schema", databases);
            Assert.DoesNotContain("mysql", databases);
            Assert.DoesNotContain("performance_schema", databases);
        }
    }
}
