/*
 * Tests avatar and character behaviour: animation actions setting animator bools, touch, mouse and
 * keyboard input becoming the Locomotion speed and direction floats, clothing, mesh merging,
 * fades, light tweens and the wave maths. Most tests build their objects in code, attach PlayMaker
 * state machines through Machine, step the engine with Frames, and then check animator parameters
 * or the active state name. Avatar puts the avatar parts on one object. The keyboard and floating
 * joystick tests reach its mover through AvatarClient.Instance rather than the returned animator.
 * The frame counts in the asserts fit a step of 1/30 second per frame: 15 frames reach the middle
 * of one-second fades and tweens.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PRIVARA.Avatar;
using PRIVARA.Character;
using PRIVARA.Common.EventSystem;
using PRIVARA.Events;
using PRIVARA.Gardening.Action;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class AvatarTests : TestEngine
    {
        /// <summary>
        /// Float parameters that the movement code writes on the avatar's animator: forward speed
        /// and turning direction. The input and walking tests read them back.
        /// </summary>
        private const string SPEED = "Locomotion/Speed";
        private const string DIRECTION = "Locomotion/Direction";

        /// <summary>The avatar as its scene holds it.</summary>
        private static Animator Avatar()
        {
            var avatar = new GameObject("Avatar");
            // Every part goes on the object that holds the Animator. The avatar actions in the
            // first test run on a separate Garden object yet still change this animator, so they
            // reach the avatar without any reference from their state machine.
            var animator = avatar.AddComponent<Animator>();
            avatar.AddComponent<AnimationControllerClient>();
            avatar.AddComponent<AvatarMover>();
            avatar.AddComponent<AvatarInputController>();
            avatar.AddComponent<AvatarClient>();
            return animator;
        }

        /// <summary>A state machine on the owner; sending a state's name enters that state.</summary>
        private static PlayMakerFSM Machine(GameObject owner, params FsmState[] states)
        {
            var machine = owner.AddComponent<PlayMakerFSM>();
            // The states keep the order given. The tests rely on the first state being entered at
            // start: Wave, Play, Fade and Flicker all run after the first frame without any event.
            machine.Fsm.States = states;
            machine.Fsm.GlobalTransitions = states.Select(s => new FsmTransition(s.Name, s.Name)).ToArray();
            return machine;
        }

        private static void Finger(float x, float y, TouchPhase phase, int frames = 1)
        {
            // The touch is queued once, before the frames run. The frame count sets how long
            // passes before the next call, which the tap and swipe tests use for timing.
            Engine.QueueTouch(new Vector2(x, y), phase);
            Frames(frames);
        }

        [Fact]
        public void AvatarPlaysStopsAndTimesItsAnimations()
        {
            var animator = Avatar();
            var machine = Machine(new GameObject("Garden"),
                new FsmState("Wave", new AvatarPlayAnimationAction { animation = AnimationType.Wave, duration = 0f }),
                new FsmState("Hug", new AvatarPlayOneShotAnimationAction { animation = AnimationType.Hug }),
                new FsmState("StopWave", new AvatarStopAnimationAction { animation = AnimationType.Wave }),
                new FsmState("Yawn", new AvatarPlayAnimationAction { animation = AnimationType.Yawn, duration = 1f, SuccessStateAfterDelay = false }),
                new FsmState("Done", new AvatarSetAnimationCompleteAction()));

            // After one frame the machine is in Wave. With duration 0, Wave is still on after the
            // Hug attempt, and Hug does not start while it plays. Only StopWave clears Wave.
            Frames(1);
            machine.SendEvent("Hug");
            Assert.True(animator.GetBool("Actions/Wave"));
            Assert.False(animator.GetBool("Actions/Hug"));

            // Once Wave is stopped, the one-shot Hug starts and Success is set at once. Within 11
            // frames (about 0.37 s) the one-shot has cleared its own bool.
            machine.SendEvent("StopWave");
            machine.SendEvent("Hug");
            Assert.False(animator.GetBool("Actions/Wave"));
            Assert.True(animator.GetBool("Actions/Hug"));
            Assert.True(animator.GetBool("Success"));
            Frames(11);
            Assert.False(animator.GetBool("Actions/Hug"));

            // Yawn has duration 1. At 20 frames (0.67 s) Idles/Yawn is still on, and at 32 frames
            // (1.07 s) it is off. With SuccessStateAfterDelay false, Success, which was true after
            // Hug, is false once Yawn is over. Only the Done state's action sets it again.
            machine.SendEvent("Yawn");
            Frames(20);
            Assert.True(animator.GetBool("Idles/Yawn"));
            Frames(12);
            Assert.False(animator.GetBool("Idles/Yawn"));
            Assert.False(animator.GetBool("Success"));
            machine.SendEvent("Done");
            Assert.True(animator.GetBool("Success"));
        }

        [Fact]
        public void AnimationControllerSetsTheSuccessStateWhenItsTimerEnds()
        {
            var animator = new GameObject("Pig").AddComponent<Animator>();
            // The controller is used on its own, with no avatar parts.
            var controller = animator.gameObject.AddComponent<AnimationController>();
            // A one-shot given true is expected to end within 10 frames and set Success.
            // PlayAnimation with a duration clears Success at once, while the overload taking true
            // sets it again.
            controller.PlayOneShotAnimation("Actions/Hug", true);
            Frames(10);

            Assert.False(animator.GetBool("Actions/Hug"));
            Assert.True(animator.GetBool("Success"));
            controller.PlayAnimation("Actions/Wave", 1f);
            Assert.False(animator.GetBool("Success"));
            controller.PlayAnimation("Actions/Wave", true);
            Assert.True(animator.GetBool("Success"));
        }

        [Fact]
        public void AnimatorActionsDriveTheOwnersAnimator()
        {
            var owner = new GameObject("Pig");
            var animator = owner.AddComponent<Animator>();
            // These actions work on the state machine's owner, so the animator sits on that same
            // object. PigFlip and PigChew map to the Action/Flip and Action/Chew bools.
            var machine = Machine(owner,
                new FsmState("Play", new PlayAnimationAction { animationName = AnimationType.PigFlip }, new EnableRootMotionAction()),
                new FsmState("Stop", new StopAnimationAction { animationName = AnimationType.PigFlip }, new DisableRootMotionAction()),
                new FsmState("Once", new PlayOneShotAnimationAction { animationName = AnimationType.PigChew }) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, "Stop") } });

            // Play is the first state, so one frame turns the flip bool and root motion on. Stop
            // turns both off.
            Frames(1);
            Assert.True(animator.GetBool("Action/Flip"));
            Assert.True(animator.applyRootMotion);
            machine.SendEvent("Stop");
            Assert.False(animator.GetBool("Action/Flip"));
            Assert.False(animator.applyRootMotion);

            // The chew one-shot is still on after 5 frames and off after 11. Its end raises
            // FINISHED, which the Once state's own transition sends to Stop.
            machine.SendEvent("Once");
            Frames(5);
            Assert.True(animator.GetBool("Action/Chew"));
            Frames(6);
            Assert.False(animator.GetBool("Action/Chew"));
            Assert.Equal("Stop", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void StoppingAnAnimationFinishesItsState()
        {
            var owner = new GameObject("Pig");
            owner.AddComponent<Animator>();
            var machine = Machine(owner,
                new FsmState("Stop", new StopAnimationAction { animationName = AnimationType.PigFlip }) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, "Done") } },
                new FsmState("Done"));

            // StopAnimationAction finishes its state in the first frame even though nothing was
            // playing, so FINISHED has already moved the machine to Done.
            Frames(1);

            Assert.Equal("Done", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void RandomAnimationsPlayForTheirLength()
        {
            var bird = new GameObject("Bird");
            var playing = new FsmBool();
            // One random pick from a single 0.5 s clip is played. IsAnyAnimationPlaying copies
            // into playing, every frame, whether anything is playing.
            Machine(bird,
                new FsmState("Play",
                    new PlayRandomAnimationAction { animations = new[] { new AnimationClip { name = "Flap", length = 0.5f } }, playAutomatically = true },
                    new IsAnyAnimationPlaying { gameObject = new FsmOwnerDefault(), storeValue = playing, everyFrame = true }));
            var flock = new GameObject("Flock");
            var animators = new[] { new GameObject("Pig1"), new GameObject("Pig2") }.Select(p => p.AddComponent<Animator>()).ToArray();
            animators[0].transform.parent = flock.transform;
            animators[1].transform.parent = flock.transform;
            // AnimationRandomizator on the parent is expected to write an integer Random parameter
            // to each child animator.
            flock.AddComponent<AnimationRandomizator>();
            var values = new HashSet<int>();
            Frames(1);
            Assert.True(playing.Value);

            // These 16 frames bring the total to 17 (about 0.57 s), past the 0.5 s clip, so
            // playing ends false. The Random values gathered over those frames must hold more than
            // two distinct numbers, all from 0 to 99.
            for (int frame = 0; frame < 16; frame++)
            {
                Frames(1);
                values.UnionWith(animators.Select(a => a.GetInteger("Random")));
            }

            Assert.Equal("Flap", bird.animation.clip.name);
            Assert.False(playing.Value);
            Assert.True(values.Count > 2 && values.All(v => v >= 0 && v < 100));
        }

        [Fact]
        public void LayerWeightFollowsTheEvent()
        {
            var animator = Avatar();

            // The LookAt layer is animator layer index 1. The base layer 0 keeps its weight of 1.
            this.PostEvent(new SetLayerWeightEvent { Layer = AnimationConstants.Layers.LookAt, Value = 0.5f });

            Assert.Equal(0.5f, animator.GetLayerWeight(1));
            Assert.Equal(1f, animator.GetLayerWeight(0));
        }

        [Fact]
        public void MecanimEventCallsTheAvatarWhenItsStatePassesItsTime()
        {
            var animator = Avatar();
            var emitter = animator.gameObject.AddComponent<MecanimEventEmitter>();
            // The emitter watches the Wave state and, at half its normalized time, calls
            // StopAnimation with the WAVE name as a string parameter.
            emitter.events.Add(new MecanimEvent
            {
                stateName = "Wave", normalizedTime = 0.5f, functionName = "StopAnimation",
                paramType = MecanimEventParamTypes.String, stringParam = AnimationConstants.WAVE
            });
            Machine(new GameObject("Garden"), new FsmState("Wave", new AvatarPlayAnimationAction { animation = AnimationType.Wave, duration = 0f }));

            // Wave is started twice: by the avatar action, which sets its bool, and by entering
            // the animator state directly with Play. After 10 frames the bool is still on, and
            // after 20 the event has cleared it. The shared Context.current keeps the parameter
            // type of the last event.
            Frames(1);
            animator.Play("Wave");
            Frames(10);
            Assert.True(animator.GetBool(AnimationConstants.WAVE));
            Frames(10);

            Assert.False(animator.GetBool(AnimationConstants.WAVE));
            Assert.Equal(MecanimEventParamTypes.String, MecanimEvent.Context.current.paramType);
        }

        [Fact]
        public void MovingReferenceJoystickMovesTheAvatarAndTurnsItNearHorizontal()
        {
            var animator = Avatar();
            var pad = new GameObject("Joystick");
            // The pad stays inactive while its textures are assigned, so nothing in its Awake or
            // OnEnable runs before both textures are set.
            pad.SetActive(false);
            pad.transform.parent = animator.transform;
            var joystick = pad.AddComponent<JoystickWithMovingReferencePoint>();
            joystick.outerRingTexture = new GameObject("Ring").AddComponent<GUITexture>();
            joystick.outerRingTexture.texture = new Texture2D(200, 200);
            joystick.innerJoystickTexture = new GameObject("Knob").AddComponent<GUITexture>();
            joystick.innerJoystickTexture.texture = new Texture2D(50, 50);
            pad.SetActive(true);

            // The first touch at (300,300) sets the reference point. A 100-pixel drag straight up
            // gives speed 0.4 and a 150-pixel drag gives 0.6, with no turn. The ring's y inset is
            // expected at 250 after the longer drag.
            Finger(300, 300, TouchPhase.Began);
            Finger(300, 400, TouchPhase.Moved);
            Assert.Equal(0.4f, animator.GetFloat(SPEED), 4);
            Assert.Equal(0f, animator.GetFloat(DIRECTION));
            Assert.True(joystick.outerRingTexture.enabled);

            Finger(300, 450, TouchPhase.Moved);
            Assert.Equal(0.6f, animator.GetFloat(SPEED), 4);
            Assert.Equal(250f, joystick.outerRingTexture.pixelInset.y);

            // A drag to (450,355) is mostly sideways, so the avatar turns at the full direction 1
            // without walking.
            Finger(450, 355, TouchPhase.Moved);
            Assert.Equal(0f, animator.GetFloat(SPEED));
            Assert.Equal(1f, animator.GetFloat(DIRECTION));

            // Lifting the finger resets direction after a frame and hides the ring.
            Finger(450, 355, TouchPhase.Ended);
            Frames(1);
            Assert.Equal(0f, animator.GetFloat(DIRECTION));
            Assert.False(joystick.outerRingTexture.enabled);
        }

        [Fact]
        public void TapsToggleWalkingAndADoubleTapRuns()
        {
            var animator = Avatar();
            var taps = new GameObject("Taps");
            taps.transform.parent = animator.transform;
            taps.AddComponent<JoystickTaps>();

            // Holding a touch for 4 frames starts walking at 0.25. Releasing it and waiting 10
            // frames brings speed back to 0.
            Finger(500, 500, TouchPhase.Began, 4);
            Assert.Equal(0.25f, animator.GetFloat(SPEED));
            Finger(500, 500, TouchPhase.Ended, 10);
            Assert.Equal(0f, animator.GetFloat(SPEED));

            // A quick tap walks again, and a second tap straight after it runs at speed 1.
            Finger(500, 500, TouchPhase.Began, 4);
            Finger(500, 500, TouchPhase.Ended);
            Assert.Equal(0.25f, animator.GetFloat(SPEED));

            Finger(500, 500, TouchPhase.Began, 4);
            Finger(500, 500, TouchPhase.Ended);
            Assert.Equal(1f, animator.GetFloat(SPEED));
        }

        [Fact]
        public void TapOnTheGroundWalksTheAvatarThereAndStops()
        {
            var animator = Avatar();
            animator.gameObject.AddComponent<TapToMove>();
            var camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            // The camera looks straight down from x=3, so a click at screen centre lies over
            // (3,0,0), the top of the ground box. The wall box on layer 5 sits between them at
            // y=5.
            camera.transform.position = new Vector3(3f, 10f, 0f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var ground = new GameObject("Ground");
            ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            var wall = new GameObject("Wall") { layer = 5 };
            wall.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
            wall.transform.position = new Vector3(0f, 5f, 0f);

            Engine.QueueMouse(new Vector2(Screen.width / 2f, Screen.height / 2f), 0, true);
            Frames(1);
            // The avatar is expected to walk toward +x at speed 0.4.
            Assert.Equal(0.4f, animator.GetFloat(SPEED));
            Assert.True(animator.transform.forward.x > 0f);

            Engine.QueueMouse(new Vector2(Screen.width / 2f, Screen.height / 2f), 0, false);
            Frames(1);
            // After release, moving the avatar to x=2.8, 0.2 short of that point, is expected to
            // stop it within one frame.
            animator.transform.position = new Vector3(2.8f, 0f, 0f);
            Frames(1);
            Assert.Equal(0f, animator.GetFloat(SPEED));
        }

        [Fact]
        public void KeyboardMovesTheAvatarOnlyWhileMovementIsAllowed()
        {
            var animator = Avatar();

            Engine.QueueAxis("Vertical", 1f);
            Engine.QueueAxis("Horizontal", -0.5f);
            Frames(1);
            // Axis values pass through unchanged: Vertical 1 becomes speed 1 and Horizontal -0.5
            // becomes direction -0.5.
            Assert.Equal(1f, animator.GetFloat(SPEED));
            Assert.Equal(-0.5f, animator.GetFloat(DIRECTION));

            AvatarClient.Instance.Mover.MovementAllowed = false;
            // Switching movement off zeroes Speed at once, with no frame in between. New axis
            // input is then ignored until movement is on again.
            Assert.Equal(0f, animator.GetFloat(SPEED));
            Engine.QueueAxis("Vertical", 0.5f);
            Frames(1);
            Assert.Equal(0f, animator.GetFloat(SPEED));

            AvatarClient.Instance.Mover.MovementAllowed = true;
            Engine.QueueAxis("Vertical", 0.25f);
            Frames(1);
            Assert.Equal(0.25f, animator.GetFloat(SPEED));
        }

        [Fact]
        public void FloatingJoystickRunsTheAvatarUntilMovementIsSwitchedOff()
        {
            Program.CreateUIRoot();
            var animator = Avatar();
            animator.gameObject.AddComponent<FloatingJoystick>();
            var camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 10f, 0f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var machine = Machine(animator.gameObject, new FsmState("On", new EnablePlayerMovementAction()), new FsmState("Off", new DisablePlayerMovementAction()));

            // Holding the mouse 75 pixels right of screen centre gives speed 0.5, and 300 pixels
            // gives the full speed of 1.
            Engine.QueueMouse(new Vector2(Screen.width / 2f + 75f, Screen.height / 2f), 0, true);
            Frames(1);
            Assert.Equal(0.5f, animator.GetFloat(SPEED), 3);

            // The Off state's action clears MovementAllowed on the mover, so even a 300-pixel push
            // leaves speed 0. On restores it.
            machine.SendEvent("Off");
            Engine.QueueMouse(new Vector2(Screen.width / 2f + 300f, Screen.height / 2f), 0, true);
            Frames(1);
            Assert.Equal(0f, animator.GetFloat(SPEED));
            Assert.False(AvatarClient.Instance.Mover.MovementAllowed);

            machine.SendEvent("On");
            Engine.QueueMouse(new Vector2(Screen.width / 2f + 300f, Screen.height / 2f), 0, true);
            Frames(1);
            Assert.Equal(1f, animator.GetFloat(SPEED));
        }

        [Fact]
        public void FastSwipeIsDetectedAndASlowOneIsNot()
        {
            var detected = new FsmBool();
            var angle = new FsmFloat();
            var detect = new DetectSwipe { swipeAngle = angle, swipeDistance = new FsmFloat(), swipeSpeed = new FsmFloat(), swipeDetected = detected, swipeDetectedEvent = new FsmEvent("SWIPED") };
            detect.Reset();
            var machine = Machine(new GameObject("Page"),
                new FsmState("Detect", detect) { Transitions = new[] { new FsmTransition("SWIPED", "Swiped") } },
                new FsmState("Swiped"));

            // The touch is held 16 frames before moving, so the swipe covers 500 pixels over
            // roughly 18 frames and is too slow to count.
            Finger(100, 100, TouchPhase.Began, 16);
            Finger(200, 100, TouchPhase.Moved);
            Finger(600, 100, TouchPhase.Ended);
            Assert.False(detected.Value);

            // This swipe covers 300 pixels within about 4 frames and is detected. A swipe straight
            // to the right reports 90 degrees, and SWIPED moves the machine to Swiped.
            Finger(100, 100, TouchPhase.Began, 3);
            Finger(400, 100, TouchPhase.Ended);
            Assert.True(detected.Value);
            Assert.Equal(90f, angle.Value, 3);
            Assert.Equal("Swiped", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void CharacterWalksToATargetAndStopsThere()
        {
            var pig = new GameObject("Pig");
            var animator = pig.AddComponent<Animator>();
            var target = new GameObject("Trough");
            target.transform.position = new Vector3(20f, 0f, 0f);
            // Wait raises NEAR once the pig is within 10 units of the trough at x=20. Walk raises
            // ARRIVED within 1 unit, and Stand stops the pig every frame.
            var machine = Machine(pig,
                new FsmState("Wait", new DistanceCheckAction { gameObject = new FsmOwnerDefault(), targetObject = target, finishDistance = 10f, finishEvent = new FsmEvent("NEAR") }) { Transitions = new[] { new FsmTransition("NEAR", "Walk") } },
                new FsmState("Walk", new MoveWithLocomotion { gameObject = new FsmOwnerDefault(), targetObject = target, speed = 1f, finishDistance = 1f, keepMoving = false, finishEvent = new FsmEvent("ARRIVED") }) { Transitions = new[] { new FsmTransition("ARRIVED", "Stand") } },
                new FsmState("Stand", new StopAnimateMoveTowardsAction { gameObject = new FsmOwnerDefault(), everyFrame = true }));

            Frames(2);
            Assert.Equal("Wait", machine.Fsm.ActiveStateName);
            // At x=0 the machine stays in Wait. At x=12, 8 units away, it moves to Walk, which
            // sets speed 1 and turns the pig toward +x.
            pig.transform.position = new Vector3(12f, 0f, 0f);
            Frames(2);
            Assert.Equal(1f, animator.GetFloat(SPEED));
            Assert.Equal(1f, pig.transform.forward.x, 4);

            // At x=19.5 the pig is 0.5 away, under finishDistance, so ARRIVED leads to Stand. Its
            // every-frame stop then resets the speed that was set back to 1 by hand.
            pig.transform.position = new Vector3(19.5f, 0f, 0f);
            Frames(1);
            animator.SetFloat(SPEED, 1f);
            Frames(1);
            Assert.Equal("Stand", machine.Fsm.ActiveStateName);
            Assert.Equal(0f, animator.GetFloat(SPEED));
        }

        /// <summary>
        /// Builds a one-triangle skinned part: three zeroed vertices, UVs at three corners of the
        /// unit square, and default bone weights, so each vertex uses bone index 0, the single bone
        /// passed in. The material is named after the mesh and carries the texture if one is given.
        /// </summary>
        private static SkinnedMeshRenderer Part(string name, Transform parent, string meshName, Transform bone, Texture2D texture = null)
        {
            var part = new GameObject(name).AddComponent<SkinnedMeshRenderer>();
            part.transform.parent = parent;
            part.sharedMesh = new Mesh
            {
                name = meshName, vertices = new Vector3[3], uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f) },
                triangles = new[] { 0, 1, 2 }, boneWeights = new BoneWeight[3], bindposes = new Matrix4x4[1]
            };
            part.sharedMaterial = new Material((Shader)null) { name = meshName, mainTexture = texture };
            part.bones = new[] { bone };
            part.rootBone = bone;
            return part;
        }

        private static Transform Bone(string name, Transform parent)
        {
            var bone = new GameObject(name).transform;
            bone.parent = parent;
            return bone;
        }

        [Fact]
        public void ClothingReplacesThePartsOfItsBodySlot()
        {
            var minkus = new GameObject("Minkus").transform;
            // The avatar has a Hips/Head_Bone chain. The hat brings its own chain with the same
            // names and a HEAD_hat mesh.
            var head = Bone("Head_Bone", Bone("Hips", minkus));
            var body = Part("Body_combined", minkus, "Body", head);
            Part("HeadPart", minkus, "Head_Basic", head);
            Part("HandsPart", minkus, "Hands_Bare", head);
            var shadow = Part("Shadow", minkus, "Shadow", head);
            var dressUp = minkus.gameObject.AddComponent<DressUp>();
            var hat = new GameObject("Hat").transform;
            var hatMesh = Part("HatMesh", hat, "HEAD_hat", Bone("Head_Bone", Bone("Hips", hat)));

            // After attaching, the active parts are Hands_Bare, Shadow and HEAD_hat. Head_Basic is
            // gone, and Body_combined is inactive, so GetComponentsInChildren, which skips
            // inactive objects by default, leaves it out. The hat renderer now sits under the
            // avatar, bound to the avatar's own head bone while sharing the hat's mesh.
            CustomisationsProxy.AttachClothing(hat.gameObject, minkus.gameObject);

            var worn = minkus.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.sharedMesh.name).ToArray();
            Assert.Equal(new[] { "Hands_Bare", "Shadow", "HEAD_hat" }, worn);
            var equipped = minkus.Find("HatMesh").GetComponent<SkinnedMeshRenderer>();
            Assert.Same(head, equipped.bones[0]);
            Assert.Same(hatMesh.sharedMesh, equipped.sharedMesh);
            Assert.False(body.gameObject.activeSelf);
            Assert.True(hatMesh.enabled);
            // Turning ShadowVisible on and then off leaves the shadow object inactive.
            dressUp.ShadowVisible = true;
            dressUp.ShadowVisible = false;
            Assert.False(shadow.gameObject.activeSelf);

            // Detaching removes the hat, and the head part does not come back, so only the hands
            // remain among the active renderers.
            CustomisationsProxy.DetachClothing(hat.gameObject, minkus.gameObject);
            Assert.Equal(new[] { "Hands_Bare" }, minkus.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.sharedMesh.name));

            // A merge followed by an unmerge leaves the avatar active with the same single active
            // part.
            dressUp.Merge();
            dressUp.Unmerge();
            Frames(1);
            Assert.True(minkus.gameObject.activeSelf);
            Assert.Equal(new[] { "Hands_Bare" }, minkus.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.sharedMesh.name));
        }

        [Fact]
        public void MergerCombinesThePartsIntoOneMeshOverAPackedAtlas()
        {
            var pig = new GameObject("Pig");
            var animator = pig.AddComponent<Animator>();
            var headBone = Bone("HeadBone", Bone("Root", pig.transform));
            var legBone = Bone("LegBone", headBone);
            Part("Head", pig.transform, "Head", headBone, new Texture2D(64, 64) { name = "HeadTex" });
            Part("Legs", pig.transform, "Legs", legBone, new Texture2D(64, 64) { name = "LegsTex" });
            // The untextured Shadow is left out of the merged result.
            Part("Shadow", pig.transform, "Shadow", headBone);

            var merger = pig.AddComponent<CharacterMerger>();
            Frames(1);

            var merged = pig.GetComponent<SkinnedMeshRenderer>();
            Assert.Same(pig, merger.Merged);
            // Six indices mean that two three-vertex parts were combined. uv[5] is the legs' third
            // UV (0,1), expected at (0.5,0.5) in the 128-pixel-wide atlas holding both 64-pixel
            // textures. boneWeights[3] is the first legs vertex, with its index 0 remapped to 1,
            // the place of legBone in the merged bones.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, merged.sharedMesh.triangles);
            Assert.Equal(new Vector2(0.5f, 0.5f), merged.sharedMesh.uv[5]);
            Assert.Equal(1, merged.sharedMesh.boneWeights[3].boneIndex0);
            Assert.Equal(new[] { headBone, legBone }, merged.bones);
            Assert.Equal(128, merged.sharedMaterial.mainTexture.width);
            Assert.Equal("Merged material", merged.sharedMaterial.name);
            // Passing true counts inactive objects too, so none of the source renderers remain
            // under the pig.
            Assert.Single(pig.GetComponentsInChildren<SkinnedMeshRenderer>(true));
            Assert.Equal(AnimatorCullingMode.CullUpdateTransforms, animator.cullingMode);

            // Turning the pig off and on keeps the same merged renderer instead of merging again.
            pig.SetActive(false);
            pig.SetActive(true);
            Frames(1);
            Assert.True(pig.activeSelf);
            Assert.Same(merged, pig.GetComponentsInChildren<SkinnedMeshRenderer>(true).Single());
        }

        [Fact]
        public void FadeHidesTheOwnersOwnMaterialAndObjectsAreSwitched()
        {
            var cloud = new GameObject("Cloud");
            var shared = new Material((Shader)null);
            cloud.AddComponent<MeshRenderer>().sharedMaterial = shared;
            var sun = new GameObject("Sun");
            var machine = Machine(cloud,
                new FsmState("Fade", new FadeAction { fadeType = FadeType.FadeOut, objectToFade = new FsmOwnerDefault(), duration = 1f }) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, "Hide") } },
                new FsmState("Hide", new DisableGameObjectAction { transformToDisable = sun.transform }),
                new FsmState("Show", new EnableGameObjectAction { transformToEnable = sun.transform }));

            // The fade works on the owner's own material instance. After 15 frames alpha is 0.5,
            // and after 31 it is 0, while the shared material keeps alpha 1. FINISHED then goes to
            // Hide, which deactivates the sun.
            Frames(15);
            Assert.Equal(0.5f, cloud.renderer.material.color.a, 3);
            Frames(16);
            Assert.Equal(0f, cloud.renderer.material.color.a);
            Assert.Equal(1f, shared.color.a);
            Assert.False(sun.activeSelf);
            // Show reactivates the sun at once, with no frame needed.
            machine.SendEvent("Show");
            Assert.True(sun.activeSelf);
        }

        [Fact]
        public void FadeInStartedWhileTheGameIsPausedShowsTheObjectOnceItGoesOn()
        {
            var cloud = new GameObject("Cloud");
            cloud.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Machine(cloud, new FsmState("Fade", new FadeAction { fadeType = FadeType.FadeIn, objectToFade = new FsmOwnerDefault(), duration = 1f }));

            // With time scale 0 the two frames add no time. After 31 frames at normal speed the
            // one-second fade-in has reached alpha 1.
            Time.timeScale = 0f;
            Frames(2);
            Time.timeScale = 1f;
            Frames(31);
            Assert.Equal(1f, cloud.renderer.material.color.a);
        }

        [Fact]
        public void LightsTweenAlongTheirWavesAndReturn()
        {
            var light = new GameObject("Lamp").AddComponent<Light>();
            var machine = Machine(light.gameObject, new FsmState("Flicker",
                new TweenLightIntensityAction { light = light, intensity = 3f, duration = 1f, waveType = ValueFromWave.WaveType.Sine },
                new TweenLightColourAction { light = light, colour = Color.black, durationInSeconds = 1f, waveType = ValueFromWave.WaveType.Triangle },
                new TweenLightAngleAction { light = light, angleInDegrees = 60f, durationInSeconds = 1f, waveType = ValueFromWave.WaveType.Linear }));

            // After one frame (1/30 s) the sine intensity is 1 + 2·sin(π/30), rising from 1 toward
            // 3. At frame 15, mid-way, the intensity peaks at 3, the triangle colour reaches
            // black, and the linear angle is half way from 30 to 60, at 45.
            Frames(1);
            Assert.Equal(1f + 2f * Mathf.Sin(Mathf.PI / 30f), light.intensity, 3);
            Frames(14);
            Assert.Equal(3f, light.intensity, 3);
            Assert.Equal(0f, light.color.r, 3);
            Assert.Equal(45f, light.spotAngle, 3);
            // By frame 31 all three tweens have gone back to their start values: 1, white and 30.
            Frames(16);
            Assert.Equal(1f, light.intensity);
            Assert.Equal(Color.white, light.color);
            Assert.Equal(30f, light.spotAngle);

            // Entering the state again replays the tweens from those restored values.
            machine.SendEvent("Flicker");
            Frames(15);
            Assert.Equal(3f, light.intensity, 3);
            Assert.Equal(0f, light.color.r, 3);
            Assert.Equal(45f, light.spotAngle, 3);
        }

        [Fact]
        public void WavesStartAtThePreviousValueAndPeakWhereTheirShapePuts()
        {
            // GetValue takes the wave type, the time, the duration, the start and peak values,
            // and, for Curve, the fraction of the duration where it peaks. Sine starts at 0 and
            // peaks at t=1 of 2. Curve with 0.25 peaks at t=0.5. Triangle is half way back down at
            // t=1.5. Linear has covered a quarter of the range, 2.5, at t=0.5.
            Assert.Equal(0f, ValueFromWave.GetValue(ValueFromWave.WaveType.Sine, 0f, 2f, 0f, 10f), 3);
            Assert.Equal(10f, ValueFromWave.GetValue(ValueFromWave.WaveType.Sine, 1f, 2f, 0f, 10f), 3);
            Assert.Equal(0f, ValueFromWave.GetValue(ValueFromWave.WaveType.Curve, 0f, 2f, 0f, 10f, 0.25f), 3);
            Assert.Equal(10f, ValueFromWave.GetValue(ValueFromWave.WaveType.Curve, 0.5f, 2f, 0f, 10f, 0.25f), 3);
            Assert.Equal(5f, ValueFromWave.GetValue(ValueFromWave.WaveType.Triangle, 1.5f, 2f, 0f, 10f), 3);
            Assert.Equal(2.5f, ValueFromWave.GetValue(ValueFromWave.WaveType.Linear, 0.5f, 2f, 0f, 10f), 3);
        }
    }
}
