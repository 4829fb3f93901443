/*
 * Drives a page's text reveal panel through a PlayMaker machine built in code and checks, frame by
 * frame, what the reader sees and hears: which word group is active, which word carries the red
 * highlight, where groups sit while they fly out and fade in, which narration clip or music plays,
 * and which blur masks are on. The constructor fixes the reader settings each test starts from.
 * Page builds the panel and keeps its machine in _fsm, and the other helpers read groups back by
 * child name. Frame counts are read at 1/30 s per frame, so 15 frames cover a 0.5 s fade.
 */
using System.Linq;
using HutongGames.PlayMaker;
using PRIVARA.Actions;
using PRIVARA.Common.Effects;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using UnityEngine;
using Xunit;
using Sounds = PRIVARA.MiniGames.Audio.Code.Tools.SoundNames;

namespace PRIVARA.Tests
{
    /// <summary>
    /// A page's text reveals driven as the page's reveal state machine drives them: load and show
    /// the first group and play it; Next and Previous step through the groups, flying the group
    /// left out and fading the new one in, then play it.
    /// </summary>
    public class TextRevealTests : TestEngine
    {
        private readonly GameObject _uiRoot;
        /// <summary>
        /// Overwritten by every Page call, so after a page is rebuilt it points at the new page's
        /// machine.
        /// </summary>
        private PlayMakerFSM _fsm;
        /// <summary>
        /// Read only while Page builds the Change state, so a test must set it before calling Page;
        /// it stays zero otherwise.
        /// </summary>
        private float _flyOutDelay;

        /// <summary>
        /// Each test starts on page index 0, in the easy-read version with narration on, and with
        /// the cheat GUI hidden unless the test turns it on.
        /// </summary>
        public TextRevealTests()
        {
            // Created first because Page parents the panel under _uiRoot.
            Program.CreateAudioController();
            _uiRoot = Program.CreateUIRoot();
            CheatKey.showGUI = false;
            ReaderManager.CurrentReader.Settings.NarrationOn = true;
            ReaderManager.CurrentReader.Settings.IsOriginalVersion = false;
            BookStaticData.Instance.CurrentPageIndex = 0;
        }

        /// <summary>
        /// Each transition is written as "Event&gt;State" and split on '&gt;', so "Loaded&gt;Play"
        /// sends the Loaded event to the Play state; an entry without '&gt;' fails with an index
        /// out of range when t[1] is read.
        /// </summary>
        private static FsmState State(string name, string[] transitions, params FsmStateAction[] actions)
        {
            return new FsmState(name, actions) { Transitions = transitions.Select(t => t.Split('>')).Select(t => new FsmTransition(t[0], t[1])).ToArray() };
        }

        private static ProgressTextRevealAction Progress(bool isNext)
        {
            // Both outcomes map to fixed event names: Moved when the group changed, which the
            // states route to Change, and Stay when it could not, which returns to Shown.
            return new ProgressTextRevealAction { isNext = isNext, CanProgress = new FsmEvent("Moved"), CannotProgress = new FsmEvent("Stay") };
        }

        /// <summary>The page's text reveal panel under the UI root, with the state machine that manages it.</summary>
        private GameObject Page(params System.Type[] components)
        {
            // Layer 5 is the UI layer, which SceneCamera in UITests leaves out of its culling
            // mask; extra components such as the auto-play ones arrive through the components
            // argument.
            var panel = new GameObject("TextReveals", components) { layer = 5 };
            panel.transform.SetParent(_uiRoot.transform, false);
            panel.AddComponent<UIPanel>();
            panel.AddComponent<UISystemObject>();
            panel.AddComponent<TextRevealType>();
            _fsm = panel.AddComponent<PlayMakerFSM>();
            // Control runs Load then Play, then waits in Shown. Next passes CheckWaitTimeAction
            // before Progress(true), while Previous runs Progress(false) directly. Moved leads
            // through Change back to Play, and Stay returns to Shown. NoText has no way out.
            _fsm.Fsm.States = new[]
            {
                State("Load", new[] { "Loaded>Play", "NoText>NoText" },
                    new ListenForTextRevealEvent { OnNextClicked = new FsmEvent("Loaded"), OnNoTextReveals = new FsmEvent("NoText") }, new LoadTextRevealAction()),
                State("NoText", new string[0]),
                State("Shown", new[] { "Next>Next", "Previous>Previous" }),
                State("Next", new[] { "FINISHED>Progress" }, new CheckWaitTimeAction()),
                State("Progress", new[] { "Moved>Change", "Stay>Shown" }, Progress(true)),
                State("Previous", new[] { "Moved>Change", "Stay>Shown" }, Progress(false)),
                State("Change", new[] { "FINISHED>Play" },
                    new FlyOutTextRevealAction { TextReveal = TemporalSelection.Previous, Direction = OutOfScreenDirection.Left, MoveBy = new FsmVector2(), time = 0.5f, delay = _flyOutDelay, isMoveWordByWord = false, childMovementInterval = 0f },
                    new FadeTextRevealAction { duration = 0.5f, fadeType = FadeType.FadeIn, temporalSelection = TemporalSelection.Current }),
                State("Play", new[] { "FINISHED>Shown" }, new PlayTextReveal { HighlightColor = new FsmColor { Value = Color.red } }),
            };
            return panel;
        }

