/*
 * A PlayMaker state action. On entering its state it copies the current reader back from the
 * temporary store through ReaderManager, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace PRIVARA.iBook
{
    public class CopyFromStoredReaderAction : FsmStateAction
    {
        public CopyFromStoredReaderAction()
            : base()
        {
        }

        public override void OnEnter()
        {
            ReaderManager.CopyCurrentReaderFromTemp();
            Finish();
        }
    }
}
