/*
 * A state action that turns the current reader's music on/off setting into a float variable and
 * finishes at once.
 */
using HutongGames.PlayMaker;

using PRIVARA.iBook;

namespace PRIVARA.PlayMaker.Actions.Audio
{
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Gets the music volume and stores it in an FSM variable.")]
	public class GetMusicVolumeAction : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The variable to store the volume in.")]
		public FsmFloat volume;
		
		public GetMusicVolumeAction()
		{
		}
		
		public override void OnEnter()
		{
			base.OnEnter();
			// Only two values result: 1 when music is on and 0 when it is off.
			volume.Value = ReaderManager.CurrentReader.Settings.MusicOn ? 1 : 0;
			
			Finish();
		}
		
		public override void Reset()
		{
			volume = new FsmFloat { Value = 1f, UseVariable = false };
		}
	}
}
