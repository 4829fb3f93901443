/*
 * Drives the audio controller through the test engine's frames and checks what a player would
 * hear. It covers sounds by ID, sub-item picking, music changes on bars and transition points,
 * crossfades, playlists, volume, low-pass and pitch fades, ducking, proximity lowering, and the
 * scene components and PlayMaker actions built on them. The constructor gives each test a fresh
 * controller, and time moves only through Frames, so every assertion checks state after a known
 * number of steps. The Clip and Item helpers build constant-level clips at 100 samples a second
 * and register them, so seconds map straight to sample counts.
 */
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PRIVARA.Common.UnityMediaHelpers.Audio.Audio3D;
using PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers;
using PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;
using PRIVARA.iBook.MiniGames;
using PRIVARA.PlayMaker.Actions.Audio;
using UnityEngine;
using Xunit;
using Sounds = PRIVARA.MiniGames.Audio.Code.Tools.SoundNames;

namespace PRIVARA.Tests
{
    public class AudioTests : TestEngine
    {
        /// <summary>
        /// Held so tests can change music settings, such as crossfade time and the playlist, on the
        /// controller that the static AudioController calls then use, as the crossfade and playlist
        /// assertions require.
        /// </summary>
        private readonly AudioController _controller;

        public AudioTests()
        {
            _controller = Program.CreateAudioController();
        }

        /// <summary>
        /// Builds a mono clip at 100 samples a second filled with one constant level; for example,
        /// 3 seconds at level 0.05 gives 300 samples that are all 0.05. The default level 0 gives
        /// silence, which is enough wherever only timing matters.
        /// </summary>
        private static AudioClip Clip(string name, float seconds, float level = 0f)
        {
            var clip = AudioClip.Create(name, (int)(seconds * 100), 1, 100, false, false);
            clip.SetData(Enumerable.Repeat(level, clip.samples).ToArray(), 0);
            return clip;
        }

        /// <summary>
        /// Registers an item whose sub-items are one-second clips named after the given strings, so
        /// a test can tell which sub-item was picked by reading audio.clip.name.
        /// </summary>
        private static AudioItem Item(string category, string name, params string[] clips)
        {
            var item = new AudioItem { Name = name, subItems = clips.Select(c => new AudioSubItem { Clip = Clip(c, 1f) }).ToArray() };
            AudioController.AddToCategory(AudioController.GetCategory(category), item);
            return item;
        }

        /// <summary>
        /// A one-shot UI sound is listed in its category while it plays and is gone after 20
        /// frames. A stop with a 0.2 s fade leaves it part-faded after 3 frames and removed after
        /// 7, and an unknown ID plays nothing and returns null.
        /// </summary>
        [Fact]
        public void SoundPlaysByIdInItsCategoryUntilItEndsOrIsStopped()
        {
            AudioObject click = AudioController.Play(Sounds.UI.POSITIVE);
            Assert.True(AudioController.IsPlaying(Sounds.UI.POSITIVE));
            Assert.Same(click, AudioController.GetPlayingAudioObjectsInCategory(Sounds.Category.UI).Single());
            Frames(20);
            Assert.False(AudioController.IsPlaying(Sounds.UI.POSITIVE));

            click = AudioController.Play(Sounds.UI.POSITIVE);
            AudioController.Stop(Sounds.UI.POSITIVE, 0.2f);
            Frames(3);
            // InRange instead of an exact value keeps the check free of the fade curve's shape; it
            // only proves the fade has begun and not yet ended.
            Assert.InRange(click.audio.volume, 0.1f, 0.9f);
            Frames(4);
            Assert.Empty(AudioController.GetPlayingAudioObjects());
            Assert.Null(AudioController.Play("noSuchSound"));
        }

        [Fact]
        public void SubItemPickModes()
        {
            AudioItem item = Item(Sounds.Category.SoundFX, "steps", "a", "b", "c");
            item.SubItemPickMode = AudioPickSubItemMode.Sequence;
            // With three sub-items a, b and c, Sequence wraps around after the last one, so four
            // plays read abca.
            Assert.Equal("abca", string.Concat(Enumerable.Range(0, 4).Select(i => AudioController.Play("steps").audio.clip.name)));

            item.SubItemPickMode = AudioPickSubItemMode.RandomNotSameTwice;
            // Twenty random picks give nineteen neighbouring pairs, and no pair may repeat a name.
            string[] picked = Enumerable.Range(0, 20).Select(i => AudioController.Play("steps").audio.clip.name).ToArray();
            Assert.DoesNotContain(picked.Zip(picked.Skip(1)), pair => pair.First == pair.Second);

            // The stop is given one frame to take effect, so the count of three below holds only
            // the simultaneous plays and none left from the earlier picks.
            AudioController.Stop("steps");
            Frames(1);
            item.SubItemPickMode = AudioPickSubItemMode.AllSimultaneously;
            AudioController.Play("steps");
            Assert.Equal(3, AudioController.GetPlayingAudioObjects("steps").Length);

            item.SubItemPickMode = AudioPickSubItemMode.Disabled;
            // With picking disabled no sub-item is chosen, so Play returns null rather than an
            // object.
            Assert.Null(AudioController.Play("steps"));
        }

