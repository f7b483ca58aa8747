/*
 * Drives a dashboard for a MySQL server: connecting and disconnecting, listing databases, sampling
 * the server's process list into a filtered grid on a timer, and running one statement at a time
 * while showing its explain plan and execution statistics. Slow work goes to background threads
 * through AsyncRelayCommand, which is given a worker, an optional completion handler and an error
 * handler. Results reach the UI through bound properties or through ViewContext.Post. Two timers
 * share the class: _timer refreshes databases and grid at the chosen sampling frequency, and
 * refreshTimer ticks every second during a run to poll progress and enforce
 * DashboardModel.CommandTimeout. A run goes RunQuery, RunQuerystring, then OnRunQueryCompleted or
 * OnAnyMYSQLError, and the flags ISQueryStop, IsFirstFetch and IsQueryExecutionStarted carry its
 * state into the grid loads; ConnectContent reads Disconnect only while connected and is tested
 * for that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using TracerX;
using System.Text.RegularExpressions;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.Views;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Models;
using JaltaDor.Views;
using JaltaDor.Helper;
using JaltaDor.Exceptions;

namespace JaltaDor.ViewModels
{
    /// <summary>
    /// View model behind the dashboard window. InitComponent resolves its logger, dashboard model
    /// and connection model from the app container and captures ViewContext from
    /// SynchronizationContext.Current, so it has to be constructed on the UI thread after those
    /// registrations exist.
    /// </summary>
    public class DashBoardViewModel:ViewModelBase,IDashboardViewModel
    {
        #region events

        /// <summary>
        /// Occurs when [on begin process].
        /// </summary>
        public event ProcessInformer OnBeginProcess;

        /// <summary>
        /// Occurs when [on end process].
        /// </summary>
        public event ProcessInformer OnEndProcess;

        /// <summary>
        /// Occurs when [on sampling frequency changed].
        /// </summary>
        public event NotifySamplingFrequencyChanged OnSamplingFrequencyChanged;
        
        #endregion

        #region fields
        /// <summary>
        /// Each command field is filled lazily by its property getter on first read, so every
        /// getter hands out one cached RelayCommand for the life of the view model.
        /// </summary>
        private ICommand _killquerycommand;
        private ICommand _stopquerycommand;
        private ICommand _runquerycommand;
        private ICommand _openquerycommand;
        private ICommand _savequerycommand;
        private ICommand _explainplanstopquerycommand;
        private ICommand _explainplanexportcommand;
        private ICommand _executestatisticsstopquerycommand;
        private ICommand _executestatisticsexportcommand;
        private ICommand _returntoquerymonitorviewcommand;
        private ICommand _viewdetailcommand;
        /// <summary>
        /// The list view with its View Detail button shows first; ViewDetail and
        /// ReturntoQueryMonitorView swap these two flags, and the grid filter reads the second one
        /// to decide whether it shows one row or all.
        /// </summary>
        private bool _viewdetailvisibility = true;
        private bool _returntoquerymonitorViewvisibility=false;
        private ICommand _processQueryCommand;
        private ICommand _isRollbackTansactionCommand;
        private ICommand _isCommitCommand;
        private ICommand _requestToNavigate;
        /// <summary>
        /// Default export formats; ResetAllControls restores both on disconnect.
        /// </summary>
        private Options _selectedformattoexportexplainplan = Options.PlainText;
        private Options _selectedformattoexportexecutionstatistics = Options.Excel;
        /// <summary>
        /// A dash means nothing has run yet. It goes back to a dash when the detail view opens or a
        /// kill leaves it, and becomes a yyyy-MM-dd-HHmm.ss.fff time stamp when a run ends or fails
        /// with a timeout or MySQL error.
        /// </summary>
        private string _lastexecuted = "-";
        /// <summary>
        /// Starts true because no query is running; RunQuerystring sets it false for a run and
        /// OnRunQueryCompleted, OnAnyMYSQLError and OnAnyError set it back to true.
        /// </summary>
        private bool _isquerystop =true;
        private bool _issleepmode = false;
        private bool _isexplainplanexportenable=true;
        private bool _isexecutionstatisticsexportenable = true;
        private bool _isExplainPlanAvaialable = false;
        private string _databaseselecteditem;
        private ObservableCollection<string> _databaseitem;
        private string _querystring = string.Empty;
        private string _querystatement;
        private string LocalDatabaseSelectedItem = "";
        private ObservableCollection<QueryMonitorModel> _querymonitorcollection;
        private ObservableCollection<ExplainPlanModel> _explainplanlist;
        private ObservableCollection<ExecutionStatisticsModel> _executionstatisticlist;
        private string _totalSecs;
        private bool _isJsonEnabled;
        private string _jsonToolTip;
        private ICommand _killQueryConfirmationCommand;
        private ICommand _closeCommand;
        private IDashboardView _dashboardViewHandler;
        /// <summary>
        /// Server version text from GetMySqlVersion; checkSupportingVersion reads only its first
        /// two dot-separated parts.
        /// </summary>
        private string Version = string.Empty;
        /// <summary>
        /// Times the figure shown in TotalSecs. Every caller of PullExecutionStatistics replaces it
        /// with a fresh started stopwatch just before the call, and PullExecutionStatistics stops
        /// it.
        /// </summary>
        private Stopwatch executionStatisticsStopWatch = new Stopwatch();
        private bool _isSortEnable = false;
        private string _instancedetailtext;
        private HostInformation _hostInformation;
        private Logger _log;
        private bool _isqueryexecuting = false;
        private bool _isprogressactive = false;
        private bool _iskillqueryenable;
        private bool _isExecutionStatisticsAvailable = false;
        /// <summary>
        /// Row selected before a grid reload; PopulateQueryMonitorGrid looks its SID up in the
        /// fresh rows to restore the selection. RunQuery clears it so a new run does not snap back
        /// to an older row.
        /// </summary>
        private QueryMonitorModel previousQueryMonitorSelectedItem = null;
        /// <summary>
        /// Ticks every second during a query run and drives OnRunQueryExecution; it is separate
        /// from _timer, which does the sampling refresh.
        /// </summary>
        private System.Timers.Timer refreshTimer = null;
        #endregion

        public DashBoardViewModel()
        {
            InitComponent();
        }

        #region private properties

        /// <summary>
        /// Resolved from the app container on first read and then cached. OnConnectionComplete
        /// overwrites the cache with the HostInformation of the last successful connection, so
        /// later reads see that object.
        /// </summary>
        private HostInformation HostInfo
        {
            get
            {
                return _hostInformation ?? (_hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation))
                    as HostInformation);
            }
        }

        
        #endregion
        #region Query Monitor properties

        public int QueryMonitorSelectedIndex
        {
            get
            {
                return _queryMonitorSelectedIndex;
            }
            set
            {
                if (_queryMonitorSelectedIndex != value)
                {
                    _queryMonitorSelectedIndex = value;
                }
                // Notifies even when the value did not change, so a bound grid re-applies the
                // index every time a refresh or a reload sets it.
                NotifyPropertyChanged("QueryMonitorSelectedIndex");
            }
        }

        /// <summary>
        /// Text of the form count rows in set (seconds sec), built by PullExecutionStatistics and
        /// reset to zero rows by RunQuery.
        /// </summary>
        public string TotalSecs
        {
            get { return _totalSecs; }
            set { _totalSecs = value; NotifyPropertyChanged("TotalSecs"); }
        }

        /// <summary>
        /// One of five running totals that PullExecutionStatistics sums over the statistics rows;
        /// RunQuery and every pulling round set all five back to zero before summing.
        /// </summary>
        public Decimal TotalDuration
        {
            get { return _totalDuration; }
            set { _totalDuration = value; NotifyPropertyChanged("TotalDuration"); }
        }

        public Decimal TotalCPU_User
        {
            get { return _totalCPU_User; }
            set { _totalCPU_User = value; NotifyPropertyChanged("TotalCPU_User"); }
        }

        public Decimal TotalCPU_System
        {
            get { return _totalCPU_System; }
            set { _totalCPU_System = value; NotifyPropertyChanged("TotalCPU_System"); }
        }

        public int TotalDBBlockInput
        {
            get { return _totalDBBlockInput; }
            set { _totalDBBlockInput = value; NotifyPropertyChanged("TotalDBBlockInput"); }
        }

        public int TotalDBBlockOut
        {
            get { return _totalDBBlockOut; }
            set { _totalDBBlockOut = value; NotifyPropertyChanged("TotalDBBlockOut"); }
        }

       /// <summary>
       /// True while the list view is active; ViewDetail turns it off, and ReturntoQueryMonitorView
       /// and a successful connect turn it back on.
       /// </summary>
       public bool IsSortEnable
       {
           get
           {
               return _isSortEnable;
           }
           set
           {
               _isSortEnable = value;
               NotifyPropertyChanged("IsSortEnable");
           }
       }
        #endregion

        #region Properties
        /// <summary>
        /// Captured in InitComponent from the constructing thread; Post on it is how worker and
        /// timer threads hand collection views and plan lists back to the UI.
        /// </summary>
        public SynchronizationContext ViewContext { get; set; }

        /// <summary>
        /// Shares its backing field with QueryMonitorList but raises no notification; the grid sees
        /// new rows through CVQueryMonitorlist, which each grid load rebuilds from this collection.
        /// </summary>
        public ObservableCollection<QueryMonitorModel> QueryMonitorCollection
        {
            get { return _querymonitorcollection; }
            set { _querymonitorcollection = value; }
        }

        public ICommand RequestoToNavigate
        {
            get
            {
                return _requestToNavigate ?? (_requestToNavigate = new RelayCommand(HyperlinkToForum));
            }
        }

        public ICommand KillQueryCommand
        {
            get
            {
                return _killquerycommand ?? (_killquerycommand = new RelayCommand(KillQueryConfirmation));
            }
        }

        /// <summary>
        /// First step of a kill: it only shows the confirmation box. The kill itself runs from
        /// KillQueryConfirmationCommand, whose handler KillQuery hides this same box before
        /// starting.
        /// </summary>
        private void KillQueryConfirmation(object obj)
        {
            IMelretroConfirmationBox confirmationBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroConfirmationBox)) as IMelretroConfirmationBox;
            if (confirmationBox != null)
            {
                confirmationBox.ShowWindow();
            }
        }

        public ICommand KillQueryConfirmationCommand
        {
            get
            {
                return _killQueryConfirmationCommand ?? (_killQueryConfirmationCommand = new RelayCommand(KillQuery));
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseConfirmation));
            }
        }

        /// <summary>
        /// Cancel path of the confirmation box: it hides the box and changes no state.
        /// </summary>
        private void CloseConfirmation(object obj)
        {
            IMelretroConfirmationBox confirmationBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroConfirmationBox)) as IMelretroConfirmationBox;
            if (confirmationBox != null)
            {
                confirmationBox.HideWindow();
            }
        }

        /// <summary>
        /// Ignored while a sampling refresh is running. IsKillProcessOn is raised before the async
        /// kill so OnTimedEvent skips its ticks and PopulateInitialQueryMonitorGrid leaves the
        /// panel height alone, until OnKillProcessCompleted or OnAnyMYSQLError clears it.
        /// </summary>
        private void KillQuery(object obj)
        {
            if (!IsUpdateGoingOn)
            {
                IsKillProcessOn = true;
                IMelretroConfirmationBox confirmationBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroConfirmationBox)) as IMelretroConfirmationBox;
                if (confirmationBox != null)
                {
                    confirmationBox.HideWindow();
                }
                if (QueryMonitorSelectedItem != null)
                {
                    // The SID string is only the command argument; KillProcess reads the SID again
                    // from QueryMonitorSelectedItem.
                    new AsyncRelayCommand(KillProcess,null,OnKillProcessCompleted,OnAnyMYSQLError).Execute(Convert.ToString(QueryMonitorSelectedItem.SID));
                }
                else
                {
                    // With no row selected there is nothing to kill, so the flag drops at once.
                    IsKillProcessOn = false;
                }
            }
        }

        void OnKillProcessCompleted(object obj)
        {
            IsKillProcessOn = false;
        }

        /// <summary>
        /// Runs on a worker thread. A StoryboardHeightTo of 35 means the detail view is showing, so
        /// the visibility flags first go back to the list view; then the selected process is
        /// killed, the grid reloads through the initial-load path, and the panel expands, e.g. a
        /// WindowHeight of 800 animates from 35 to 600.
        /// </summary>
        private void KillProcess(object obj)
        {
            IsProgressActive = true;
            _log.Info("storyboard height is" + StoryboardHeightTo.ToString());
            if (StoryboardHeightTo == 35)
            {
                ViewDetailVisibility = true;
                LastExecuted = "-";
                ReturntoQueryMonitorViewVisibility = false;
            }
            _dashboardModel.KillProcess(Convert.ToString(QueryMonitorSelectedItem.SID));
            PopulateInitialQueryMonitorGrid(obj);
            IsProgressActive = false;
            StoryboardHeightFrom = 35;
            StoryboardHeightTo = WindowHeight - 200;
        }

        public ICommand StopQueryCommand
        {
            get
            {
                return _stopquerycommand ?? (_stopquerycommand = new RelayCommand((x) => { StopQuery(x); }));
            }
        }

        /// <summary>
        /// Shared by all three stop commands and by the timeout in OnRunQueryExecution. SID 0 is
        /// the empty placeholder row set when no running query was matched, so it cannot be stopped
        /// and a message shows instead. Both clocks stop before the async stop so no further
        /// progress tick fires; ISQueryExecuting is cleared without waiting for the stop to finish.
        /// </summary>
        private void StopQuery(object obj)
        {
            if (QueryMonitorSelectedItem != null&&QueryMonitorSelectedItem.SID!=0)
            {
                this.refreshTimer.Stop();
                this.timeoutwatch.Stop();
                IsProgressActive = true;
                new AsyncRelayCommand(StopQueryProcess,null,null,OnAnyMYSQLError).Execute(Convert.ToString(QueryMonitorSelectedItem.SID));
                ISQueryExecuting = false;
            }
            else
            {
                IMelretroMessageBox MelretroMessageDialogBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
                if (MelretroMessageDialogBox != null)
                {
                    MelretroMessageDialogBox.ShowWindow("This query can not stop now", MelretroMessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread and asks the model to stop the statement of the selected row,
        /// reading the SID again from the current selection rather than from the passed string.
        /// </summary>
        private void StopQueryProcess(object obj)
        {
            if (QueryMonitorSelectedItem.SID != 0)
            {
                int SID = this.QueryMonitorSelectedItem.SID;
                _dashboardModel.StopQueryProcess(SID);
            }
        }

        public ICommand RunQueryCommand
        {
            get
            {
                return _runquerycommand ?? (_runquerycommand = new RelayCommand(RunQuery));
            }
        }

        /// <summary>
        /// Entry point of a run. It clears totals, statistics, plan and timeout clock, then
        /// classifies QueryString by its trimmed, lowercased prefix: DDL prefixes are refused,
        /// select runs at once, an empty string is refused, and anything else opens the transaction
        /// box, from which IsCommitCommand and IsRollbackTansactionCommand both lead to
        /// RunTransactionQuery.
        /// </summary>
        private void RunQuery(object obj)
        {
            this.TotalDuration = 0; this.TotalCPU_System = 0; this.TotalCPU_User = 0; this.TotalDBBlockInput = 0; this.TotalDBBlockOut = 0;
            ExecutionStatisticList = new ObservableCollection<ExecutionStatisticsModel>();
            // With the list just emptied this reads 0 rows in set (0  sec), the doubled space
            // coming from the format pieces.
            TotalSecs = string.Format("{0} {1}{2}{3} {4}", ExecutionStatisticList.Count(), 
                "rows in set ", "(", 0, " sec)");
            ExplainPlanList = new ObservableCollection<ExplainPlanModel>();
            // A fresh, unstarted stopwatch; RunQuerystring starts it once the statement is
            // accepted, and OnRunQueryExecution compares it with the command timeout.
            timeoutwatch = new Stopwatch();
            previousQueryMonitorSelectedItem = null;
            // To stop DDL queries
            //Call – It executes a stored procedure.
            //Create – It creates a new Database, table, view, index, procedure, function or another object in the database.
            //Alter – It modifies database or database object.
            //Drop – It deletes Objects like views, tables, predicates or the database
            //Truncate Table – It delete data inside the table
            //Rename – It rename the Databases
            if (QueryString.Trim().ToLower().StartsWith("call") || QueryString.Trim().ToLower().StartsWith("create") ||
            QueryString.Trim().ToLower().StartsWith("alter") || QueryString.Trim().ToLower().StartsWith("drop") ||
                QueryString.Trim().ToLower().StartsWith("truncate") || QueryString.Trim().ToLower().StartsWith("rename"))
            {
                // Routed through OnAnyMYSQLError so the message box and flag resets match a real
                // server error; being neither the timeout text nor a MySqlException, it pulls no
                // plan or statistics.
                OnAnyMYSQLError(new ConnectToServerException("MySQL does not allow for Execution Statistics and Explain Plan to be obtained for Data Definition Language (DDL) commands such as Alter, Create, Disable Trigger, Drop, Enable Trigger, Truncate Table, and Update Statistics."));
            }
            // To start select queries
            else if (QueryString.Trim().ToLower().StartsWith("select"))
            {
                // Select needs no transaction choice, so RunQuerystring gets a null argument and
                // falls back to Rollback.
                new AsyncRelayCommand(RunQuerystring, null, OnRunQueryCompleted, OnAnyMYSQLError).Execute(null);
            }
            else if (string.IsNullOrEmpty(QueryString))
            {
                // An empty string fails every StartsWith test above, so it reaches this branch.
                OnAnyMYSQLError(new ConnectToServerException("Please enter a valid query."));
            }
            else
            {
                IMelretroTransactionConfirmationBox TransactionConfirmationBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroTransactionConfirmationBox)) as IMelretroTransactionConfirmationBox;
                if (TransactionConfirmationBox != null)
                {
                    TransactionConfirmationBox.ShowWindow();
                }
            }
        }

        /// <summary>
        /// Shared error handler registered for run, stop, kill, plan and export commands, including
        /// the single-statement check in RunQuerystring. After logging and showing the message, a
        /// message equal to the timeout text or a MySqlException still starts an explain plan pull
        /// and a statistics pull for QueryString, so the panels show what the server recorded for
        /// the failed run.
        /// </summary>
        void OnAnyMYSQLError(Exception obj)
        {
            refreshTimer.Stop();
            IsProgressActive = false;
            _log.Error(obj.Message, obj.StackTrace,obj);
            IMelretroMessageBox MelretroMessageDialogBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
            if (MelretroMessageDialogBox != null)
            {
                MelretroMessageDialogBox.ShowWindow(obj.Message, MelretroMessageBoxIcon.Error);
            }
            // The type is compared by its full name string, so only an exact MySqlException
            // matches, not a derived type.
            if (obj.Message == "Query execution is Timed out" ||
                obj.GetType().ToString() == "MySql.Data.MySqlClient.MySqlException")
            {
                if (QueryString.Trim().ToLower().StartsWith("select") || QueryString.Trim().ToLower().StartsWith("insert") ||
                QueryString.Trim().ToLower().StartsWith("update") || QueryString.Trim().ToLower().StartsWith("delete") ||
                    QueryString.Trim().ToLower().StartsWith("replace") && QueryMonitorSelectedItem != null && string.IsNullOrEmpty(QueryMonitorSelectedItem.LockorBlock))
                {
                    IsExplainPlanAvaialable = false;
                    new AsyncRelayCommand(x => PullExplainPlan(QueryString), null, OnPullExplainPlanCompleted, OnAnyMYSQLError).Execute(null);
                }
                else
                {
                    IsExplainPlanAvaialable = true;
                }
                // A new started stopwatch, as every PullExecutionStatistics caller provides, so
                // the shown seconds cover only this pull.
                executionStatisticsStopWatch = new Stopwatch();
                executionStatisticsStopWatch.Start();
                PullExecutionStatistics(QueryString);
                LastExecuted = DateTime.Now.ToString("yyyy-MM-dd-HHmm.ss.fff");
            }
            // Whatever failed, the run is over: the first-fetch and started flags drop and
            // ISQueryStop returns to true, so later grid loads stop looking for this statement.
            IsFirstFetch = false;
            if (IsKillProcessOn)
            {
                IsKillProcessOn = false;
            }
            IsQueryExecutionStarted = false;
            ISQueryExecuting = false;
            ISQueryStop = true;

            // Kill stays available only when a real server row with a nonzero SID is selected.
            if (QueryMonitorSelectedItem != null && QueryMonitorSelectedItem.SID != 0)
            {
                IsKillQueryEnable = true;
            }
            else
            {
                IsKillQueryEnable = false;
            }

            // ISQueryStop is true at this point, so statistics export is enabled exactly when
            // statistics rows exist.
            if (ExecutionStatisticList.Count() > 0 && ISQueryStop)
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = true;
            }
            else
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = false;
            }
            if (QueryString.Trim().ToLower().StartsWith("select") || QueryString.Trim().ToLower().StartsWith("insert") ||
                QueryString.Trim().ToLower().StartsWith("update") || QueryString.Trim().ToLower().StartsWith("delete") ||
                QueryString.Trim().ToLower().StartsWith("replace") && QueryMonitorSelectedItem != null && string.IsNullOrEmpty(QueryMonitorSelectedItem.LockorBlock))
            {
                // While a plan pull is still pending (empty list, not yet marked), progress stays
                // on and export off; OnPullExplainPlanCompleted turns them back.
                if (ExplainPlanList.Count() == 0 && !IsExplainPlanAvaialable)
                {
                    IsProgressActive = true;
                    ISQueryStop = false;
                    IsExecutionStatisticsExportEnable = false;
                }
            }
        }
        /// <summary>
        /// Calls after the pullexplinaplan and sets the progrese
        /// </summary>
        /// <param name="obj"></param>
        void OnPullExplainPlanCompleted(object obj)
        {
            // Completion of the plan pull started by OnAnyMYSQLError. IsExplainPlanAvaialable is
            // set true when there is nothing to show, the same value used for statements that
            // never pull a plan.
            if (ExplainPlanList.Count() == 0)
            {
                IsExplainPlanAvaialable = true;
            }
            if (ExecutionStatisticList.Count() > 0)
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = true;
            }
            IsProgressActive = false;
            ISQueryStop = true;
            // The final word on statistics export: enabled exactly when rows exist, whatever the
            // branch above set.
            IsExecutionStatisticsExportEnable = ExecutionStatisticList.Count() > 0;
        }
        /// <summary>
        /// Runs on a worker thread, with obj carrying the transaction choice or null. It refuses a
        /// second statement, then starts both clocks, runs the statement through the model, pulls
        /// statistics and closes and disposes the static DashboardModel.Connection.
        /// </summary>
        private void RunQuerystring(object obj)
        {
            IsExecutionStatisticsAvailable = false;
            if (!string.IsNullOrEmpty(QueryString))
            {
                // Only the text after the first ';' is checked, whitespace removed: select 1;
                // followed by spaces leaves an empty second part and runs, while select 1; select
                // 2 leaves select2 and is refused. The split is plain text, so a ';' inside a
                // quoted literal counts too.
                string[] statements = QueryString.Split(';');
                string secondStatement = statements.ElementAtOrDefault(1);
                if (!string.IsNullOrEmpty(secondStatement))
                {
                    secondStatement = Regex.Replace(secondStatement, @" |\t|\n|\r", "");
                }
                if (!string.IsNullOrEmpty(secondStatement))
                {
                    throw new ConnectToServerException("Can not execute more than one Query at a time.");
                }
                else
                {
                    // Both clocks start just before the model call, so the timeout covers the
                    // statement itself and refreshTimer polls the process list while this thread
                    // waits in the model.
                    timeoutwatch.Start();
                    refreshTimer.Start();
                    // IsFirstFetch and IsQueryExecutionStarted tell the grid loads to look for
                    // this statement in the process list; kill and statistics export stay off
                    // until the run ends.
                    IsFirstFetch = true;
                    IsQueryExecutionStarted = true;
                    ISQueryStop = false;
                    IsKillQueryEnable = false;
                    IsProgressActive = true;
                    IsExecutionStatisticsExportEnable = false;
                    // Null is treated as Rollback, which is what the select path passes.
                    if (obj == null)
                    {
                        _dashboardModel.RunQuerystring(QueryString, "Rollback");
                    }
                    else
                    {
                        _dashboardModel.RunQuerystring(QueryString, obj.ToString());
                    }
                    executionStatisticsStopWatch = new Stopwatch();
                    executionStatisticsStopWatch.Start();
                    PullExecutionStatistics(QueryString);
                    DashboardModel.Connection.Close();
                    DashboardModel.Connection.Dispose();
                    if (ExecutionStatisticList.Count() > 0 && ISQueryStop)
                    {
                        IsExecutionStatisticsAvailable = false;
                        IsExecutionStatisticsExportEnable = true;
                    }
                    else
                    {
                        IsExecutionStatisticsAvailable = false;
                        IsExecutionStatisticsExportEnable = false;
                    }
                }
            }
            else
            {
                OnAnyMYSQLError(new ConnectToServerException("Please enter a valid query."));
            }
        }
        /// <summary>
        /// when the run query is complete this method had been called
        /// </summary>
        /// <param name="obj"></param>
        private void OnRunQueryCompleted(object obj)
        {
            // Stops both clocks first so no further OnRunQueryExecution tick reloads the grid or
            // plan after the run. ISQueryStop turns true before the plan pull, because
            // PullExplainPlan enables plan export only when it is true.
            refreshTimer.Stop();
            timeoutwatch.Stop();
            ISQueryStop = true;
            if (QueryString.Trim().ToLower().StartsWith("select") || QueryString.Trim().ToLower().StartsWith("insert") ||
                QueryString.Trim().ToLower().StartsWith("update") || QueryString.Trim().ToLower().StartsWith("delete") ||
                QueryString.Trim().ToLower().StartsWith("replace") && QueryMonitorSelectedItem != null && string.IsNullOrEmpty(QueryMonitorSelectedItem.LockorBlock))
            {
                IsExplainPlanAvaialable = false;
                // The plan is fetched on its own worker and reaches ExplainPlanList through
                // ViewContext.Post, so the rest of this handler does not wait for it.
                new AsyncRelayCommand(x => PullExplainPlan(QueryString), null, null, OnAnyMYSQLError).Execute(null);
            }
            else
            {
                IsExplainPlanAvaialable = true;
            }
            LastExecuted = DateTime.Now.ToString("yyyy-MM-dd-HHmm.ss.fff");
            IsProgressActive = false;
            ISQueryExecuting = false;
            
            if (ExecutionStatisticList.Count() > 0 && ISQueryStop)
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = true;
            }
            else
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = false;
            }
            // Kill stays available only for a real row with a nonzero SID.
            if (QueryMonitorSelectedItem != null && QueryMonitorSelectedItem.SID != 0)
            {
                IsKillQueryEnable = true;
            }
            else
            {
                IsKillQueryEnable = false;
            }
            IsQueryExecutionStarted = false;
            IsFirstFetch = false;
        }

        /// <summary>
        /// Runs on whatever thread calls it, a worker or the refreshTimer thread: the model query
        /// runs there and only the list assignment and export flag are posted to the UI thread.
        /// Plan export is enabled only for a non-empty plan once the run has stopped.
        /// </summary>
        private void PullExplainPlan(string Query)
        {
            IsExplainPlanAvaialable = false;
            ObservableCollection<ExplainPlanModel>  explainPlanCollection = _dashboardModel.PullExplainPlan(Query);
            ViewContext.Post(x =>
            {
                ExplainPlanList = explainPlanCollection;
                if (ExplainPlanList.Count() > 0 && ISQueryStop)
                {
                    IsExplainPlanExportEnable = true;
                }
                else
                {
                    IsExplainPlanExportEnable = false;
                }
            }, null);
        }
        /// <summary>
        /// Pull Execution Statistics for requested query and populates the execution statistics 
        /// </summary>
        /// <param name="Query"></param>
        private void PullExecutionStatistics(string Query)
        {
            // Retries up to 10 rounds while the model returns no rows. Each round resets the five
            // totals, replaces ExecutionStatisticList with that round's result and sums it, so the
            // totals always match the last round; three empty rounds then one with 4 rows ends
            // with 4 rows and pulltimes 4.
            int pulltimes = 0;
            ObservableCollection<ExecutionStatisticsModel> executionStatisticsCollection = new ObservableCollection<ExecutionStatisticsModel>();
            while (pulltimes != 10 && executionStatisticsCollection.Count() == 0)
            {
                this.TotalDuration = 0; this.TotalCPU_System = 0; this.TotalCPU_User = 0; this.TotalDBBlockInput = 0; this.TotalDBBlockOut = 0;
                executionStatisticsCollection = _dashboardModel.PullExecutionStatistics(Query);
                ExecutionStatisticList = executionStatisticsCollection;
                foreach (ExecutionStatisticsModel executionStat in ExecutionStatisticList)
                {
                    // Example: rows with durations 0.10, 0.20 and 0.05 give TotalDuration 0.35;
                    // the other four totals sum the same way, the block counts as Int32.
                    this.TotalDuration = Convert.ToDecimal(executionStat.Duration) + this.TotalDuration;
                    this.TotalCPU_System = Convert.ToDecimal(executionStat.CPU_System) + this.TotalCPU_System;
                    this.TotalCPU_User = Convert.ToDecimal(executionStat.CPU_User) + this.TotalCPU_User;
                    this.TotalDBBlockInput = Convert.ToInt32(executionStat.DBBlockInput) + this.TotalDBBlockInput;
                    this.TotalDBBlockOut = Convert.ToInt32(executionStat.DBBlockOut) + this.TotalDBBlockOut;
                }
                executionStatisticsStopWatch.Stop();
                TimeSpan ts = executionStatisticsStopWatch.Elapsed;
                // The whole elapsed time is shown: 2.350 s shows "2.35 sec". The stopwatch is
                // stopped on the first round, so later rounds reuse that same value.
                var timeinsec = TimeSpan.FromMilliseconds(ts.TotalMilliseconds);
                var elapsedsec = timeinsec.TotalSeconds;
                // Example: 3 rows after 2.35 s gives 3 rows in set (2.35  sec).
                TotalSecs = string.Format("{0} {1}{2}{3} {4}", executionStatisticsCollection.Count(), "rows in set ",
                    "(",
                    elapsedsec, " sec)");                
                
                pulltimes = pulltimes + 1;
            }

        }

        public ICommand OpenQueryCommand
        {
            get
            {
                return _openquerycommand ?? (_openquerycommand = new RelayCommand(OpenQuery));
            }
        }

        /// <summary>
        /// Loads a .sql file into the editor. The default export folder under the user's Documents
        /// folder is created when missing and then used as the dialog's start folder.
        /// </summary>
        private void OpenQuery(object obj)
        {
            string SqlFileNamePrefix = this.InstanceDetailText;
            SqlFileNamePrefix = SqlFileNamePrefix.Replace(".", string.Empty);
            string Database = DatabaseSelectedItem;
            string SqlFileName = "";
            string defaultFileName = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                 "Melretro\\MySQLQueryExplorer\\Export", SqlFileName + ".sql");
            string defaultFilePath = Path.GetDirectoryName(defaultFileName);

            Microsoft.Win32.OpenFileDialog openfiledialog = new Microsoft.Win32.OpenFileDialog();
            openfiledialog.FileName = SqlFileName;
            openfiledialog.Title = "Open Query Files";
            openfiledialog.DefaultExt = "sql";
            openfiledialog.Filter = "Sql files (*.Sql)|*.Sql";
            openfiledialog.FilterIndex = 2;
            openfiledialog.RestoreDirectory = true;
            if (!Directory.Exists(defaultFilePath))
            {
                System.IO.Directory.CreateDirectory(defaultFilePath);
                openfiledialog.InitialDirectory = defaultFilePath;
            }
            if (openfiledialog.ShowDialog() == true)
            {
                IsSleepmode = false;
                QueryString = File.ReadAllText(openfiledialog.FileName);
                IsKillQueryEnable = false;
                // An empty QueryMonitorModel has SID 0, which the stop and kill checks treat as no
                // running query; reassigning Filter makes the collection view re-evaluate its rows
                // against this selection.
                this.QueryMonitorSelectedItem = new QueryMonitorModel();
                CVQueryMonitorlist.Filter = CVQueryMonitorlistFilter;
            }
        }

        public ICommand SaveQueryCommand
        {
            get
            {
                return _savequerycommand ?? (_savequerycommand = new RelayCommand(SaveQuery));
            }
        }

        /// <summary>
        /// Suggests a name of the form QueryStatement-instance-database-yyyyMMdd-HHmm-ss with dots
        /// removed from the instance text, e.g. instance my.host and database sales give
        /// QueryStatement-myhost-sales- plus the time stamp. Empty text shows an error instead of
        /// the dialog.
        /// </summary>
        private void SaveQuery(object obj)
        {
            if (!string.IsNullOrEmpty(QueryString))
            {
                string SqlFileNamePrefix = this.InstanceDetailText;
                SqlFileNamePrefix = SqlFileNamePrefix.Replace(".", string.Empty);
                string Database = DatabaseSelectedItem;
                string SqlFileName = "QueryStatement-" + SqlFileNamePrefix + "-" +
                    Database + "-" + DateTime.Now.ToString("yyyyMMdd-HHmm-ss");
                string defaultFileName = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Melretro\\MySQLQueryExplorer\\Export", SqlFileName + ".sql");
                string defaultFilePath = Path.GetDirectoryName(defaultFileName);

                Microsoft.Win32.SaveFileDialog savefiledialog = new Microsoft.Win32.SaveFileDialog();
                savefiledialog.FileName = SqlFileName;
                savefiledialog.Title = "Save As Query Files";
                savefiledialog.DefaultExt = "sql";
                savefiledialog.Filter = "Sql files (*.Sql)|*.Sql";
                savefiledialog.FilterIndex = 2;
                savefiledialog.RestoreDirectory = true;
                if (!Directory.Exists(defaultFilePath))
                {
                    System.IO.Directory.CreateDirectory(defaultFilePath);
                    savefiledialog.InitialDirectory = defaultFilePath;
                }
                if (savefiledialog.ShowDialog() == true)
                {
                    // File.WriteAllText replaces any existing file of that name.
                    File.WriteAllText(savefiledialog.FileName, QueryString);
                }
            }
            else
            {
                IMelretroMessageBox MelretroMessageDialogBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
                if (MelretroMessageDialogBox != null)
                {
                    MelretroMessageDialogBox.ShowWindow("Please enter a valid query.", MelretroMessageBoxIcon.Error);
                }
            }
        }

        public ICommand ExplainPlanStopQueryCommand
        {
            get
            {
                // Bound to StopQuery exactly like StopQueryCommand and
                // ExecuteStatisticsStopQueryCommand.
                return _explainplanstopquerycommand ?? (_explainplanstopquerycommand = new RelayCommand((x) => { StopQuery(x); }));
            }
        }

        private void ExplainPlanStopQuery(object obj)
        {
            IsProgressActive = true;
           new AsyncRelayCommand(StopQueryProcess,null,null,OnAnyMYSQLError).Execute(Convert.ToString(QueryMonitorSelectedItem.SID));
        }

        public ICommand ExplainPlanExportCommand
        {
            get
            {
                return _explainplanexportcommand ?? (_explainplanexportcommand = new RelayCommand(ExplainPlanExport));
            }
        }

        /// <summary>
        /// The command parameter picks the format: the text JSON writes a .json file through
        /// ExportExplainPlanToJSON, any other value a .txt file through
        /// ExportExplainPlanToPlainText. Both suggest a name
        /// ExplainPlan-instance-database-timestamp built as in SaveQuery and write on a worker with
        /// OnAnyMYSQLError as error handler.
        /// </summary>
        private void ExplainPlanExport(object obj)
        {
            if (obj.ToString() == "JSON")
            {
                string SqlFileNamePrefix = this.InstanceDetailText;
                SqlFileNamePrefix = SqlFileNamePrefix.Replace(".", string.Empty);
                string Database = DatabaseSelectedItem;
                string SqlFileName = "ExplainPlan-" + SqlFileNamePrefix + "-" +
                    Database + "-" + DateTime.Now.ToString("yyyyMMdd-HHmm-ss");
                string defaultFileName = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Melretro\\MySQLQueryExplorer\\Export", SqlFileName + ".json");
                string defaultFilePath = Path.GetDirectoryName(defaultFileName);

                Microsoft.Win32.SaveFileDialog savefiledialog = new Microsoft.Win32.SaveFileDialog();
                savefiledialog.FileName = SqlFileName;
                savefiledialog.Title = "Save As Query Files";
                savefiledialog.DefaultExt = "json";
                savefiledialog.Filter = "*.json|*.JSON";
                savefiledialog.FilterIndex = 2;
                savefiledialog.RestoreDirectory = true;
                if (!Directory.Exists(defaultFilePath))
                {
                    System.IO.Directory.CreateDirectory(defaultFilePath);
                    savefiledialog.InitialDirectory = defaultFilePath;
                }
                if (savefiledialog.ShowDialog() == true)
                {
                    new AsyncRelayCommand(ExportExplainPlanToJSON,null,null,OnAnyMYSQLError).Execute(savefiledialog.FileName);
                }
            }
            else
            {
                string SqlFileNamePrefix = this.InstanceDetailText;
                SqlFileNamePrefix = SqlFileNamePrefix.Replace(".",string.Empty);
                string Database = DatabaseSelectedItem;
                string SqlFileName = "ExplainPlan-" + SqlFileNamePrefix + "-" +
                    Database + "-" + DateTime.Now.ToString("yyyyMMdd-HHmm-ss");
                string defaultFileName = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Melretro\\MySQLQueryExplorer\\Export", SqlFileName + ".txt");
                string defaultFilePath = Path.GetDirectoryName(defaultFileName);

                Microsoft.Win32.SaveFileDialog savefiledialog = new Microsoft.Win32.SaveFileDialog();
                savefiledialog.FileName = SqlFileName;
                savefiledialog.Title = "Save As Query Files";
                savefiledialog.DefaultExt = "txt";
                savefiledialog.Filter = "Text files (*.txt)|*.txt";
                savefiledialog.FilterIndex = 2;
                savefiledialog.RestoreDirectory = true;
                if (!Directory.Exists(defaultFilePath))
                {
                    System.IO.Directory.CreateDirectory(defaultFilePath);
                    savefiledialog.InitialDirectory = defaultFilePath;
                }
                if (savefiledialog.ShowDialog() == true)
                {
                    new AsyncRelayCommand(ExportExplainPlanToPlainText, null, null, OnAnyMYSQLError).Execute(savefiledialog.FileName);
                }
            }
        }

        private void ExportExplainPlanToPlainText(object obj)
        {
            // Writes the plan rows already held in ExplainPlanList.
            _dashboardModel.ExportExplainPlanToPlainText(obj.ToString(),ExplainPlanList);
        }
        private void ExportExplainPlanToJSON(object obj)
        {
           // Passes the query text rather than the plan rows, so the JSON is produced by the model
           // from QueryString.
           _dashboardModel.ExportExplainPlanToJSON(obj.ToString(),QueryString);
        }

        public ICommand ExecuteStatisticsStopQueryCommand
        {
            get
            {
                return _executestatisticsstopquerycommand ?? (_executestatisticsstopquerycommand = new RelayCommand((x) => { StopQuery(x); }));
            }
        }
        private void ExecuteStatisticStopQuery(object obj)
        {
            IsProgressActive = true;
            new AsyncRelayCommand(StopQueryProcess,null,OnRunQueryCompleted,OnAnyMYSQLError).Execute(Convert.ToString(QueryMonitorSelectedItem.SID));
        }

        public ICommand ExecuteStatisticsExportCommand
        {
            get
            {
                return _executestatisticsexportcommand ?? (_executestatisticsexportcommand = new RelayCommand(ExecuteStatisticExport));
            }
        }

        /// <summary>
        /// Parameter Excel hands the statistics list, instance text and database to the Excel
        /// type's constructor and keeps no reference to the object; CSV asks for a path and lets
        /// the model write ExecutionStatisticList there; any other value does nothing.
        /// </summary>
        private void ExecuteStatisticExport(object obj)
        {
            if (obj.ToString() == "Excel")
            {
                Excel excel = new Excel(ExecutionStatisticList,InstanceDetailText,DatabaseSelectedItem);
            }
            else if (obj.ToString() == "CSV")
            {
                string SqlFileNamePrefix = this.InstanceDetailText;
                SqlFileNamePrefix = SqlFileNamePrefix.Replace(".", string.Empty);
                string Database = DatabaseSelectedItem;
                string SqlFileName = "ExecuteStats-" + SqlFileNamePrefix + "-" +
                    Database + "-" + DateTime.Now.ToString("yyyyMMdd-HHmm-ss");
                string defaultFileName = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Melretro\\MySQLQueryExplorer\\Export", SqlFileName + ".csv");
                string defaultFilePath = Path.GetDirectoryName(defaultFileName);

                Microsoft.Win32.SaveFileDialog savefiledialog = new Microsoft.Win32.SaveFileDialog();
                savefiledialog.FileName = SqlFileName;
                savefiledialog.Title = "Save As Query Files";
                savefiledialog.DefaultExt = "csv";
                savefiledialog.Filter = "*.csv|*.CSV|All files (*.*)|*.*";
                savefiledialog.FilterIndex = 2;
                savefiledialog.RestoreDirectory = true;
                if (!Directory.Exists(defaultFilePath))
                {
                    Directory.CreateDirectory(defaultFilePath);
                    savefiledialog.InitialDirectory = defaultFilePath;
                }
                if (savefiledialog.ShowDialog() == true)
                {
                    _dashboardModel.ExecuteStatisticToCSV(savefiledialog.FileName,ExecutionStatisticList);
                }
            }
        }

        public ICommand ReturntoQueryMonitorViewCommand
        {
            get
            {
                return _returntoquerymonitorviewcommand ?? (_returntoquerymonitorviewcommand = new RelayCommand(ReturntoQueryMonitorView));
            }
        }

        /// <summary>
        /// Leaves the detail view. Sampling restarts unless frozen, the visibility flags swap so
        /// the filter passes every row again, the current selection is kept for
        /// PopulateQueryMonitorGrid to restore, and the grid reloads on this thread.
        /// </summary>
        private void ReturntoQueryMonitorView(object obj)
        {
            IsKillQueryEnable = true;
            IsSortEnable = true;
            IsSleepmode = false;
            if (!MakeFreeze)
            {
                BeginTimer();
            }
            ViewDetailVisibility = true;
            ReturntoQueryMonitorViewVisibility = false;
            previousQueryMonitorSelectedItem = QueryMonitorSelectedItem;
            PopulateQueryMonitorGrid(null);
            // A missing selection or the SID 0 placeholder falls back to the last row of the fresh
            // collection.
            if (QueryMonitorSelectedItem == null || QueryMonitorSelectedItem.SID == 0)
            {
                QueryMonitorSelectedItem = QueryMonitorCollection.LastOrDefault();
            }
            CVQueryMonitorlist.Filter = CVQueryMonitorlistFilter;
            // Expands the panel only if it was collapsed; then the plan is cleared and statistics
            // are pulled again for QueryString.
            if (StoryboardHeightTo == 35)
            {
                StoryboardHeightFrom = 35;
                StoryboardHeightTo = WindowHeight - 200;
            }
            ExplainPlanList = new ObservableCollection<ExplainPlanModel>();
            executionStatisticsStopWatch = new Stopwatch();
            executionStatisticsStopWatch.Start();
            PullExecutionStatistics(QueryString);

            if (ExecutionStatisticList.Count() > 0 && ISQueryStop)
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = true;
            }
            else
            {
                IsExecutionStatisticsAvailable = false;
                IsExecutionStatisticsExportEnable = false;
            }
        }

        public ICommand ViewDetailCommand
        {
            get
            {
                return _viewdetailcommand ?? (_viewdetailcommand = new RelayCommand(ViewDetail));
            }
        }
        
        public ICommand ProcessQueryCommand
        {
            get
            {
                return _processQueryCommand ??
                       (_processQueryCommand =
                        new RelayCommand(ProcessQuery));
            }
        }

        public ICommand IsRollbackTansactionCommand
        {
            get
            {
                return _isRollbackTansactionCommand ??
                       (_isRollbackTansactionCommand =
                        new RelayCommand(RunTransactionQuery));
            }
        }

        public ICommand IsCommitCommand
        {
            get
            {
                return _isCommitCommand ??
                       (_isCommitCommand =
                        new RelayCommand(RunTransactionQuery));
            }
        }

        /// <summary>
        /// Commit and rollback both land here; obj is the command parameter, which RunQuerystring
        /// passes to the model as the transaction choice, null becoming Rollback. The box is hidden
        /// before the run starts.
        /// </summary>
        private void RunTransactionQuery(object obj)
        {
            IMelretroTransactionConfirmationBox TransactionConfirmationBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroTransactionConfirmationBox)) as IMelretroTransactionConfirmationBox;
            if (TransactionConfirmationBox != null)
            {
                TransactionConfirmationBox.HideWindow();
            }
            new AsyncRelayCommand(RunQuerystring,null,OnRunQueryCompleted,OnAnyMYSQLError).Execute(obj);
        }

        
        private void ProcessQuery(object obj)
        {
            // Only parameter 2 does work; 1 and 3 are accepted and ignored, and null converts to 0
            // and matches no case.
            switch (Convert.ToInt16(obj))
            {
                case 1:
                    break;
                //in case user clicks on the explain plan or clicks on the Json button then it should check for the version
                case 2:
                    Version = _dashboardModel.GetMySqlVersion();
                    if (!string.IsNullOrEmpty(Version))
                    {
                        checkSupportingVersion();
                    }
                    break;
                case 3:
                    break;
            }
        }

        /// <summary>
        /// Splits the version on dots and turns JSON export off for 5.5 and lower in the 5 line:
        /// 5.5.62 gives parts 5 and 5, so off; 5.7.30 and 8.0.21 turn it on.
        /// </summary>
        private void checkSupportingVersion()
        {
            if (!string.IsNullOrEmpty(Version))
            {
                string[] Versions = Version.Split('.');
                if (Versions[0] == "5" && Convert.ToInt32(Versions[1]) <= 5)
                {
                    IsJsonEnabled = false;
                    JsonToolTip = "Json Export is supported in MySql version 5.6 and above.";
                }
                else
                {
                    IsJsonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Opens the detail view for the selected row. Sampling stops unless frozen, so the grid
        /// holds still while the row is inspected.
        /// </summary>
        private void ViewDetail(object obj)
        {
            TabSelectedIndex = 0;
            IsSortEnable = false;
            if (!MakeFreeze)
            {
                StopTimer();
            }
            if (CVQueryMonitorlist != null && QueryMonitorSelectedItem != null)
            {
                LastExecuted = "-";
                // With the all-databases placeholder chosen and a row that names a database, the
                // selection moves to that database; the setter switches the connection's database
                // and reloads the grid, so the row is saved first for the reload to restore.
                if (DatabaseSelectedItem == "Select Database (blank for all)" && !string.IsNullOrEmpty(QueryMonitorSelectedItem.Database))
                {
                    this.previousQueryMonitorSelectedItem = QueryMonitorSelectedItem;
                    DatabaseSelectedItem = this.QueryMonitorSelectedItem.Database;
                }
                if (QueryMonitorSelectedItem == null)
                {
                    QueryMonitorSelectedItem = QueryMonitorCollection.FirstOrDefault();
                }
                // The row's text becomes the editor text; a sleep row with no text puts the view
                // into sleep mode.
                QueryString = QueryMonitorSelectedItem.QueryString;
                if (QueryMonitorSelectedItem.Command.ToLower() == "sleep" && string.IsNullOrEmpty(QueryMonitorSelectedItem.QueryString)
                    && string.IsNullOrEmpty(this.QueryString))
                {
                    IsSleepmode = true;
                }
                else
                {
                    IsSleepmode = false;
                }
                ViewDetailVisibility = false;
                ReturntoQueryMonitorViewVisibility = true;
                // The visibility flags are set before Filter is reassigned, so the filter now
                // keeps only the selected row.
                CVQueryMonitorlist.Filter = CVQueryMonitorlistFilter;
                // 35 collapses the grid panel, and WindowHeight - 200 is where it collapses from,
                // e.g. 600 to 35 for a height of 800.
                StoryboardHeightTo = 35;
                StoryboardHeightFrom = WindowHeight - 200;
                IsExplainPlanExportEnable = false;
                if (!string.IsNullOrEmpty(QueryString) && QueryString.Trim().ToLower().StartsWith("select") || QueryString.Trim().ToLower().StartsWith("insert") ||
                QueryString.Trim().ToLower().StartsWith("update") || QueryString.Trim().ToLower().StartsWith("delete") ||
                QueryString.Trim().ToLower().StartsWith("replace"))
                {
                    // OnAnyError handles failures here, not OnAnyMYSQLError, so a failed plan pull
                    // reopens the connect window rather than resetting the run flags.
                    new AsyncRelayCommand(x => PullExplainPlan(QueryString), null, null, OnAnyError).Execute(null);
                    IsExplainPlanAvaialable = false;
                }
                else
                {
                    IsExplainPlanAvaialable = true;
                }
                executionStatisticsStopWatch = new Stopwatch();
                executionStatisticsStopWatch.Start();
                PullExecutionStatistics(QueryString);
                // Unlike the other callers, an empty statistics list here sets
                // IsExecutionStatisticsAvailable true.
                if (ExecutionStatisticList.Count() > 0 && ISQueryStop)
                {
                    IsExecutionStatisticsExportEnable = true;
                    IsExecutionStatisticsAvailable = false;
                }
                else
                {
                    IsExecutionStatisticsExportEnable = false;
                    IsExecutionStatisticsAvailable = true;
                }
                IsFirstFetch = false;
                // This runs on the UI thread before the plan posted by PullExplainPlan can be
                // applied, so it clears the old plan and the new one arrives afterwards.
                ExplainPlanList = new ObservableCollection<ExplainPlanModel>();
            }
            else
            {
                // Connected but nothing selected: the detail view opens empty, with totals, text,
                // lists and exports cleared.
                if (ConnectContent == _disconnect)
                {
                    this.TotalDuration = 0; this.TotalCPU_System = 0; this.TotalCPU_User = 0; this.TotalDBBlockInput = 0; this.TotalDBBlockOut = 0;
                    this.QueryString = "";
                    this.IsExplainPlanExportEnable = false;
                    this.IsExecutionStatisticsExportEnable = false;
                    IsFirstFetch = false;
                    this.ExplainPlanList = new ObservableCollection<ExplainPlanModel>();
                    this.ExecutionStatisticList = new ObservableCollection<ExecutionStatisticsModel>();
                    ViewDetailVisibility = false;
                    ReturntoQueryMonitorViewVisibility = true;
                    StoryboardHeightTo = 35;
                    StoryboardHeightFrom = WindowHeight - 200;
                }
            }
        }

        #region Visibility properties

        public bool ReturntoQueryMonitorViewVisibility
        {
            get { return _returntoquerymonitorViewvisibility; }
            set
            {
                _returntoquerymonitorViewvisibility = value;
                NotifyPropertyChanged("ReturntoQueryMonitorViewVisibility");
            }
        }

        public bool ViewDetailVisibility
        {
            get { return _viewdetailvisibility; }
            set { _viewdetailvisibility = value;
            NotifyPropertyChanged("ViewDetailVisibility");
            }
        }

        //Used to make progress bar indeterminate in dashboard
        public bool ISQueryExecuting
        {
            get
            {
                return _isqueryexecuting;
            }
            set
            {
                _isqueryexecuting = value;
                NotifyPropertyChanged("ISQueryExecuting");
            }
        }

        //used to stop progress bar when data is complete
        public bool ISQueryStop
        {
            get { return _isquerystop; }
            set
            {
                _isquerystop = value;
                NotifyPropertyChanged("ISQueryStop");
            }
        }

        private int _tabSelectedIndex;
        private int _queryMonitorSelectedIndex;

        /// <summary>
        /// ViewDetail sets it to 0 so the detail view opens on the first tab.
        /// </summary>
        public int TabSelectedIndex
        {
            get { return _tabSelectedIndex; }
            set { _tabSelectedIndex = value;
            NotifyPropertyChanged("TabSelectedIndex");
            }
        }
        /// <summary>
        /// Used to Enable and Disable export option
        /// </summary>
        public bool IsExplainPlanExportEnable
        {
            get
            {
                return _isexplainplanexportenable;
            }

            set
            {
                _isexplainplanexportenable = value;
                NotifyPropertyChanged("IsExplainPlanExportEnable");
            }
        }

        public bool IsExecutionStatisticsExportEnable
        {
            get
            {
                return _isexecutionstatisticsexportenable;
            }

            set
            {
                _isexecutionstatisticsexportenable = value;
                NotifyPropertyChanged("IsExecutionStatisticsExportEnable");
            }
        }

        /// <summary>
        /// Used to enable progress bar upon query run in progress
        /// </summary>
        public bool IsProgressActive
        {
            get
            {
                return _isprogressactive;
            }
            set
            {
                _isprogressactive = value;
                NotifyPropertyChanged("IsProgressActive");
            }
        }

        /// <summary>
        /// Used to enable kill query button hold on query monitor
        /// </summary>
        public bool IsKillQueryEnable
        {
            get
            {
                return _iskillqueryenable;
            }
            set
            {
                _iskillqueryenable = value;
                NotifyPropertyChanged("IsKillQueryEnable");
            }
        }

        /// <summary>
        /// To disable a all controls when sql command is just sleep and no sql query  
        /// </summary>
        public bool IsSleepmode
        {
            get { return _issleepmode; }
            set { _issleepmode = value;NotifyPropertyChanged("IsSleepmode"); }
        }

        /// <summary>
        /// False while a plan pull is pending; true when no plan will be shown, for statements
        /// other than select, insert, update, delete and replace, for a locked or blocked row, or
        /// when a pull returned nothing.
        /// </summary>
        public bool IsExplainPlanAvaialable
        {
            get { return _isExplainPlanAvaialable; }
            set { _isExplainPlanAvaialable = value; NotifyPropertyChanged("IsExplainPlanAvaialable"); }
        }
        /// <summary>
        /// Only ViewDetail sets this true, when the row has no statistics; every run and statistics
        /// step sets it false.
        /// </summary>
        public bool IsExecutionStatisticsAvailable
        {
            get { return _isExecutionStatisticsAvailable; }
            set { _isExecutionStatisticsAvailable = value; NotifyPropertyChanged("IsExecutionStatisticsAvailable"); }
        }
        /// <summary>
        /// Setting the database switches the open connection with ChangeDatabase, except for null,
        /// empty or the all-databases placeholder. The first non-null assignment after a reset runs
        /// the initial grid load. Every later one runs the regular refresh, and isInitialGridLoaded
        /// marks which is which.
        /// </summary>
        public string DatabaseSelectedItem
        {
            get { return _databaseselecteditem; }
            set
            {
                _databaseselecteditem = value;
                NotifyPropertyChanged("DatabaseSelectedItem");
                // The value reaches the static DashboardModel.SelectedDatabase before either load
                // starts, so model calls made by the loads see the new selection.
                DashboardModel.SelectedDatabase = value;
                if (DashboardModel.SelectedDatabase != null && DashboardModel.SelectedDatabase != "" && DashboardModel.SelectedDatabase !=
                    "Select Database (blank for all)")
                {
                    DashboardModel.Connection.ChangeDatabase(DashboardModel.SelectedDatabase);
                }

                if (_databaseselecteditem != null)
                {
                    if (isInitialGridLoaded)
                    {
                        new AsyncRelayCommand(PopulateQueryMonitorGrid, null, PopulateQueryMonitorComplete, null).Execute(null);
                    }
                    else
                    { 
                        new AsyncRelayCommand(PopulateInitialQueryMonitorGrid, null, null, OnQueryPopulationComplete).Execute(null);
                        
                        // Set right after starting the initial load, not when it ends, so a second
                        // selection during that load already takes the regular path;
                        // ResetAllControls clears it on disconnect.
                        isInitialGridLoaded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Registered as the error callback of the initial load; it resolves the dashboard view
        /// when none is held yet.
        /// </summary>
        void OnQueryPopulationComplete(Exception obj)
        {
            if (this._dashboardViewHandler == null)
            {
                _dashboardViewHandler = MelretroAppContainer.ResolveInstance(typeof(IDashboardView)) as IDashboardView; 
            }
        }

        /// <summary>
        /// This method is called async when user selects database and made sure it is only call for time after that PopulateQueryMonitorGrid is being called
        /// </summary>
        /// <param name="obj"></param>
        private void PopulateInitialQueryMonitorGrid(object obj)
        {
            // The argument is replaced by the current database, so callers such as KillProcess may
            // pass anything.
            obj = DatabaseSelectedItem;
            QueryMonitorCollection = _dashboardModel.PopulateInitialQueryMonitorGrid(obj,IsQueryExecutionStarted);
           
            // During a run, picks the newest row whose text equals the first statement of
            // QueryString ignoring case, e.g. select 1; matches a row reading SELECT 1; failing
            // that, the last row.
            if (IsFirstFetch)
            {
                QueryMonitorSelectedItem = QueryMonitorCollection.Where(x => x.QueryString.ToLower() ==
                                                                             QueryString.Split(';').FirstOrDefault().ToLower()).LastOrDefault();
                if (QueryMonitorSelectedItem == null)
                {
                    QueryMonitorSelectedItem = QueryMonitorCollection.LastOrDefault();
                }
            }
            // Only the collection view and its filter go through ViewContext; the collection,
            // selection and flags are set on the calling worker thread.
            ViewContext.Post(y =>
            {
                CVQueryMonitorlist = CollectionViewSource.GetDefaultView(QueryMonitorCollection);
                CVQueryMonitorlist.Filter = CVQueryMonitorlistFilter;
            }, null);
            // The panel re-expands after a load while the list view shows, except during a kill,
            // where KillProcess expands it itself.
            if (ViewDetailVisibility && !IsKillProcessOn)
            {
                StoryboardHeightFrom = 35;
                StoryboardHeightTo = WindowHeight - 200;
            }
            if (!ISQueryStop)
            {
                ISQueryExecuting = true;
            }

            // Kill is offered only for a non-empty grid with no query of this view model running.
            if (QueryMonitorCollection.Count() == 0 || ISQueryExecuting)
            {
                IsKillQueryEnable = false;
            }
            else
            {
                IsKillQueryEnable = true;
            }

        }

        private void PopulateQueryMonitorComplete(object obj)
        {

           
        }
        /// <summary>
        /// This method need to be called after each PopulateInitalQueryMonitor is finished
        /// it will look for the query and tries to pick the query and execution time or status
        /// make sure to set empty instance if Querymonitorselecteditem is empty or having SID = 0
        /// It is fetching by query string and host name
        /// User may kill the query and might had been matching by previous query
        /// </summary>
        /// <param name="obj"></param>
        private void PopulateQueryMonitorGrid(object obj)
        {
            // Called from a worker after a database change, from the refreshTimer thread during a
            // run, and on the UI thread from ReturntoQueryMonitorView; rows are fetched on the
            // calling thread and everything touching the view is posted.
            obj = this.DatabaseSelectedItem;
            // Copied now because the posted block may run after OnRunQueryCompleted or
            // OnAnyMYSQLError has already cleared IsFirstFetch.
            bool _firstfetch = IsFirstFetch;
            this.QueryMonitorCollection = _dashboardModel.PopulateQueryMonitorGrid(obj,IsQueryExecutionStarted);
            ViewContext.Post(y =>
                {
                    CVQueryMonitorlist = CollectionViewSource.GetDefaultView(QueryMonitorCollection);
                    if (_firstfetch)
                    {
                        // To find the run's own row the host must match too: a row qualifies when
                        // its text equals the trimmed first statement and its host starts with
                        // this machine's name or with the last address DNS lists for it. With a
                        // localhost connection the name becomes localhost.
                        string hostname = Dns.GetHostName();
                        var ipHost = Dns.GetHostByName(hostname);
                        var ipAddresses = ipHost.AddressList;
                        var ip = ipAddresses[ipAddresses.Length - 1].ToString();
                        if (string.IsNullOrEmpty(ip))
                        {
                            ip = " ";
                        }
                        if (HostInfo.HostName == "localhost")
                        {
                            hostname = "localhost";
                        }
                        QueryMonitorSelectedItem = QueryMonitorCollection.Where(x => x.QueryString.ToLower() == QueryString.Trim().Split(';').
                            FirstOrDefault().ToLower() && (x.Host.ToLower().StartsWith(hostname.ToLower()) || x.Host.ToLower().StartsWith(ip))).
                            LastOrDefault();
                        // No match yields an empty row with SID 0, which disables kill and makes
                        // stop show its message.
                        if (QueryMonitorSelectedItem == null)
                        {
                            this.QueryMonitorSelectedItem = new QueryMonitorModel();
                            IsKillQueryEnable = false;
                        }
                    }

                    // Restores the selection by SID, e.g. a saved row with SID 42 now at index 3
                    // selects 3; a SID no longer listed, such as a finished or killed process,
                    // selects index 0.
                    if (this.previousQueryMonitorSelectedItem != null)
                    {
                        QueryMonitorSelectedIndex = QueryMonitorCollection.IndexOf(QueryMonitorCollection.Where(x => x.SID == previousQueryMonitorSelectedItem.SID).
                            FirstOrDefault());
                        if (QueryMonitorSelectedIndex == -1)
                        {
                            QueryMonitorSelectedIndex = 0;
                        }
                    } 
                    CVQueryMonitorlist.Filter = CVQueryMonitorlistFilter;
                    // During a run the panel is left as it is; otherwise the list view re-expands.
                    if (ViewDetailVisibility && !IsQueryExecutionStarted)
                    {
                        StoryboardHeightFrom = 35;
                        StoryboardHeightTo = WindowHeight - 200;
                    }
                    if (!ISQueryStop)
                    {
                        ISQueryExecuting = true;
                    }

                    if (QueryMonitorCollection.Count() == 0 || ISQueryExecuting)
                    {
                        IsKillQueryEnable = false;
                    }
                    else
                    {
                        IsKillQueryEnable = true;
                    }
                }, null);
        }

        public string LastExecuted
        {
            get { return _lastexecuted; }
            set { _lastexecuted = value;
            NotifyPropertyChanged("LastExecuted");
            }
        }

        /// <summary>
        /// Filled by StartUpdatingUI and set to null on disconnect.
        /// </summary>
        public ObservableCollection<string> Databases
        {
            get { return _databaseitem; }
            set { _databaseitem = value;
            NotifyPropertyChanged("Databases");
            }
        }

        public string QueryString
        {
            get { return _querystring; }
            set
            {
                _querystring = value;
                NotifyPropertyChanged("QueryString");
            }
        }

        public ObservableCollection<QueryMonitorModel> QueryMonitorList
        {
            get { return _querymonitorcollection; }
            set { _querymonitorcollection = value;
            NotifyPropertyChanged("QueryMonitorList");
            }
        }

        public ObservableCollection<ExplainPlanModel> ExplainPlanList
        {
            get
            {
                return _explainplanlist;
            }
            set
            {
                _explainplanlist = value;
                NotifyPropertyChanged("ExplainPlanList");
            }
        }

        public ObservableCollection<ExecutionStatisticsModel> ExecutionStatisticList
        {
            get
            {
                return _executionstatisticlist;
            }
            set
            {
                _executionstatisticlist = value;
                NotifyPropertyChanged("ExecutionStatisticList");
            }
        }

        public Options SelectedFormattoExportExplainPlan
        {
            get
            {
                return _selectedformattoexportexplainplan;
            }

            set
            {
                _selectedformattoexportexplainplan = value;
                // Changing the format reruns the JSON version check with the stored Version and
                // sets ISQueryStop true, which the plan and statistics checks read as no query
                // running.
                this.checkSupportingVersion();
                ISQueryStop = true;
                NotifyPropertyChanged("SelectedFormattoExportExplainPlan");
            }
        }

        public string JsonToolTip
        {
            get { return _jsonToolTip; }
            set { _jsonToolTip = value; 
            NotifyPropertyChanged("JsonToolTip");
            }
        }

        public bool IsJsonEnabled
        {
            get { return _isJsonEnabled; }
            set { _isJsonEnabled = value; 
            NotifyPropertyChanged("IsJsonEnabled");
            }
        }

        public Options SelectedFormattoExportExecutionStatistics
        {
            get
            {
                return _selectedformattoexportexecutionstatistics;
            }

            set
            {
                _selectedformattoexportexecutionstatistics = value;
                NotifyPropertyChanged("SelectedFormattoExportExecutionStatistics");
            }
        }
        #endregion

        public string InstanceDetailText
        {
            get { return _instancedetailtext; }
            set { _instancedetailtext = value; 
            NotifyPropertyChanged("InstanceDetailText");
            }
        }

        private ICollectionView _cvQueryMonitorlist { get; set; }

        /// <summary>
        /// True from OnBeginProcess until a refresh ends; KillQuery and a sampling frequency change
        /// are ignored while it is set.
        /// </summary>
        public bool IsUpdateGoingOn
        {
            get { return _isUpdateGoingOn; }
            set
            {
                _isUpdateGoingOn = value;
                NotifyPropertyChanged("IsUpdateGoingOn");
            }
        }

        public bool IsKillProcessOn
        {
            get { return _isKillProcessOn; }
            set
            {
                _isKillProcessOn = value;
                NotifyPropertyChanged("IsKillProcessOn");
            }
        }

        public ICollectionView CVQueryMonitorlist
        {
            get { return _cvQueryMonitorlist; }
            set
            {
                _cvQueryMonitorlist = value; 
                NotifyPropertyChanged("CVQueryMonitorlist");
            }
        }

        public ICommand LaunchConnectToServerCommand
        {
            get
            {
                return _launchConnectToServerCommand ??
                       (_launchConnectToServerCommand =
                        new RelayCommand(LaunchConnectToServerUI, LaunchCondition));
            }
        }

        private bool LaunchCondition(object obj)
        {
            // The connect button is disabled while the status reads Connecting… or while the
            // connect window is being shown.
            return ServerConnectionStatus != _connecting && !_isConnectInProgress;
        }

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ??
                       (_refreshCommand =
                        new RelayCommand(RefreshUI,CheckRefreshCondition));
            }
        }

        public ICommand ToggelButtonPressedCommand
        {
            get
            {
                return _toggelButtonPressedCommand ??
                       (_toggelButtonPressedCommand =
                        new RelayCommand(FreezeUI, x => ConnectContent == _disconnect));
            }
        }
        /// <summary>
        /// Enabled only while connected; MakeFreeze true stops sampling and false restarts it.
        /// </summary>
        private void FreezeUI(object obj)
        {
            if (MakeFreeze)
            {
                this.StopTimer();
            }
            else
            {
                this.BeginTimer();
            }
        }
        //Used to track last elapsed timedout time and the last refreesh date time
        private DateTime _timerDateTimeChangeTracker;
        /// <summary>
        /// _refreshDateTimeChangeTracker is the time of the last manual refresh or connect;
        /// NotifyUIToUpdateControl compares it with the timer tracker to decide whether sampling
        /// must be started again.
        /// </summary>
        private DateTime _refreshDateTimeChangeTracker;

        /// <summary>
        /// Connect while disconnected, Disconnect while connected; commands and the sampling setter
        /// test for Disconnect to mean connected.
        /// </summary>
        public string ConnectContent
        {
            get { return _connectContent; }
            set
            {
                _connectContent = value; 
                NotifyPropertyChanged("ConnectContent");
            }
        }

        public string TooltipContent
        {
            get { return _tooltipContent; }
            set
            {
                _tooltipContent = value;
                NotifyPropertyChanged("TooltipContent");
            }
        }

        #endregion

        #region private properties

        private System.Timers.Timer _timer;
        private bool _isUpdateGoingOn;
        private bool _isKillProcessOn;
        private ICommand _launchConnectToServerCommand;
        private ICommand _refreshCommand;
        private ICommand _toggelButtonPressedCommand;
        private string _serverConnectionStatus;
        private IConnectToServer _connectToServerHandler;
        private IConnectToServerModel _connectToServerModel;
        private IDashboardView _dashboardView;
        private IMelretroMessageBox _warningOnConnectionHandler;
        private List<string> _samplingFrequency;
        private string _connectContent;
        private string _tooltipContent;
        private bool _isConnectInProgress;
        private IDashboardModel _dashboardModel;
        private QueryMonitorModel _queryMonitorSelectedItem;
        /// <summary>
        /// Created anew by each RunQuery and started by RunQuerystring; OnRunQueryExecution
        /// measures the timeout with it.
        /// </summary>
        private Stopwatch timeoutwatch;
        private bool isInitialGridLoaded;
        public Decimal _totalDuration;
        public Decimal _totalCPU_User;
        public Decimal _totalCPU_System; 
        public int _totalDBBlockInput;
        public int _totalDBBlockOut;
        /// <summary>
        /// True from the start of a run until it ends; grid loads then look for the run's own row
        /// and select it.
        /// </summary>
        private bool IsFirstFetch=false;
        private string _sampleFrequencySelected = "30 sec";
        /// <summary>
        /// Passed to the model with every grid load during a run, and keeps the list panel from
        /// re-expanding while it is set.
        /// </summary>
        private bool IsQueryExecutionStarted=false;
        /// <summary>
        /// 35 is the collapsed panel height and WindowHeight - 200 the expanded one; the storyboard
        /// animates from the From value to the To value.
        /// </summary>
        private int _storyboardHeightTo;
        private int _storyboardHeightFrom;
        private int _windowHeight;
        private bool _makeFreeze;
        private string _samplingToggleTooltip;
        private const string _notConnected = "Not Connected";
        private const string _connecting = "Connecting…";
        private const string _connectionFailed = "Connection failed";
        private const string _connect = "Connect";
        private const string _disconnect = "Disconnect";
        private const string _samplingFrequencyOn = "Sampling frequency is ON";
        private const string _samplingFrequencyOff = "Sampling frequency is OFF";
        #endregion

        #region Properties

        public string SampleFrequencySelected
        {
            get { return _sampleFrequencySelected; }
            set
            {
                _sampleFrequencySelected = value;
                NotifyPropertyChanged("SampleFrequencySelected");
                // Applied only while connected and no refresh runs. The number before the first
                // space means seconds for 30 and minutes otherwise: 30 sec gives 30000 ms, 3 min
                // gives 180000 ms. Setting Interval on an enabled System.Timers.Timer restarts its
                // count, so the new period applies even though BeginTimer does nothing for a
                // running timer.
                if (!IsUpdateGoingOn && ConnectContent == _disconnect)
                {
                    int frequencyInInteger = _sampleFrequencySelected.Split(' ').FirstOrDefault().ToInt();
                    if (frequencyInInteger == 30)
                    {
                        this._timer.Interval = frequencyInInteger * 1000;
                    }
                    else
                    {
                        this._timer.Interval = frequencyInInteger * 1000 * 60;
                    }
                    BeginTimer();
                }
            }
        }

        public List<string> SamplingFrequency
        {
            get { return _samplingFrequency; }
            set
            {
                _samplingFrequency = value;
                NotifyPropertyChanged("SamplingFrequency");
            }
        }

        public string ServerConnectionStatus
        {
            get { return _serverConnectionStatus; }
            set
            {
                _serverConnectionStatus = value;
                NotifyPropertyChanged("ServerConnectionStatus");
            }
        }

        public string SamplingToggleTooltip
        {
            get { return _samplingToggleTooltip; }
            set
            {
                _samplingToggleTooltip = value;
                NotifyPropertyChanged("SamplingToggleTooltip");
            }
        }

        public QueryMonitorModel QueryMonitorSelectedItem
        {
            get
            {
                return _queryMonitorSelectedItem;
            }
            set
            {
                // Notifies only on a real change, unlike QueryMonitorSelectedIndex; grid loads
                // also assign it from worker threads.
                if (_queryMonitorSelectedItem != value)
                {
                    _queryMonitorSelectedItem = value;
                    NotifyPropertyChanged("QueryMonitorSelectedItem");
                }
            }
        }

        public int StoryboardHeightTo
        {
            get
            {
                return _storyboardHeightTo;
            }
            set
            {
                _storyboardHeightTo = value;
                NotifyPropertyChanged("StoryboardHeightTo");
            }
        }

        public int StoryboardHeightFrom
        {
            get
            {
                return _storyboardHeightFrom;
            }
            set
            {
                _storyboardHeightFrom = value;
                NotifyPropertyChanged("StoryboardHeightFrom");
            }
        }

        public int WindowHeight
        {
            get
            {
                return _windowHeight;
            }
            set
            {
                _windowHeight = value;
                NotifyPropertyChanged("WindowHeight");
            }
        }

        public bool MakeFreeze
        {
            get { return _makeFreeze; }
            set
            {
                _makeFreeze = value;
                NotifyPropertyChanged("MakeFreeze");
                // Only the tooltip follows this flag; FreezeUI starts or stops the timer, and
                // ViewDetail, ReturntoQueryMonitorView, OnTimedEvent and OnConnectionComplete
                // check it.
                if (value)
                {
                    SamplingToggleTooltip = _samplingFrequencyOff;
                }
                else
                {
                    SamplingToggleTooltip = _samplingFrequencyOn;
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Disconnect path. ConnectContent becomes Connect before the frequency is reset, so the
        /// SampleFrequencySelected setter leaves the timer alone; ResetAllControls then clears the
        /// rest and closes the connection.
        /// </summary>
        private void ResetDashboard()
        {
            StopTimer();
            ConnectContent = _connect;
            InstanceDetailText = "";
            ServerConnectionStatus = _notConnected;
            // Back to the first entry, 30 sec.
            SampleFrequencySelected = SamplingFrequency[0];
            ResetAllControls();
        }

        private void LaunchConnectToServerUI(object obj)
        {
            // Connect and disconnect share one command: while disconnected it shows the connect
            // window, with _isConnectInProgress keeping LaunchCondition false meanwhile; while
            // connected it resets the dashboard.
            if (ConnectContent != _disconnect)
            {
                _isConnectInProgress = true;
                if (_connectToServerHandler == null)
                {
                    _connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
                }
                _connectToServerHandler.ShowWindow();
                _isConnectInProgress = false;
            }
            else
            {
                ResetDashboard();
            }
        }

        private void HyperlinkToForum(object obj)
        {
            Process.Start("http://community.forum.example/forums/forum/free-tool-forums/mysql-query-explorer/");
        }

        /// <summary>
        /// Manual refresh: saves the selection and resets the index for the reload to restore by
        /// SID, stops sampling, stamps the refresh time and reloads on a worker; OnRefreshComplete
        /// restarts sampling through NotifyUIToUpdateControl.
        /// </summary>
        private void RefreshUI(object obj)
        {
            this.previousQueryMonitorSelectedItem = QueryMonitorSelectedItem;
            this.QueryMonitorSelectedIndex = 0;
            if (OnBeginProcess != null)
            {
                IsUpdateGoingOn = true;
                OnBeginProcess();
            }
            _refreshDateTimeChangeTracker = DateTime.Now;
            StopTimer();
            new AsyncRelayCommand(StartUpdatingUI,null,OnRefreshComplete,OnAnyError).Execute(null);
        }

        void OnRefreshComplete(object obj)
        {
            NotifyUIToUpdateControl();
        }

        private void NotifyUIToUpdateControl()
        {
            // Sampling restarts when the refresh time is at or after the timer tracker. Example:
            // sampling started at T with 30 s, two ticks move the tracker to T+60 s, a manual
            // refresh at T+75 s restarts it, and BeginTimer copies T+75 s into the tracker.
            if (_refreshDateTimeChangeTracker == _timerDateTimeChangeTracker)
            {
                BeginTimer();
            }
            if (_refreshDateTimeChangeTracker > _timerDateTimeChangeTracker)
            {
                BeginTimer();
            }

            if (OnEndProcess != null)
            {
                OnEndProcess();
            }

            IsUpdateGoingOn = false;
        }

        private void OnUpdateComplete(object obj)
        {
            NotifyUIToUpdateControl();
        }
        private bool CheckRefreshCondition(object obj)
        {
            return true;
        }

        /// <summary>
        /// Runs on a worker. Loads the database list and keeps the current database if still
        /// listed, otherwise the first; assigning DatabaseSelectedItem starts the grid load through
        /// its setter.
        /// </summary>
        private void StartUpdatingUI(object obj)
        {
            if (_dashboardView == null)
            {
                _dashboardView = MelretroAppContainer.ResolveInstance(typeof(IDashboardView)) as IDashboardView;
            }
            try
            {
                Databases = this._dashboardModel.PopulateDatabases();
                DatabaseSelectedItem = Databases.Contains(DatabaseSelectedItem) ? DatabaseSelectedItem : Databases.FirstOrDefault();
                // Saved server details default to the loopback address when a localhost connection
                // has none, and to port 3306 when the port is 0.
                ServerInformation server = new ServerInformation()
                { ServerName = HostInfo.HostName, IPAddress = (HostInfo.IPAddress == null) && (HostInfo.HostName == "localhost" )? "127.0.0.1" : HostInfo.IPAddress, Port = HostInfo.Port == 0 ? "3306" : HostInfo.Port.ToString() };
                _dashboardModel.SaveServerInfo(server);
            }
            catch (UnauthorizedAccessException uex)
            {
                // Any failure disconnects first and rethrows a message-only exception for the
                // error handler; an access error reports Access is denied. with the connection's
                // server name.
                ResetDashboard();
                new ConnectToServerException(string.Format("Failed to connect {0}. {1}", HostInfo.ConnectionParameters.ServerName,
                    uex.Message), uex);
                throw new Exception(string.Format("Failed to connect {0}. {1}", HostInfo.ConnectionParameters.ServerName, "Access is denied."));
            }
            catch (Exception ex)
            {
                ResetDashboard();
                // For other errors only the text before the first ( is kept, e.g. Unable to
                // connect (timeout) on host myhost becomes Failed to connect myhost. Unable to
                // connect with a trailing space.
                if (ex.Message.Contains("("))
                {
                    new ConnectToServerException(string.Format("Failed to connect {0}. {1}", HostInfo.HostName,
                        ex.Message), ex);
                    throw new Exception(string.Format("Failed to connect {0}. {1}", HostInfo.HostName,
                        ex.Message.Split('(')[0]));
                }
                else
                {
                    throw new ConnectToServerException(string.Format("Failed to connect {0}. {1}", HostInfo.HostName,
                        ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Error handler for refreshes, connect-time loads and the detail plan pull: logs, shows
        /// the message and reopens the connect window; IsUpdateGoingOn is cleared only when
        /// OnEndProcess has a listener.
        /// </summary>
        private void OnAnyError(Exception obj)
        {
            _log.Error(obj.Message,obj.StackTrace,obj);
            IMelretroMessageBox MelretroMessageDialogBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
            if (MelretroMessageDialogBox != null)
            {
                MelretroMessageDialogBox.ShowWindow(obj.Message, MelretroMessageBoxIcon.Error);
            }
            if (this._connectToServerHandler == null)
            {
                _connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer; 
            }
            _connectToServerHandler.ShowWindow();
            if (OnEndProcess != null)
            {
                OnEndProcess();
                IsUpdateGoingOn = false;
            }
            ISQueryStop = true;
        }

        /// <summary>
        /// This method starts the refresh timer
        /// </summary>
        private void BeginTimer()
        {
            // Does nothing when the timer is missing or already running. It recomputes the
            // interval from SampleFrequencySelected, e.g. 5 min gives 300000 ms, and sets the
            // timer tracker to the later manual refresh time, or to now.
            if (_timer != null && !_timer.Enabled)
            {
                _timer.AutoReset = true;
                int frequency = SampleFrequencySelected.Split(' ').FirstOrDefault().ToInt();
                if (frequency == 30)
                {
                    _timer.Interval = frequency * 1000;
                }
                else
                {
                    _timer.Interval = frequency * 1000 * 60;
                }
                if (_refreshDateTimeChangeTracker > _timerDateTimeChangeTracker)
                {
                    _timerDateTimeChangeTracker = _refreshDateTimeChangeTracker;
                }
                else
                {
                    _timerDateTimeChangeTracker = DateTime.Now;
                }
                _timer.Enabled = true;
                _timer.Start();

            }
        }

        /// <summary>
        /// This method stops the refresh timer
        /// </summary>
        private void StopTimer()
        {
            if (_timer != null)
            {
                // AutoReset goes off as well as Enabled so no further Elapsed event is scheduled;
                // BeginTimer turns AutoReset back on.
                _timer.AutoReset = false;
                _timer.Enabled = false;
                _timer.Stop();
            }
        }

        /// <summary>
        /// Sampling tick on a thread-pool thread, skipped during a kill or while frozen.
        /// OnEndProcess and the IsUpdateGoingOn reset here happen right after StartUpdatingUI is
        /// started, not after it ends; OnUpdateComplete calls NotifyUIToUpdateControl again when it
        /// does.
        /// </summary>
        void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            if (!IsKillProcessOn)
            {
                this.previousQueryMonitorSelectedItem = QueryMonitorSelectedItem;
                this.QueryMonitorSelectedIndex = 0;
                if (!MakeFreeze)
                {
                    try
                    {
                        if (OnBeginProcess != null)
                        {
                            IsUpdateGoingOn = true;
                            OnBeginProcess();
                        }
                        // The tracker moves by one interval per tick, e.g. 30000 ms at 30 sec, so
                        // it follows the expected tick times that a manual refresh is compared
                        // with.
                        _timerDateTimeChangeTracker = _timerDateTimeChangeTracker.AddMilliseconds(_timer.Interval);
                        new AsyncRelayCommand(StartUpdatingUI, null, OnUpdateComplete,OnException).Execute(null);
                        
                        if (OnEndProcess != null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>  IsUpdateGoingOn = false);
                            OnEndProcess();
                        }

                        if (OnSamplingFrequencyChanged != null)
                        {
                            OnSamplingFrequencyChanged();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Error handler for sampling reloads: ends the process without a message box or a
        /// reconnect.
        /// </summary>
        void OnException(Exception obj)
        {
            if (OnEndProcess != null)
            {
                OnEndProcess();
                IsUpdateGoingOn = false;
            }
        }
       
        private void ShowInvalidServerWarningWindow()
        {
            if (_warningOnConnectionHandler == null)
            {
                _warningOnConnectionHandler = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
            }
            _warningOnConnectionHandler.ShowWindow("Failed to connect. Please try again.", MelretroMessageBoxIcon.Error);
        }

        /// <summary>
        /// Runs when the app container is disposed: stops and disposes the sampling timer and
        /// unhooks the handlers that RegisterEvents added.
        /// </summary>
        private void app_OnDispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            if (_connectToServerModel != null)
            {
                _connectToServerModel.OnConnecting -= OnConnecting;
                _connectToServerModel.OnConnectionComplete -= OnConnectionComplete;
            }

        }

        private void RegisterEvents()
        {
            if (_connectToServerModel != null)
            {
                _connectToServerModel.OnConnecting += OnConnecting;
                _connectToServerModel.OnConnectionComplete += OnConnectionComplete;
            }

        }

        /// <summary>
        /// Handles the connect result. The status shows host : port, with 3306 when the port is 0,
        /// e.g. localhost : 3306, or Connection failed; a failure clears all controls.
        /// </summary>
        private void OnConnectionComplete(HostInformation connectionStatus)
        {
            string ConnectedServerName = string.Empty;
            InstanceDetailText = connectionStatus.HostName;
            if (connectionStatus.Port == 0)
            {
                ConnectedServerName = string.Format("{0} : {1}",connectionStatus.HostName, 3306);
            }
            else
            {
                ConnectedServerName = string.Format("{0} : {1}", connectionStatus.HostName, connectionStatus.Port);
            }
            ServerConnectionStatus = connectionStatus.Status == Models.ConnectionStatus.Connected ? ConnectedServerName : _connectionFailed;
            if (connectionStatus.Status == Models.ConnectionStatus.Connected)
            {
                IsSortEnable = true;
                // The container's HostInformation entry is removed and re-added with the new user,
                // server and password, the password stored as a SecureString.
                HostInformation hostinfo = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
                if (hostinfo != null && MelretroAppContainer.Context.ContainsKey(typeof(HostInformation)))
                {
                    MelretroAppContainer.Context.Remove(typeof(HostInformation));
                    hostinfo.ConnectionParameters.UserName = connectionStatus.UserID;
                    hostinfo.ConnectionParameters.ServerName = connectionStatus.HostName;
                    hostinfo.ConnectionParameters.Password = ExtensionClass.ConvertToSecureString(connectionStatus.Password);
                    MelretroAppContainer.Context.Add(typeof(HostInformation), hostinfo);
                }
                ConnectContent = _disconnect;
                _hostInformation = connectionStatus;
                // The server name joins ConnectedServers unless it is already there ignoring case,
                // so repeated connects add no duplicates.
                if (!_hostInformation.ConnectedServers.Any(x => x.ToUpper() == connectionStatus.ConnectionParameters.ServerName.ToUpper()))
                {
                    _hostInformation.ConnectedServers.Add(connectionStatus.ConnectionParameters.ServerName);
                }
                //Used set the enable property in UI
                IsKillQueryEnable = true;
                TooltipContent = "Disconnect from MySQL database";
                if (!MakeFreeze)
                {
                    if (OnBeginProcess != null)
                    {
                        IsUpdateGoingOn = true;
                        OnBeginProcess();
                    }
                    // Both trackers get the same time, so NotifyUIToUpdateControl sees them equal
                    // and starts sampling once this first load ends.
                    _refreshDateTimeChangeTracker = _timerDateTimeChangeTracker = DateTime.Now;
                    new AsyncRelayCommand(StartUpdatingUI, null, OnUpdateComplete, OnAnyError).Execute(null);
                }

                //Used to get version to allow Json option export
                Version = _dashboardModel.GetMySqlVersion();
                // Reads the version after the load has started, so JSON export is enabled or
                // disabled for this server.
                checkSupportingVersion();
            }
            else
            {
                ResetAllControls();
            }
        }

        /// <summary>
        /// Returns the view to its disconnected state. isInitialGridLoaded clears so the next
        /// database choice runs the initial load again, and both trackers go back to DateTime's
        /// default so the first BeginTimer stamps the current time.
        /// </summary>
        private void ResetAllControls()
        {
            IsSortEnable = false;
            MakeFreeze = false;
            isInitialGridLoaded = false;
            _timerDateTimeChangeTracker = _refreshDateTimeChangeTracker = new DateTime();
            ConnectContent = _connect ;
            InstanceDetailText = "";
            TooltipContent = "Connect to MySQL database instance";
            Databases = null;
            CVQueryMonitorlist = null;
            QueryMonitorCollection = null;
            QueryString = "";
            StoryboardHeightTo = 35;
            StoryboardHeightFrom = 35;
            ViewDetailVisibility = true;
            LastExecuted = "-";
            ReturntoQueryMonitorViewVisibility = false;
            IsKillQueryEnable = false;
            _selectedformattoexportexplainplan = Options.PlainText;
            _selectedformattoexportexecutionstatistics = Options.Excel;
            // The backing fields were reset just above, and the property is still assigned so its
            // setter notifies, reruns the version check and sets ISQueryStop true.
            SelectedFormattoExportExplainPlan = Options.PlainText;
            DashboardModel.SelectedDatabase = string.Empty;
            // The shared connection is closed unless the last connect attempt failed.
            if (ServerConnectionStatus != _connectionFailed)
            {
                DashboardModel.Connection.Close();
            }
            if (this._timer != null)
            {
                this._timer.Stop();
            }
        }

        private void OnConnecting()
        {
            // Shows Connecting…, after which LaunchCondition returns false; both commands are
            // asked CanExecute right away.
            ServerConnectionStatus = _connecting;    
            LaunchConnectToServerCommand.CanExecute(null);
            RefreshCommand.CanExecute(null);
        }

        /// <summary>
        /// Order matters: ViewContext, logger and models are resolved before RegisterEvents hooks
        /// the connection model. _timer gets its handler here but no interval, which BeginTimer
        /// sets before each start.
        /// </summary>
        private void InitComponent()
        {
            refreshTimer = new System.Timers.Timer();
            refreshTimer.Interval = 1000;
            refreshTimer.Elapsed += OnRunQueryExecution;
            IsUpdateGoingOn = false;
            ConnectContent = _connect;
            InstanceDetailText = "";
            TooltipContent = "Connect to MySQL database instance";
            SamplingToggleTooltip = _samplingFrequencyOn;
            ServerConnectionStatus = _notConnected;
            ViewContext = SynchronizationContext.Current;
            _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
            _dashboardModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardModel)) as IDashboardModel;
            _connectToServerModel = MelretroAppContainer.ResolveInstance(typeof(IConnectToServerModel)) as IConnectToServerModel;
            RegisterEvents();
            SamplingFrequency = new List<string>();
            SamplingFrequency.Add("30 sec");
            // Adds 1 min through 10 min after 30 sec, 11 entries in all; ResetDashboard picks
            // entry 0.
            for (int i = 1; i < 11; i++)
            {
                SamplingFrequency.Add(i + " min");
            }
            MelretroAppContainer container = MelretroAppContainer.ResolveInstance(typeof(MelretroAppContainer)) as MelretroAppContainer;
            container.OnDispose += app_OnDispose;
            _timer = new System.Timers.Timer();
            _timer.Stop();
            _timer.Elapsed += OnTimedEvent;
            _instancedetailtext = "";
        }

        /// <summary>
        /// Fires every second on a thread-pool thread while a query runs. Once timeoutwatch reaches
        /// DashboardModel.CommandTimeout seconds it stops both clocks and stops the query through
        /// the same path as the Stop button. Otherwise it refreshes the monitor grid and the
        /// explain plan on each tick.
        /// </summary>
        void OnRunQueryExecution(object sender, ElapsedEventArgs e)
        {
            // Example: with a command timeout of 30, the first tick at 30 s or later stops the
            // run; earlier ticks poll the grid and plan.
            if (timeoutwatch.Elapsed.TotalSeconds >= DashboardModel.CommandTimeout)
            {
                timeoutwatch.Stop();
                refreshTimer.Stop();
                StopQuery(null);
            }
            else
            {
                PopulateQueryMonitorGrid(null);
                if (QueryString.Trim().ToLower().StartsWith("select") || QueryString.Trim().ToLower().StartsWith("insert") ||
                QueryString.Trim().ToLower().StartsWith("update") || QueryString.Trim().ToLower().StartsWith("delete") ||
                QueryString.Trim().ToLower().StartsWith("replace"))
                {
                    // A row reported as locked or blocked gets no plan pull, and the view is told
                    // no plan is available.
                    if (QueryMonitorSelectedItem!=null&&string.IsNullOrEmpty(QueryMonitorSelectedItem.LockorBlock))
                    {
                        IsExplainPlanAvaialable = false;
                        PullExplainPlan(QueryString);
                    }
                    else
                    {
                        IsExplainPlanAvaialable = true;
                    }
                }
                else
                {
                    IsExplainPlanAvaialable = true;
                }
            }
        }

        /// <summary>
        /// In the detail view with a selection, only the row with the same SID and the same text
        /// ignoring case passes, e.g. SID 42 with SELECT 1 keeps just the select 1 row of process
        /// 42; in the list view every row passes, and items that are not QueryMonitorModel never
        /// do.
        /// </summary>
        private bool CVQueryMonitorlistFilter(object obj)
        {
            var queryMonitor = obj as QueryMonitorModel;
            if (queryMonitor != null)
            {
                if (QueryMonitorSelectedItem != null && ReturntoQueryMonitorViewVisibility)
                {
                    if (queryMonitor.SID == QueryMonitorSelectedItem.SID && queryMonitor.QueryString.ToLower() == QueryMonitorSelectedItem.QueryString.ToLower())
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
    }
}
