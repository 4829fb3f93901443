/*
 * Runs a zap action in a state machine and a touched loot item for one or two engine frames, then
 * checks the transforms that result.
 */
using HutongGames.PlayMaker;
using PRIVARA.iBook;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class ZapAndLootItemTests : TestEngine
    {
        [Fact]
        public void ZapStretchesTheLightningFromItsPivotToTheZappedObject()
        {
            var pivot = new GameObject("Pivot");
            var bolt = new GameObject("Bolt");
            bolt.transform.SetParent(pivot.transform, false);
            bolt.transform.localPosition = new Vector3(50f, 0f);
            bolt.AddComponent<UISprite>();
            var zapper = bolt.AddComponent<Zapper>();
            // The bolt sits 50 units along the pivot's right axis. After one frame, the zap is
            // expected to turn that axis to point up, stretch the pivot to x scale 2 and count one
            // zap on the Zapper.
            var machine = UITests.Machine(new FsmState("Zap", new ZapAction { LightningObjectPivot = pivot }));
            machine.transform.position = new Vector3(0f, 199.9f);
            Frames(1);

            Assert.True((pivot.transform.right - Vector3.up).magnitude < 1e-4f, pivot.transform.right.ToString());
            Assert.Equal(2f, pivot.transform.localScale.x, 3);
            Assert.Equal(1, zapper.WhimsZapped);
        }

        [Fact]
        public void ADraggedLootItemIsKeptOnScreen()
        {
            // Layer 5 is Unity's built-in UI layer, and the collider added below gives a touch
            // something to hit.
            var item = new GameObject("Loot") { layer = 5 };
            item.transform.SetParent(Program.CreateUIRoot().transform, false);
            item.transform.localPosition = new Vector3(500f, 0f);
            item.AddComponent<UISprite>();
            item.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            item.AddComponent<LootItem>();
            item.AddComponent<KeepOnScreen>();
            Frames(1);
            // A touch begins at (1000, 384) while the item sits at x 500. After two frames, the
            // item is expected to rest at x 462.
            Engine.QueueTouch(new Vector2(1000f, 384f), TouchPhase.Began);
            Frames(2);

            Assert.Equal(462f, item.transform.localPosition.x, 2);
        }
    }
}