        private static GameObject Group(GameObject page, int group)
        {
            // Groups are children named TextReveal_0, TextReveal_1 and so on; Find returns null
            // for a missing one, so the .gameObject access then throws.
            return page.transform.Find("TextReveal_" + group).gameObject;
        }

        private static string[] Words(GameObject page, int group)
        {
            // Label texts come back in child order; the highlighted word carries NGUI's [FF0000]
            // colour prefix, which matches the red HighlightColor given to PlayTextReveal.
            return Group(page, group).GetComponentsInChildren<UILabel>().Select(label => label.text).ToArray();
        }

        [Fact]
        public void WordGroupsStepNextAndPreviousWithFadeAndFlyOut()
        {
            var page = Page();
            // Three frames let Load and Play run, so the first group is shown with its first word
            // highlighted and the next arrow is cloned under it.
            Frames(3);
            Assert.Equal("Shown", _fsm.Fsm.ActiveStateName);
            Assert.Equal(new[] { "[FF0000]Tom", "has", "a", "red", "kite." }, Words(page, 0));
            Assert.False(Group(page, 1).activeSelf);
            var next = Group(page, 0).transform.Find("NextTextReveal(Clone)").GetComponent<UISprite>();
            Assert.Equal(("NextTextReveal", new Vector3(400, -60, 0)), (next.spriteName, next.transform.localPosition));

            _fsm.SendEvent("Next");
            // Nine frames into Next the machine is in Change: group 1 is partway through its 0.5 s
            // fade and group 0 partway along its leftward flight.
            Frames(9);
            Assert.Equal("Change", _fsm.Fsm.ActiveStateName);
            Assert.InRange(Group(page, 1).GetComponentInChildren<UILabel>().alpha, 0.4f, 0.7f);
            Assert.InRange(Group(page, 0).transform.localPosition.x, -900f, -300f);
            // Fifteen more frames finish Change and Play. Group 0 is put back at its rest position
            // (0, 200, 0) and deactivated, group 1 is fully opaque, and group 1's narration clip
            // plays.
            Frames(15);
            Assert.Equal("Shown", _fsm.Fsm.ActiveStateName);
            Assert.Equal(new Vector3(0, 200, 0), Group(page, 0).transform.localPosition);
            Assert.False(Group(page, 0).activeSelf);
            Assert.Equal(1f, Group(page, 1).GetComponentInChildren<UILabel>().alpha);
            Assert.Equal(new[] { "[FF0000]The", "wind", "takes", "it", "up", "high." }, Words(page, 1));
            Assert.True(AudioController.IsPlaying("Page01_EasyRead_1"));

            // The test expects Next on group 1 to leave it current and instead flag that the next
            // page should load.
            _fsm.SendEvent("Next");
            Frames(2);
            Assert.Equal(1, TextRevealManager.Instance.CurrentTextRevealGroupID);
            Assert.True(TextRevealManager.Instance.ShouldLoadNextPage);

            // Going back reactivates group 0 and hides group 1; the test expects
            // TextRevealProgress to read 2 afterwards.
            _fsm.SendEvent("Previous");
            Frames(25);
            Assert.True(Group(page, 0).activeSelf);
            Assert.False(Group(page, 1).activeSelf);
            Assert.Equal(2, TextRevealManager.Instance.TextRevealProgress);
        }

