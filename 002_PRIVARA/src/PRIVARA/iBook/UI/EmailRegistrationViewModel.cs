/*
 * Bindable state for an email registration form. It holds the email, password and repeated
 * password texts, agreement and mailing-list choices, validity flags, a CanSubmit flag and a
 * close-availability flag. Nothing in this class computes the validity flags or CanSubmit; they
 * change only through their setters. Four commands log their call and forward it to assignable
 * callbacks, and Close is forwarded only while IsCloseAvailable is true.
 */
using System;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    public class EmailRegistrationViewModel : EZData.Context
    {
        private readonly EZData.Property<string> _privateEmailTextProperty = new EZData.Property<string>();
        private readonly EZData.Property<string> _privatePasswordTextProperty = new EZData.Property<string>();
        private readonly EZData.Property<string> _privateRePasswordTextProperty = new EZData.Property<string>();
        private readonly EZData.Property<bool> _privateHasAcceptedAgreementsProperty = new EZData.Property<bool>();
        private readonly EZData.Property<bool> _privateIsMailingListProperty = new EZData.Property<bool>();
        /// <summary>
        /// Starts true, so the form can be closed until some code sets the flag to false. Close
        /// checks it on every call.
        /// </summary>
        private readonly EZData.Property<bool> _privateIsCloseAvailableProperty = new EZData.Property<bool>(true);
        /// <summary>
        /// The three validity flags start true, so before any code sets them the form reports the
        /// password, the match and the email as valid.
        /// </summary>
        private readonly EZData.Property<bool> _privateIsPasswordValid = new EZData.Property<bool>(true);
        private readonly EZData.Property<bool> _privateArePasswordsEqualsProperty = new EZData.Property<bool>(true);
        private readonly EZData.Property<bool> _privateIsEmailValidProperty = new EZData.Property<bool>(true);
        /// <summary>
        /// CanSubmit starts with the default value. Submit does not check it, so it only affects
        /// whatever is bound to it.
        /// </summary>
        private readonly EZData.Property<bool> _privateCanSubmitProperty = new EZData.Property<bool>();

        public System.Action onSubmit;
        public System.Action onAgreementsLink;
        public System.Action onAccountAvailableLink;
        public System.Action onClose;

        public EZData.Property<string> EmailTextProperty { get { return _privateEmailTextProperty; } }
        public string EmailText { get { return EmailTextProperty.GetValue(); } set { EmailTextProperty.SetValue(value); } }
        public EZData.Property<string> PasswordTextProperty { get { return _privatePasswordTextProperty; } }
        public string PasswordText { get { return PasswordTextProperty.GetValue(); } set { PasswordTextProperty.SetValue(value); } }
        public EZData.Property<string> RePasswordTextProperty { get { return _privateRePasswordTextProperty; } }
        public string RePasswordText { get { return RePasswordTextProperty.GetValue(); } set { RePasswordTextProperty.SetValue(value); } }
        public EZData.Property<bool> HasAcceptedAgreementsProperty { get { return _privateHasAcceptedAgreementsProperty; } }
        public bool HasAcceptedAgreements { get { return HasAcceptedAgreementsProperty.GetValue(); } set { HasAcceptedAgreementsProperty.SetValue(value); } }
        public EZData.Property<bool> IsMailingListProperty { get { return _privateIsMailingListProperty; } }
        public bool IsMailingList { get { return IsMailingListProperty.GetValue(); } set { IsMailingListProperty.SetValue(value); } }
        public EZData.Property<bool> IsCloseAvailableProperty { get { return _privateIsCloseAvailableProperty; } }
        public bool IsCloseAvailable { get { return IsCloseAvailableProperty.GetValue(); } set { IsCloseAvailableProperty.SetValue(value); } }

        public EZData.Property<bool> IsPasswordValidProperty { get { return _privateIsPasswordValid; } }
        public bool IsPasswordValid { get { return IsPasswordValidProperty.GetValue(); } set { IsPasswordValidProperty.SetValue(value); } }

        public EZData.Property<bool> ArePasswordsEqualsProperty { get { return _privateArePasswordsEqualsProperty; } }
        public bool ArePasswordsEquals { get { return ArePasswordsEqualsProperty.GetValue(); } set { ArePasswordsEqualsProperty.SetValue(value); } }

        public EZData.Property<bool> IsEmailValidProperty { get { return _privateIsEmailValidProperty; } }
        public bool IsEmailValid { get { return IsEmailValidProperty.GetValue(); } set { IsEmailValidProperty.SetValue(value); } }



        public EZData.Property<bool> CanSubmitProperty { get { return _privateCanSubmitProperty; } }
        public bool CanSubmit { get { return CanSubmitProperty.GetValue(); } set { CanSubmitProperty.SetValue(value); } }

        public void Submit()
        {
            // The log line includes the email and both choices, but neither password field.
            Debug.Log(string.Format("EmailRegistration.Submit: Email={0} HasAcceptedAgreements={1} IsMailingList={2}", EmailText, HasAcceptedAgreements, IsMailingList));

            onSubmit?.Invoke();
        }

        public void AgreementsLink()
        {
            Debug.Log("EmailRegistration.AgreementsLink");

            onAgreementsLink?.Invoke();
        }

        public void AccountAvailableLink()
        {
            Debug.Log("EmailRegistration.AccountAvailableLink");

            onAccountAvailableLink?.Invoke();
        }

        public void Close()
        {
            Debug.Log("EmailRegistration.Close");

            // When closing is unavailable the call is ignored, although the log line above has
            // already been written.
            if (IsCloseAvailable)
                onClose?.Invoke();
        }
    }
}
