using System.Collections.Generic;
using HutongGames.PlayMaker;
using PRIVARA.iBook.Parallax2D;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class PageAnimationTests : TestEngine
    {
        private static void Machine(GameObject owner, FsmStateAction action)
        {
            owner.AddComponent<PlayMakerFSM>().Fsm.States = new[] { new FsmState("Only", action) };
        }

        /// <summary>
        /// The child's path is worked out from its base before the page starts, as the scene holds
        /// it; the page's state machine then plays one segment.
        /// </summary>
        [Fact]
        public void ParallaxPlaysOneSegmentWhenAskedAndItsChildMovesAgainstIt()
        {
            var page = new GameObject("Page");
            page.SetActive(false);
            var path = page.AddComponent<Parallax2DBase>();
            path.NeedsFsm = true;
            path.Nodes = new List<Vector2> { Vector2.zero, new Vector2(2f, 0f), new Vector2(2f, 2f) };
            path.Scales = new List<float> { 1f, 1.2f, 1.2f };
            path.TimeInSeconds = new List<int> { 1, 1 };
            var hills = new GameObject("Hills");
            hills.transform.SetParent(page.transform, false);
            var child = hills.AddComponent<Parallax2DChild>();
            child.RelativeDepth = 50;
            child.FetchBase(path);
            Machine(page, new PlayNextParallaxAction { BaseParallaxObject = new FsmOwnerDefault() });
            page.SetActive(true);

            Frames(60);

            Assert.Equal(new Vector3(2f, 0f, 0f), page.transform.localPosition);
            Assert.Equal(new Vector3(1.2f, 1.2f, 1f), page.transform.localScale);
            Assert.Equal(new Vector3(-1f, 0f, 0f), hills.transform.localPosition);
            Assert.Equal(0.95f, hills.transform.localScale.x, 3);
        }

        [Fact]
        public void RandomMoveFloatsAroundTheStartWithinItsBounds()
        {
            var bird = new GameObject("Bird");
            bird.transform.position = new Vector3(5f, 5f, 1f);
            Machine(bird, new RandomPositionMoveAction { objectToMove = new FsmGameObject { Value = bird }, width = 1f, height = 0.5f, movementDuration = 0.5f });

            var seen = new List<Vector3>();
            for (int i = 0; i < 90; i++)
            {
                Frames(1);
                seen.Add(bird.transform.position);
            }

            Assert.Contains(seen, p => p != new Vector3(5f, 5f, 1f));
            Assert.All(seen, p => Assert.True(Mathf.Abs(p.x - 5f) <= 1f && Mathf.Abs(p.y - 5f) <= 0.5f && p.z == 1f));
        }
    }
}
