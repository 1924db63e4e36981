/*
 * Kills the Qs process on the machine at an IP address.
 */
namespace RaltaZa.Blocks.VmWare
{
    public interface IKillQsBlock
    {
        void KillQsProcess(string ipAddress);
    }
}
