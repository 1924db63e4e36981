/*
 * Kills processes matching a given process name.
 */
namespace RaltaZa.Helpers
{
    public interface ITaskKill
    {
        void Kill(string processName);
    }
}
