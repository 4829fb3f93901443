using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;
using PRIVARA.iBook;
using UnityEngine;

public class LogOutDialogView : CommonDialogView<LogOutDialogViewModel>
{
    protected void OnEnable()
    {
        // The username is refilled from the current reader's e-mail on each enable.
        base.Awake();
        ViewModel.UsernameText = ReaderManager.CurrentReader.ReaderEmail;
        ViewModel.IsConfirmAvailable = true;
        ViewModel.IsCloseAvailable = true;
    }
}
