/*
 * PlayMaker action that waits, while its state is active, for a PuzzleFinishedEvent. When the
 * event arrives, it marks the Minkus puzzle complete in the current reader's settings and finishes
 * the state.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

[ActionCategory("PuzzleGame")]
[Tooltip("PuzzleFinishedAction - Listens to OnPuzzleFinishedEvent and Finish() on event.")]
public class PuzzleFinishedAction : FsmStateAction
{
    public override void OnEnter()
    {
        this.AddListener<PuzzleFinishedEvent>(OnPuzzleFinishedEvent);
    }

    public override void OnExit()
    {
        this.RemoveListener<PuzzleFinishedEvent>(OnPuzzleFinishedEvent);
    }

    private void OnPuzzleFinishedEvent(object sender, BaseEvent receivedevent)
    {
        // ReaderModel.UpdateReaderModelAdditively copies this flag into minkusfreed.
        ReaderManager.CurrentReader.Settings.IsMinkusPuzzleComplete = true;
        Finish();
    }
}
