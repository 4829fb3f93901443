/*
 * Drives the login screen, which prefills the username with the current reader's e-mail. It checks
 * the username as an e-mail and the password by pattern on every edit, and it enables the link
 * action only when both checks pass and neither field is empty. When the link action fires, the
 * entered credentials are copied into the shared new-account session. LoginViewModel holds the
 * bindable fields and flags and forwards button presses to optional actions that views subscribe
 * to.
 */
using EZData;
using System;
using System.Text.RegularExpressions;
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    /// <summary>
    /// Buttons call the public methods below. Each method invokes its action only when one is set,
    /// so an unassigned action makes the button do nothing.
    /// </summary>
    public class LoginViewModel : Context
    {
        public Action onForgotten;

        public Action onLink;

        public Action onCreateAccount;

        public Action onBack;

        private readonly Property<string> _privateUsernameTextProperty = new Property<string>();

        public Property<string> UsernameTextProperty
        {
            get
            {
                return this._privateUsernameTextProperty;
            }
        }

        public String UsernameText
        {
            get
            {
                return this.UsernameTextProperty.GetValue();
            }

            set
            {
                this.UsernameTextProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privatePasswordTextProperty = new Property<string>();

        public Property<string> PasswordTextProperty
        {
            get
            {
                return this._privatePasswordTextProperty;
            }
        }

        public String PasswordText
        {
            get
            {
                return this.PasswordTextProperty.GetValue();
            }

            set
            {
                this.PasswordTextProperty.SetValue(value);
            }
        }

        /// <summary>
        /// The username starts out valid, so an untouched field is not flagged before its first
        /// edit.
        /// </summary>
        private readonly Property<bool> _privateIsUsernameValidProperty = new Property<bool>(true);

        public Property<bool> IsUsernameValidProperty
        {
            get
            {
                return this._privateIsUsernameValidProperty;
            }
        }

        public bool IsUsernameValid
        {
            get
            {
                return this.IsUsernameValidProperty.GetValue();
            }

            set
            {
                this.IsUsernameValidProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Created without an initial value, unlike the two validity flags, and the view also sets
        /// it false in Start.
        /// </summary>
        private readonly Property<bool> _isLinkValidProperty = new Property<bool>();

        public Property<bool> IsLinkValidProperty
        {
            get
            {
                return this._isLinkValidProperty;
            }
        }

        public bool IsLinkValid
        {
            get
            {
                return this.IsLinkValidProperty.GetValue();
            }

            set
            {
                this.IsLinkValidProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateIsPasswordValid = new Property<bool>(true);

        public Property<bool> IsPasswordValidProperty
        {
            get
            {
                return this._privateIsPasswordValid;
            }
        }

        public bool IsPasswordValid
        {
            get
            {
                return this.IsPasswordValidProperty.GetValue();
            }

            set
            {
                this.IsPasswordValidProperty.SetValue(value);
            }
        }

        public void Forgotten()
        {
            if (onForgotten != null)
            {
                onForgotten();
            }
        }

        public void Link()
        {
            if (onLink != null)
            {
                onLink();
            }
        }

        public void CreateAccount()
        {
            if (onCreateAccount != null)
            {
                onCreateAccount();
            }
        }

        public void Back()
        {
            if (onBack != null)
            {
                onBack();
            }
        }
    }

    public class LoginView : UIView<LoginViewModel>
    {
        /// <summary>
        /// The username is prefilled before any handler is subscribed, so the prefill runs no
        /// validation. IsUsernameValid keeps its initial true until the user edits the field.
        /// IsLinkValid stays false until some field changes, because ValidateForm only runs on a
        /// change.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            ViewModel.IsLinkValid = false;
            ViewModel.UsernameText = ReaderManager.CurrentReader.ReaderEmail;

            ViewModel.UsernameTextProperty.OnChange += ValidateEmail;
            ViewModel.PasswordTextProperty.OnChange += ValidatePasswords;
            ViewModel.onLink += OnLinkClicked;

            ViewModel.PasswordTextProperty.OnChange += ValidateForm;
            ViewModel.UsernameTextProperty.OnChange += ValidateForm;

            UIObject.OnUISystemObjectEnabled += UIObject_OnUISystemObjectEnabled;
        }

        /// <summary>
        /// Each time the view is enabled, the password is cleared and the link action is disabled.
        /// The validity flags are set back to true, but the username keeps its text.
        /// </summary>
        private void UIObject_OnUISystemObjectEnabled(PRIVARA.Common.UnityUISystem.Core.UISystemObject uiObject)
        {
            ViewModel.PasswordText = String.Empty;
            ViewModel.IsLinkValid = false;
            ViewModel.IsPasswordValid = true;
            ViewModel.IsUsernameValid = true;
        }

        /// <summary>
        /// The e-mail comes from the username field, unchanged.
        /// </summary>
        void OnLinkClicked()
        {
            NewAccountSession.Instance.Email = ViewModel.UsernameText;
            NewAccountSession.Instance.StrongPassword = ViewModel.PasswordText;
        }

        void ValidatePasswords()
        {
            // The password must be 6 to 100 non-whitespace characters.
            Regex regexUsername = new Regex("^([\\S]{6,100})$");
            ViewModel.IsPasswordValid = regexUsername.IsMatch(ViewModel.PasswordText);
        }

        void ValidateEmail()
        {
            Regex regexUsername = new Regex("^([\\S]+)@([\\S]+)\\.([\\S]{2,10})$");
            ViewModel.IsUsernameValid = regexUsername.IsMatch(ViewModel.UsernameText);
        }

        /// <summary>
        /// The non-empty checks cover the case where a validity flag still holds its initial true
        /// for a field that has never been edited.
        /// </summary>
        void ValidateForm()
        {
            ViewModel.IsLinkValid = ViewModel.IsUsernameValid &&
                ViewModel.IsPasswordValid &&
                !String.IsNullOrEmpty(ViewModel.UsernameText) &&
                !String.IsNullOrEmpty(ViewModel.PasswordText);
        }
    }
}
