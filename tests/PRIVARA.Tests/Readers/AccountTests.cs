using System;
using System.Linq;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using PRIVARA.iBook.Client.Networking.Models;
using PRIVARA.iBook.UI;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// Account jobs against the account server stand-in; each test has its own account.
    /// </summary>
    public class AccountTests : ReaderTestEngine
    {
        /// <summary>
        /// The Guid in "N" form is 32 hex digits with no dashes, so the address is unique. xUnit
        /// builds a new instance for each test, so no two tests share an account.
        /// </summary>
        private readonly string _email = Guid.NewGuid().ToString("N") + "@example.com";

        /// <summary>A machine that runs the action on ENTER, and again after failing, and goes to Done when it finishes or by its events.</summary>
        private static PlayMakerFSM Machine(FsmStateAction action)
        {
            // Either DONE or the action finishing ends in Done. FAILED goes to Failed, which is
            // the only way back into Running.
            var running = new FsmState("Running", action) { Transitions = new[] { new FsmTransition("DONE", "Done"), new FsmTransition(FsmEvent.FinishedName, "Done"), new FsmTransition("FAILED", "Failed") } };
            // Failed takes ENTER back to Running, so one machine can be run again after a refusal.
            // Done has no way out, so a machine that succeeded cannot be run a second time.
            return UITests.Machine(UITests.State("Waiting", "ENTER", "Running"), running, new FsmState("Done"), UITests.State("Failed", "ENTER", "Running"));
        }

        /// <summary>
        /// Sends ENTER and returns the state the machine settles in, either "Done" or "Failed".
        /// </summary>
        private static string Run(PlayMakerFSM machine)
        {
            // One frame first so the machine has started before ENTER is sent.
            Frames(1);
            machine.SendEvent("ENTER");
            FramesUntil(() => machine.Fsm.ActiveStateName != "Running");
            return machine.Fsm.ActiveStateName;
        }

        /// <summary>Calls the server through the app and waits for its answer.</summary>
        private static ResponseMessage Await(Action<Action<ResponseMessage>, Action<ResponseMessage>> call)
        {
            ResponseMessage answer = null;
            // Both callbacks store the answer, so a failure ends the wait as well. The caller has
            // to look at the answer to tell the two apart.
            call(r => answer = r, r => answer = r);
            FramesUntil(() => answer != null);
            return answer;
        }

        /// <summary>The account exists on the server, and this connection is logged out of it.</summary>
        private void CreateAccount()
        {
            Await((done, failed) => ReaderManager.RegisterAccount(_email, "Anna", "Anna", "secret1", done, failed));
            // Unlinking right after registering is what leaves the connection logged out. Tests
            // then log in themselves when they need it.
            Await(ReaderManager.UnlinkAccount);
        }

        private void LogIn()
        {
            Await((done, failed) => ReaderManager.LinkAccount(_email, "secret1", done, failed));
        }

        [Fact]
        public void RegistrationCreatesTheAccountForTheReaderAndATakenEmailIsRefused()
        {
            ReaderManager.CreateReader("Anna");
            ReaderManager.SetCurrentReader("Anna");
            // The view is added to the prefab object itself, and Clone is false, so the object is
            // used as it is.
            var form = Prefab("Registration", "Submit");
            var view = form.gameObject.AddComponent<EmailRegistrationView>();
            view.Clone = false;
            // Taking the form out from under the inactive prefab holder makes it active, so the
            // view can run.
            form.transform.parent = null;
            Frames(15);
            view.ViewModel.EmailText = _email;
            view.ViewModel.PasswordText = "secret1";
            view.ViewModel.RePasswordText = "secret1";
            view.ViewModel.HasAcceptedAgreements = true;
            // Read before the click, while the fields are still as typed.
            bool canSubmit = view.ViewModel.CanSubmit;
            Click(view, "Submit");
            // The action runs after the click and also needs the profile name on the session.
            NewAccountSession.Instance.ProfileName = "Anna";
            var error = new FsmString { Name = "error" };
            // Each run gets a new action, but both write into the same error variable.
            Func<RegisterAccountAction> register = () => new RegisterAccountAction { OnSuccessful = new FsmEvent("DONE"), OnFailed = new FsmEvent("FAILED"), errorMessage = error };

            string registered = Run(Machine(register()));
            string email = ReaderManager.CurrentReader.ReaderEmail;
            // Restart resets only ReaderManager, not NewAccountSession. The profile name carries
            // over, so only the email and a different password are set for the second attempt.
            Restart();
            NewAccountSession.Instance.Email = _email;
            NewAccountSession.Instance.StrongPassword = "other1";
            string again = Run(Machine(register()));

            Assert.True(canSubmit);
            Assert.Equal("Done", registered);
            Assert.Equal(_email, email);
            Assert.Contains("Kontagent: customEvent NewAccountRegistration", Output.ToString());
            Assert.Equal("Failed", again);
            Assert.Equal("Email already exists. Please login with this email or create an account with a different email.", error.Value);
        }

        [Fact]
        public void LogInRefusesAWrongPasswordWithTheServersMessageAndTheAccountViewFollowsLogInAndLogOut()
        {
            CreateAccount();
            var account = new GameObject("Account").AddComponent<AccountView>();
            account.UIObjectPrefab = Prefab("Account");
            var login = new GameObject("Login").AddComponent<LoginView>();
            login.UIObjectPrefab = Prefab("Login", "Link");
            Frames(15);
            var error = new FsmString { Name = "error" };
            // This one machine is run twice. The refusal leaves it in Failed, whose ENTER lets the
            // correct password run it again.
            var link = Machine(new LinkAccountAction { OnSuccessfull = new FsmEvent("DONE"), OnFailed = new FsmEvent("FAILED"), errorMessage = error });

            login.ViewModel.UsernameText = _email;
            login.ViewModel.PasswordText = "wrong1";
            // The click comes before Run, so the action runs with the credentials just typed.
            Click(login, "Link");
            string refused = Run(link);
            string refusedMessage = error.Value;
            login.ViewModel.PasswordText = "secret1";
            Click(login, "Link");
            string linked = Run(link);
            // Read while logged in. The last asserts compare it with the value after log-off.
            bool linkOfferedWhileLoggedIn = account.ViewModel.IsLinkAvailable;
            Run(Machine(new LogoffUserAction()));

            Assert.Equal("Failed", refused);
            Assert.Equal("Unauthorized access. Make sure your login credentials are correct.", refusedMessage);
            Assert.Equal("Done", linked);
            Assert.False(linkOfferedWhileLoggedIn);
            Assert.True(account.ViewModel.IsLinkAvailable);
            // The email stays on the reader after logging off.
            Assert.Equal(_email, ReaderManager.CurrentReader.ReaderEmail);
        }

        [Fact]
        public void ExtendTimeOutKeepsTheSessionOfTheLoggedInAccount()
        {
            CreateAccount();
            LogIn();

            Run(Machine(new ExtendTimeOutAction()));
            // The log line can arrive after the machine has left Running, so this waits for it
            // separately.
            FramesUntil(() => Output.ToString().Contains("Session kept"));

            // 2592000 seconds is 30 days of 86400 seconds.
            Assert.Contains("Session kept for 2592000 seconds.", Output.ToString());
        }

        [Fact]
        public void LogOutDialogShowsTheEmailLoggedInWithClosesAndLogsTheAccountOff()
        {
            CreateAccount();
            LogIn();
            var prefab = Prefab("LogOut", "Confirm", "Close");
            // The label is bound to UsernameText, so its text shows the logged-in email.
            UITests.Label(prefab, "Username", "UsernameText");
            var show = UITests.Action<PRIVARA.UISystem.ShowLogOutDialogAction>(a => { a.uiObjectPrefab = prefab; a.onConfirm = new FsmEvent("CONFIRMED"); a.onClose = new FsmEvent("CLOSED"); });
            // Closing goes to Closed, and ASK from there shows the dialog again. Confirming goes
            // to LoggingOff.
            var asking = new FsmState("Asking", show) { Transitions = new[] { new FsmTransition("CONFIRMED", "LoggingOff"), new FsmTransition("CLOSED", "Closed") } };
            var machine = UITests.Machine(asking, new FsmState("LoggingOff", new LogoffUserAction()), UITests.State("Closed", "ASK", "Asking"));

            Frames(15);
            string username = show.UIObject.transform.Find("Username").GetComponent<UILabel>().text;
            Click(show.UIView, "Close");
            string afterClose = machine.Fsm.ActiveStateName;
            // The shown object is gone once the dialog closes.
            bool closed = show.UIObject == null;
            machine.SendEvent("ASK");
            Frames(15);
            Click(show.UIView, "Confirm");
            FramesUntil(() => !ReaderManager.CurrentConnection.IsLinked);
            System.Net.HttpStatusCode? refused = null;
            // The old session id is kept and sent to the server after logging off. A 401 shows the
            // server itself ended the session, not just the client.
            var session = new AuthResponseModel { SessionId = ReaderManager.CurrentConnection.AuthSession.AuthResponse.SessionId };
            ReaderManager.CurrentConnection.AuthDataService.RetrieveUserData(session).Fail(x => refused = x.StatusCode);
            FramesUntil(() => refused != null);

            Assert.Equal(_email, username);
            Assert.Equal("Closed", afterClose);
            Assert.True(closed);
            Assert.Equal("LoggingOff", machine.Fsm.ActiveStateName);
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, refused);
        }

        /// <summary>Types the reader name, password and email into the screen's three fields.</summary>
        private void TypeAccount(string readerName)
        {
            // Text is queued by field index: 0 is the reader name, 1 the password, 2 the email.
            // The frame lets the screen take it in.
            Engine.QueueText(0, readerName);
            Engine.QueueText(1, "secret1");
            Engine.QueueText(2, _email);
            Frames(1);
        }

        private static void ClickAndWaitFor(string button, string label)
        {
            Engine.QueueClick(button);
            // Waits until the screen draws the given label.
            FramesUntil(() => Engine.Drawn.Contains("Label: " + label));
        }

        [Fact]
        public void TestBackEndCreatesTheAccountSyncsACollectionAndLoadsItAgainAfterLoggingIn()
        {
            var screen = new GameObject("TestBackEnd").AddComponent<TestBackEnd>();
            Frames(1);
            TypeAccount("Tess");
            ClickAndWaitFor("Create account", "Reader collections loaded");
            // Taken right after the account is made: the four collection buttons, none synced yet.
            string[] before = Engine.Drawn.Where(d => d.StartsWith("Button: Add collection")).ToArray();
            // Clicks the first unsynced collection button.
            ClickAndWaitFor("Add collection  - false", "Collection synced!");
            ClickAndWaitFor("Log off", "Successfully logged off.");
            // The first screen is destroyed so only the new one draws. The new one starts on its
            // first page, hence "Go to authorization".
            UnityEngine.Object.Destroy(screen.gameObject);
            new GameObject("TestBackEnd").AddComponent<TestBackEnd>();
            Engine.QueueClick("Go to authorization");
            Frames(1);
            TypeAccount("Tess");
            ClickAndWaitFor("Log in", "Reader collections loaded");

            Assert.Equal(Enumerable.Repeat("Button: Add collection  - false", 4), before);
            // SkipWhile stops at the Magic label; element 1 is the button drawn right after it.
            Assert.Equal("Button: Add collection  -  Synced =True", Engine.Drawn.SkipWhile(d => d != "Label: Magic ").ElementAt(1));
            // Of the four collections, only the one synced before logging off comes back synced.
            Assert.Equal(3, Engine.Drawn.Count(d => d == "Button: Add collection  - false"));
        }

        /// <summary>The reader collects every default item of the collection.</summary>
        private static void Collect(Reader reader, CollectionType collection)
        {
            // Collecting every default item of a collection is what completes it.
            foreach (LootItemData item in reader.LootCollections.GetDefaultItems()[collection])
            {
                reader.LootCollections.CollectLoot(item.lootType.ToString(), item);
            }
        }

        /// <summary>The collections view shown after it starts hidden, as the menu opens it.</summary>
        private static CollectionsView ShowCollections(UISystemObject prefab)
        {
            var view = new GameObject("Collections").AddComponent<CollectionsView>();
            view.UIObjectPrefab = prefab;
            // The view starts hidden and is shown two frames later, as the menu does. The 15
            // frames give the show time to finish before the view is read.
            view.UIState = ObjectState.Hidden;
            Frames(2);
            view.Show();
            Frames(15);
            return view;
        }

        [Fact]
        public void CollectionsViewShowsTheLootAndItsCreditsAndFollowsTheSync()
        {
            CreateAccount();
            LogIn();
            Reader reader = ReaderManager.CurrentReader;
            Collect(reader, CollectionType.Magic);
            // The hat goes into a different collection and has IsWhatCollectorWants left false, so
            // it earns 1 credit.
            reader.LootCollections.CollectLoot("hat", new LootItemData(LootType.Hat) { TypeOfCollection = CollectionType.LostAndFound });
            var prefab = Prefab("Collections");
            UITests.Label(prefab, "Feathers", "FeatherCount");
            var view = ShowCollections(prefab);
            bool syncedBefore = view.ViewModel.CompletionCollection.GetItem(0).IsSynched;

            Await(reader.SyncCollections);

            // 46 is the five Magic items at 9 credits each (45) plus 1 for the hat.
            Assert.Equal("46", view.UIObject.transform.Find("Feathers").GetComponent<UILabel>().text);
            Assert.Equal(new[] { "Loot_musicNote", "Loot_book", "Loot_lightning", "Loot_bubble", "Loot_wizoo" },
                Enumerable.Range(0, 5).Select(i => view.ViewModel.ItemsCollection.GetItem(i).Icon));
            Assert.False(syncedBefore);
            Assert.True(view.ViewModel.CompletionCollection.GetItem(0).IsSynched);
            // Row 1 holds a collection with only the hat in it, so it is not complete and stays
            // unsynced.
            Assert.False(view.ViewModel.CompletionCollection.GetItem(1).IsSynched);
        }

        [Fact]
        public void SynchOnACompletedCollectionStoresItOnTheAccountOnlyWhenLoggedIn()
        {
            CreateAccount();
            Reader reader = ReaderManager.CurrentReader;
            Collect(reader, CollectionType.Magic);
            var prefab = Prefab("Collections");
            var rows = UITests.Child(prefab.gameObject, "Rows", Vector3.zero, typeof(NguiItemsSourceBinding)).GetComponent<NguiItemsSourceBinding>();
            rows.Path = "CompletionCollection";
            // The row template is created as child 0 of Rows, so child 1 is the first bound row,
            // the Magic collection.
            rows.itemTemplate = UITests.Button(rows, "Row", Vector3.zero, "Synch");
            var view = ShowCollections(prefab);

            // While logged off, the tap is refused with a log message and nothing is synced.
            UITests.Tap(view.UIObject.transform.Find("Rows").GetChild(1).gameObject);
            bool syncedLoggedOff = view.ViewModel.CompletionCollection.GetItem(0).IsSynched;
            LogIn();
            UITests.Tap(view.UIObject.transform.Find("Rows").GetChild(1).gameObject);
            FramesUntil(() => view.ViewModel.CompletionCollection.GetItem(0).IsSynched);
            // A fresh Reader with the same name holds only what it loads from the server.
            var again = new Reader { ReaderName = reader.ReaderName };
            Await((done, failed) => again.LoadCollections(done, failed));

            Assert.False(syncedLoggedOff);
            Assert.Contains("Not logged on! Log on before syncing accounts.", Output.ToString());
            Assert.Equal(new[] { CollectionType.Magic }, again.LootCollections.LootedItems.Where(c => c.data.IsSynced).Select(c => c.type));
        }

        [Fact]
        public void SyncAddsOnlyNewCollectionsToTheServersAndKeepsOtherReadersAndLoadMarksThemSynced()
        {
            CreateAccount();
            LogIn();
            ReaderManager.CreateReader("Anna");
            ReaderManager.CreateReader("Ben");
            Reader anna = ReaderManager.GetReader("Anna"), ben = ReaderManager.GetReader("Ben");
            Collect(anna, CollectionType.Magic);
            // Anna syncs Magic first, and Ben syncs after her. Anna's second sync then has to add
            // only the two new collections to her entry, without repeating Magic or touching Ben.
            Await(anna.SyncCollections);
            Collect(ben, CollectionType.Magic);
            Collect(ben, CollectionType.ScienceAndNature);
            Await(ben.SyncCollections);
            Collect(anna, CollectionType.LostAndFound);
            Collect(anna, CollectionType.Food);
            Await(anna.SyncCollections);
            var annaAgain = new Reader { ReaderName = "Anna" };
            Await((done, failed) => annaAgain.LoadCollections(done, failed));

            UserDataModel userData = null;
            var session = new AuthResponseModel { SessionId = ReaderManager.CurrentConnection.AuthSession.AuthResponse.SessionId };
            ReaderManager.CurrentConnection.AuthDataService.RetrieveUserData(session).Done(x => userData = x.Content);
            FramesUntil(() => userData != null);
            // Collections are listed in the order they were first synced, each once.
            Assert.Equal(new[] { "Anna: magic lostandfound food", "Ben: magic scienceandnature" },
                userData.readers.Select(r => r.name + ": " + string.Join(" ", r.collections)));
            Assert.Equal(new[] { CollectionType.Magic, CollectionType.LostAndFound, CollectionType.Food },
                annaAgain.LootCollections.LootedItems.Where(c => c.data.IsSynced).Select(c => c.type));
        }
    }
}
