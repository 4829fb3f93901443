/*
 * Extends the dialog view model with one more bound string, InputText, which has no localization
 * or validity flag and which Reset leaves untouched.
 */
using EZData;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Dialog
{
	public class InputDialogViewModel : DialogViewModel
	{
		private readonly Property<string> _privateInputTextProperty = new Property<string>();

		public Property<string> InputTextProperty
		{
			get { return _privateInputTextProperty; }
		}

		public string InputText
		{
			get { return InputTextProperty.GetValue(); }
			set { InputTextProperty.SetValue(value); }
		}
	}
}
