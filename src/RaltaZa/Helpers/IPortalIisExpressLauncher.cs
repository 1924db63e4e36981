/*
 * Restarts the portal IIS Express on an optional port and exposes the port in use.
 */
namespace RaltaZa.Helpers
{
    public interface IPortalIisExpressLauncher
    {
        int IisExpressPort { get; }
        void RestartPortalIisExpress(int? port, string sysTempFolder);
    }
}
