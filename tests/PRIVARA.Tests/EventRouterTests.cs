/*
 * Checks EventRouter delivery through its AddListener, PostEvent and RemoveListener calls, used
 * both as extensions on an object and as static calls. A post without a target reaches the
 * listeners added without one, and a post with a target reaches only that target's listeners.
 * Removal stops delivery. A posted event runs the handlers of its own type before those registered
 * for its base type.
 */
using System.Collections.Generic;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using Xunit;

namespace PRIVARA.Tests
{
    public class EventRouterTests
    {
        [Fact]
        public void EventReachesGlobalAndTargetedListenersUntilRemoved()
        {
            var target = new object();
            var heard = new List<string>();
            EventCallback global = (sender, e) => heard.Add("global");
            EventCallback targeted = (sender, e) => heard.Add("targeted");
            this.AddListener<OnLoadingSceneFinished>(global);
            this.AddListener<OnLoadingSceneFinished>(targeted, target);

            this.PostEvent(new OnLoadingSceneFinished());
            this.PostEvent(new OnLoadingSceneFinished(), target);
            this.RemoveListener<OnLoadingSceneFinished>(global);
            this.RemoveListener<OnLoadingSceneFinished>(targeted, target);
            this.PostEvent(new OnLoadingSceneFinished());
            this.PostEvent(new OnLoadingSceneFinished(), target);
            this.AddListener<OnLoadingSceneStarting>(targeted, target);
            // Removing every OnLoadingSceneFinished listener of the target leaves its
            // OnLoadingSceneStarting listener in place, so the last post still adds an entry.
            target.RemoveListener<OnLoadingSceneFinished>();
            this.PostEvent(new OnLoadingSceneStarting(), target);

            // Traced: the first post reaches only global, the targeted post reaches only targeted,
            // the two posts after removal reach nothing, and the OnLoadingSceneStarting post
            // reaches targeted.
            Assert.Equal(new[] { "global", "targeted", "targeted" }, heard);
        }

        [Fact]
        public void PostRunsTheEventTypesHandlersBeforeItsBaseTypes()
        {
            var heard = new List<string>();
            EventCallback onBase = (sender, e) => heard.Add("base");
            EventCallback onFinished = (sender, e) => heard.Add("finished");
            EventRouter.AddListener<BaseEvent>(onBase);
            EventRouter.AddListener<OnLoadingSceneFinished>(onFinished);

            EventRouter.PostEvent(new OnLoadingSceneFinished());
            EventRouter.PostEvent(new OnLoadingSceneStarting());
            EventRouter.RemoveListener<BaseEvent>(onBase);
            EventRouter.RemoveListener<OnLoadingSceneFinished>(onFinished);

            // OnLoadingSceneFinished gives finished then base; OnLoadingSceneStarting has no
            // handler of its own, so it adds only base.
            Assert.Equal(new[] { "finished", "base", "base" }, heard);
        }
    }
}
