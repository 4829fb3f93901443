/*
 * Creates a reader from the profile name held in NewAccountSession. Only when that creation
 * succeeds does it copy the session's IsOriginalVersion flag into the new reader's settings, and
 * then it finishes the state.
 */
namespace PRIVARA.iBook
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Adds a profile to the book.
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Adds a profile to the book.")]
    public class AddAccount : FsmStateAction
    {
        /// <summary>
        /// Creates the account.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            if (ReaderManager.CreateReader(NewAccountSession.Instance.ProfileName))
            {
                Reader newReader = ReaderManager.GetReader(NewAccountSession.Instance.ProfileName);
                newReader.Settings.IsOriginalVersion = NewAccountSession.Instance.IsOriginalVersion;
            }

            Finish();
        }
    }
}
