/*
 * Provides the dashboard's data access against a MySQL server. It lists user databases, reads the
 * server process list (with InnoDB lock labels when the server has that table), runs a statement
 * inside a transaction with profiling on, and reads back its profile and EXPLAIN plan. It can also
 * export those results to files, kill sessions or queries, and record server entries. Static state
 * is shared by every instance: ConnectionString builds connections from the container's
 * HostInformation and from SelectedDatabase, and the static Connection is a single reused session.
 * RunQuerystring, SetProfiler and PullExecutionStatistics use that shared session, so a statement
 * must run through RunQuerystring before its statistics can be found; most other methods open
 * their own short-lived connection.
 */
using JetBrains.Annotations;
using MySql.Data.MySqlClient;
using System;
using System.Windows;
using JaltaDor.Exceptions;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using TracerX;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Collections.ObjectModel;
using System.Threading;
using MelretroMySQLQueryExplore.Helper;
using System.Management;

namespace JaltaDor.Models
{
    /// <summary>
    /// The only per-instance state is QueryMonitorList and the management scope; the connection,
    /// selected database and host details are static, so every instance sees the same values.
    /// </summary>
    [UsedImplicitly]
    public class DashboardModel : IDashboardModel
    {
        #region private variable
        private string _hostName;
        /// <summary>
        /// Backing store for Connection. Being static, one MySQL session is shared by all instances
        /// and reused until it is found Closed or KillProcess replaces it.
        /// </summary>
        private static MySqlConnection _connection { get; set; }
        private ManagementScope _managementScope;
        /// <summary>
        /// Each read resolves a scope from the container and calls Connect on it, overwriting the
        /// cached field. When resolving or connecting fails, the getter still returns whatever the
        /// container produced, which may be null.
        /// </summary>
        private ManagementScope ManagementScope
        {
            get
            {
                try
                {
                    _managementScope = MelretroAppContainer.ResolveInstance(typeof(ManagementScope)) as ManagementScope;
                    _managementScope.Connect();
                }
                catch (Exception ex)
                {
                    new ConnectToServerException(string.Format("Failed to connect host = {0}. Details - {1}", _hostName, ex.Message), ex);
                }
                return _managementScope;
            }
        }
        /// <summary>
        /// Assigned as a side effect of every ConnectionString call, so it holds the host behind
        /// the most recently built connection string; IsValidConnection reads its server name for
        /// error text.
        /// </summary>
        private static HostInformation hostInformation;
        /// <summary>
        /// Backing field for QueryMonitorList; stays null until one of the populate methods runs.
        /// </summary>
        private ObservableCollection<QueryMonitorModel> _querymonitorlist;
        #endregion

        #region Public properties

        /// <summary>
        /// Static and written by both populate methods. ConnectionString reads it, so changing it
        /// alters the default database of every connection built afterwards, including a rebuilt
        /// shared Connection.
        /// </summary>
        public static string SelectedDatabase;

        public static MySqlConnection Connection
        {
            get
            {
                // Only the Closed state triggers a rebuild; any other state returns the existing
                // session unchanged. The new session takes its default database from
                // SelectedDatabase at that moment, so a later change of selection does not move a
                // session that is already open.
                if (_connection == null || _connection.State == ConnectionState.Closed)
                {
                    _connection = new MySqlConnection(ConnectionString());
                    _connection.Open();
                    return _connection;
                }
                else
                    return _connection;
            }
            // Used by KillProcess to swap in a new session; assigning does not open it.
            private set { _connection = value; }
        }

        public ObservableCollection<QueryMonitorModel> QueryMonitorList
        {
            get { return _querymonitorlist; }
            // The populate methods assign a fresh collection on each call instead of clearing this
            // one, so any reference taken earlier keeps the old rows.
            set
            {
                _querymonitorlist = value;
            }
        }
        #endregion


        #region private properties


        #endregion

        #region private methods

