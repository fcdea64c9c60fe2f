/*
 * Interface with one callback, OnReset, for reset notifications.
 */
namespace SydaTia.Game
{
    public interface IResetHandler
    {
        void OnReset();
    }
}
