/*
 * Fills an existing dialog's view model from PlayMaker fields, then shows the dialog. Each text is
 * passed along with its own localize flag. Only texts that are set and not empty are written, so a
 * field left blank keeps whatever the dialog already shows. Images are plain sprite names, and the
 * item atlas is an object reference. All values are written before ShowDialog, so the dialog opens
 * with them already in place.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.UISystem
{
    /// <summary>
    /// Set an UIDialog properties values.
    /// </summary>
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Set an UIDialog properties values.")]     
    public class SetUIDialogAction : FsmStateAction
    {
        [Tooltip ("UIDialog variable to be used.")]
        [RequiredField]
        [UIHint (UIHint.Variable)]
        [ObjectType (typeof (DialogView))]
        public FsmObject uiDialogView;

        [Tooltip ("Dialog title text.")]
        public FsmString title;

        /// <summary>
        /// Each localize flag is passed to its view model setter together with the text field just
        /// above it. Reset turns every flag on.
        /// </summary>
        public bool localizeTitle;
        
        [Tooltip("Dialog message text.")]
        public FsmString message;
        
        public bool localizeMessage;

        [Tooltip("A game item name.")]
        public FsmString itemName;
        
        public bool localizeItemName;


        [Tooltip("A game item description.")]
        public FsmString itemDescription;
        
        public bool localizeItemDescription;
        
        [Tooltip ("To edit Image atlas and sprite, check the Image checkbox in the Images section below.")]
        public FsmString itemImage;
        
        /// <summary>
        /// Unlike the text fields, this is not cleared by Reset. It is applied whenever it is not
        /// null, even if no item image name is given.
        /// </summary>
        [Tooltip ("To edit Image atlas and sprite, check the Image checkbox in the Images section below.")]
        public UIAtlas itemAtlas;


        /// <summary>
        /// Kept as text, not a number, and handed to SetMoneyValueText as a string.
        /// </summary>
        [Tooltip("A money value ammount.")]
        public FsmString moneyValue;
        
        public bool localizeMoneyValue;
        
        /// <summary>
        /// A sprite name with no atlas field and no localize flag of its own.
        /// </summary>
        [Tooltip("A money curreny image.")]
        public FsmString moneyCurrencyImage;


        [Tooltip("Close button text.")]
        public FsmString closeText;
        
        public bool localizeCloseText;
        
        [Tooltip("Confirm button text.")]
        public FsmString confirmText;
        
        public bool localizeConfirmText;
        
        [Tooltip("Yes button text.")]
        public FsmString yesText;

        public bool localizeYesText;
        
        [Tooltip ("No button text.")]
        public FsmString noText;
        
        public bool localizeNoText;
        
        [Tooltip ("Next button text.")]
        public FsmString nextText;
        
        public bool localizeNextText;
        
        [Tooltip ("Prev button text.")]
        public FsmString prevText;

        public bool localizePrevText;

        /// <summary>
        /// Sets every text to null and every localize flag to true. The dialog variable and the
        /// item atlas keep their values.
        /// </summary>
        public override void Reset()
        {
            title = null;
            localizeTitle = true;
            message = null;
            localizeMessage = true;
            itemName = null;
            localizeItemName = true;
            itemDescription = null;
            localizeItemDescription = true;
            itemImage = null;
            moneyValue = null;
            localizeMoneyValue = true;
            moneyCurrencyImage = null;
            closeText = null;
            localizeCloseText = true;
            confirmText = null;
            localizeConfirmText = true;
            yesText = null;
            localizeYesText = true;
            noText = null;
            localizeNoText = true;
            nextText = null;
            localizeNextText = true;
            prevText = null;
            localizePrevText = true;
        }

        public override void OnEnter ()
        {
            base.OnEnter ();

            if (uiDialogView == null) {
                Finish ();
                return;
            }
            // The as cast turns a value of another type into null. A missing view model then ends
            // the action without showing anything.
            DialogView dialogView = uiDialogView.Value as DialogView;
            DialogViewModel viewModel = dialogView != null ? dialogView.ViewModel : null;

            if (viewModel == null) {
                Finish ();
                return;
            }
            // Example: a title of "" and a message of "Hello" leave the title as it is and set
            // only the message, with localizeMessage passed alongside.
            if (!String.IsNullOrEmpty (title.Value)) {
                viewModel.SetTitleText(title.Value, localizeTitle);
            }
            if (!String.IsNullOrEmpty (message.Value)) {
                viewModel.SetMessageText (message.Value, localizeMessage);
            }
            // The item and money fields are tested for a null FsmString before their value is
            // read, so they may be left unset.
            if (itemName != null && !String.IsNullOrEmpty (itemName.Value)) {
                viewModel.SetItemNameText (itemName.Value, localizeItemName);
            }
            if (itemDescription != null && !String.IsNullOrEmpty (itemDescription.Value)) {
                viewModel.SetItemDescriptionText (itemDescription.Value, localizeItemDescription);
            }
            if (itemImage != null && !String.IsNullOrEmpty (itemImage.Value)) {
                viewModel.ItemImage = itemImage.Value;
            }
            // Written through dialogView.ViewModel, which is the same object held in viewModel.
            if (itemAtlas != null) {
                dialogView.ViewModel.ItemAtlas = itemAtlas;
            }
            if (moneyValue != null && !String.IsNullOrEmpty (moneyValue.Value)) {
                viewModel.SetMoneyValueText (moneyValue.Value, localizeMoneyValue);
            }
            if (moneyCurrencyImage != null && !String.IsNullOrEmpty (moneyCurrencyImage.Value)) {
                viewModel.MoneyCurrencyImage = moneyCurrencyImage.Value;
            }
            // The button texts follow the same rule: a blank one keeps that button's current text.
            if (!String.IsNullOrEmpty (closeText.Value)) {
                viewModel.SetCloseText (closeText.Value, localizeCloseText);
            }
            if (!String.IsNullOrEmpty (confirmText.Value)) {
                viewModel.SetConfirmText (confirmText.Value, localizeConfirmText);
            }
            if (!String.IsNullOrEmpty (yesText.Value)) {
                viewModel.SetYesText (yesText.Value, localizeYesText);
            }
            if (!String.IsNullOrEmpty (noText.Value)) {
                viewModel.SetNoText (noText.Value, localizeNoText);
            }
            if (!String.IsNullOrEmpty (nextText.Value)) {
                viewModel.SetNextText (nextText.Value, localizeNextText);
            }
            if (!String.IsNullOrEmpty (prevText.Value)) {
                viewModel.SetPrevText (prevText.Value, localizePrevText);
            }
            // The dialog is shown only after every value is written. The action then finishes, so
            // the state does not wait on the dialog.
            dialogView.ShowDialog ();
            Finish ();
        }
    }
}