        //connection string for sever
        private static string ConnectionString()
        {
            // Resolved on every call, so a HostInformation change in the container is picked up by
            // the next connection string without restarting.
            var hostInfo = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
            hostInformation = hostInfo;
            var csb = new MySqlConnectionStringBuilder();
            csb.Server = hostInfo.ConnectionParameters.ServerName;
            csb.UserID = hostInfo.ConnectionParameters.UserName;
            csb.Password = hostInfo.ConnectionParameters.Password.ConvertToUnsecureString();
            // A port of 0 is treated as not given, and the builder keeps its default port.
            if (hostInfo.ConnectionParameters.Port != 0)
            {
                csb.Port = hostInfo.ConnectionParameters.Port;
            }
            // The placeholder text matches the first entry PopulateDatabases adds. Choosing it, or
            // leaving the name null or empty, builds a string with no default database.
            if (SelectedDatabase != null && (!string.IsNullOrEmpty(SelectedDatabase)) && SelectedDatabase != "Select Database (blank for all)")
            {
                csb.Database = SelectedDatabase;
            }
            return csb.ToString();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the placeholder entry followed by every schema on the server except three system
        /// schemas. It uses its own connection, so the shared Connection is untouched.
        /// </summary>
        public ObservableCollection<string> PopulateDatabases()
        {
            string connectionString = ConnectionString();
            ObservableCollection<string> _dblist = new ObservableCollection<string>();
            // Filtering is an exact, case-sensitive match on these three names.
            List<string> systemDatabases = new List<string>() { "information_schema", "mysql", "performance_schema" };
            // Kept first so a picker bound to this list starts on the value ConnectionString
            // treats as no database.
            _dblist.Add("Select Database (blank for all)");

            MySqlConnection conn = new MySqlConnection(connectionString);
            conn.Open();

            string sql = "show databases";
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            MySqlDataAdapter da = new MySqlDataAdapter(cmd);
            DataSet dataset = new DataSet();

            da.Fill(dataset, "Databases");

            var _databases = from database in dataset.Tables[0].AsEnumerable() select database;
            foreach (var _database in _databases)
            {
                // Column 0 of each SHOW DATABASES row is the schema name.
                if (!systemDatabases.Contains(_database[0].ToString()))
                {
                    _dblist.Add(_database[0].ToString());
                }
            }
            conn.Close();
            return _dblist;
        }


        /// <summary>
        /// Rebuilds QueryMonitorList from the server process list for the chosen database. A
        /// non-null obj is stored as SelectedDatabase before anything else; a null obj skips all
        /// work.
        /// </summary>
        public ObservableCollection<QueryMonitorModel> PopulateQueryMonitorGrid(object obj, bool isqueryexecuting)
        {
            if (obj != null)
            {
                // Written before ConnectionString is called, so this query and any later
                // connection use the new selection.
                SelectedDatabase = obj.ToString();
                QueryMonitorList = new ObservableCollection<QueryMonitorModel>();

                try
                {
                    string wherecon = "";
                    string connectionString = ConnectionString();
                    MySqlConnection conn = new MySqlConnection(connectionString);

                    //open connection
                    conn.Open();

                    // The name is escaped before it is placed in the quoted literal. For example,
                    // choosing sales yields the filter " WHere db='sales'"; the placeholder adds
                    // no filter.
                    if (SelectedDatabase != null && SelectedDatabase != "" && SelectedDatabase != "Select Database (blank for all)")
                        wherecon = string.Format(" WHere db='{0}'", MySqlHelper.EscapeString(SelectedDatabase));

                    string limitcond = "";
                    // When no query is executing, only the 20 longest-running processes are
                    // fetched.
                    if (!(isqueryexecuting))
                    {
                        limitcond = " LIMIT 20";
                    }
                    string query = "SELECT id, user, host, db, command, TIME, state,info FROM information_schema.PROCESSLIST" + wherecon + " ORDER BY time DESC" + limitcond;

                    // Probes whether the server exposes INNODB_TRX. A non-empty result switches to
                    // the join query below and also enables reading the lock label from column 12.
                    string tablename = "SELECT table_name FROM  information_schema.TABLES WHERE table_name = 'INNODB_TRX'";
                    MySqlCommand checktable = new MySqlCommand(tablename, conn);
                    object val = checktable.ExecuteScalar();
                    if (val != null && val.ToString() != "")
                    {
                        // Column 12 (is_blocker) reads Blocked when this session's transaction is
                        // the blocking side of some lock wait, Locked when it is waiting on
                        // another transaction, and is empty otherwise. A session blocking several
                        // waiters appears once per waiter because of the join. Columns 0 to 7
                        // match the simple query, so the row mapping below works for both.
                        query = "select pc.id, pc.user, pc.host, pc.db, pc.command, pc.TIME, pc.state, pc.info, b.trx_state,b.trx_wait_started, b.trx_query,blockerw.blocking_trx_id,(CASE WHEN (blockerw.blocking_trx_id IS NOT NULL) THEN 'Blocked' WHEN (lockedtr.trx_id IS NOT NULL) THEN 'Locked' ELSE '' end) is_blocker " +
                            " FROM information_schema.PROCESSLIST  As pc" +
                            " LEFT OUTER JOIN information_schema.innodb_trx As b ON b.Trx_MySQL_Thread_ID = pc.id" +
                            " LEFT OUTER JOIN information_schema.innodb_lock_waits blockerw ON blockerw.blocking_trx_id = b.trx_id" +
                            " LEFT OUTER JOIN information_schema.innodb_lock_waits lockedw ON lockedw.requesting_trx_id = b.trx_id" +
                            " LEFT OUTER JOIN information_schema.innodb_trx lockedtr ON lockedtr.trx_id = lockedw.blocking_trx_id" + wherecon + " ORDER BY time DESC" + limitcond;
                    }

                    string isLocked = "";
                    MySqlCommand command = new MySqlCommand(query, conn);
                    MySqlDataAdapter da = new MySqlDataAdapter(command);

                    DataSet dataset = new DataSet();
                    da.Fill(dataset, "QueryMonitor");

                    var _querymonitorlist = from queryMonitor in dataset.Tables[0].AsEnumerable() select queryMonitor;

                    foreach (var v in _querymonitorlist)
                    {
                        // Without INNODB_TRX, isLocked stays empty for every row.
                        if (val != null && val.ToString() != "")
                            isLocked = v[12].ToString();

                        // Skips the monitor's own statement, whose info text equals this query,
                        // and any idle Sleep or Killed sessions. LIMIT is applied by the server
                        // before this filter, so the grid can hold fewer than 20 rows.
                        if (v[7].ToString().ToLower() != query.ToLower() && v[4].ToString().ToLower() != "sleep" && v[4].ToString().ToLower() != "killed")
                        {
                            QueryMonitorList.Add(new QueryMonitorModel { SID = v[0].ToInt(), User = v[1].ToString(), Host = v[2].ToString(), Database = v[3].ToString(), Command = v[4].ToString(), Time = v[5].ToInt(), State = v[6].ToString(), QueryString = v[7].ToString(), LockorBlock = isLocked });
                        }
                    }

                    conn.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // With a null obj this returns the previous list, which is null if no populate call
            // has finished yet.
            return QueryMonitorList;
        }


        /// <summary>
        /// Turns session profiling on or off for the given connection. Profiling is per session, so
        /// it must be set on the same connection that later runs the statement and SHOW PROFILES.
        /// </summary>
        public void SetProfiler(MySqlConnection connection, string ProfilerValue)
        {
            try
            {
                // The value is appended as text; for example "1" produces SET PROFILING = 1.
                string Query = "SET PROFILING = " + ProfilerValue;
                MySqlCommand command = new MySqlCommand(Query, connection);
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes one text line per plan row, listing its fields. Any failure, including a file
        /// error, reaches the caller as ConnectToServerException.
        /// </summary>
        public void ExportExplainPlanToPlainText(string filename, ObservableCollection<ExplainPlanModel> ExplainPlanList)
        {
            try
            {
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);
                conn.Open();
                int i = 0;
                string rslt = "";
                foreach (ExplainPlanModel exp in ExplainPlanList)
                {
                    rslt = rslt + "ID =" + exp.ID + " SelectType = " + exp.SelectType + " Table = " + exp.Table + " Type = " + exp.Type + " Key = " + exp.Key +
                        " KeyLength = " + exp.KeyLength + " Rows = " + exp.Rows + " Extra = " + exp.Extra;
                    // Inside the loop i ranges from 0 to Count minus 1, so this test always
                    // passes. Each row is therefore followed by two line breaks; two rows give
                    // four.
                    if (i != ExplainPlanList.Count())
                    {
                        rslt = rslt + "\r\n";
                    }
                    rslt = rslt + "\r\n";
                    i++;
                }
                // Creates the file or replaces its whole content.
                System.IO.File.WriteAllText(filename, rslt);
                conn.Close();
            }
            catch (MySqlException ex)
            {
                throw new ConnectToServerException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new ConnectToServerException(ex.Message, ex);
            }
        }


        /// <summary>
        /// Asks the server for the plan of QueryString in JSON form and writes it to filename.
        /// </summary>
        public void ExportExplainPlanToJSON(string filename, string QueryString)
        {
            string connectionString = ConnectionString();
            MySqlConnection conn = new MySqlConnection(connectionString);
            conn.Open();

            MySqlCommand command = new MySqlCommand("EXPLAIN FORMAT=JSON " + QueryString, conn);
            MySqlDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string str = reader.GetValue(i).ToString();
                    // Each WriteAllText replaces the whole file, so it ends up holding the last
                    // field value read.
                    System.IO.File.WriteAllText(filename, str);
                }
            }
            reader.Close();
            conn.Close();
        }

        /// <summary>
        /// Writes one line per statistics row, with labelled values separated by commas.
        /// </summary>
        public void ExecuteStatisticToCSV(string filename, ObservableCollection<ExecutionStatisticsModel> ExecutionStatisticList)
        {
            try
            {
                string rslt = "";
                int i = 0;
                foreach (ExecutionStatisticsModel exp in ExecutionStatisticList)
                {
                    rslt = rslt + "Status =" + exp.Status + ", Duration = " + exp.Duration + ", CPU_User = " + exp.CPU_User + ", CPU_System = " + exp.CPU_System + ", DB Block Input = " + exp.DBBlockInput + ", DB Block Out =" + exp.DBBlockOut;

                    // i never reaches Count inside the loop, so every line, including the last,
                    // ends with a comma before its line break.
                    if (i != ExecutionStatisticList.Count())
                    {
                        rslt = rslt + ",";
                    }
                    rslt = rslt + "\r\n";
                    i++;
                }
                System.IO.File.WriteAllText(filename, rslt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs QueryString inside a transaction on the shared Connection with profiling on, then
        /// executes transactionType as SQL text. With the default Rollback the statement's changes
        /// are undone; passing Commit keeps them.
        /// </summary>
        public void RunQuerystring(string QueryString, string transactionType = "Rollback")
        {
            try
            {
                Thread.Sleep(1000);
                // The shared session is used so that the profile of this run stays visible to
                // PullExecutionStatistics, which reads SHOW PROFILES on the same Connection.
                MySqlCommand command = new MySqlCommand("Start Transaction;", Connection);
                command.ExecuteNonQuery();
                // Profiling is switched on before the statement so the statement gets a profile
                // entry.
                SetProfiler(Connection, "1");
                MySqlCommand command1 = new MySqlCommand(QueryString, Connection);
                // The timeout is in seconds (61 by default) and comes from the static
                // CommandTimeout field, so changing that field affects every later run.
                command1.CommandTimeout = CommandTimeout;
                // ExecuteNonQuery runs any statement; rows from a SELECT are discarded, since only
                // the profile is needed.
                command1.ExecuteNonQuery();
                MySqlCommand command2 = new MySqlCommand(transactionType, Connection);
                command2.ExecuteNonQuery();
            }
            catch (MySqlException mex)
            {
                RollbackAfterFailure();
                // Driver errors whose message starts with "time", such as a timeout message, are
                // reported as a timeout. Other driver errors are rethrown after the rollback.
                if (mex.Message.ToLower().StartsWith("time"))
                    throw new ConnectToServerException("Query execution is Timed out");
                else
                    throw mex;
            }
            catch (TimeoutException)
            {
                RollbackAfterFailure();
                throw new ConnectToServerException("Query execution is Timed out");
            }
            catch (Exception ex1)
            {
                RollbackAfterFailure();
                throw new ConnectToServerException(ex1.Message, ex1);
            }
        }

        /// <summary>
        /// Ends the transaction that RunQuerystring started when its query fails. A connection that
        /// is already gone has no transaction left to end.
        /// </summary>
        private void RollbackAfterFailure()
        {
            try
            {
                new MySqlCommand("Rollback", Connection).ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns EXPLAIN EXTENDED rows for Query, mapped to ExplainPlanModel. Every error is
        /// swallowed, and the rows gathered so far are returned, usually none.
        /// </summary>
        public ObservableCollection<ExplainPlanModel> PullExplainPlan(string Query)
        {
            //lets return something when error happens
            ObservableCollection<ExplainPlanModel> _returnval = new ObservableCollection<ExplainPlanModel>();

            try
            {
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);
                // For example, "SELECT 1" becomes "EXPLAIN EXTENDED SELECT 1".
                string _query = string.Format("{0} {1}", "EXPLAIN EXTENDED", Query);
                MySqlCommand command = new MySqlCommand(_query, conn);
                MySqlDataAdapter da = new MySqlDataAdapter(command);
                DataSet dataset = new DataSet();

                // The connection was never opened; the data adapter opens it for the fill and
                // closes it again.
                da.Fill(dataset, "ExplainPlanData");

                var _explainplancollection = from explainPlanRow in dataset.Tables[0].AsEnumerable() select explainPlanRow;

                foreach (var _explainplanrow in _explainplancollection)
                {
                    // Columns are read by name; Convert.ToString turns a DBNull, such as an empty
                    // key column, into an empty string.
                    _returnval.Add(new ExplainPlanModel
                    {
                        ID = _explainplanrow["id"].ToString(),
                        SelectType = Convert.ToString(_explainplanrow["select_type"]),
                        Table = Convert.ToString(_explainplanrow["table"]),
                        Type = Convert.ToString(_explainplanrow["type"]),
                        Rows = _explainplanrow["rows"].ToString(),
                        Key = Convert.ToString(_explainplanrow["key"]),
                        KeyLength = _explainplanrow["key_len"].ToString(),
                        Extra = Convert.ToString(_explainplanrow["extra"])
                    });
                }
                conn.Close();

                return _returnval;
            }
            catch (MySqlException mex)
            {
                return _returnval;
            }
            catch (Exception ex)
            {
                return _returnval;
            }
        }

        /// <summary>
        /// Returns true when a connection opens and otherwise throws, so false is never returned. A
        /// driver failure becomes a plain Exception that names the server and points to
        /// credentials.
        /// </summary>
        public bool IsValidConnection()
        {
            bool _valid = false;
            string connectionString = ConnectionString();

            MySqlConnection conn = null;
            try
            {
                conn = new MySqlConnection(connectionString);
                conn.Open();
                _valid = true;
            }
            catch (MySqlException mex)
            {
                 conn.Close();
                _valid = false;
                // hostInformation was refreshed by the ConnectionString call at the top, so the
                // server name matches the attempt.
                new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostInformation.ConnectionParameters.ServerName, mex.Message), mex);
                throw new Exception(string.Format("Failed to connect {0}. {1}", hostInformation.ConnectionParameters.ServerName, "Please check user credentials."));
            }
            finally {
                if (conn != null) { 
                conn.Close();
                }
            }
            return _valid;
        }

        /// <summary>
        /// Looks up the profile that RunQuerystring recorded for Query on the shared Connection and
        /// returns its per-stage rows. A null or empty Query returns an empty list at once.
        /// </summary>
        public ObservableCollection<ExecutionStatisticsModel> PullExecutionStatistics(string Query)
        {
            ObservableCollection<ExecutionStatisticsModel> _returnval = new ObservableCollection<ExecutionStatisticsModel>();
            if (string.IsNullOrEmpty(Query))
            {
                return _returnval;
            }
            try
            {
                if (!(string.IsNullOrEmpty(Query)))
                {
                    // The text is normalised before matching; for example " SELECT * FROM t; "
                    // becomes "SELECT * FROM t". Every semicolon is removed, including any inside
                    // string literals.
                    Query = Query.Trim();
                    Query = Query.Replace(";", string.Empty);
                }
                //creatig logger
                var _logger = MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger)) as Logger;
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);
                conn.Open();
                uint querynumber = 0;

                string _query = "SHOW PROFILE ALL FOR QUERY";
                // The text is cut to its first 300 characters before it is compared with the
                // profile list's Query column.
                if (Query.Length > 300)
                {
                    Query = Query.Remove(300);
                }
                // Must use the shared Connection: profiles exist only in the session that ran the
                // statement, and a fresh connection would see none.
                var command = new MySqlCommand("show profiles", Connection);

                var adapter = new MySqlDataAdapter(command);
                DataSet dataset = new DataSet();

                adapter.Fill(dataset, "Profiles");
                _logger.Info(string.Format("{0} {1}", "Dataset Count", dataset.Tables[0].Rows.Count.ToString()));
                // The match is exact apart from case. It is evaluated lazily, at the Count call
                // below.
                EnumerableRowCollection<DataRow> _match = from profile in dataset.Tables[0].AsEnumerable()
                                                          where (profile.Field<string>("Query").ToLower().Equals(Query.ToLower()))
                                                          select profile;

                if ((dataset != null) && dataset.Tables[0] != null && dataset.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow _profilerow in dataset.Tables[0].Rows)
                    {
                        _logger.Info(string.Format("{0}   {1}", _profilerow[0], _profilerow[2]));
                    }
                    if (_match != null && _match.Count() > 0)
                        querynumber = _match.Max(m => m.Field<uint>("Query_ID"));
                }
              
                _query = string.Format("{0} {1}", _query, querynumber);

                _logger.Info(string.Format("{0} {1}", "Query", _query));
                // A Query_ID of 0 means no profile matched, and an empty list is returned.
                if (querynumber != 0)
                {
                    MySqlCommand statscommand = new MySqlCommand(_query, Connection);
                    MySqlDataAdapter statsadapter = new MySqlDataAdapter(statscommand);
                    DataSet statsdataset = new DataSet();
                    statsadapter.Fill(statsdataset, "Statistics");

                    var _statisticscollection = from statisticsRow in statsdataset.Tables[0].AsEnumerable() select statisticsRow;

                    foreach (var _statisticsrow in _statisticscollection)
                    {
                        _returnval.Add(new ExecutionStatisticsModel
                        {
                            CPU_System = Convert.ToString(_statisticsrow["CPU_system"]),
                            CPU_User = Convert.ToString(_statisticsrow["CPU_user"]),
                            DBBlockInput = _statisticsrow["Block_ops_in"].ToInt().ToString(),
                            DBBlockOut = _statisticsrow["Block_ops_out"].ToInt().ToString(),
                            Duration = Convert.ToString(_statisticsrow["Duration"]),
                            Status = Convert.ToString(_statisticsrow["Status"])
                        });
                    }
                }
                conn.Close();
                return _returnval;
            }
            catch (MySqlException mex)
            {
                throw new ConnectToServerException(mex.Message, mex);
            }
            catch (Exception ex)
            {
                throw new ConnectToServerException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Terminates the server session with the given id, then replaces the shared Connection.
        /// </summary>
        public void KillProcess(string ProcessId)
        {
            try
            {
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);

                //open connection
                conn.Open();

                // long.Parse makes only a number reach the statement; non-numeric input throws
                // FormatException after the connection has opened.
                string commandtext = string.Format("{0} {1}", "KILL CONNECTION", long.Parse(ProcessId));
                MySqlCommand command = new MySqlCommand(commandtext, conn);
                command.ExecuteNonQuery();
                //Added to clear query threads
                conn.Close();

                // The shared Connection is closed and replaced with a new open one after the kill,
                // so later calls to Connection get a working session.
                if (_connection != null) _connection.Close();
                Connection = new MySqlConnection(connectionString);
                _connection.Open();
            }
            catch (Exception ex)
            {
                // Every failure, such as an unknown thread or a missing right, reaches the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Stops the running statement of the given session but leaves that session connected,
        /// unlike KillProcess.
        /// </summary>
        public void StopQueryProcess(int ProcessId)
        {
            try
            {
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);

                //open connection
                conn.Open();

                string commandtext = string.Format("{0} {1}", "KILL QUERY", ProcessId);
                MySqlCommand command = new MySqlCommand(commandtext, conn);
                command.ExecuteNonQuery();

                conn.Close();
            }
            catch (MySqlException ex)
            {
                // Only the driver's message is carried over; the original exception is not
                // attached.
                throw new ConnectToServerException(ex.Message);
            }
            catch (TimeoutException)
            {
                throw new ConnectToServerException("Query execution is Timed out");
            }
            catch (Exception ex)
            {
                throw new ConnectToServerException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Appends serverInfos to the server list stored at IOHelper.ServersInfoPath and saves the
        /// file only when an entry was actually added.
        /// </summary>
        public void SaveServerInfo(ServerInformation serverInfos)
        {
            List<ServerInformation> servers;
            servers = Utility.LoadData<List<ServerInformation>>(IOHelper.ServersInfoPath);
            if (servers != null)
            {
                // An entry counts as a duplicate only when both the server name and the IP address
                // match.
                var recordcount = servers.Where(s => s.ServerName == serverInfos.ServerName && s.IPAddress == serverInfos.IPAddress).Count();

                // localhost is never stored, in any letter case. The test is on the name alone, so
                // a null ServerName throws here.
                if (recordcount == 0 && serverInfos.ServerName.ToLower() != "localhost")
                {
                    servers.Add(serverInfos);
                    Utility.SaveData(IOHelper.ServersInfoPath, servers);
                }
            }
            else
            {
                // A null load result, for example when nothing has been saved yet, starts a new
                // list.
                servers = new List<ServerInformation>();
                if (serverInfos.ServerName.ToLower() != "localhost")
                {
                    servers.Add(serverInfos);
                    Utility.SaveData(IOHelper.ServersInfoPath, servers);
                }
            }

        }

        /// <summary>
        /// Performs the same process-list query and row filter as PopulateQueryMonitorGrid. It has
        /// no null guard, so a null obj throws before the try block.
        /// </summary>
        public ObservableCollection<QueryMonitorModel> PopulateInitialQueryMonitorGrid(object obj, bool isqueryexecuting)
        {
            SelectedDatabase = obj.ToString();
            QueryMonitorList = new ObservableCollection<QueryMonitorModel>();

            try
            {
                string wherecon = ""; 
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);

                //open connection
                conn.Open();
                if (SelectedDatabase != null && SelectedDatabase != "" && SelectedDatabase != "Select Database (blank for all)")
                    wherecon = string.Format(" WHere db='{0}'", MySqlHelper.EscapeString(SelectedDatabase));

                string limitcond = "";
                if (!(isqueryexecuting))
                {
                    limitcond = " LIMIT 20";
                }
                    string query = "SELECT id, user, host, db, command, TIME, state,info FROM information_schema.PROCESSLIST" + wherecon + " ORDER BY time DESC" + limitcond;

                    string tablename = "SELECT table_name FROM  information_schema.TABLES WHERE table_name = 'INNODB_TRX'";
                    MySqlCommand checktable = new MySqlCommand(tablename, conn);
                object val = checktable.ExecuteScalar();
                if (val != null && val.ToString()!="")
                {
                    query = "select pc.id, pc.user, pc.host, pc.db, pc.command, pc.TIME, pc.state, pc.info, b.trx_state,b.trx_wait_started, b.trx_query,blockerw.blocking_trx_id,(CASE WHEN (blockerw.blocking_trx_id IS NOT NULL) THEN 'Blocked' WHEN (lockedtr.trx_id IS NOT NULL) THEN 'Locked' ELSE '' end) is_blocker " +
                        " FROM information_schema.PROCESSLIST  As pc" +
                        " LEFT OUTER JOIN information_schema.innodb_trx As b ON b.Trx_MySQL_Thread_ID = pc.id" +
                        " LEFT OUTER JOIN information_schema.innodb_lock_waits blockerw ON blockerw.blocking_trx_id = b.trx_id" +
                        " LEFT OUTER JOIN information_schema.innodb_lock_waits lockedw ON lockedw.requesting_trx_id = b.trx_id" +
                        " LEFT OUTER JOIN information_schema.innodb_trx lockedtr ON lockedtr.trx_id = lockedw.blocking_trx_id" + wherecon + " ORDER BY time DESC" + limitcond;
                    }
                    
                string isLocked = "";
                MySqlCommand command = new MySqlCommand(query, conn);
                MySqlDataAdapter da = new MySqlDataAdapter(command);

                DataSet dataset = new DataSet();
                da.Fill(dataset, "QueryMonitor");

                var _querymonitorlist = from queryMonitor in dataset.Tables[0].AsEnumerable() select queryMonitor;

                foreach (var v in _querymonitorlist)
                {
                    if (val != null && val.ToString() != "")
                        isLocked = v[12].ToString();

                    if (v[7].ToString().ToLower() != query.ToLower() && v[4].ToString().ToLower() != "sleep" && v[4].ToString().ToLower() != "killed")
                    {
                        QueryMonitorList.Add(new QueryMonitorModel { SID = v[0].ToInt(), User = v[1].ToString(), Host = v[2].ToString(), 
                            Database = v[3].ToString(), Command = v[4].ToString(), Time = v[5].ToInt(), State = v[6].ToString(), 
                            QueryString = v[7].ToString(), LockorBlock = isLocked });
                    }
                }

                conn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return QueryMonitorList;
        }
        /// <summary>
        /// Returns the server's version text, or an empty string when the scalar comes back null.
        /// </summary>
        public string GetMySqlVersion()
        {
            string retvalue = string.Empty;
            try
            {
                string connectionString = ConnectionString();
                MySqlConnection conn = new MySqlConnection(connectionString);

                conn.Open();
                string query = "SELECT @@version;";
                MySqlCommand command = new MySqlCommand(query, conn);
                object val = command.ExecuteScalar();
                conn.Close();
                if (val != null && val != string.Empty)
                {
                    retvalue = val.ToString();
                    return retvalue;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retvalue;
        }
        /// <summary>
        /// Static, so one value is shared by every instance; within this class RunQuerystring reads
        /// it.
        /// </summary>
        public static int CommandTimeout = 61;
        #endregion Public Methods
    }
}
