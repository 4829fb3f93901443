namespace PRIVARA.iBook
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Deletes a reader from the book.
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Deletes a reader from the book.")]
    public class DeleteReaderAction : FsmStateAction
    {
        /// <summary>
        /// The reader to delete. Specified by its name
        /// </summary>
        [Tooltip("The reader to delete. Specified by its name")]
        public FsmString readerName;

        /// <summary>
        /// Selecting this checkbox overrides the specified Reader Name, and deletes the current reader
        /// </summary>
        [Tooltip("Selecting this checkbox overrides the specified Reader Name, and deletes the current reader")]
        public FsmBool currentUser;

        /// <summary>
        /// Deletes the reader.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // When currentUser is on, readerName is ignored.
            if (currentUser.Value)
            {
                ReaderManager.DeleteCurrentReader();
            }
            else
            {
                ReaderManager.DeleteReader(readerName.Value);
            }

            Finish();
        }
    }
}
