/*
 * Reads the saved server list and resolves each entry's host name through DNS. Each server is
 * handed to the in-progress callback as a one-item list, and the completion callback follows at
 * the end.
 */
using JaltaDor.Exceptions;
using JaltaDor.Interfaces.Models;
using JaltaDor.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using TracerX;

namespace JaltaDor.Models
{
    public sealed class BrowseServersModel : IBrowseServersModel
    {
        private Action<List<HostMachineInfo>> _populateServerNamesInProgress;
        private Action _populateServerNamesComplete;
        public BrowseServersModel(Action<List<HostMachineInfo>> populateServerNamesInProgress,Action populateServerNamesComplete)
        {
            _populateServerNamesInProgress = populateServerNamesInProgress;
            _populateServerNamesComplete = populateServerNamesComplete;
        }
        public void GetServerMachinesInfo()
        {
            PullHostNames();
        }
        private void PullHostNames()
        {            
            List<HostMachineInfo> hostMachineInfo = new List<HostMachineInfo>();
            var sw = Stopwatch.StartNew();
            List<ServerInformation> ServerList;
            try
            {   
                ServerList = Utility.LoadData<List<ServerInformation>>(MelretroMySQLQueryExplore.Helper.IOHelper.ServersInfoPath);
                // The first exception, such as an unresolvable name, ends the loop, so later
                // servers are skipped.
                foreach (ServerInformation Server in ServerList)
                {
                    hostMachineInfo.Add(new HostMachineInfo()
                    {
                        MachineName = Server.ServerName,
                        Domain = (Server.IPAddress!= null) ? Dns.GetHostEntry(Server.IPAddress).HostName : Dns.GetHostEntry(Dns.GetHostAddresses(Server.ServerName)[0]).HostName
                    });

                    _populateServerNamesInProgress(hostMachineInfo);
                    // The same list is cleared and reused for the next server, so the callback
                    // must copy any entries it keeps.
                    hostMachineInfo.Clear();
                }
            }
            catch (Exception ex)
            {
                new ConnectToServerException(ex.Message, ex);
            }
            finally
            {
                // Runs on success and failure alike, so callers always get the completion callback
                // after the timing is logged.
                var _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
                _log.Info(string.Format("Time taken for retrieving computer names in AD is {0}Milliseconds", sw.ElapsedMilliseconds));
                _populateServerNamesComplete();
            }
        }
    }
}
