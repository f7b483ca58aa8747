namespace mshtml
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Embedded COM type for the browser's HTML document, reached through IDispatch; only the
    /// member this program reads is declared.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier]
    public interface HTMLDocument
    {
        string nameProp
        {
            [DispId(1048)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
