/*
 * The four main window tabs, used by ShowTab and by NotifyUpdate's target.
 */
namespace JaltaDor.Models
{
    public enum MainTabs
    {
        Dashboard,
        LevelUp,
        Resources,
        MoreFreeTools
    }
}
