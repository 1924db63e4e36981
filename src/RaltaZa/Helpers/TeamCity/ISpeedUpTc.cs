/*
 * Exposes Start, Pause and Resume operations for one running routine.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface ISpeedUpTc
    {
        void Resume();
        void Pause();
        void Start();
    }
}