        [Fact]
        public void FlyOutWaitsItsDelayAndFinishesAtOnceWhenNoGroupWasLeft()
        {
            // Set before Page so the fly-out in Change gets a 0.5 s delay.
            _flyOutDelay = 0.5f;
            var page = Page();
            // A global FlyOut transition lets the test jump straight into Change later on.
            _fsm.Fsm.GlobalTransitions = new[] { new FsmTransition("FlyOut", "Change") };
            Frames(3);
            _fsm.SendEvent("Next");
            // The 0.5 s delay is 15 frames, so 9 frames after Next group 0 is still at rest. After
            // 24 frames it is moving, and after 44 the machine is back in Shown with group 0
            // reset.
            Frames(9);
            Assert.Equal(new Vector3(0, 200, 0), Group(page, 0).transform.localPosition);
            Frames(15);
            Assert.InRange(Group(page, 0).transform.localPosition.x, -900f, -100f);
            Frames(20);
            Assert.Equal("Shown", _fsm.Fsm.ActiveStateName);
            Assert.Equal(new Vector3(0, 200, 0), Group(page, 0).transform.localPosition);

            // Here the fly-out has no group left to move. Change's 0.5 s fade alone takes 15
            // frames, so leaving Change within 16 frames shows the fly-out finished at once
            // instead of waiting out its delay and flight.
            TextRevealManager.Instance.Instantiate();
            TextRevealManager.Instance.NextTextReveal();
            _fsm.SendEvent("FlyOut");
            Frames(16);
            Assert.NotEqual("Change", _fsm.Fsm.ActiveStateName);
        }

        [Fact]
        public void APageWithoutTextRevealsSaysSo()
        {
            // Page index 5 has no text reveals, so Load raises OnNoTextReveals and the machine
            // stays in NoText.
            BookStaticData.Instance.CurrentPageIndex = 5;
            Page();
            Frames(2);
            Assert.Equal("NoText", _fsm.Fsm.ActiveStateName);
            Assert.Equal(0, TextRevealManager.Instance.TotalTextReveals);
        }

        [Fact]
        public void NarrationPlaysTheGroupsClipAndHighlightsItsWordsOnItsCuesWhileNarrationIsOn()
        {
            var page = Page();
            Frames(3);
            // Single also checks that exactly one audio object plays the group's clip.
            AudioObject voiceOver = AudioController.GetPlayingAudioObjects("Page01_EasyRead_0").Single();
            Assert.Equal(2f, voiceOver.clipLength);
            Assert.Equal(new[] { "[FF0000]Tom", "has", "a", "red", "kite." }, Words(page, 0));
            // After 15 frames (0.5 s) the highlight has moved on its cue to the second word.
            Frames(12);
            Assert.Equal(new[] { "Tom", "[FF0000]has", "a", "red", "kite." }, Words(page, 0));

            // With narration off the highlight is cleared while the voice-over object keeps
            // playing.
            ReaderManager.CurrentReader.Settings.NarrationOn = false;
            this.PostEvent(new NarrationToggledEvent(false));
            Frames(15);
            Assert.Equal(new[] { "Tom", "has", "a", "red", "kite." }, Words(page, 0));
            Assert.True(voiceOver.IsPlaying());

            // Turning narration back on restarts both: within one frame the first word is
            // highlighted again and the clip's time is back near zero.
            ReaderManager.CurrentReader.Settings.NarrationOn = true;
            this.PostEvent(new NarrationToggledEvent(true));
            Frames(1);
            Assert.Equal(new[] { "[FF0000]Tom", "has", "a", "red", "kite." }, Words(page, 0));
            Assert.InRange(voiceOver.audioTime, 0f, 0.1f);
        }

        [Fact]
        public void NarrationSwitchedOnAgainRestartsTheHighlightOnce()
        {
            var page = Page();
            Frames(15);
            // Narration is already on. Posting the toggle again at frame 15 restarts the
            // highlight, and 26 frames later it sits on the third word, which is where a single
            // restart leaves it.
            this.PostEvent(new NarrationToggledEvent(true));
            Frames(26);
            Assert.Equal(new[] { "Tom", "has", "[FF0000]a", "red", "kite." }, Words(page, 0));
        }

