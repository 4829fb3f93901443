/*
 * Enables the Next button and, when Next is pressed, copies the typed name into the new-account
 * session as its profile name. It stores the inverse of the easy-read flag, so easy-read on gives
 * IsOriginalVersion false.
 */
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;
using PRIVARA.iBook;

public class NewUserDialogView : CommonDialogView<NewUserDialogViewModel>
{
    protected override void Awake()
    {
        base.Awake();
        ViewModel.IsNextAvailable = true;
        onDialogNext += OnNextButtonClicked;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the handler added in Awake, so the destroyed view's method is no longer called on
        // Next.
        onDialogNext -= OnNextButtonClicked;
    }

    void OnNextButtonClicked()
    {
        Debug.Log(string.Format("EasyReadEnabled={0}", ViewModel.IsEasyReadEnabled));

        NewAccountSession.Instance.ProfileName = ViewModel.InputText;
        NewAccountSession.Instance.IsOriginalVersion = !ViewModel.IsEasyReadEnabled;
    }
}
