namespace JaltaDor.Interfaces.Views
{
    /// <summary>Interface for Dynamic Pages</summary>
    public interface INotifyReloadPage
    {
        /// <summary>
        /// Called to refresh a dynamic page after an update is received.
        /// </summary>
        void ReloadPage();
    }
}
