/*
 * Dialog view bound to the base DialogViewModel, adding no behaviour.
 */
namespace PRIVARA.Common.UnityUISystem.UIComponents.Dialog
{
	public class DialogView : CommonDialogView<DialogViewModel>
	{
	}
}
