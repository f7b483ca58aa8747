/*
 * Dashboard view contract: reset everything, and get or set visibility.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IDashboardView
    {
        void ResetAll();
        bool MakeVisible { get; set; }
    }
}
