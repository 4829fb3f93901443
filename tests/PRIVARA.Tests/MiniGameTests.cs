/*
 * Drives the Giggle Pigs and Silver Wing Flyer mini-game actions through PlayMaker machines and
 * checks what they leave in shared Fsm variables, audio, UI objects, transforms and the analytics
 * lines in the captured output. Dialog prefabs are built under an inactive root. Plane movement
 * actions of every version are made by Plane, which fills fields by name through reflection and
 * skips names a version lacks. The grid indices, animation name and target point live in fields
 * shared by the plane tests, so each test reads the last values an action wrote there; analytics
 * events are read back by EventData, one line per event name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using HutongGames.PlayMaker;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using PRIVARA.iBook.BI;
using PRIVARA.iBook.BI.Actions;
using PRIVARA.iBook.MiniGames;
using PRIVARA.iBook.MiniGames.GigglePigs;
using PRIVARA.iBook.MiniGames.PlayMaker.Actions.Device;
using PRIVARA.iBook.MiniGames.PlayMaker.Actions.Environment;
using PRIVARA.iBook.MiniGames.SilverwingFlyer;
using PRIVARA.iBook.UI;
using UnityEngine;
using Xunit;
using static PRIVARA.Tests.UITests;
using Sounds = PRIVARA.MiniGames.Audio.Code.Tools.SoundNames;

namespace PRIVARA.Tests
{
    /// <summary>
    /// Mini-game jobs run through their PlayMaker actions, with touches and gyroscope readings
    /// fed through the engine stand-in. The plane flies at the scene camera's centre, 10 units
    /// ahead of it, on a 3 by 3 grid whose middle point is (1, 1).
    /// </summary>
    public class MiniGameTests : TestEngine
    {
        /// <summary>
        /// Inactive root on layer 5, Unity's built-in UI layer; the children that Prefab adds under
        /// it are inactive templates for the show-dialog actions.
        /// </summary>
        private readonly GameObject _prefabs = new GameObject("Prefabs") { layer = 5 };
        /// <summary>
        /// Start values of 1 put the plane at the grid's middle; the asserts map index i to
        /// viewport 0.25 + 0.25 × i, so 0 is 0.25 and 2 is 0.75.
        /// </summary>
        private readonly FsmInt _x = new FsmInt { Name = "x", Value = 1 }, _y = new FsmInt { Name = "y", Value = 1 };
        private readonly FsmString _animation = new FsmString { Name = "animation" };
        private readonly FsmVector3 _target = new FsmVector3 { Name = "target" };

        public MiniGameTests()
        {
            _prefabs.SetActive(false);
        }

        /// <summary>
        /// Adds a panel child with a data context and a UISystemObject, to be passed as an action's
        /// uiObjectPrefab.
        /// </summary>
        private UISystemObject Prefab(string name)
        {
            return Child(_prefabs, name, Vector3.zero, typeof(UIPanel), typeof(NguiDataContext)).AddComponent<UISystemObject>();
        }

        /// <summary>
        /// A plane movement action on the scene camera, with those of the fields its versions share
        /// by name that it has set; each bank animation is named as its field.
        /// </summary>
        private T Plane<T>(GameObject plane, System.Action<T> setup) where T : FsmStateAction, new()
        {
            return Action<T>(a =>
            {
                // Every FsmString field ending in Animation is given its own name as its value, so
                // the chosen bank can be read back from _animation, for example
                // bankRightAnimation.
                foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(FsmString) && f.Name.EndsWith("Animation")))
                {
                    field.SetValue(a, new FsmString { Value = field.Name });
                }
                // Fields the versions may share: the plane, the scene camera, the camera distance
                // that matches the depth the asserts pass to ViewportToWorldPoint, and the shared
                // animation and target variables.
                var shared = new Dictionary<string, object> { { "plane", (FsmGameObject)plane }, { "viewPortCamera", (FsmObject)SceneCamera() }, { "planeCameraDistance", (FsmFloat)10f },
                    { "animationToPlay", _animation }, { "animationToPlaySpeed", new FsmFloat() }, { "positionToReach", _target } };
                foreach (var field in shared)
                {
                    // GetField gives null for a name this version lacks, and ?. skips it; setup
                    // runs last so it can override anything set here.
                    typeof(T).GetField(field.Key)?.SetValue(a, field.Value);
                }
                setup(a);
            });
        }

        private UpdatePlaneMovementAction GridMove(GameObject plane, FsmVector2 tap, FsmBool swipe, FsmFloat angle)
        {
            return Plane<UpdatePlaneMovementAction>(plane, a =>
            {
                a.tapInput = tap;
                a.swipeDetected = swipe;
                a.swipeAngle = angle;
                // The banking test expects a tap at viewport x 0.55, 0.05 right of the plane, to
                // fall inside this 0.1 dead zone.
                a.deadZoneDistance = 0.1f;
                a.worldPositionXIndex = _x;
                a.worldPositionYIndex = _y;
            });
        }

        /// <summary>A finger's strokes along x, a frame each; the swipe count after each.</summary>
        private static int[] Strokes(FsmInt swipes, params (float x, TouchPhase phase)[] touches)
        {
            // Each touch is queued at height 400 and one frame is stepped before the count is
            // read, so the result lines up with the touches.
            return touches.Select(touch =>
            {
                Engine.QueueTouch(new Vector2(touch.x, 400f), touch.phase);
                Frames(1);
                return swipes.Value;
            }).ToArray();
        }

        /// <summary>The audio controller, with a giggle of ten seconds among its sounds.</summary>
        private static void Giggle()
        {
            Program.CreateAudioController();
            // A clip of 1000 samples at 100 Hz lasts ten seconds, long enough to still be playing
            // when the tests check it.
            AudioController.AddToCategory(AudioController.GetCategory(Sounds.Category.SoundFX),
                new AudioItem { Name = "giggle", subItems = new[] { new AudioSubItem { Clip = AudioClip.Create("giggle", 1000, 1, 100, false, false) } } });
        }

        private static FsmEvent Event(string name)
        {
            return new FsmEvent(name);
        }

        /// <summary>The log line of the analytics event of this name.</summary>
        private string EventData(string eventName)
        {
            // Single throws unless exactly one line names the event, so an event sent twice or not
            // at all fails the test.
            return Output.ToString().Split('\n').Single(line => line.Contains("customEvent " + eventName + " "));
        }

        [Fact]
        public void StrokesToAndFroTickleThePigWithTheSwipeViewAndAGiggle()
        {
            Giggle();
            Program.CreateUIRoot();
            var prefab = Prefab("SwipeTickle");
            Label(prefab, "Count", "SwipeCount");
            FsmInt swipes = new FsmInt { Name = "swipes" };
            FsmFloat speed = new FsmFloat { Name = "speed" };
            var detect = Action<MiniGameDetectTickleAction>(a => { a.minSwipeDistanceThreshold = 50f; a.targetSwipeCount = 3; a.swipeSpeedMinTime = 0.1f; a.swipeSpeedMaxTime = 0.5f; a.swipeSpeedOutputVariable = speed; a.swipeCount = swipes; a.tickleDetectedEvent = Event("TICKLED"); });
            var view = Action<ShowGigglePigsSwipeTickleViewAction>(a => { a.uiObjectPrefab = prefab; a.swipeCount = swipes; });
            var giggle = new PlaySoundOnVariableMagnitude { variableToCheck = speed, minimumValue = 0.5f, soundToPlay = "giggle" };
            var machine = Machine(State("Tickling", "TICKLED", "Tickled", detect, view, giggle), new FsmState("Tickled"));

            // Fifteen frames give the view action time to bring up its UI object, whose label
            // shows the swipe count.
            Frames(15);
            var label = view.UIObject.GetComponentInChildren<UILabel>();
            // Going from 100 to 300 and back counts a swipe on the reversal, and back to 300 a
            // second one, so the label reads 2 and the state is still Tickling; the next reversal
            // to 100 reaches the target of 3 and sends TICKLED.
            Strokes(swipes, (100f, TouchPhase.Began), (300f, TouchPhase.Moved), (100f, TouchPhase.Moved), (300f, TouchPhase.Moved));
            var shown = new[] { label.text, machine.Fsm.ActiveStateName };
            // Read before the last stroke: the stroke speed is expected to have passed the 0.5
            // minimum by then.
            bool giggling = AudioController.IsPlaying("giggle");
            Strokes(swipes, (100f, TouchPhase.Moved));

            Assert.Equal(new[] { "2", "Tickling" }, shown);
            Assert.True(giggling);
            Assert.Equal("Tickled", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void ASwipeCountsWhereAStrokePastTheThresholdTurnsBackAndLiftingStartsAgain()
        {
            FsmInt swipes = new FsmInt { Name = "swipes" };
            var detect = Action<MiniGameDetectTickleAction>(a => { a.minSwipeDistanceThreshold = 50f; a.targetSwipeCount = 9; a.swipeSpeedMinTime = 0.1f; a.swipeSpeedMaxTime = 0.5f; a.swipeSpeedOutputVariable = new FsmFloat(); a.swipeCount = swipes; });
            Machine(new FsmState("Tickling", detect));
            Frames(1);

            // Trace: 100 to 140 is only 40, under the 50 threshold, so turning back counts
            // nothing; 300 then back to 250 counts the first swipe, 100 then back to 150 the
            // second, and lifting the finger resets the count to 0.
            int[] counts = Strokes(swipes, (100f, TouchPhase.Began), (140f, TouchPhase.Moved), (100f, TouchPhase.Moved),
                (300f, TouchPhase.Moved), (250f, TouchPhase.Moved), (100f, TouchPhase.Moved), (150f, TouchPhase.Moved), (150f, TouchPhase.Ended));

            Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 2, 0 }, counts);
        }

        [Fact]
        public void TheAnimationsSoundPlaysWhileTheValueIsHighAndFadesAwayWhenItFalls()
        {
            Giggle();
            var pig = new GameObject("Pig");
            var animation = pig.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = "wriggle", length = 5f };
            animation.Play();
            // Starts above thresholdUp 0.5 so the sound begins; the later value 0.1 is below
            // thresholdDown 0.2, so the sound fades.
            FsmFloat speed = 1f;
            Machine(new FsmState("Tickled", new PlaySoundOnVariableMagnitudeAnimation
            {
                animatedGameObject = pig, variableToCheck = speed, thresholdUp = 0.5f, thresholdDown = 0.2f,
                animationSounds = new[] { new PRIVARA.iBook.MiniGames.AnimationSound { animationName = "wriggle", soundName = "giggle" } }
            }));

            Frames(2);
            var giggle = AudioController.GetPlayingAudioObjects("giggle").Single().audio;
            float loud = giggle.volume;
            speed.Value = 0.1f;
            Frames(30);

            Assert.True(loud > 0f);
            // Thirty frames after the drop the volume must be down to a fifth of its level or
            // less.
            Assert.InRange(giggle.volume, 0f, 0.2f * loud);
        }

        [Fact]
        public void TapBesideThePlaneBanksItToTheNextGridPointThatWay()
        {
            var plane = new GameObject("Plane");
            FsmVector2 tap = new FsmVector2 { Name = "tap" };
            var move = GridMove(plane, tap, false, 0f);
            var machine = Machine(State("Idle", "TAP", "Move"), State("Move", FsmEvent.FinishedName, "Idle", move));
            Frames(1);

            // Taps are viewport points with the plane at the centre; each TAP enters Move, whose
            // action finishes back to Idle so the next TAP is taken.
            var seen = new[] { new Vector2(0.9f, 0.5f), new Vector2(0.9f, 0.9f), new Vector2(0.55f, 0.5f) }.Select(point =>
            {
                tap.Value = point;
                machine.SendEvent("TAP");
                return string.Join(" ", _animation.Value, _x.Value, _y.Value, _target.Value);
            }).ToArray();

            var camera = Camera.main;
            // Tapping right from (1, 1) gives (2, 1) at viewport (0.75, 0.5). The diagonal tap
            // finds x already at the last index, 2, so only y moves, the bank is up, and the
            // target is (0.75, 0.75). The tap 0.05 off is in the dead zone, keeps the indices and
            // targets the plane's own position.
            Assert.Equal(new[]
            {
                "bankRightAnimation 2 1 " + camera.ViewportToWorldPoint(new Vector3(0.75f, 0.5f, 10f)),
                "bankUpAnimation 2 2 " + camera.ViewportToWorldPoint(new Vector3(0.75f, 0.75f, 10f)),
                "deadzoneAnimation 2 2 " + plane.transform.position
            }, seen);
        }

        [Fact]
        public void TapIsReadThroughTheGivenCameraWhenNoneIsTaggedMain()
        {
            // The Vector2, false and 0f go in through the Fsm types' implicit conversions.
            var move = GridMove(new GameObject("Plane"), new Vector2(0.9f, 0.5f), false, 0f);
            ((Camera)move.viewPortCamera.Value).tag = "Untagged";
            var machine = Machine(State("Idle", "TAP", "Move"), State("Move", FsmEvent.FinishedName, "Idle", move));
            Frames(1);

            machine.SendEvent("TAP");

            Assert.Equal("bankRightAnimation 2", _animation.Value + " " + _x.Value);
        }

        [Fact]
        public void SwipeAnglesBankThePlaneInBandsOf45Degrees()
        {
            FsmFloat angle = new FsmFloat { Name = "angle" };
            var machine = Machine(State("Idle", "SWIPE", "Move"), State("Move", FsmEvent.FinishedName, "Idle", GridMove(new GameObject("Plane"), new FsmVector2(), true, angle)));
            Frames(1);

            var banks = new[] { 20f, 25f, 65f, 70f, 110f, 115f, 155f, 160f, 290f }.Select(degrees =>
            {
                // The indices go back to (1, 1) before each swipe, so no edge of the grid limits
                // the move.
                _x.Value = _y.Value = 1;
                angle.Value = degrees;
                machine.SendEvent("SWIPE");
                return _animation.Value.Replace("Animation", string.Empty);
            });

            // Angles run clockwise from up, and each bank covers 45 degrees centred on a multiple
            // of 45: 20 and 25 lie on either side of 22.5, 65 and 70 of 67.5, 110 and 115 of
            // 112.5, 155 and 160 of 157.5, and 290 falls in 247.5 to 292.5, which is left.
            Assert.Equal(new[] { "bankUp", "bankUpRight", "bankUpRight", "bankRight", "bankRight", "bankDownRight", "bankDownRight", "bankDown", "bankLeft" }, banks);
        }

        [Fact]
        public void TurningTheDeviceOrTappingFliesThePlaneToANeighbouringGridPoint()
        {
            var plane = new GameObject("Plane");
            FsmFloat speed = new FsmFloat { Name = "speed" };
            var fly = Plane<UpdatePlaneMovementActionV2>(plane, a =>
            {
                a.movementSpeed = speed;
                a.planeWorldPositionXIndex = _x;
                a.planeWorldPositionYIndex = _y;
                a.successEvent = Event("MOVED");
            });
            var machine = Machine(State("Fly", "MOVED", "Moved", fly), State("Moved", "FLY", "Fly"));

            Frames(3);
            string withoutInput = machine.Fsm.ActiveStateName;
            // QueueGyro takes the rotation rate and then gravity, as the gyro info test shows;
            // turning at 1 about y banks right and moves x from 1 to 2.
            Engine.QueueGyro(new Vector3(0f, 1f, 0f), Vector3.zero);
            Frames(1);
            var turned = new[] { machine.Fsm.ActiveStateName, _animation.Value, _x.Value + " " + _y.Value };
            Engine.QueueGyro(Vector3.zero, Vector3.zero);
            // The gyro is zeroed and FLY re-enters Fly before the tap, so only the touch acts on
            // this frame.
            machine.SendEvent("FLY");
            Engine.QueueTouch(new Vector2(256f, 192f), TouchPhase.Began);
            Frames(1);

            Assert.Equal("Fly", withoutInput);
            Assert.Equal(new[] { "Moved", "bankRightAnimation", "2 1" }, turned);
            // From (2, 1) the tap banks down-left to (1, 0), whose point is viewport (0.5, 0.25)
            // at depth 10.
            Assert.Equal(new[] { "bankDownLeftAnimation", "1 0" }, new[] { _animation.Value, _x.Value + " " + _y.Value });
            Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.25f, 10f)), _target.Value);
            Assert.Equal(2f * _target.Value.magnitude, speed.Value, 4);
        }

        [Fact]
        public void PlaneFliesFreelyToWhereTheDeviceTiltsOrTheReaderTapsAsTheReaderChose()
        {
            var plane = new GameObject("Plane");
            var animation = plane.AddComponent<Animation>();
            FsmFloat speed = new FsmFloat { Name = "speed" };
            Machine(new FsmState("Fly", Plane<UpdatePlaneMovementActionV3>(plane, a => { a.animationComponent = animation; a.isPaused = false; a.currentMovementSpeedVariable = speed; })));
            // Under Tilt the device's gravity steers; the mouse press queued with it is expected
            // to have no effect until the style becomes Touch.
            ReaderManager.CurrentReader.SetSWFControlStyle(ControlStyle.Tilt);
            Frames(1);
            // This gravity is expected to bank the plane up-right at once, and after 30 frames to
            // leave it idling within 0.1 of viewport (0.75, 0.75).
            Engine.QueueGyro(Vector3.zero, new Vector3(0.3f, 0f, -0.7f));
            Engine.QueueMouse(new Vector2(256f, 300f), 0, true);
            Frames(1);
            bool bankedUpRight = animation["bankUpRightAnimation"].enabled && speed.Value > 0f;
            Frames(30);
            var tilted = new object[] { animation["idleAnimation"].enabled, (plane.transform.position - Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0.75f, 10f))).magnitude < 0.1f };
            ReaderManager.CurrentReader.SetSWFControlStyle(ControlStyle.Touch);
            // Under Touch the held press, queued earlier, is expected to bank the plane left.
            Frames(1);

            Assert.True(bankedUpRight);
            Assert.Equal(new object[] { true, true }, tilted);
            Assert.True(animation["bankLeftAnimation"].enabled);
        }

        [Fact]
        public void GyroInfoFollowsTheDeviceEveryFrame()
        {
            FsmVector3 rate = new FsmVector3(), gravity = new FsmVector3();
            FsmQuaternion attitude = new FsmQuaternion();
            Machine(new FsmState("Reading", Action<GetGyroInfoAction>(a =>
            {
                a.enabled = new FsmBool(); a.attitude = attitude; a.gravity = gravity; a.rotationRate = rate; a.rotationRateUnbiased = new FsmVector3();
                a.updateInterval = new FsmFloat(); a.userAcceleration = new FsmVector3();
            })));
            Engine.QueueGyro(new Vector3(0.5f, 0f, 0f), new Vector3(0f, 0f, -1f));
            Frames(2);
            // With gravity straight along -z the device lies flat, so the attitude is identity.
            var flat = new object[] { rate.Value, gravity.Value, attitude.Value };
            Engine.QueueGyro(Vector3.zero, new Vector3(0f, -1f, 0f));
            Frames(1);

            Assert.Equal(new object[] { new Vector3(0.5f, 0f, 0f), new Vector3(0f, 0f, -1f), Quaternion.identity }, flat);
            Assert.Equal(new Vector3(0f, -1f, 0f), gravity.Value);
            // The new attitude must rotate the flat down vector (0, 0, -1) onto the new gravity
            // (0, -1, 0), within 0.0001.
            Assert.True((attitude.Value * new Vector3(0f, 0f, -1f) - gravity.Value).magnitude < 0.0001f);
        }

        [Fact]
        public void PauseStopsGameTimeUntilResumed()
        {
            var machine = Machine(State("Paused", "RESUME", "Playing", Action<ChangeGameStateAction>(a => a.SetPaused = true)),
                new FsmState("Playing", Action<ChangeGameStateAction>(a => a.SetPaused = false)));
            // Two frames enter Paused; during the next three, Time.time must not move.
            Frames(2);
            float pausedAt = Time.time;
            Frames(3);
            float afterPause = Time.time;
            // SendEvent switches to Playing at once, so all three following frames run unpaused
            // and add exactly three frame times.
            machine.SendEvent("RESUME");
            Frames(3);

            Assert.Equal(pausedAt, afterPause);
            Assert.Equal(pausedAt + 3f * Engine.FrameTime, Time.time, 4);
        }

        [Fact]
        public void FlyerScoreDialogShowsTheScoresAndItsButtonsBecomeFsmEvents()
        {
            Program.CreateUIRoot();
            var prefab = Prefab("Score");
            Label(prefab, "Total", "TotalScore");
            Label(prefab, "High", "HighScore");
            Button(prefab, "Restart", new Vector3(-100f, -150f), "Restart");
            Button(prefab, "Close", new Vector3(100f, -150f), "Close");
            // Only two labels exist, so the texts are the total and then the high score; tapping
            // Restart raises onRestart, which Scores maps to Flying.
            var show = Action<ShowSilverWingFlayerScoreDialogAction>(a => { a.uiObjectPrefab = prefab; a.totalScore = 1200; a.highScore = 1500; a.isNewHighScore = false; a.onRestart = Event("RESTART"); a.onClose = Event("CLOSE"); });
            var scores = new FsmState("Scores", show) { Transitions = new[] { new FsmTransition("RESTART", "Flying"), new FsmTransition("CLOSE", "Closed") } };
            var machine = Machine(scores, new FsmState("Flying"), new FsmState("Closed"));

            Frames(15);
            var dialog = show.UIObject;
            var texts = dialog.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Tap(dialog.transform.Find("Restart").gameObject);

            Assert.Equal(new[] { "1200", "1500" }, texts);
            Assert.Equal("Flying", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void PigsScoreDialogShowsThePigsCaughtAndItsTutorialButtonIsReported()
        {
            Program.CreateUIRoot();
            var prefab = Prefab("PigsScore");
            Label(prefab, "Pigs", "PigsCount");
            Label(prefab, "GoldPigs", "GoldPigsCount");
            Label(prefab, "Total", "TotalScore");
            Button(prefab, "Tutorial", new Vector3(0f, -150f), "Tutorial");
            // The high score of 900 has no label, so only pigs, gold pigs and total are shown; the
            // tutorial tap also logs a TutorialStarted event with tutorialName and the current
            // reader's id.
            var show = Action<ShowGigglePigsScoreDialogAction>(a => { a.uiObjectPrefab = prefab; a.pigsCount = 4; a.goldPigsCount = 1; a.totalScore = 600; a.highScore = 900; a.isNewHighScore = false; a.onTutorial = Event("TUTORIAL"); a.tutorialName = "TickleTutorial"; });
            var machine = Machine(State("Scores", "TUTORIAL", "Tutorial", show), new FsmState("Tutorial"));

            Frames(15);
            var texts = Texts(show.UIObject);
            Tap(show.UIObject.transform.Find("Tutorial").gameObject);

            Assert.Equal(new[] { "4", "1", "600" }, texts);
            Assert.Equal("Tutorial", machine.Fsm.ActiveStateName);
            Assert.Contains("{\"Name\":\"TickleTutorial\",\"ReaderId\":\"" + ReaderManager.CurrentReader.ReaderId + "\"}", EventData("TutorialStarted"));
        }

        [Fact]
        public void PigFleesAwayFromAThreatThatComesNear()
        {
            var pig = new GameObject("Pig");
            var miniGameObject = pig.AddComponent<MiniGameObject>();
            var senses = new GameObject("Senses");
            // The perception sits on a child with a 3-unit trigger sphere, so a tagged collider
            // within 3 units of the pig counts as a threat.
            senses.transform.SetParent(pig.transform, false);
            senses.AddComponent<SphereCollider>().isTrigger = true;
            senses.GetComponent<SphereCollider>().radius = 3f;
            // _threatTags is private, so reflection sets the tags the perception reacts to, right
            // after AddComponent and before any frame runs.
            typeof(MiniGameThreatPerception).GetField("_threatTags", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(senses.AddComponent<MiniGameThreatPerception>(), new List<string> { "Wolf" });
            var wolf = new GameObject("Wolf") { tag = "Wolf" };
            wolf.AddComponent<BoxCollider>();
            wolf.transform.position = new Vector3(10f, 0f, 0f);
            var target = new GameObject("EscapeTarget");
            FsmFloat turn = new FsmFloat { Name = "turn" };
            var escape = Action<MiniGameEscapeAction>(a => { a.escapeDistance = 5f; a.escapeTargetObject = target; a.rotationAngleToTarget = turn; a.avoidObjectsWithTags = new FsmString[] { "Wall" }; });
            var look = State("Look", "THREAT", "Flee", Action<MiniGameThreatEventAction>(a => a.threatDetectedEvent = Event("THREAT")));
            // A FINISHED transition back to Graze lets Look return when its action finds no
            // threat.
            look.Transitions = look.Transitions.Append(new FsmTransition(FsmEvent.FinishedName, "Graze")).ToArray();
            var machine = pig.AddComponent<PlayMakerFSM>();
            machine.Fsm.States = new[] { State("Graze", "LOOK", "Look"), look, new FsmState("Flee", escape) };

            Frames(2);
            machine.SendEvent("LOOK");
            // With the wolf 10 away, outside the 3-unit sphere, LOOK finds nothing and Look
            // finishes straight back to Graze.
            string alone = machine.Fsm.ActiveStateName;
            // At 2 the wolf is inside the sphere; the next frame records it, so the following LOOK
            // raises THREAT and enters Flee.
            wolf.transform.position = new Vector3(2f, 0f, 0f);
            Frames(1);
            machine.SendEvent("LOOK");
            // The wolf is moved away before the escape runs; by the asserts, the target still
            // points away from where it was and the threat list has emptied.
            wolf.transform.position = new Vector3(10f, 0f, 0f);
            Frames(1);

            Assert.Equal("Graze", alone);
            Assert.Equal("Flee", machine.Fsm.ActiveStateName);
            // The target lies escapeDistance 5 from the pig at the origin, on the side opposite
            // the threat, with the turn toward it between -120 and -60 degrees.
            Assert.Equal(5f, target.transform.position.magnitude, 3);
            Assert.InRange(target.transform.position.x, -5f, -4.3f);
            Assert.InRange(turn.Value, -120f, -60f);
            Assert.Empty(miniGameObject.Threats);

            var fox = new GameObject("Fox") { tag = "Wolf" };
            fox.AddComponent<BoxCollider>();
            // A new threat 2 ahead on z is expected to swing the target toward -z on the next
            // frame.
            fox.transform.position = new Vector3(0f, 0f, 2f);
            Frames(1);
            Assert.InRange(target.transform.position.z, -5f, -4.3f);
        }

        [Fact]
        public void PigFleesOnItsFirstFrameBeforeItsMiniGameObjectHasStarted()
        {
            var pig = new GameObject("Pig");
            var target = new GameObject("EscapeTarget");
            pig.AddComponent<PlayMakerFSM>().Fsm.States = new[] { new FsmState("Flee", Action<MiniGameEscapeAction>(a => { a.escapeDistance = 5f; a.escapeTargetObject = target; a.rotationAngleToTarget = new FsmFloat(); a.avoidObjectsWithTags = new FsmString[0]; })) };
            // MiniGameObject is added after the machine, so the escape action's first frame may
            // come before its Start; the target must still be placed 5 away.
            pig.AddComponent<MiniGameObject>();

            Frames(1);

            Assert.Equal(5f, target.transform.position.magnitude, 3);
        }

        [Fact]
        public void PerceptionOnThePigItselfRecordsAThreatThatComesNear()
        {
            var pig = new GameObject("Pig");
            var miniGameObject = pig.AddComponent<MiniGameObject>();
            // Trigger and perception are on the pig itself, and the wolf at the origin overlaps
            // it, so one frame records exactly one threat.
            pig.AddComponent<SphereCollider>().isTrigger = true;
            typeof(MiniGameThreatPerception).GetField("_threatTags", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(pig.AddComponent<MiniGameThreatPerception>(), new List<string> { "Wolf" });
            var wolf = new GameObject("Wolf") { tag = "Wolf" };
            wolf.AddComponent<BoxCollider>();

            Frames(1);

            Assert.Single(miniGameObject.Threats);
        }

        [Fact]
        public void ZapStretchesTheBoltFromItsPivotToTheWhimAndCountsIt()
        {
            var pivot = new GameObject("LightningPivot");
            var bolt = new GameObject("Bolt");
            bolt.transform.SetParent(pivot.transform, false);
            var sprite = bolt.AddComponent<UISprite>();
            // The bolt is anchored at its left edge and 2 wide, while the whim lies sqrt(10),
            // about 3.16, from the pivot at the origin, so the bolt has to be stretched and turned
            // to reach it.
            sprite.pivot = UIWidget.Pivot.Left;
            sprite.width = 2;
            var zapper = bolt.AddComponent<Zapper>();
            var whim = new GameObject("Whim");
            whim.transform.position = new Vector3(1f, 3f, 0f);
            whim.AddComponent<PlayMakerFSM>().Fsm.States = new[] { new FsmState("Zapped", Action<ZapAction>(a => a.LightningObjectPivot = pivot)) };

            Frames(1);

            Assert.True((zapper.CurrentPositionEdge - new Vector3(1f, 3.1f, 0f)).magnitude < 0.001f, zapper.CurrentPositionEdge.ToString());
            Assert.Equal(1, zapper.WhimsZapped);
        }

        [Fact]
        public void TooltipKeepsToMinkusOnScreen()
        {
            var sceneCamera = SceneCamera();
            var uiRoot = Program.CreateUIRoot();
            var minkus = new GameObject("Minkus").AddComponent<MinkusAnimationManager>();
            minkus.transform.position = new Vector3(-2f, 1f, 0f);
            var tooltip = Child(uiRoot, "Tooltip", Vector3.zero, typeof(OffsetToCollector));

            Frames(32);

            // Minkus plus the tooltip's Offset is projected through the scene camera, and the
            // tooltip through the UI camera, so both meet in screen pixels and must agree within
            // half a pixel.
            Vector2 expected = sceneCamera.WorldToScreenPoint(minkus.transform.position + tooltip.GetComponent<OffsetToCollector>().Offset);
            Vector2 actual = UIManager.FindCamera(tooltip).WorldToScreenPoint(tooltip.transform.position);
            Assert.True((expected - actual).magnitude < 0.5f, actual + " is not " + expected);
        }

        [Fact]
        public void FlyerSessionSendsItsGameWithTheEventsCountedAndTheScore()
        {
            new GameObject("BI").AddComponent<SilverWingFlyerGameBI>().StartSession("Book", 7);
            FsmString game = "SilverWingFlyer";
            System.Func<SilverWingFlyerEvent, BISilverWingFlyerEventHappenedAction> happened = type => Action<BISilverWingFlyerEventHappenedAction>(a => { a.miniGameName = game; a.eventType = type; });
            // One frame runs the actions in order: start a game, two coins, one damage, then stop
            // with a score of 1200 and Finish; EnsureAllSessionsStopped then ends the session and
            // logs MiniGameSession.
            Machine(new FsmState("Play",
                Action<BIStartNewSilverWingFlyerGameAction>(a => a.miniGameName = game),
                happened(SilverWingFlyerEvent.CoinCollected), happened(SilverWingFlyerEvent.CoinCollected), happened(SilverWingFlyerEvent.SpylingDamage),
                Action<BIStopCurrentSilverWingFlyerGameAction>(a => { a.miniGameName = game; a.score = 1200; a.exitMode = SilverWingFlyerExitMode.Finish; })));

            Frames(1);
            PRIVARAMiniGameBI.EnsureAllSessionsStopped();

            string data = EventData("MiniGameSession");
            Assert.Contains("\"Name\":\"SilverWingFlyer\"", data);
            Assert.Contains("\"AccessType\":\"Book\"", data);
            Assert.Contains("\"coins\":2,\"combos\":0,", data);
            Assert.Contains("\"spylingDamage\":1,", data);
            Assert.Contains("\"Score\":1200,\"ExitMode\":\"Finish\"}]", data);
        }

        [Fact]
        public void TicklesAreTimedWithoutTheTimeTheAppSpendsPausedAndLeavingEndsTheSession()
        {
            var bi = new GameObject("BI").AddComponent<GigglePigsGameBI>();
            bi.StartSession("Book", 7);
            FsmString game = "TickleGigglePigs";
            var machine = Machine(State("Start", "TICKLED", "Tickled", Action<BIStartNewGigglePigsGameAction>(a => { a.miniGameName = game; a.characterName = "Pinky"; })),
                new FsmState("Tickled", Action<BITickleCompletedGigglePigsGameAction>(a => a.miniGameName = game), Action<BIStopCurrentGigglePigsGameAction>(a => { a.miniGameName = game; a.score = 1; })));
            Frames(1);

            // The app is held paused for 1.1 s of wall time before the tickle; the tickle and both
            // durations are expected to read 0, so paused time is left out.
            Engine.Pause(true);
            Thread.Sleep(1100);
            Engine.Pause(false);
            machine.SendEvent("TICKLED");
            // Destroying the BI object ends the session here, without a call to
            // EnsureAllSessionsStopped.
            Object.Destroy(bi.gameObject);
            Frames(1);

            string data = EventData("MiniGameSession");
            Assert.Contains("\"Duration\":\"0\"", data);
            Assert.Contains("\"CharacterName\":\"Pinky\",\"Tickles\":[0],\"Duration\":0,\"Score\":1}", data);
        }

        [Fact]
        public void GameEventsCountOnlyWithinOneGameOfARunningSession()
        {
            var bi = new GameObject("BI").AddComponent<SilverWingFlyerGameBI>();
            // No instance is found under the game's name before StartSession, and none after the
            // sessions are stopped.
            var beforeSession = PRIVARAMiniGameBI.GetInstanceByMiniGameName("SilverWingFlyer");
            bi.StartSession("Menu", 3);
            // A coin before any game has started is not in the data.
            bi.EventHappened(SilverWingFlyerEvent.CoinCollected);
            bi.StartNewGame();
            // Two StartNewGame calls in a row still yield only two games in the data overall, the
            // first showing 1 coin.
            bi.StartNewGame();
            bi.EventHappened(SilverWingFlyerEvent.CoinCollected);
            bi.StopCurrentGame(5, SilverWingFlyerExitMode.StartNew);
            // A combo between games is not counted: the last game shows combos 0.
            bi.EventHappened(SilverWingFlyerEvent.ComboCollected);
            bi.StartNewGame();
            bi.StopCurrentGame(0, SilverWingFlyerExitMode.Exit);
            PRIVARAMiniGameBI.EnsureAllSessionsStopped();
            // A second call must be harmless: EventData's Single fails if MiniGameSession is sent
            // twice.
            PRIVARAMiniGameBI.EnsureAllSessionsStopped();

            string data = EventData("MiniGameSession");
            Assert.Null(beforeSession);
            Assert.Null(PRIVARAMiniGameBI.GetInstanceByMiniGameName("SilverWingFlyer"));
            // Splitting on the coins key gives one more piece than there are games.
            Assert.Equal(2, data.Split("\"coins\":").Length - 1);
            Assert.Contains("\"coins\":1,\"combos\":0,", data);
            Assert.Contains("\"coins\":0,\"combos\":0,", data);
        }
    }
}
