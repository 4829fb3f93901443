/*
 * A PlayMaker action. When its state is entered, it extends the timeout only if the current
 * connection is linked, and it finishes whether or not it did.
 */
using HutongGames.PlayMaker;

namespace PRIVARA.iBook
{
    public class ExtendTimeOutAction : FsmStateAction
    {
        /// <summary>
        /// 2592000 is 30 × 24 × 3600.
        /// </summary>
        public int timeOut = 2592000; // timeout of 1 month

        public override void OnEnter()
        {
            if(ReaderManager.CurrentConnection.IsLinked)
            {
                ReaderManager.ExtendTimeOut(timeOut);
            }

            Finish();
        }
    }
}
