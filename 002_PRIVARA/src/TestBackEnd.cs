/*
 * Debug IMGUI panel for trying the reader backend: creating an account, linking a reader, loading
 * and syncing loot collections, and unlinking. OnGUI redraws every frame from private fields. Its
 * buttons call ReaderManager or the Reader, and the asynchronous success and failure callbacks
 * update _connectionMessage and the flags that decide what the next frame shows. Both a successful
 * link and a successful account creation set the reader name and then start loading collections.
 */
using UnityEngine;
using PRIVARA.iBook;

public class TestBackEnd : MonoBehaviour
{
    private void Awake()
    {
        // Created before the first OnGUI, which reads _reader.LootCollections whenever the
        // authorization view is shown, logged in or not.
        _reader = new Reader();
    }

    void OnReaderLinkSuccess(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = "Reader Connection successful";
        _isReaderLoggedIn = true;
        _reader.ReaderName = _readerName;
        // The collection load is a second request chained after the link succeeds; its outcome
        // overwrites the message set just above.
        _reader.LoadCollections(OnCollectionsLoadSuccess, OnCollectionsLoadFail);
    }

    void OnCollectionsLoadSuccess(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = "Reader collections loaded";
    }

    void OnCollectionsLoadFail(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = response.Message;
    }

    void OnCreateSuccess(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = "Create Account Successful";
        _isReaderLoggedIn = true;
        // Switches the panel to the authorization view, so the next frame shows the collection
        // rows and the Log off button instead of the creation form.
        _accountCreation = false;
        _reader.ReaderName = _readerName;
        _reader.LoadCollections(OnCollectionsLoadSuccess, OnCollectionsLoadFail);
    }

    void OnCreateFail(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = response.Message;
    }

    void OnReaderLinkFailed(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = response.Message;
    }

    void OnSyncSuccess(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = "Collection synced!";
    }

    void OnSyncFail(PRIVARA.iBook.Client.Networking.Models.ResponseMessage response)
    {
        _connectionMessage = response.Message;
    }

    private bool _isMasterLoggedIn;
    private bool _isReaderLoggedIn;

    private Reader _reader;
    private string _connectionMessage = "Please log in...";
    private string _email = "tester@example.com";
    private string _password = "password";
    private string _readerName = "Guest";
    /// <summary>
    /// The panel starts in account creation mode; the top button flips this flag each time it is
    /// pressed.
    /// </summary>
    private bool _accountCreation = true;

    void OnGUI()
    {
        // The text names the view the button switches to, not the one currently shown.
        string createAccountButtonText = _accountCreation ? "Go to authorization" : "Go to account creation";
     
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(createAccountButtonText))
        {
            _accountCreation = !_accountCreation;
        }
        GUILayout.EndHorizontal();

        if(_accountCreation)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Reader name");
            _readerName = GUILayout.TextField(_readerName, GUILayout.Width(150));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Password");
            _password = GUILayout.TextField(_password, GUILayout.Width(150));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Email");
            _email = GUILayout.TextField(_email, GUILayout.Width(150));
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Create account"))
            {
                _connectionMessage = "Creating account....";
                TryCreate();
            }
        }
        else
        {
            // Login fields are hidden once the reader is logged in, but the collection rows below
            // are drawn in either state.
            if (!_isReaderLoggedIn)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Reader name");
                _readerName = GUILayout.TextField(_readerName, GUILayout.Width(150));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Password");
                _password = GUILayout.TextField(_password, GUILayout.Width(150));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Email");
                _email = GUILayout.TextField(_email, GUILayout.Width(150));
                GUILayout.EndHorizontal();

                if (GUILayout.Button("Log in"))
                {
                    _connectionMessage = "Logging in....";
                    TryLogin();
                }
            }

            //Add collections
            foreach(var itemPair in _reader.LootCollections.GetDefaultItems())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(string.Format("{0} ",itemPair.Key.ToString()));

                // Find returns null when no looted item has this default item's type.
                var testCollection = _reader.LootCollections.LootedItems.Find(x => x.type == itemPair.Key);
                var testCollectionExist = testCollection != null;
                // For a missing collection the button reads "Add collection  - false"; for an
                // existing unsynced one it reads "Add collection  -  Synced =False".
                string testCollectionSync = testCollectionExist ? " Synced =" + testCollection.data.IsSynced.ToString() : "false";

                if (GUILayout.Button("Add collection  - " + testCollectionSync))
                {
                    // Every row's button collects the same five Magic items under keys "a" to "e"
                    // and then syncs, whichever row was pressed.
                    _reader.LootCollections.CollectLoot("a", new LootItemData() { IsWhatCollectorWants = true, lootType = LootType.Book, TypeOfCollection = CollectionType.Magic });
                    _reader.LootCollections.CollectLoot("b", new LootItemData() { IsWhatCollectorWants = true, lootType = LootType.Lightning, TypeOfCollection = CollectionType.Magic });
                    _reader.LootCollections.CollectLoot("c", new LootItemData() { IsWhatCollectorWants = true, lootType = LootType.MusicNote, TypeOfCollection = CollectionType.Magic });
                    _reader.LootCollections.CollectLoot("d", new LootItemData() { IsWhatCollectorWants = true, lootType = LootType.Wizoo, TypeOfCollection = CollectionType.Magic });
                    _reader.LootCollections.CollectLoot("e", new LootItemData() { IsWhatCollectorWants = true, lootType = LootType.Bubble, TypeOfCollection = CollectionType.Magic });
                    _reader.SyncCollections(OnSyncSuccess, OnSyncFail);
                }
                GUILayout.EndHorizontal();
            }

            if(GUILayout.Button("Log off"))
            {
                Logoff();
            }
        }

        // Drawn every frame, whatever the view; on a 1920x1080 screen the 200x100 rect starts at
        // (860, 490), roughly centred.
        GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 200, 100), _connectionMessage);
    }

    private void TryLogin()
    {
        if (!_isReaderLoggedIn)
        {
            // Skipped when already logged in; the Log in button is hidden in that state anyway.
            ReaderManager.LinkAccount(_email, _password, OnReaderLinkSuccess, OnReaderLinkFailed);
        }
    }

    private void TryCreate()
    {
        // Only the email and password come from the form; the two arguments between them are
        // passed as empty strings.
        ReaderManager.CurrentConnection.Create(_email, string.Empty, string.Empty, _password, OnCreateSuccess, OnCreateFail);
    }

    private void Logoff()
    {
        // Does nothing unless logged in. On success the flag is cleared so the login fields return
        // on the next frame; on failure only the message changes.
        if (_isReaderLoggedIn)
        {
            ReaderManager.UnlinkAccount(
                (response) =>
                {
                    _isReaderLoggedIn = false;
                    _connectionMessage = "Successfully logged off.";
                },
                (response) =>
                {
                    _connectionMessage = "EPIC FAIL! Couldn't log off!";
                });
        }
    }
}
