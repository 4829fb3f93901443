/*
 * Tests the mini-game actions that record results on ReaderManager.CurrentReader: the drag puzzle
 * whose completion frees Minkus, the flyer's score keeping, and the intro video analytics event.
 * Puzzle registers each piece with a PuzzleGame together with a slot fixed by the piece's index.
 * Each test then drives the game with queued touches or machine events and reads back the reader's
 * settings and the captured output.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using PRIVARA.iBook.BI.Actions;
using PRIVARA.iBook.MiniGames.PlayMaker.Actions.Reader;
using UnityEngine;
using Xunit;
using static PRIVARA.Tests.UITests;

namespace PRIVARA.Tests
{
    /// <summary>
    /// Mini-game jobs that keep what the reader did on the current reader, run through their
    /// PlayMaker actions with the readers read afresh. Puzzle pieces lie under the UI root, where
    /// one unit is one pixel.
    /// </summary>
    public class MiniGameReaderTests : ReaderTestEngine
    {
        /// <summary>A puzzle of pieces at these local positions, each with its slot 100 pixels above.</summary>
        private static List<GameObject> Puzzle(params Vector3[] positions)
        {
            // Depth i + 1 stacks later pieces above earlier ones; touching a piece is expected to
            // lift it to the top, as the first test checks.
            var uiRoot = GameObject.Find("UI Root");
            var pieces = positions.Select((position, i) =>
            {
                var piece = Child(uiRoot, "Piece" + i, position, typeof(UISprite), typeof(UIDragPuzzleObject));
                piece.GetComponent<UISprite>().depth = i + 1;
                piece.GetComponent<UIDragPuzzleObject>().target = piece.transform;
                return piece;
            }).ToList();
            var puzzle = new GameObject("Puzzle").AddComponent<PuzzleGame>();
            puzzle.objects = pieces;
            // Slot i is at (i × 300, 100), so piece 1 placed at (300, 115) lies 15 above its slot,
            // and piece 2 at (615, 100) lies 15 to the right of its slot.
            puzzle.puzzleObjects = pieces.Select((piece, i) => new PuzzleObject { puzzleObject = piece, puzzlePosition = new Vector3(i * 300f, 100f) }).ToList();
            return pieces;
        }

        private static PlayMakerFSM MinkusFreedWhenPuzzleFinished()
        {
            return Machine(State("Puzzle", FsmEvent.FinishedName, "Freed", new PuzzleFinishedAction()), new FsmState("Freed"));
        }

        [Fact]
        public void PieceDraggedNearItsSlotSnapsInAndTheFinishedPuzzleFreesMinkus()
        {
            var pieces = Puzzle(new Vector3(0f, -20f), new Vector3(300f, 100f));
            var machine = MinkusFreedWhenPuzzleFinished();
            Frames(1);
            // The piece's world position is turned into screen pixels through the camera that
            // draws it, so queued touches land on the piece.
            Vector2 point = UIManager.FindCamera(pieces[0]).WorldToScreenPoint(pieces[0].transform.position);
            Engine.QueueTouch(point, TouchPhase.Began);
            Frames(1);
            // After the touch, piece 0's depth has gone from 1 to 2 and piece 1's from 2 to 1.
            var raised = pieces.Select(p => p.GetComponent<UISprite>().depth).ToArray();
            Engine.QueueTouch(point + new Vector2(0f, 60f), TouchPhase.Moved);
            Frames(1);
            // A 60-pixel drag moves the piece from -20 to 40.
            float dragged = pieces[0].transform.localPosition.y;
            // At +110 the piece would be at (10, 90), less than 15 from its slot (0, 100) on each
            // axis, so it snaps in and the puzzle completes in this same frame, with the click and
            // success sounds.
            Engine.QueueTouch(point + new Vector2(10f, 110f), TouchPhase.Moved);
            Frames(1);
            bool freedAtOnce = ReaderManager.CurrentReader.Settings.IsMinkusPuzzleComplete;
            bool click = AudioController.IsPlaying("minkusGameClick");
            Engine.QueueTouch(point + new Vector2(10f, 200f), TouchPhase.Moved);
            Frames(1);

            Assert.Equal(new[] { 2, 1 }, raised);
            Assert.Equal(40f, dragged, 3);
            Assert.Equal(new Vector2(0f, 100f), (Vector2)pieces[0].transform.localPosition);
            Assert.True(freedAtOnce && click && AudioController.IsPlaying("minkusGameSucceed"));
            Assert.Equal("Freed", machine.Fsm.ActiveStateName);
            Assert.Contains("p17.PuzzleComplete", Output.ToString());
        }

        [Fact]
        public void OnlyAPieceLessThanFifteenAwayOnBothAxesSnapsAndTheRestKeepThePuzzleOpen()
        {
            // Piece 0 is 14.9 off on each axis and snaps in; pieces 1 and 2 are exactly 15 off on
            // one axis and stay put, so the limit is strictly below 15 and the puzzle stays open.
            var pieces = Puzzle(new Vector3(14.9f, 85.1f), new Vector3(300f, 115f), new Vector3(615f, 100f));
            var machine = MinkusFreedWhenPuzzleFinished();
            Frames(2);

            Assert.Equal(new[] { "(0.0, 100.0)", "(300.0, 115.0)", "(615.0, 100.0)" }, pieces.Select(p => ((Vector2)p.transform.localPosition).ToString()));
            // A snapped piece has its drag component disabled.
            Assert.Equal(new[] { false, true, true }, pieces.Select(p => p.GetComponent<UIDragPuzzleObject>().enabled));
            Assert.Equal("Puzzle", machine.Fsm.ActiveStateName);
            Assert.False(ReaderManager.CurrentReader.Settings.IsMinkusPuzzleComplete);
        }

        [Fact]
        public void FlyerScoreIsKeptOnTheReaderOnlyWhenItBeatsTheHighScore()
        {
            FsmInt score = new FsmInt { Name = "score" }, highScore = new FsmInt { Name = "highScore" };
            var keep = Action<SetMiniGameScoreAction>(a => { a.score = score; a.MiniGame = MiniGameName.SilverWingFlyer; a.NewHighScore = new FsmEvent("NEW"); a.LowScore = new FsmEvent("LOW"); });
            var read = Action<GetMiniGameScoreAction>(a => { a.HighScore = highScore; a.MiniGame = MiniGameName.SilverWingFlyer; });
            var machine = Machine(new FsmState("Played") { Transitions = new[] { new FsmTransition("SCORED", "Scoring") } },
                new FsmState("Scoring", keep) { Transitions = new[] { new FsmTransition("NEW", "NewHighScore"), new FsmTransition("LOW", "LowScore") } },
                State("NewHighScore", "PLAYED", "Played", read), State("LowScore", "PLAYED", "Played", read));
            Frames(1);

            // Each score is set, SCORED takes Scoring to NewHighScore or LowScore, where the high
            // score is read, and PLAYED returns to Played. 1200 is new, the second 1200 only ties
            // and counts as low, 800 is low, and 1500 beats 1200.
            var seen = new[] { 1200, 1200, 800, 1500 }.Select(value =>
            {
                score.Value = value;
                machine.SendEvent("SCORED");
                string shown = machine.Fsm.ActiveStateName + " " + highScore.Value;
                machine.SendEvent("PLAYED");
                return shown;
            }).ToArray();

            Assert.Equal(new[] { "NewHighScore 1200", "LowScore 1200", "LowScore 1200", "NewHighScore 1500" }, seen);
            // Only the flyer's slot, the first in Scores, holds the best score; the other stays 0.
            Assert.Equal(new[] { 1500, 0 }, ReaderManager.CurrentReader.Settings.Scores);
        }

        [Fact]
        public void IntroVideoPlayedIsReportedForTheCurrentReader()
        {
            // A new reader is made current so the event carries that reader's id.
            ReaderManager.CreateReader("Ann");
            ReaderManager.SetCurrentReader("Ann");
            Machine(new FsmState("Intro", new BISendIntroVideoPlayedAction()));
            Frames(1);

            Assert.Contains("customEvent IntroVideoPlayed l=0 data={\"ReaderId\":\"1\"}", Output.ToString());
        }
    }
}
