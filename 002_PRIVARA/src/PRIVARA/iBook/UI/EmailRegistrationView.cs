/*
 * Validates the account-registration form as it is edited and enables Submit only when every check
 * passes. Each field change runs its own validator, which writes a flag on the view model, and
 * then runs ValidateForm, which combines those flags into CanSubmit. On submit the e-mail and
 * password are copied into the shared new-account session. InformationViewModel and
 * InformationView hold the information screen's five button actions.
 */
using EZData;
using System;
using System.Text.RegularExpressions;
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    public class EmailRegistrationView : UIView<EmailRegistrationViewModel>
    {
        protected override void Awake()
        {
            base.Awake();

            // Validator of models
            ViewModel.PasswordTextProperty.OnChange += ValidatePasswords;
            ViewModel.RePasswordTextProperty.OnChange += ValidatePasswords;
            ViewModel.EmailTextProperty.OnChange += ValidateEmail;
            ViewModel.onSubmit += SubmitClicked;

            // Form validators
            ViewModel.PasswordTextProperty.OnChange += ValidateForm;
            ViewModel.RePasswordTextProperty.OnChange += ValidateForm;
            ViewModel.EmailTextProperty.OnChange += ValidateForm;
            ViewModel.HasAcceptedAgreementsProperty.OnChange += ValidateForm;

            UIObject.OnUISystemObjectEnabled += UIObject_OnUISystemObjectEnabled;
        }

        private void UIObject_OnUISystemObjectEnabled(PRIVARA.Common.UnityUISystem.Core.UISystemObject uiObject)
        {
            // The fields are cleared before the flags are reset. If clearing runs the validators,
            // the flags assigned afterwards overwrite their results, because an empty password
            // fails the pattern. A freshly shown form therefore starts with no error flags set and
            // Submit disabled.
            ViewModel.PasswordText = String.Empty;
            ViewModel.RePasswordText = String.Empty;
            ViewModel.CanSubmit = false;
            ViewModel.ArePasswordsEquals = true;
            ViewModel.IsPasswordValid = true;
        }

        void ValidatePasswords()
        {
            ViewModel.ArePasswordsEquals = ViewModel.PasswordText == ViewModel.RePasswordText;

            // The password must be 6 to 100 characters with no whitespace at all. "abc123" passes,
            // while "abc12" and "abc 123" fail.
            Regex regexUsername = new Regex("^([\\S]{6,100})$");
            ViewModel.IsPasswordValid = regexUsername.IsMatch(ViewModel.PasswordText);
        }

        void ValidateEmail()
        {
            Regex regexEmail = new Regex("^([\\S]+)@([\\S]+)\\.([\\S]{2,10})$");
            ViewModel.IsEmailValid = regexEmail.IsMatch(ViewModel.EmailText);
        }

        void SubmitClicked()
        {
            NewAccountSession.Instance.Email = ViewModel.EmailText;
            NewAccountSession.Instance.StrongPassword = ViewModel.PasswordText;
        }

        /// <summary>
        /// ValidateForm only reads flags that the other validators set. It is subscribed after them
        /// in Awake, so on the same change it sees their new values, provided OnChange invokes
        /// handlers in subscription order.
        /// </summary>
        void ValidateForm()
        {
            ViewModel.CanSubmit =
                ViewModel.IsEmailValid &&
                ViewModel.IsPasswordValid &&
                ViewModel.ArePasswordsEquals &&
                ViewModel.HasAcceptedAgreements &&
                !String.IsNullOrEmpty(ViewModel.EmailText) &&
                !String.IsNullOrEmpty(ViewModel.PasswordText);
        }
    }
    /// <summary>
    /// Each method raises its matching action only when one is assigned. A bound button does
    /// nothing until a view sets the action.
    /// </summary>
    public class InformationViewModel : Context
    {
        public Action onRateApp;

        public Action onCredits;

        public Action onShare;

        public Action onWebSite;

        public Action onFeedback;

        public void RateApp()
        {
            if (onRateApp != null)
            {
                onRateApp();
            }
        }

        public void Credits()
        {
            if (onCredits != null)
            {
                onCredits();
            }
        }

        public void Share()
        {
            if (onShare != null)
            {
                onShare();
            }
        }

        public void WebSite()
        {
            if (onWebSite != null)
            {
                onWebSite();
            }
        }

        public void Feedback()
        {
            if (onFeedback != null)
            {
                onFeedback();
            }
        }
    }

    public class InformationView : UIView<InformationViewModel>
    {

    }
}
