/*
 * Declares a small slice of Excel's COM object model: enough to open a workbook file, reach a
 * sheet's cells, save, close and quit. Each type carries Excel's GUID and TypeIdentifier, so the
 * runtime matches it to the same Excel type by identity rather than by name. Calls flow from
 * Application to Workbooks.Open, which returns a Workbook. Its Sheets indexer returns a sheet as a
 * plain object to be cast to Worksheet, whose Cells Range is read or written by row and column.
 * Members bind to Excel by their DispId values, so those ids must stay as declared.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020846-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// Excel counts from 1, so this[1, 2] is row 1, column 2; both indexes are optional COM
        /// variants, and the value is got or set through DispId 0.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RowIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
            [param: In, Optional, MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    [ComImport, TypeIdentifier, Guid("000208DB-0000-0000-C000-000000000046"), DefaultMember("_Default")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// Only Filename is required; the other 14 parameters are Optional and may be omitted.
        /// LCIDConversion(15) inserts the locale id as a 16th argument, after all 15 declared ones.
        /// </summary>
        [DispId(0x783), LCIDConversion(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Excel.Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
    }

    [ComImport, TypeIdentifier, Guid("000208DA-0000-0000-C000-000000000046")]
    public interface _Workbook
    {
        /// <summary>
        /// LCIDConversion(3) puts the locale id after Close's three optional arguments, as a
        /// fourth.
        /// </summary>
        [DispId(0x115), LCIDConversion(3)]
        void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);
        /// <summary>
        /// Since Save declares no parameters, LCIDConversion(0) makes the locale id its only
        /// argument.
        /// </summary>
        [DispId(0x11b), LCIDConversion(0)]
        void Save();
        Microsoft.Office.Interop.Excel.Sheets Sheets
        {
            [DispId(0x1e5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, Guid("000208D7-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Sheets : IEnumerable
    {
        /// <summary>
        /// The index is a variant, either a 1-based number or a sheet name, and the result comes
        /// back as IDispatch.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Excel's application; new Application() starts Excel through its CoClass.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass)), TypeIdentifier]
    public interface Application
    {
        Microsoft.Office.Interop.Excel.Workbooks Workbooks
        {
            [DispId(572)]
            get;
        }
        Microsoft.Office.Interop.Excel.Workbook ActiveWorkbook
        {
            [DispId(308)]
            get;
        }
        /// <summary>
        /// Ends the Excel process started by new Application(); without it, that process can stay
        /// running.
        /// </summary>
        [DispId(302)]
        void Quit();
    }

    /// <summary>
    /// Holds only the class GUID used to create Excel's application object; it has no members.
    /// </summary>
    [ComImport, Guid("00024500-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }

    /// <summary>
    /// Shares _Workbook's GUID, so both names denote one COM interface with no added members.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Workbook : _Workbook
    {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000208D8-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Worksheet
    {
        Microsoft.Office.Interop.Excel.Range Cells
        {
            [DispId(238)]
            get;
        }
    }
}