        [Fact]
        public void MusicChangesOnTheNextBarOrIdealTransitionPoint()
        {
            // Transition points 10 and 40 are times within the movie audio's own clip. Once it
            // starts at 2.0, its first point falls at 2.0 + 10 = 12.0, the start time checked for
            // the change back at the end.
            AudioController.GetAudioItem(Sounds.MediaPlayer.MOVIEAUDIO).subItems[0].idealTransitionPoints = new[] { 10f, 40f };
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            Frames(33);

            // After 33 frames, OnBar schedules the new music for the next bar boundary, at 2.0;
            // the old music stays current until that time is reached.
            AudioController.PlayMusic(Sounds.MediaPlayer.MOVIEAUDIO, MusicChangeMode.OnBar);
            Assert.Equal(2.0, AudioController.GetPlayingAudioObjects(Sounds.MediaPlayer.MOVIEAUDIO).Single().startedPlayingAtTime, 3);
            // 25 frames later the switch time has not yet come; 5 more cross it.
            Frames(25);
            Assert.Equal(Sounds.Music.IN_GAME_MUSIC, AudioController.GetCurrentMusic().audioID);
            Frames(5);
            Assert.Equal(Sounds.MediaPlayer.MOVIEAUDIO, AudioController.GetCurrentMusic().audioID);

            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC, MusicChangeMode.OnIdealTransitionPoint);
            Assert.Equal(12.0, AudioController.GetPlayingAudioObjects(Sounds.Music.IN_GAME_MUSIC).Last().startedPlayingAtTime, 3);
        }

        [Fact]
        public void MusicStartsOnARandomBarOrAnIdealTransitionPoint()
        {
            // ToRandomBar starts playback on a bar boundary, so the time into the clip is a whole
            // number of two-second bars.
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC, MusicChangeMode.ToRandomBar);
            Assert.Equal(0f, AudioController.GetCurrentMusic().audioTime % 2f);

