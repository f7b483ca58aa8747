/*
 * Drives the connect view model, the dashboard and browse models and the container against
 * TestServer. Each test starts from a new container, because Context is static and shared by all
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;
using Xunit;

namespace JaltaDor.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// Registered in Context, so ResolveInstance returns them instead of creating WPF views.
        /// </summary>
        private readonly Recorder _window = new Recorder();
        private readonly Recorder _messages = new Recorder();
        /// <summary>
        /// A null entry records OnConnecting and a HostInformation records completion, so the list
        /// also shows their order.
        /// </summary>
        private readonly List<HostInformation> _events = new List<HostInformation>();
        private IConnectToServerViewModel _viewModel;

        private void StartConnectWindow(string password)
        {
            TestServer.NewContainer();
            // A fresh HostInformation, so ConnectedServers starts empty whatever a saved file
            // holds.
            MelretroAppContainer.Context[typeof(HostInformation)] = new HostInformation();
            MelretroAppContainer.Context[typeof(IConnectToServer)] = _window;
            MelretroAppContainer.Context[typeof(IMelretroMessageBox)] = _messages;
            // Resolved before the view model, so the handlers sit on the same instance that
            // Connect later resolves from Context.
            var model = (IConnectToServerModel)MelretroAppContainer.ResolveInstance(typeof(IConnectToServerModel));
            model.OnConnecting += () => _events.Add(null);
            model.OnConnectionComplete += hostInformation => _events.Add(hostInformation);
            _viewModel = (IConnectToServerViewModel)MelretroAppContainer.ResolveInstance(typeof(IConnectToServerViewModel));
            // Set directly rather than through HostNameSelected, as if typed.
            _viewModel.EnteredHostName = "127.0.0.1";
            _viewModel.Port = TestServer.Port;
            _viewModel.UserName = TestServer.User;
            _viewModel.Password = password;
            _viewModel.IsRemember = true;
        }

        [Fact]
        public void ConnectCommandConnectsAndKeepsTheServer()
        {
            StartConnectWindow(TestServer.Password);
            // Enabled because the host text is set and is not the browse entry.
            Assert.True(_viewModel.ConnectCommand.CanExecute(null));

            // Returns while the connection still runs on a worker, so the checks below first wait
            // for the server list to grow.
            _viewModel.ConnectCommand.Execute(null);

            var hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
            TestServer.WaitFor(() => hostInformation.ConnectedServers.Count > 0);
            Assert.Equal(new[] { "127.0.0.1" }, hostInformation.ConnectedServers);
            Assert.Equal("127.0.0.1", hostInformation.ConnectionParameters.ServerName);
            Assert.Equal(TestServer.User, hostInformation.ConnectionParameters.UserName);
            Assert.Equal(TestServer.Port, hostInformation.ConnectionParameters.Port);
            Assert.True(hostInformation.ConnectionParameters.RememberMe);
            // The password is kept as a SecureString and read back as text to compare.
            Assert.Equal(TestServer.Password, hostInformation.ConnectionParameters.Password.ConvertToUnsecureString());
            Assert.Contains("HideWindow", _window.Calls);
            Assert.Empty(_messages.Messages);
            // OnConnecting came first and completion second.
            Assert.Null(_events[0]);
            Assert.Equal(ConnectionStatus.Connected, _events[1].Status);
            Assert.Equal("127.0.0.1", _events[1].HostName);
            Assert.Equal(TestServer.Port, _events[1].Port);
        }

        [Fact]
        public void ConnectWithAWrongPasswordShowsTheErrorAndReportsFailed()
        {
            StartConnectWindow("wrong password");

            _viewModel.ConnectCommand.Execute(null);

            TestServer.WaitFor(() => _messages.Messages.Count > 0);
            // The error reaches the message box through ShowError. A failed connect also adds no
            // server.
            Assert.StartsWith("Error: Failed to connect 127.0.0.1. ", _messages.Messages.Single());
            Assert.Equal(ConnectionStatus.Failed, _events.Last().Status);
            Assert.Empty(((HostInformation)MelretroAppContainer.Context[typeof(HostInformation)]).ConnectedServers);
        }

        [Fact]
        public void SavedServersComeBackWithTheirDnsNameButNotLocalhost()
        {
            TestServer.NewContainer();
            // Removes the saved servers file so that only the three saves below count.
            System.IO.File.Delete(MelretroMySQLQueryExplore.Helper.IOHelper.ServersInfoPath);
            var dashboardModel = (IDashboardModel)MelretroAppContainer.ResolveInstance(typeof(IDashboardModel));
            dashboardModel.SaveServerInfo(new ServerInformation { ServerName = "127.0.0.1", IPAddress = "127.0.0.1", Port = "3306" });
            dashboardModel.SaveServerInfo(new ServerInformation { ServerName = "LocalHost", IPAddress = "127.0.0.1", Port = "3306" });
            dashboardModel.SaveServerInfo(new ServerInformation { ServerName = "127.0.0.1", IPAddress = "127.0.0.1", Port = "3306" });
            var found = new List<HostMachineInfo>();
            bool completed = false;

            // The checks follow directly, so both callbacks must have run before
            // GetServerMachinesInfo returns.
            new BrowseServersModel(found.AddRange, () => completed = true).GetServerMachinesInfo();

            Assert.True(completed);
            var server = Assert.Single(found);
            Assert.Equal("127.0.0.1", server.MachineName);
            // Domain must be the DNS host name of the saved address.
            Assert.Equal(Dns.GetHostEntry("127.0.0.1").HostName, server.Domain);
        }

        [Fact]
        public void RememberedPasswordAndServersComeBackAtTheNextStart()
        {
            var container = TestServer.NewContainer();
            var hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
            hostInformation.ConnectionParameters.RememberMe = true;
            hostInformation.ConnectedServers.Add("db.example");

            // OnDisposeApp writes HostInformation to disk, and the new container loads it back
            // into Context.
            container.OnDisposeApp();
            container = new MelretroAppContainer();

            hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
            // With RememberMe set, the password comes back only in encrypted form, readable by
            // CryptoHelper.Decrypt for the same Windows user.
            Assert.Equal(TestServer.Password, CryptoHelper.Decrypt(hostInformation.ConnectionParameters.EncryptedString));
            Assert.Equal(new[] { "db.example" }, hostInformation.ConnectedServers);
            Assert.Equal(TestServer.User, hostInformation.ConnectionParameters.UserName);

            // With RememberMe off, no encrypted password is saved, and the plain password appears
            // nowhere in the file.
            hostInformation.ConnectionParameters.RememberMe = false;
            container.OnDisposeApp();
            new MelretroAppContainer();

            hostInformation = (HostInformation)MelretroAppContainer.Context[typeof(HostInformation)];
            Assert.Null(hostInformation.ConnectionParameters.EncryptedString);
            Assert.DoesNotContain(TestServer.Password, System.IO.File.ReadAllText(MelretroMySQLQueryExplore.Helper.IOHelper.HostInformationPath));
        }
    }
}
