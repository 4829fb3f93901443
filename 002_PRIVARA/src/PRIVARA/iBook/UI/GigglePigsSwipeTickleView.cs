/*
 * A UIView over GigglePigsSwipeTickleViewModel that adds no members of its own.
 */
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    public class GigglePigsSwipeTickleView : UIView<GigglePigsSwipeTickleViewModel>
    {
    }
}