            AudioController.StopMusic(0f);
            AudioController.GetAudioItem(Sounds.Music.IN_GAME_MUSIC).subItems[0].idealTransitionPoints = new[] { 10f, 40f };
            // The new play must start at one of the item's two transition points, 10 or 40 seconds
            // into the clip.
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC, MusicChangeMode.ToIdealTransitionPoint);
            Assert.Contains(AudioController.GetCurrentMusic().audioTime, new[] { 10f, 40f });
        }

        [Fact]
        public void MusicCrossfadesIntoTheNextTrack()
        {
            // With a one-second crossfade, both tracks are at 0.5 after 15 frames, halfway
            // through. After 32 frames in all, the old music object is destroyed and the new one
            // is at full volume.
            _controller.musicSettings.MusicCrossFadeTime = 1f;
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            AudioObject first = AudioController.GetCurrentMusic();
            AudioController.PlayMusic(Sounds.MediaPlayer.MOVIEAUDIO);
            AudioObject second = AudioController.GetCurrentMusic();
            Frames(15);
            Assert.Equal(0.5f, first.audio.volume, 2);
            Assert.Equal(0.5f, second.audio.volume, 2);
            Frames(17);
            // Compared with == because a destroyed engine object equals null while the C#
            // reference itself stays set.
            Assert.True(first == null);
            Assert.Equal(1f, second.audio.volume);
        }

        [Fact]
        public void PlaylistPlaysOnGoesBackAndShufflesWithoutRepeating()
        {
            AudioCategory music = AudioController.GetCategory(Sounds.Category.Music);
            foreach (string track in new[] { "a", "b", "c" })
            {
                // Each track is registered with its own name as the audio ID, so the playlist
                // entries resolve to these one-second clips.
                AudioController.AddToCategory(music, Clip(track, 1f), track);
            }

            _controller.musicSettings.MusicPlaylist = new[] { "a", "b", "c" };
            AudioController.PlayMusicPlaylist();
            Assert.Equal("a", AudioController.GetCurrentMusic().audioID);
            // The assertion expects 32 frames to carry past the end of track a, so the playlist
            // has moved on to b by itself.
            Frames(32);
            Assert.Equal("b", AudioController.GetCurrentMusic().audioID);
            AudioController.PlayNextMusicOnPlaylist();
            Assert.Equal("c", AudioController.GetCurrentMusic().audioID);
            AudioController.PlayPreviousMusicOnPlaylist();
            Assert.Equal("b", AudioController.GetCurrentMusic().audioID);

            // With shuffle and looping on, each of ten next calls must pick a track other than the
            // one playing.
            _controller.musicSettings.ShufflePlaylist = true;
            _controller.musicSettings.LoopPlaylist = true;
            for (int i = 0; i < 10; i++)
            {
                string previous = AudioController.GetCurrentMusic().audioID;
                AudioController.PlayNextMusicOnPlaylist();
                Assert.NotEqual(previous, AudioController.GetCurrentMusic().audioID);
            }
        }

        [Fact]
        public void FadesOfCategoryItemAndObjectEndOnTheirTargets()
        {
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            AudioObject music = AudioController.GetCurrentMusic();
            // Fades the Music category to 0.25 over 0.5 s. After 20 frames the fade is over, and
            // the playing object's volume matches the category value.
            AudioMixManager.FadeCategory(Sounds.Category.Music, 0.25f, 0.5f);
            Frames(20);
            Assert.Equal(0.25f, AudioController.GetCategoryVolume(Sounds.Category.Music));
            Assert.Equal(0.25f, music.audio.volume);

            // An item fade set while nothing of that item plays still applies: the Robot loop
            // played afterwards starts at the faded 0.5.
            AudioMixManager.FadeAudioItem(Sounds.Robot.LOOP, 0.5f, 0.3f);
            Frames(10);
            Assert.Equal(0.5f, AudioController.Play(Sounds.Robot.LOOP).audio.volume);

            var level = new FsmFloat();
            // The action compares this FsmFloat with minimumValue 1. Above it, the music object's
            // own volume goes to volumeMultiplier 0.5 over 0.2 s; below it, the volume goes back
            // to 1.
            var raise = new RaiseVolumeOnVariableMagnitude { variableToCheck = level, minimumValue = 1f, volumeMultiplier = 0.5f, soundName = Sounds.Music.IN_GAME_MUSIC, fadeTime = 0.2f };
            new GameObject("Machine").AddComponent<PlayMakerFSM>().Fsm.States = new[] { new FsmState("Raise", raise) };
            // One frame lets the machine enter its Raise state before the variable changes.
            Frames(1);
            level.Value = 2f;
            Frames(8);
            Assert.Equal(0.5f, music.volume);
            level.Value = 0f;
            Frames(8);
            Assert.Equal(1f, music.volume);

            // Fading the object to 0 with the last argument true ends with the music stopped, not
            // just silent.
            AudioMixManager.FadeAudioObject(music, 0f, 0.2f, true);
            Frames(8);
            Assert.False(AudioController.IsPlaying(Sounds.Music.IN_GAME_MUSIC));
        }

        [Fact]
        public void LowPassAndPitchFadesEndOnTheirTargets()
        {
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            AudioObject music = AudioController.GetCurrentMusic();
            // The AudioSource is kept apart from the object because the music is stopped at the
            // end and its pitch is still read afterwards.
            AudioSource source = music.audio;
            // The low-pass filter is added to the playing music object and reaches 500 Hz within
            // 17 frames. Removing it fades it out and then takes the component off.
            AudioMixManager.LPFFadeCategory(Sounds.Category.Music, 0.5f, 500f, 2f);
            Frames(17);
            Assert.Equal(500f, music.GetComponent<AudioLowPassFilter>().cutoffFrequency);
            AudioMixManager.RemoveLPFCategory(Sounds.Category.Music, 0.5f, 2f);
            Frames(17);
            Assert.Null(music.GetComponent<AudioLowPassFilter>());

            AudioMixManager.ChangeAudioObjectPitch(music, 0.5f, 2f, false);
            Frames(17);
            Assert.Equal(2f, source.pitch);
            // A pitch fade to 0 with the last argument true stops the music when the fade ends.
            AudioMixManager.ChangeCategoryPitch(Sounds.Category.Music, 0.3f, 0f, true);
            Frames(11);
            Assert.Equal(0f, source.pitch);
            Assert.False(AudioController.IsPlaying(Sounds.Music.IN_GAME_MUSIC));
        }

        [Fact]
        public void MusicStepsBackWhileAnotherSoundPlays()
        {
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            // The Music category drops to 0 while the Robot start sound plays and is back at 1 by
            // 40 frames.
            AudioMixManager.FadeMusicAndPlay(Sounds.Robot.START, 0.2f, Sounds.Category.Music);
            Frames(8);
            Assert.Equal(0f, AudioController.GetCategoryVolume(Sounds.Category.Music));
            Frames(32);
            Assert.Equal(1f, AudioController.GetCategoryVolume(Sounds.Category.Music));
        }

        [Fact]
        public void NarrationDucksTheMusicCategory()
        {
            var prefab = new GameObject("Narration");
            // The prefab is made inactive before its components are added, so they don't start on
            // the prefab itself; the narration item then plays instances of it with its side-chain
            // settings.
            prefab.SetActive(false);
            prefab.AddComponent<AudioObject>();
            prefab.AddComponent<AudioSideChainCategory>().categoriesToCompress = new[] { new CategoryToCompress { categoryName = Sounds.Category.Music, ratio = 0.5f } };
            AudioItem narration = AudioController.GetAudioItem("textToSpeech");
            narration.AudioObjectPrefab = prefab;
            // The three-second speech clip at constant level 0.05 gives the side chain a steady
            // signal. With ratio 0.5, the Music category settles at 0.65.
            narration.subItems[0].Clip = Clip("speech", 3f, 0.05f);

            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            var ducking = AudioController.Play("textToSpeech").GetComponent<AudioSideChainCategory>();
            Frames(10);
            Assert.Equal(0.65f, AudioController.GetCategoryVolume(Sounds.Category.Music), 2);
            // Disabling the component alone releases the ducking, and enabling it again restores
            // the ducking while the speech still plays.
            ducking.enabled = false;
            Frames(20);
            Assert.Equal(1f, AudioController.GetCategoryVolume(Sounds.Category.Music), 2);
            ducking.enabled = true;
            Frames(10);
            Assert.Equal(0.65f, AudioController.GetCategoryVolume(Sounds.Category.Music), 2);
            // Once the speech clip has run out, the category returns exactly to 1.
            Frames(80);
            Assert.Equal(1f, AudioController.GetCategoryVolume(Sounds.Category.Music));
        }

        [Fact]
        public void CategoryIsLoweredNearTheSoundAndComesBackWhenLeft()
        {
            var source = new GameObject("Waterfall").AddComponent<LowerCategoriesProximity>();
            source.categoriesToLower = new[] { new CategoryToLower { categoryName = Sounds.Category.Music, minimumDistance = 2f } };
            source.maximumDistance = 10f;
            var listener = new GameObject("Avatar").AddComponent<SphereCollider>();
            // The listener sits between minimumDistance 2 and maximumDistance 10. At 6 it is (6 −
            // 2) / (10 − 2) = 0.5 of the way, which matches the asserted category volume of 0.5.
            listener.transform.position = new Vector3(6f, 0f, 0f);
            Frames(3);
            Assert.Equal(0.5f, AudioController.GetCategoryVolume(Sounds.Category.Music));
            // Inside the minimum distance the category is fully lowered, and the change shows
            // after a single frame.
            listener.transform.position = new Vector3(1f, 0f, 0f);
            Frames(1);
            Assert.Equal(0f, AudioController.GetCategoryVolume(Sounds.Category.Music));

            // Past the maximum distance the category is restored, through a fade that ends within
            // 32 frames.
            listener.transform.position = new Vector3(20f, 0f, 0f);
            Frames(32);
            Assert.Equal(1f, AudioController.GetCategoryVolume(Sounds.Category.Music));
        }

        [Fact]
        public void MusicInTimeStaysStoppedWhileDisabledAndPlaysAgainWhenEnabled()
        {
            var level = new GameObject("Level");
            // Inactive while the fields are set, so the component first runs with the music name
            // and loop settings already in place.
            level.SetActive(false);
            var music = level.AddComponent<PlayMusicInTime>();
            music.musicName = Sounds.Music.IN_GAME_MUSIC;
            music.isManualLoop = true;
            music.loopAtTime = 1f;
            level.SetActive(true);
            Frames(10);
            // Forty frames run well past loopAtTime 1, so the music must stay stopped rather than
            // be looped back in while the component is disabled.
            music.enabled = false;
            Frames(40);
            Assert.False(AudioController.IsPlaying(Sounds.Music.IN_GAME_MUSIC));

            // Re-enabling starts the music again within a single frame.
            music.enabled = true;
            Frames(1);
            Assert.True(AudioController.IsPlaying(Sounds.Music.IN_GAME_MUSIC));
        }

        [Fact]
        public void TriggerBendsTheMusicDownAndBridgesToTheNewTrack()
        {
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            AudioObject oldMusic = AudioController.GetCurrentMusic();
            var trigger = new GameObject("Cave");
            trigger.AddComponent<SphereCollider>().isTrigger = true;
            trigger.GetComponent<SphereCollider>().radius = 2f;
            var change = trigger.AddComponent<ChangeMusicTrigger>();
            change.musicToPlay = Sounds.MediaPlayer.MOVIEAUDIO;
            change.transitionMusic = Sounds.Robot.START;
            change.transitionLength = 1f;
            change.pitchingTimeIn = 0.6f;
            // The avatar at (1, 1, 1) is about 1.73 from the trigger's centre, inside its radius
            // of 2, so the trigger fires with no movement.
            new GameObject("Avatar").AddComponent<SphereCollider>().transform.position = Vector3.one;

            Frames(10);
            // Partway through the 0.6 s pitch-down, the old music's pitch lies between 0.1 and
            // 0.9. By 20 frames that object is destroyed and the Robot start bridge plays; 30
            // frames later the movie audio is the current music.
            Assert.InRange(oldMusic.audio.pitch, 0.1f, 0.9f);
            Frames(10);
            Assert.True(oldMusic == null);
            Assert.True(AudioController.IsPlaying(Sounds.Robot.START));
            Frames(30);
            Assert.Equal(Sounds.MediaPlayer.MOVIEAUDIO, AudioController.GetCurrentMusic().audioID);
        }

        [Fact]
        public void SoundAndNarrationTogglesSilenceTheirCategories()
        {
            // Turning speech off silences VoiceOver at once, while the four sound categories reach
            // 0 only after a fade; turning both back on brings all five to 1.
            AudioSettingsHelper.UpdateSound(false);
            AudioSettingsHelper.UpdateSpeech(false);
            Assert.Equal(0f, AudioController.GetCategoryVolume("VoiceOver"));
            Frames(32);
            Assert.All(new[] { "SoundFX", "Music", "MinkusSFX", "UI" }, category => Assert.Equal(0f, AudioController.GetCategoryVolume(category)));

            AudioSettingsHelper.UpdateSound(true);
            AudioSettingsHelper.UpdateSpeech(true);
            Frames(32);
            Assert.All(new[] { "VoiceOver", "SoundFX", "Music", "MinkusSFX", "UI" }, category => Assert.Equal(1f, AudioController.GetCategoryVolume(category)));
        }

        [Fact]
        public void PauseAudioActionHoldsSoundsAndMusicAndResumesThem()
        {
            AudioController.PlayMusic(Sounds.Music.IN_GAME_MUSIC);
            AudioObject music = AudioController.GetCurrentMusic();
            AudioObject sound = AudioController.Play(Sounds.Fishing.STRUGGLE);
            var fsm = new GameObject("Machine").AddComponent<PlayMakerFSM>();
            fsm.Fsm.States = new[]
            {
                new FsmState("Playing") { Transitions = new[] { new FsmTransition("PAUSE", "Paused") } },
                new FsmState("Paused", new PRIVARAPauseAudio { isPause = true }) { Transitions = new[] { new FsmTransition("RESUME", "Resumed") } },
                new FsmState("Resumed", new PRIVARAPauseAudio { isPause = false }),
            };
            Frames(3);
            fsm.SendEvent("PAUSE");
            // Times are read right after the pause event. Five frames later they must not have
            // moved, yet the sound still counts as playing, so the pause holds sounds rather than
            // stopping them.
            float musicTime = music.audioTime, soundTime = sound.audioTime;
            Frames(5);
            Assert.Equal(new[] { musicTime, soundTime }, new[] { music.audioTime, sound.audioTime });
            Assert.True(sound.IsPlaying());

            fsm.SendEvent("RESUME");
            Frames(5);
            Assert.True(music.audioTime > musicTime && sound.audioTime > soundTime);
        }

        [Fact]
        public void SoundFilterIsTakenOffWhenDisabledAfterTheSoundStopped()
        {
            AudioController.Play(Sounds.Music.IN_GAME_MUSIC);
            var filter = new GameObject("Filter");
            filter.SetActive(false);
            var add = filter.AddComponent<AddFilterToAudioObject>();
            add.audioID = Sounds.Music.IN_GAME_MUSIC;
            add.frequency = 500f;
            add.resonanceQ = 2f;
            // Activating the object puts the low-pass filter on the playing music. The music is
            // then stopped, and one frame lets the stop finish before the filter object is
            // disabled.
            filter.SetActive(true);
            AudioController.Stop(Sounds.Music.IN_GAME_MUSIC);
            Frames(1);
            filter.SetActive(false);

            // A new play of the same ID must not carry the old filter over.
            Assert.Null(AudioController.Play(Sounds.Music.IN_GAME_MUSIC).GetComponent<AudioLowPassFilter>());
        }

        [Fact]
        public void LowPassCategoryPlaysSoundAfterSound()
        {
            // A sound in the category plays out first; the filter enabled afterwards must still
            // reach later plays in the category, which is checked on the third sound.
            AudioController.Play(Sounds.Fishing.STRUGGLE);
            Frames(32);
            var filter = new GameObject("Filter");
            filter.SetActive(false);
            filter.AddComponent<AddFilterToCategory>().category = Sounds.Category.SoundFX;
            filter.SetActive(true);
            AudioController.Play(Sounds.Fishing.SUCCESS);
            Frames(1);

            Assert.NotNull(AudioController.Play(Sounds.Fishing.FAIL).GetComponent<AudioLowPassFilter>());
        }

        [Fact]
        public void SoundOfADisabledObjectStopsOnlyItsOwnPlay()
        {
            var source = new GameObject("Torch");
            source.SetActive(false);
            var sound = source.AddComponent<Play3DSound>();
            sound.soundToPlay = Sounds.Fishing.STRUGGLE;
            sound.fadeOutTime = 0f;
            source.SetActive(true);
            Frames(32);
            AudioObject elsewhere = AudioController.Play(Sounds.Fishing.STRUGGLE);
            // Disabling the torch stops only the sound the torch started, not a separate play of
            // the same ID.
            source.SetActive(false);

            Assert.True(elsewhere.IsPlaying());
        }

        [Fact]
        public void AudioActionsPlayCheckAndBendSounds()
        {
            var play = new PlaySFX();
            // Reset fills the action's default fields before the test sets the ones it needs.
            play.Reset();
            play.sfxName = Sounds.Fishing.SUCCESS;
            var check = new AudioControllerCheckPlayingAudio { audioName = Sounds.Fishing.SUCCESS, audioIsPlaying = new FsmEvent("PLAYING"), audioIsNotPlaying = new FsmEvent("SILENT") };
            var pitch = new AddAudioPitch();
            pitch.Reset();
            pitch.audioName = Sounds.Fishing.SUCCESS;
            pitch.timeInSeconds = 0.2f;
            var minkus = new PlayMinkusSoundAction();
            minkus.Reset();
            minkus.sfxName = Sounds.Robot.LOOP;
            var fsm = new GameObject("Machine").AddComponent<PlayMakerFSM>();
            // Play finishes and moves to Check, which sends PLAYING while the success sound plays;
            // Pitch then takes that sound's pitch to 1.5 over 0.2 s. After 30 more frames, AGAIN
            // returns to Check; the sound has ended, so SILENT leads straight to the Minkus state
            // playing the Robot loop.
            fsm.Fsm.States = new[]
            {
                new FsmState("Play", play) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, "Check") } },
                new FsmState("Check", check) { Transitions = new[] { new FsmTransition("PLAYING", "Pitch"), new FsmTransition("SILENT", "Minkus") } },
                new FsmState("Pitch", pitch) { Transitions = new[] { new FsmTransition("AGAIN", "Check") } },
                new FsmState("Minkus", minkus),
            };

            Frames(8);
            Assert.Equal("Pitch", fsm.Fsm.ActiveStateName);
            Assert.Equal(1.5f, AudioController.GetPlayingAudioObjects(Sounds.Fishing.SUCCESS).Single().audio.pitch);
            Frames(30);
            fsm.SendEvent("AGAIN");
            Assert.Equal("Minkus", fsm.Fsm.ActiveStateName);
            Assert.True(AudioController.IsPlaying(Sounds.Robot.LOOP));
        }
    }
}
