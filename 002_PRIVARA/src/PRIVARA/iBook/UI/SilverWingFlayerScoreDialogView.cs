/*
 * A UIView over SilverWingFlayerScoreViewModel that adds no members of its own.
 */
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    public class SilverWingFlayerScoreDialogView : UIView<SilverWingFlayerScoreViewModel>
    {
    }
}
