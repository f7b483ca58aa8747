/*
 * Export formats, selected for the explain-plan and execution-statistics exports.
 */
namespace JaltaDor.ViewModels
{
    public enum Options
    {
        All, JSON, PlainText, Excel, CSV
    }
}
