/*
 * Extends the dialog view model with two strings, a username and a password. Each is held in an
 * EZData Property, which is exposed for binding and change events, plus a plain string wrapper
 * that reads and writes through GetValue and SetValue. The log-out view fills the username from
 * the current reader's e-mail each time it is enabled.
 */
using EZData;
using System;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

public class LogOutDialogViewModel : DialogViewModel
{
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
}
