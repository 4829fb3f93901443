/*
 * Data-free event type; listeners on it or on BaseEvent receive it.
 */
namespace PRIVARA.Common.EventSystem.Events
{
    public class OnLoadingSceneFinished : BaseEvent
    {
        public OnLoadingSceneFinished() : base()
        {
        }
    }
}
