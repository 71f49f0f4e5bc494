/*
 * Callback interface that receives a numeric timer id.
 */
namespace QualeZo
{
    public interface ITimer
    {
        void OnTimer(uint uTimerID);
    }
}
