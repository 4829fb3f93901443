/*
 * Adds one bindable boolean, the easy-read choice, to the input dialog's view model.
 * NewUserDialogView reads it when Next is pressed, and the value decides which version is recorded
 * for the new account.
 */
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;
using EZData;

public class NewUserDialogViewModel : InputDialogViewModel
{
    private readonly Property<bool> _privateIsEasyReadEnabledProperty = new Property<bool>();

    public Property<bool> IsEasyReadEnabledProperty
    {
        get
        {
            return this._privateIsEasyReadEnabledProperty;
        }
    }

    public bool IsEasyReadEnabled
    {
        get
        {
            return this.IsEasyReadEnabledProperty.GetValue();
        }

        set
        {
            this.IsEasyReadEnabledProperty.SetValue(value);
        }
    }
}