        [Fact]
        public void AutoPlayMovesOnAfterTheGroupsWaitAndTheWaitBeforeTheNextGroup()
        {
            // For group 0, AutoPlayTextRevealButton is given a 1 s wait and
            // WaitTimeForNextTextReveal a 0.5 s wait.
            var page = Page(typeof(AutoPlayTextRevealButton), typeof(WaitTimeForNextTextReveal));
            page.GetComponent<AutoPlayTextRevealButton>().AutoPlayButtons = new() { new WaitTimeForNextTextRevealData { TextRevealGroupId = 0, WaitTime = 1f } };
            page.GetComponent<WaitTimeForNextTextReveal>().WaitDuration = new() { new WaitTimeForNextTextRevealData { TextRevealGroupId = 0, WaitTime = 0.5f } };
            // At 30 frames (1 s) group 0 is still shown; by 44 frames the machine has entered
            // Next, and two frames later group 1 is current.
            Frames(30);
            Assert.Equal("Shown", _fsm.Fsm.ActiveStateName);
            Frames(14);
            Assert.Equal("Next", _fsm.Fsm.ActiveStateName);
            Frames(2);
            Assert.Equal(1, TextRevealManager.Instance.CurrentTextRevealGroupID);
        }

        [Fact]
        public void AutoPlayMovesOnAtTheMusicsTime()
        {
            var page = Page(typeof(AutoPlayTextRevealMusic));
            var autoPlay = page.GetComponent<AutoPlayTextRevealMusic>();
            autoPlay.musicName = Sounds.Music.IN_GAME_MUSIC;
            // Group 0 moves on at 2 s of music time: at 55 frames (about 1.83 s) it is still
            // current, and at 65 frames (about 2.17 s) group 1 is current.
            autoPlay.AutoPlayButtons = new() { new WaitTimeForNextTextRevealData { TextRevealGroupId = 0, WaitTime = 2f } };
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            Frames(55);
            Assert.Equal(0, TextRevealManager.Instance.CurrentTextRevealGroupID);
            Frames(10);
            Assert.Equal(1, TextRevealManager.Instance.CurrentTextRevealGroupID);
        }

        [Fact]
        public void EasyAndOriginalVersionsPickTheirText()
        {
            var page = Page();
            // Turning on the cheat GUI exposes the "Showing in: EasyRead" button clicked below,
            // which switches the reader to the original version.
            CheatKey.showGUI = true;
            Frames(3);
            // The highlight markup is stripped so the words can be compared as one sentence.
            Assert.Equal("Tom has a red kite.", string.Join(" ", Words(page, 0)).Replace("[FF0000]", string.Empty));

            Engine.QueueClick("Showing in: EasyRead");
            Frames(1);
            Assert.True(ReaderManager.CurrentReader.Settings.IsOriginalVersion);
            // The page is destroyed and rebuilt so Load picks up the new setting. The original
            // text and clip then replace the easy-read ones, and the easy-read clip is no longer
            // registered at all.
            Object.DestroyImmediate(page);
            page = Page();
            Frames(3);
            Assert.Equal("Tom had a bright red kite,", string.Join(" ", Words(page, 0)).Replace("[FF0000]", string.Empty));
            Assert.True(AudioController.IsPlaying("Page01_OriginalRead_0"));
            Assert.Null(AudioController.GetAudioItem("Page01_EasyRead_0"));
        }

        [Fact]
        public void BlurMasksFollowTheReadingVersionOnTheGroupShown()
        {
            new GameObject("Camera", typeof(Camera));
            var masks = new GameObject("Masks");
            // The test expects the original version to enable only the third blur and easy read
            // only the first, while group 0 is shown.
            foreach (string mask in new[] { "Page01_ER_A", "Page01_ER_B", "Page01_OR_A" })
            {
                masks.AddComponent<MaskedBlur>().blurMask = new Texture { name = mask };
            }

            masks.AddComponent<BlurMaskReadType>();
            Page();
            Frames(3);
            // The blurs are read from the camera FindCamera picks for the masks object, and their
            // enabled flags are checked one frame after each change of setting.
            var blurs = UIManager.FindCamera(masks).GetComponents<MaskedBlur>();
            ReaderManager.CurrentReader.Settings.IsOriginalVersion = true;
            Frames(1);
            Assert.Equal(new[] { false, false, true }, blurs.Select(b => b.enabled));

            ReaderManager.CurrentReader.Settings.IsOriginalVersion = false;
            Frames(1);
            Assert.Equal(new[] { true, false, false }, blurs.Select(b => b.enabled));
        }

