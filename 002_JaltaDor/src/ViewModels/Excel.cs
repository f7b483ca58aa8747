/*
 * Exports execution statistics to an .xls workbook, with all the work done inside the constructor.
 * Once the user confirms a save dialog, an empty file is created at the chosen path and Excel is
 * started through COM interop. The file is then opened, and a header row plus one row per
 * statistics item are written. Close runs in a finally block, so the workbook is saved and Excel
 * is quit and released even if writing throws. A wait cursor is shown for the duration.
 */
using JaltaDor.Models;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace JaltaDor.ViewModels
{
    class Excel
    {
        Application APP; Workbook WB; Worksheet WS;
        ObservableCollection<ExecutionStatisticsModel> _executionstatisticslist;
        public Excel(ObservableCollection<ExecutionStatisticsModel> ExecutionStatisticsList, String InstanceDetailText, String DatabaseSelectedItem)
        {
            _executionstatisticslist = ExecutionStatisticsList;

            SaveFileDialog dialog = new SaveFileDialog();
           
            string fileNamePrefix = InstanceDetailText;
            fileNamePrefix = fileNamePrefix.Replace(".", string.Empty);
            
            string fileName = "ExecuteStats-" + fileNamePrefix + "-" + DatabaseSelectedItem + "-" + DateTime.Now.ToString("yyyyMMdd-HHmm-ss");

            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                "Melretro\\MySQLQueryExplorer\\Export", fileName + ".xls");

            string folder = Path.GetDirectoryName(path);
            dialog.FileName = fileName;
            dialog.Title = "Save As Query Files";
            dialog.DefaultExt = "xls";
            dialog.Filter = @"Excel File|*.xls|All files (*.*)|*.*";
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            // The export folder under the user's Personal folder is created on demand;
            // InitialDirectory is only assigned in that branch.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
                dialog.InitialDirectory = folder;
            }

            bool? result = dialog.ShowDialog();

            if (result == true)
            {

                // Creates or truncates the file so Open finds it at that path; the stream is
                // disposed at once so this process holds no handle on it while Excel opens it.
                using (FileStream fs = File.Create(dialog.FileName)) { }
                Mouse.OverrideCursor = Cursors.Wait;

                APP = new Application();

                try
                {
                    Open(dialog.FileName, 1);
                    CreateHeader();
                    InsertData();
                }
                finally
                {
                    Close();
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
            }
        }
        void Close()
        {
            if (APP.ActiveWorkbook != null) APP.ActiveWorkbook.Save();
            if (APP != null)
            {
                if (WB != null)
                {
                    if (WS != null) Marshal.ReleaseComObject(WS);
                    // The workbook was already saved above, so it is closed without saving again;
                    // COM objects are released inner to outer: sheet, workbook, then application.
                    WB.Close(false);
                    Marshal.ReleaseComObject(WB);
                }
                APP.Quit();
                Marshal.ReleaseComObject(APP);
            }
        }
        void InsertData()
        {
            // Row 1 holds the header, so data starts at row 2; the third item lands in row 4, with
            // columns 1 to 6 in the same order as CreateHeader.
            int i = 2;
            foreach (ExecutionStatisticsModel item in _executionstatisticslist)
            {
                WS.Cells[i, 1] = item.Status;
                WS.Cells[i, 2] = item.Duration;
                WS.Cells[i, 3] = item.CPU_User;
                WS.Cells[i, 4] = item.CPU_System;
                WS.Cells[i, 5] = item.DBBlockInput;
                WS.Cells[i, 6] = item.DBBlockOut;
                i++;
            }

        }
        void CreateHeader()
        {
            WS.Cells[1, 1] = "Status";
            WS.Cells[1, 2] = "Duration";
            WS.Cells[1, 3] = "CPU_User";
            WS.Cells[1, 4] = "CPU_System";
            WS.Cells[1, 5] = "DB Block Input";
            WS.Cells[1, 6] = "DB Block Out";
        }
        void Open(string Location, int workSheet)
        {
            WB = APP.Workbooks.Open(Location);
            // Excel's Sheets collection is 1-based, so the value 1 passed by the constructor
            // selects the first sheet.
            WS = (Worksheet)WB.Sheets[workSheet];
        }
    }

}
