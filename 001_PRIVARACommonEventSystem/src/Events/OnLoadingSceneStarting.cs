/*
 * Data-free event type; listeners on it or on BaseEvent receive it.
 */
namespace PRIVARA.Common.EventSystem.Events
{
    public class OnLoadingSceneStarting : BaseEvent
    {
        public OnLoadingSceneStarting() : base()
        {
        }
    }
}