        [Fact]
        public void GoingBackToAMergedGroupOnceTheClipBeforeHasEndedPlaysItsOwnClip()
        {
            ReaderManager.CurrentReader.Settings.IsOriginalVersion = true;
            // Page index 2 in the original version; after two Nexts, 120 frames (4 s) let every
            // clip end, which the empty playing list confirms.
            BookStaticData.Instance.CurrentPageIndex = 2;
            var page = Page();
            Frames(3);
            _fsm.SendEvent("Next");
            Frames(25);
            _fsm.SendEvent("Next");
            Frames(120);
            Assert.Empty(AudioController.GetPlayingAudioObjects());

            // Going back to group 1 plays that group's own clip and puts the highlight on one of
            // its words.
            _fsm.SendEvent("Previous");
            Frames(25);
            Assert.Equal(1, TextRevealManager.Instance.CurrentTextRevealGroupID);
            Assert.True(AudioController.IsPlaying("Page03_OriginalRead_1"));
            Assert.Contains(Words(page, 1), word => word.StartsWith("[FF0000]"));
        }

        [Fact]
        public void BlursAnEarlierPageLeftOnTheCameraStayOff()
        {
            new GameObject("Camera", typeof(Camera));
            var earlier = new GameObject("Masks");
            earlier.AddComponent<MaskedBlur>().blurMask = new Texture { name = "Page01_OR_A" };
            earlier.AddComponent<BlurMaskReadType>();
            // The loading-page event is posted while the earlier page's masks still exist, and
            // that object is destroyed before the next page's masks are built.
            this.PostEvent(new LoadingPageEvent());
            Object.DestroyImmediate(earlier);
            var masks = new GameObject("Masks");
            masks.AddComponent<MaskedBlur>().blurMask = new Texture { name = "Page02_OR_A" };
            masks.AddComponent<BlurMaskReadType>();
            Page();
            Frames(3);

            ReaderManager.CurrentReader.Settings.IsOriginalVersion = true;
            Frames(1);

            // The camera carries both pages' blurs; the original-version setting switches on only
            // the current page's blur, and the earlier page's blur stays off.
            Assert.Equal(new[] { false, true }, UIManager.FindCamera(masks).GetComponents<MaskedBlur>().Select(b => b.enabled));
        }

        [Fact]
        public void AGroupMergedWithTheNextGoesOnInOneBreathAndAMusicGroupPlaysAsMusic()
        {
            ReaderManager.CurrentReader.Settings.IsOriginalVersion = true;
            BookStaticData.Instance.CurrentPageIndex = 2;
            // Set before the music starts, so the in-game music's first sub-item has an ideal
            // transition point at 3 s.
            AudioController.GetAudioItem(Sounds.Music.IN_GAME_MUSIC).subItems[0].idealTransitionPoints = new[] { 3f };
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            var page = Page();
            Frames(3);
            var manager = TextRevealManager.Instance;
            // Before any move the manager flags a next-page load and no reload, and group 2's clip
            // is registered in the music category.
            Assert.True(manager.ShouldLoadNextPage);
            Assert.False(manager.ShouldReloadPage);
            Assert.Equal(Sounds.Category.Music, AudioController.GetAudioItem("Page03_OriginalRead_2").category.Name);

            // Moving on from group 0 leaves its clip playing without starting group 1's clip, and
            // flips the flags to a page reload.
            _fsm.SendEvent("Next");
            Frames(25);
            Assert.True(AudioController.IsPlaying("Page03_OriginalRead_0"));
            Assert.False(AudioController.IsPlaying("Page03_OriginalRead_1"));
            Assert.True(manager.ShouldReloadPage);
            Assert.False(manager.ShouldLoadNextPage);

            _fsm.SendEvent("Next");
            Frames(25);
            Assert.False(AudioController.IsPlaying("Page03_OriginalRead_0"));
            Assert.Equal(Sounds.Music.IN_GAME_MUSIC, AudioController.GetCurrentMusic().audioID);
            // About 93 frames (3.1 s) have now passed since the music started, past the 3 s
            // transition point. At 53 frames the in-game music was still current; now group 2's
            // clip has replaced it as music and its words are highlighted.
            Frames(40);
            Assert.Equal("Page03_OriginalRead_2", AudioController.GetCurrentMusic().audioID);
            Assert.Contains(Words(page, 2), word => word.StartsWith("[FF0000]"));
            Assert.True(manager.ShouldLoadNextPage);
        }
    }
}
