/*
 * A UIView over GigglePigsScoreViewModel that adds no members of its own.
 */
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    public class GigglePigsScoreDialogView : UIView<GigglePigsScoreViewModel>
    {
    }
}
