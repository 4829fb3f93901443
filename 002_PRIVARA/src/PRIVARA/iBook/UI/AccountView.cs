/*
 * A bindable view model exposes the reader name and two availability flags, and forwards four
 * commands to assignable callbacks. AccountView fills it from ReaderManager. In a debug build with
 * isTestEnabled it sets fixed values and a link handler that flips IsLinkAvailable. Otherwise it
 * refreshes each time its UI object is enabled. In both modes it refreshes on login, on logout and
 * on LogedOutOnFailEvent, and OnDestroy removes those three subscriptions.
 */
using System;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook.Client.Networking;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    public class AccountViewModel : EZData.Context
    {
        private readonly EZData.Property<string> _privateReaderTextProperty = new EZData.Property<string>();
        private readonly EZData.Property<bool> _privateIsLinkAvailableProperty = new EZData.Property<bool>();
        private readonly EZData.Property<bool> _privateIsAccountAvailableProperty = new EZData.Property<bool>();

        public System.Action<bool> onLinkAccount;
        public System.Action onChangeReader;
        public System.Action onDeleteAccount;
        public System.Action onLogIn;

        public EZData.Property<string> ReaderTextProperty { get { return _privateReaderTextProperty; } }
        public string ReaderText { get { return ReaderTextProperty.GetValue(); } set { ReaderTextProperty.SetValue(value); } }

        public EZData.Property<bool> IsLinkAvailableProperty { get { return _privateIsLinkAvailableProperty; } }
        public bool IsLinkAvailable
        {
            get { return IsLinkAvailableProperty.GetValue(); }
            set
            {
                PRIVARADebug.Log("AccountViewModel.IsLinkAvailable", LogLevel.Debug, $"ViewModel.IsLinkAvailable set to {value}");
                IsLinkAvailableProperty.SetValue(value);
            }
        }

        public EZData.Property<bool> IsAccountAvailableProperty { get { return _privateIsAccountAvailableProperty; } }
        public bool IsAccountAvailable { get { return IsAccountAvailableProperty.GetValue(); } set { IsAccountAvailableProperty.SetValue(value); } }

        public void LinkAccount()
        {
            // Passes the current IsLinkAvailable value to the handler. The test handler in
            // AccountView uses it to invert the flag, so true becomes false and the next call
            // turns it back to true.
            onLinkAccount?.Invoke(IsLinkAvailable);
        }
        public void ChangeReader()
        {
            onChangeReader?.Invoke();
        }
        public void DeleteAccount()
        {
            onDeleteAccount?.Invoke();
        }
        public void LogIn()
        {
            onLogIn?.Invoke();
        }
    }
    public class AccountView : UIView<AccountViewModel>
    {
        public bool isTestEnabled = false;

        protected override void Start()
        {
            base.Start();

            if (isTestEnabled && Debug.isDebugBuild)
            {
                ViewModel.ReaderText = "username";
                ViewModel.IsLinkAvailable = true;
                // In test mode each LinkAccount call toggles the flag, starting from the true set
                // just above.
                ViewModel.onLinkAccount += (isLink) => { ViewModel.IsLinkAvailable = !isLink;  };
            }
            else
            {
                UIObject.OnUISystemObjectEnabled += (UISystemObject uiObject) =>
                {
                    SetDetails();
                };
            }

            // These subscriptions run in both branches, so in test mode a real login or logout
            // still overwrites the test values through SetDetails.
            ReaderManager.CurrentConnection.OnLoggedIn += SetDetails;
            ReaderManager.CurrentConnection.OnLoggedOut += SetDetails;
            this.AddListener<LogedOutOnFailEvent>(ReUpdateDetails);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
             // Unsubscribing goes through CurrentConnection again, so it detaches only from the
             // connection object that is current at destroy time.
             this.RemoveListener<LogedOutOnFailEvent>(ReUpdateDetails);
            ReaderManager.CurrentConnection.OnLoggedIn -= SetDetails;
            ReaderManager.CurrentConnection.OnLoggedOut -= SetDetails;
        }

        void ReUpdateDetails(System.Object sender, BaseEvent receivedevent)
        {
            SetDetails();
        }

        private void SetDetails()
        {
            ViewModel.ReaderText = ReaderManager.CurrentReader.ReaderName;
            // Linking is offered only while the connection is unlinked: IsLinked false gives
            // IsLinkAvailable true.
            ViewModel.IsLinkAvailable = !ReaderManager.CurrentConnection.IsLinked;
        }

        public void ToggleAccountAvailable()
        {
            // Flips the flag on every call. SetDetails never touches it, so this method is the
            // only thing here that changes it.
            ViewModel.IsAccountAvailable = !ViewModel.IsAccountAvailable;
        }
    }
}
