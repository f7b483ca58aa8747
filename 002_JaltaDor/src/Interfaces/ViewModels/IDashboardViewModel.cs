/*
 * Describes the dashboard view model. It offers toolbar commands to run, stop, kill, open and save
 * queries. The explain-plan and execution-statistics tabs have stop and export commands and a
 * chosen export format. A query-monitor grid has a detail view and a kill confirmation, alongside
 * connection text, sampling frequency, progress and layout state. OnBeginProcess, OnEndProcess and
 * OnSamplingFrequencyChanged notify listeners of processing and sampling changes; their delegates
 * carry no arguments, so listeners must read any details from the properties.
 */
using JaltaDor.Models;
using JaltaDor.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;

namespace JaltaDor.Interfaces.ViewModels
{
    // Delegates
    public delegate void NotifySamplingFrequencyChanged();
    public delegate void ProcessInformer();
    public interface IDashboardViewModel
    {
        // Main tools bar
        ICommand KillQueryCommand { get; }
        ICommand StopQueryCommand { get; }
        ICommand RunQueryCommand { get; }
        ICommand OpenQueryCommand { get; }
        ICommand SaveQueryCommand { get; }

        // Plan and Metrics Tab
        ICommand ExplainPlanStopQueryCommand { get; }
        ICommand ExplainPlanExportCommand { get; }
        ICommand ExecuteStatisticsStopQueryCommand { get; }
        ICommand ExecuteStatisticsExportCommand { get; }

        // Query Monitor Grid View
        ICommand ReturntoQueryMonitorViewCommand { get; }
        ICommand ViewDetailCommand { get; }

        // Query Monitor Grid ViewDetail Advance Area
        ICommand KillQueryConfirmationCommand { get; }

        // Popup cancel button
        ICommand CloseCommand { get; }

        // Other Properties
        string DatabaseSelectedItem { get; set; }
        ObservableCollection<string> Databases { get; set; }
        bool ReturntoQueryMonitorViewVisibility { get; set; }
        bool ViewDetailVisibility { get; set; }
        bool IsSleepmode { get; set; }
        bool IsExplainPlanAvaialable { get; set; }

        /// <summary>
        /// These are the start and end heights for a storyboard plus the window height; the
        /// contract puts no bounds on these ints.
        /// </summary>
        int StoryboardHeightTo { get; set; }
        int StoryboardHeightFrom { get; set; }
        int WindowHeight { get; set; }

        string QueryString { get; set; }

        /// <summary>
        /// Each collection has a setter, so the whole collection can be swapped as well as edited
        /// in place.
        /// </summary>
        ObservableCollection<QueryMonitorModel> QueryMonitorList { get; set; }
        ObservableCollection<ExplainPlanModel> ExplainPlanList { get; set; }
        ObservableCollection<ExecutionStatisticsModel> ExecutionStatisticList { get; set; }

        /// <summary>
        /// Each tab keeps its own export format, one Options value such as JSON or CSV.
        /// </summary>
        Options SelectedFormattoExportExplainPlan { get; set; }
        Options SelectedFormattoExportExecutionStatistics { get; set; }

        /// <summary>To Set Instance Detail Page Title</summary>
        string InstanceDetailText { get; set; }

        ICommand RequestoToNavigate { get; }

        QueryMonitorModel QueryMonitorSelectedItem { get; set; }

        ICommand LaunchConnectToServerCommand { get; }

        ICommand RefreshCommand { get; }

        string LastExecuted { get; set; }

        bool ISQueryExecuting { get; set; }
        bool ISQueryStop { get; set; }

        bool IsProgressActive { get; set; }

        ICommand ToggelButtonPressedCommand { get; }

        /// <summary>
        /// The chosen sampling frequency is held as a string, like the entries of
        /// SamplingFrequency.
        /// </summary>
        string SampleFrequencySelected { get; set; }

        List<string> SamplingFrequency { get; set; }

        event ProcessInformer OnBeginProcess;
        event ProcessInformer OnEndProcess;

        event NotifySamplingFrequencyChanged OnSamplingFrequencyChanged;

        bool MakeFreeze { get; set; }

        string ServerConnectionStatus { get; set; }

        string ConnectContent { get; set; }

        bool IsUpdateGoingOn { get; set; }

        bool IsKillQueryEnable { get; set; }

        string SamplingToggleTooltip { get; set; }

        SynchronizationContext ViewContext { get; set; }

        int TabSelectedIndex { get; set; }
    }
}
