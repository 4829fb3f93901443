/*
 * Dialog view whose view model also carries an input text.
 */
namespace PRIVARA.Common.UnityUISystem.UIComponents.Dialog
{
	public class InputDialogView : CommonDialogView<InputDialogViewModel>
	{
	}
}
