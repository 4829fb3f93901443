/*
 * Drives the reader features end to end: PlayMaker state machines built from the app's actions,
 * views made from test prefabs, and direct ReaderManager calls. Each test lets a few frames run
 * with Frames, taps buttons through Click, then checks reader settings, audio category volumes,
 * the machines' active state names and the "Kontagent: customEvent" lines in Output. Restart
 * clears the static reader caches, so a test can call it and then read back only what was stored.
 * Tests that need a logged-out account rely on the base constructor clearing the NewAccountSession
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EZData;
using HutongGames.PlayMaker;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using PRIVARA.iBook.UI;
using PRIVARA.UISystem;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each Fact, so the base constructor resets the reader statics
    /// and makes a new inactive prefab holder before every test.
    /// </summary>
    public class ReaderTests : ReaderTestEngine
    {
        [Fact]
        public void NewUserDialogAddsTheNamedReaderAndMakesItCurrent()
        {
            // The prefab has only a "Next" button; its NEXT event moves the machine from Asking to
            // Adding.
            var show = UITests.Action<ShowNewUserDialogAction>(a => { a.uiObjectPrefab = Prefab("NewUser", "Next"); a.onNext = new FsmEvent("NEXT"); });
            // The log-in loads the reader that AddAccount made current, not the guest.
            var login = UITests.Action<LoginUserAction>(a => { a.LoadCurrent = true; a.LoadGuest = false; });
            // Only READER has a transition, so if the current reader were the guest the machine
            // would stay in Checking and the first assertion would fail.
            var check = new CheckReaderIsGuest { isGuest = new FsmEvent("GUEST"), isNotGuest = new FsmEvent("READER") };
            // In Adding, AddAccount runs before the log-in, and FINISHED moves on to Checking.
            var machine = UITests.Machine(
                UITests.State("Asking", "NEXT", "Adding", show),
                UITests.State("Adding", FsmEvent.FinishedName, "Checking", new AddAccount(), login),
                UITests.State("Checking", "READER", "Reader", check),
                new FsmState("Reader"));

            // The dialog is given fifteen frames to show before its view model is written.
            Frames(15);
            show.UIView.ViewModel.InputText = "Anna";
            // Easy-read on is expected to come out as IsOriginalVersion false on the new reader.
            show.UIView.ViewModel.IsEasyReadEnabled = true;
            // No frames run between this tap and the assertions.
            Click(show.UIView, "Next");

            Assert.Equal("Reader", machine.Fsm.ActiveStateName);
            Assert.Equal("Anna", ReaderManager.CurrentReader.ReaderName);
            Assert.False(ReaderManager.CurrentReader.Settings.IsOriginalVersion);
            Assert.Contains("Kontagent: customEvent NewReaderAdded", Output.ToString());
        }

        [Fact]
        public void ReaderSelectionListsTheReadersAndTheChosenOneBecomesCurrent()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.CreateReader("Ben");
            var prefab = Prefab("Readers");
            var rows = UITests.Child(prefab.gameObject, "Rows", Vector3.zero, typeof(NguiItemsSourceBinding));
            var binding = rows.GetComponent<NguiItemsSourceBinding>();
            // The rows bind to the visible page of the readers collection, and each row's "Name"
            // label shows one reader.
            binding.Path = "ReadersCollection.VisiblePage";
            binding.itemTemplate = UITests.Child(rows, "Row", Vector3.zero);
            UITests.Label(binding.itemTemplate.transform, "Name", "Name");
            var view = new GameObject("Selection").AddComponent<ReaderSelectionView>();
            view.UIObjectPrefab = prefab;
            // With a page size of 2, Anna and Ben both fit on the first page, so both rows are
            // read back.
            view.VisiblePageSize = 2;
            view.UIState = ObjectState.Hidden;
            Frames(2);
            view.Show();

            Frames(15);
            // The texts are read before the selection, so they show the list as first drawn.
            string[] shown = UITests.Texts(view.UIObject.transform.Find("Rows"));
            // Index 1 is the second reader created, Ben, which is expected to become current.
            view.ViewModel.ReadersCollection.VisiblePage.SelectItem(1);

            Assert.Equal(new[] { "Anna", "Ben" }, shown);
            Assert.Equal("Ben", ReaderManager.CurrentReader.ReaderName);
        }

        [Fact]
        public void ReadersAndTheGuestAreKeptAcrossARestart()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.CreateReader("Ben");
            // doReset is expected to leave HasToShowTutorial false, which is checked after the
            // restart.
            var tutorial = new CheckHasToShowTutorial { onShowTutorial = new FsmEvent("TUTORIAL"), onDoNotShowTutorial = new FsmEvent("NO_TUTORIAL"), doReset = true };
            // Guest logs in the guest and finishes into Tutorial; TUTORIAL leads to Tutored, which
            // waits for the DELETE that the test sends to reach the state that deletes Anna.
            var machine = UITests.Machine(
                UITests.State("Guest", FsmEvent.FinishedName, "Tutorial", UITests.Action<LoginUserAction>(a => { a.LoadCurrent = false; a.LoadGuest = true; })),
                UITests.State("Tutorial", "TUTORIAL", "Tutored", tutorial),
                UITests.State("Tutored", "DELETE", "Delete"),
                new FsmState("Delete", new DeleteReaderAction { readerName = "Anna", currentUser = false }));
            // One frame runs the Guest and Tutorial states, so a later "Delete" state also shows
            // that TUTORIAL was raised.
            Frames(1);
            machine.SendEvent("DELETE");

            // After this reset the readers and the current reader can come only from storage, so
            // the checks below test what was persisted.
            Restart();
            var readers = UITests.Action<CheckThereAreReaders>(a => { a.WhenTrue = new FsmEvent("READERS"); a.WhenFalse = new FsmEvent("NONE"); });
            var check = UITests.Machine(UITests.State("Check", "READERS", "Readers", readers), new FsmState("Readers"));
            Frames(1);

            Assert.Equal("Delete", machine.Fsm.ActiveStateName);
            Assert.Equal("Readers", check.Fsm.ActiveStateName);
            // Anna's deletion outlives the restart, so only Ben is left.
            Assert.Equal(new[] { "Ben" }, ReaderManager.Readers.Select(r => r.ReaderName));
            // The restart leaves no reader chosen, and the current reader reads as the guest.
            Assert.Equal(ReaderConstants.GuestName, ReaderManager.CurrentReader.ReaderName);
            Assert.False(ReaderManager.CurrentReader.Settings.HasToShowTutorial);
        }

        [Fact]
        public void SettingsTogglesReachTheReaderTheAudioTheListenersAndBI()
        {
            var view = new GameObject("Settings").AddComponent<SettingsView>();
            view.UIObjectPrefab = Prefab("Settings", "SoundEnable", "SpeechEnable", "InteractionEnable");
            view.UIState = ObjectState.Hidden;
            var touchable = new GameObject("Touchable");
            touchable.AddComponent<BoxCollider>();
            touchable.AddComponent<Interaction>();
            // The value stays null until the event arrives; xUnit's Assert.False fails on null, so
            // the check below also proves the event was raised.
            bool? soundOn = null;
            // Only the last toggle's CurrentValue is kept.
            EventCallback heard = (sender, e) => soundOn = ((SoundToggledEvent)e).CurrentValue;
            EventRouter.AddListener<SoundToggledEvent>(heard);
            Frames(2);
            view.Show();
            Frames(15);

            Click(view, "SoundEnable");
            Click(view, "SpeechEnable");
            Click(view, "InteractionEnable");
            // Thirty-one frames pass before any check, so effects that happen after the taps are
            // included.
            Frames(31);
            // EventRouter is static, so the listener is removed to keep the lambda from outliving
            // this test.
            EventRouter.RemoveListener<SoundToggledEvent>(heard);

            var settings = ReaderManager.CurrentReader.Settings;
            Assert.Equal(new[] { false, false, false }, new[] { settings.MusicOn, settings.NarrationOn, settings.InteractionOn });
            // With music and speech off, the Music and VoiceOver categories are expected at volume
            // 0.
            Assert.Equal(new[] { 0f, 0f }, new[] { AudioController.GetCategory("Music").Volume, AudioController.GetCategory("VoiceOver").Volume });
            Assert.False(soundOn);
            // Turning interaction off is expected to disable the collider of every object with an
            // Interaction component, here the one touchable.
            Assert.False(touchable.GetComponent<Collider>().enabled);
            Assert.Contains("Kontagent: customEvent SoundModeChanged", Output.ToString());
            Assert.Contains("Kontagent: customEvent InteractionModeOff", Output.ToString());
        }

        [Fact]
        public void ReopeningSettingsKeepsTheNarrationTurnedBackOnAfterBedtimeMode()
        {
            var view = new GameObject("Settings").AddComponent<SettingsView>();
            view.UIObjectPrefab = Prefab("Settings", "BedtimeModeEnable", "SpeechEnable");
            view.UIState = ObjectState.Hidden;
            Frames(2);
            view.Show();
            Frames(15);

            // Bedtime mode turns music, narration and interaction off, and the next tap turns only
            // narration back on.
            Click(view, "BedtimeModeEnable");
            Click(view, "SpeechEnable");
            // Hiding and showing again checks that the reopened view does not put bedtime mode's
            // narration setting back.
            view.Hide();
            Frames(15);
            view.Show();
            Frames(15);

            var settings = ReaderManager.CurrentReader.Settings;
            Assert.Equal(new[] { false, true, false }, new[] { settings.MusicOn, settings.NarrationOn, settings.InteractionOn });
        }

        /// <summary>The answer button a person picks, reading the question and the answers shown.</summary>
        private static string AnswerButton(UIObjectInstance gate, bool right)
        {
            // The question label reads like "7 + 3", a number, a sign and a number separated by
            // single spaces.
            string[] question = gate.UIObject.transform.Find("Question").GetComponent<UILabel>().text.Split(' ');
            // With "7 + 3" the sign factor is 1, giving 10; with "7 - 3" it is -1, giving 4.
            int answer = int.Parse(question[0]) + (question[1] == "+" ? 1 : -1) * int.Parse(question[2]);
            // Picks the first button whose "Answer" label equals the sum when right is true, or
            // differs from it when right is false; First throws if no button fits.
            return new[] { "SelectFirstAnswer", "SelectSecondAnswer", "SelectThirdAnswer" }
                .First(b => (gate.UIObject.transform.Find(b + "/Answer").GetComponent<UILabel>().text == answer.ToString()) == right);
        }

        [Fact]
        public void ParentalGateLetsTheRightAnswerThroughAndSendsBackAWrongAnswerOrAClose()
        {
            var prefab = Prefab("Gate", "SelectFirstAnswer", "SelectSecondAnswer", "SelectThirdAnswer", "Close");
            // The question label sits on the prefab root, where AnswerButton finds it as
            // "Question".
            UITests.Label(prefab, "Question", "Question");
            foreach (string answer in new[] { "First", "Second", "Third" })
            {
                // Each answer button gets a child label named "Answer", which AnswerButton reaches
                // as "SelectFirstAnswer/Answer" and so on.
                UITests.Label(prefab.transform.Find("Select" + answer + "Answer"), "Answer", answer + "Answer");
            }
            var gate = UITests.Action<ShowParentalGateDialogAction>(a =>
            {
                a.uiObjectPrefab = prefab;
                a.onRightAnswer = new FsmEvent("RIGHT");
                a.onWrongAnswer = new FsmEvent("WRONG");
                a.onClose = new FsmEvent("CLOSED");
            });
            var asking = new FsmState("Asking", gate) { Transitions = new[] { new FsmTransition("RIGHT", "Right"), new FsmTransition("WRONG", "Wrong"), new FsmTransition("CLOSED", "Closed") } };
            // Right and Wrong go back to Asking on AGAIN, so the gate is shown afresh for the next
            // round; Closed has no way back.
            var again = new[] { new FsmTransition("AGAIN", "Asking") };
            var machine = UITests.Machine(asking, new FsmState("Right") { Transitions = again }, new FsmState("Wrong") { Transitions = again }, new FsmState("Closed"));

            var reached = new System.Collections.Generic.List<string>();
            // true taps the right answer, false a wrong one, and null the Close button, giving the
            // three outcomes in order.
            foreach (bool? right in new bool?[] { true, false, null })
            {
                Frames(15);
                Click(gate.UIView, right.HasValue ? AnswerButton(gate.UIView, right.Value) : "Close");
                reached.Add(machine.Fsm.ActiveStateName);
                machine.SendEvent("AGAIN");
            }

            Assert.Equal(new[] { "Right", "Wrong", "Closed" }, reached);
            // Exactly one line across the three rounds may carry the ParentalGateAction event
            // together with "Shown".
            Assert.Single(Output.ToString().Split('\n'), l => l.Contains("Kontagent: customEvent ParentalGateAction") && l.Contains("Shown"));
            // The wrong-answer exit is logged with ExitMode "WrongAnswer" in the event's JSON.
            Assert.Contains("\"ExitMode\":\"WrongAnswer\"", Output.ToString());
        }

        [Fact]
        public void AReaderIsAddedOnlyUnderANewNameAndUpToTheMaximum()
        {
            bool first = ReaderManager.CreateReader("Anna");
            // A second reader with an existing name is refused.
            bool sameName = ReaderManager.CreateReader("Anna");
            bool empty = ReaderManager.CreateReader(string.Empty);
            // Counting from 2 adds MaxNumberOfReaders - 1 more readers, so together with Anna the
            // list is full.
            for (int i = 2; i <= ReaderConstants.MaxNumberOfReaders; i++)
            {
                ReaderManager.CreateReader("Reader " + i);
            }
            // Once the maximum is reached, a new name is refused as well.
            bool oneTooMany = ReaderManager.CreateReader("One too many");

            Assert.Equal(new[] { true, false, false, false }, new[] { first, sameName, empty, oneTooMany });
            // Ids are expected to run 1, 2, … up to the maximum, in the order the readers were
            // added.
            Assert.Equal(Enumerable.Range(1, ReaderConstants.MaxNumberOfReaders), ReaderManager.Readers.Select(r => r.ReaderId));
        }

        [Fact]
        public void LootEarnsCreditsEachTimeAndCompletesACollectionOnceEveryDefaultItemIsIn()
        {
            var loot = ReaderManager.CurrentReader.LootCollections;
            // Every item goes into the Magic collection; wanted marks it as one the collector
            // wants.
            Action<string, LootType, bool> collect = (name, type, wanted) =>
                loot.CollectLoot(name, new LootItemData(type) { TypeOfCollection = CollectionType.Magic, IsWhatCollectorWants = wanted });
            collect("book", LootType.Book, true);
            // Collecting the same book again still earns credits but is not listed twice.
            collect("book", LootType.Book, true);
            collect("hat", LootType.Hat, false);
            // Single proves that all the items went into one looted collection.
            LootTypeData magic = loot.LootedItems.Single().data;
            var complete = new List<bool> { magic.AllCollected(CollectionType.Magic) };
            foreach (LootType type in new[] { LootType.Lightning, LootType.MusicNote, LootType.Bubble, LootType.Wizoo })
            {
                collect(type.ToString(), type, true);
                complete.Add(magic.AllCollected(CollectionType.Magic));
            }

            // Each wanted item earns 9 and the unwanted hat earns 1: two books (18), the hat (1)
            // and four wanted items (36) make 55.
            Assert.Equal(9 + 9 + 1 + 4 * 9, loot.Credits);
            Assert.Equal(new[] { "book", "hat", "Lightning", "MusicNote", "Bubble", "Wizoo" }, magic.lootItemData.Select(i => i.name));
            // The collection counts as complete only after the last default item, Wizoo, is in.
            Assert.Equal(new[] { false, false, false, false, true }, complete);
            // Completion is logged just once.
            Assert.Single(Output.ToString().Split('\n'), l => l.Contains("Kontagent: customEvent CollectionCompleted"));
        }

        [Fact]
        public void EmailAndPasswordChecksLetOnlyAWellFormedFormThrough()
        {
            var form = Prefab("Registration");
            var registration = form.gameObject.AddComponent<EmailRegistrationView>();
            // With Clone false the view works on this prefab object itself, not on a copy.
            registration.Clone = false;
            // Taking the form out of the inactive prefab holder lets it be active in the scene.
            form.transform.parent = null;
            var login = new GameObject("Login").AddComponent<LoginView>();
            login.UIObjectPrefab = Prefab("Login");
            Frames(15);
            var fields = registration.ViewModel;
            // Each case sets all four fields before reading CanSubmit, so no value is left over
            // from the case before.
            Func<string, string, string, bool, bool> canSubmit = (email, password, again, agreed) =>
            {
                fields.EmailText = email;
                fields.PasswordText = password;
                fields.RePasswordText = again;
                fields.HasAcceptedAgreements = agreed;
                return fields.CanSubmit;
            };
            Func<string, string, bool> canLink = (email, password) =>
            {
                login.ViewModel.UsernameText = email;
                login.ViewModel.PasswordText = password;
                return login.ViewModel.IsLinkValid;
            };

            Assert.True(canSubmit("anna@example.com", "secret1", "secret1", true));
            // An address with no dot after the @ is refused.
            Assert.False(canSubmit("anna@example", "secret1", "secret1", true));
            // "short" has five characters and is refused, while the seven-character "secret1"
            // passes.
            Assert.False(canSubmit("anna@example.com", "short", "short", true));
            // A password with a space is refused.
            Assert.False(canSubmit("anna@example.com", "sec ret1", "sec ret1", true));
            Assert.False(canSubmit("anna@example.com", "secret1", "secret2", true));
            Assert.False(canSubmit("anna@example.com", "secret1", "secret1", false));
            Assert.True(canLink("anna@example.com", "secret1"));
            // For the link check, an address without @ is refused.
            Assert.False(canLink("anna example.com", "secret1"));
            Assert.False(canLink("anna@example.com", "short"));
        }

        [Fact]
        public void ClearReadersOnTheCheatScreenDeletesEveryReader()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.SetCurrentReader("Anna");
            var connection = ReaderManager.CurrentConnection;
            // showGUI is static; it turns the cheat GUI on so that the "Clear Readers" button is
            // drawn, and it is set back to false below.
            CheatKey.showGUI = true;
            new GameObject("Cheats").AddComponent<ClearReaders>();
            Frames(1);
            Engine.QueueClick("Clear Readers");
            Frames(1);
            CheatKey.showGUI = false;
            // Reading back after the restart shows that the readers were removed from storage, not
            // just from memory.
            Restart();

            Assert.Empty(ReaderManager.Readers);
            Assert.Equal(ReaderConstants.GuestName, ReaderManager.CurrentReader.ReaderName);
            Assert.NotSame(connection, ReaderManager.CurrentConnection);
        }

        [Fact]
        public void WebShareRateAndBIActionsReportTheCurrentReaderAndDoTheirJob()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.SetCurrentReader("Anna");
            // The mail address becomes the mailto link that the feedback action opens.
            new GameObject("Feedback").AddComponent<FeedbackController>().feedbackMail.To = "support@example.com";
            new GameObject("Rating").AddComponent<CustomUniRateGUI>();
            FsmStateAction[] actions =
            {
                new CreditsAction { WebPageURL = "http://127.0.0.1/credits" },
                new WebSiteAction { WebPageURL = "http://127.0.0.1/site" },
                new FeedbackAction(),
                new ShareAction(),
                new RateAppAction(),
                new HutongGames.PlayMaker.Actions.LogBIEvent { BIEventName = "PageTapped" }
            };
            // Each action gets its own state, and FINISHED moves to the next, so all six run
            // within the frames below.
            UITests.Machine(actions.Select((a, i) => UITests.State("Action" + i, FsmEvent.FinishedName, "Action" + (i + 1), a)).ToArray());
            Frames(2);

            string log = Output.ToString();
            foreach (string biEvent in new[] { "CreditsClicked", "VisitWebsiteClicked", "SubmitFeedbackClicked", "TellAFriendClicked", "RateMeClicked", "UserInteraction" })
            {
                // Anna is the first reader added, so her id is 1 and every BI event must carry
                // "ReaderId":"1".
                Assert.Contains(log.Split('\n'), l => l.Contains("Kontagent: customEvent " + biEvent) && l.Contains("\"ReaderId\":\"1\""));
            }
            Assert.Contains("Application.OpenURL: http://127.0.0.1/credits", log);
            Assert.Contains("Application.OpenURL: http://127.0.0.1/site", log);
            Assert.Contains("Application.OpenURL: mailto:support@example.com", log);
            // The rating action is checked through the window title that CustomUniRateGUI draws.
            Assert.Contains("Window: RATE THIS APP!!!", Engine.Drawn);
        }

        [Fact]
        public void CategoryVolumesAndTheMusicVolumeFollowTheReadersSettings()
        {
            ReaderManager.CurrentReader.Settings.MusicOn = false;
            var scene = new GameObject("Scene");
            // The scene stays inactive while the components are added, so each one's category and
            // volume are set before it runs on activation.
            scene.SetActive(false);
            foreach (string category in new[] { "Music", "VoiceOver" })
            {
                var change = scene.AddComponent<ChangeCategoryVolume>();
                change.category = category;
                change.volume = 0.3f;
            }
            var volume = new FsmFloat { Name = "volume", Value = 0.5f };
            UITests.Machine(new FsmState("Get", new PRIVARA.PlayMaker.Actions.Audio.GetMusicVolumeAction { volume = volume }));
            scene.SetActive(true);
            Frames(2);

            // Music is expected at 1, not the 0.3 it was given, while VoiceOver takes 0.3.
            Assert.Equal(new[] { 1f, 0.3f }, new[] { AudioController.GetCategory("Music").Volume, AudioController.GetCategory("VoiceOver").Volume });
            // The 0.5 start value is expected to be replaced by 0, with music off.
            Assert.Equal(0f, volume.Value);
        }

        [Fact]
        public void ReaderChecksBranchOnTheCurrentReaderAndItsLogIn()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.SetCurrentReader("Anna");
            ReaderManager.CurrentReader.Settings.InteractionOn = false;
            ReaderManager.CurrentReader.Settings.IsMinkusPuzzleComplete = true;
            var id = new FsmInt { Name = "id" };
            // Each check sends the event that leads on: interaction off, puzzle complete (FREED)
            // and logged out (LOGGED_OUT) take the machine through to Id.
            var machine = UITests.Machine(
                UITests.State("Interaction", "OFF", "Minkus", new CheckInteractionEnabledAction { WhenTrue = new FsmEvent("ON"), WhenFalse = new FsmEvent("OFF") }),
                UITests.State("Minkus", "FREED", "Account", new IsMinkusFreeAction { WasFreed = new FsmEvent("FREED"), WasNotFreed = new FsmEvent("CAUGHT") }),
                UITests.State("Account", "LOGGED_OUT", "Id", new CheckAccountLoggedIn { whenTrue = new FsmEvent("LOGGED_IN"), whenFalse = new FsmEvent("LOGGED_OUT") }),
                new FsmState("Id", new GetReaderIdAction { GetCurrentReaderId = id }));
            Frames(1);

            Assert.Equal("Id", machine.Fsm.ActiveStateName);
            // Anna is the first reader, so her id is 1.
            Assert.Equal(1, id.Value);
        }

        [Fact]
        public void CopyFromStoredReaderDropsWhatChangedSinceTheReaderWasStored()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.SetCurrentReader("Anna");
            // This change is made only in memory after Anna was stored, so the copy is expected to
            // drop it.
            ReaderManager.CurrentReader.Settings.MusicOn = false;
            UITests.Machine(new FsmState("Copy", new CopyFromStoredReaderAction()));
            Frames(1);

            Assert.True(ReaderManager.CurrentReader.Settings.MusicOn);
            // The copy keeps the current reader the same object that GetReader returns.
            Assert.Same(ReaderManager.GetReader("Anna"), ReaderManager.CurrentReader);
        }
    }
}
