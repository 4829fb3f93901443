/*
 * On entry, sends the threat event if the owner's MiniGameObject holds at least one threat
 * position, then finishes; with no threats, the state just finishes and no event is sent.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityHelpers.Extensions;

namespace PRIVARA.iBook.MiniGames.GigglePigs
{
	[ActionCategory("MiniGames")]
	[Tooltip("Send the specified event if there are threats detected around a pig.")]
	public class MiniGameThreatEventAction : FsmStateAction
	{
		#region Properties
		[RequiredField]
		[Tooltip("Event to send if a threat is present.")]
		public FsmEvent threatDetectedEvent;
		#endregion

		#region Private Fields
		MiniGameObject _miniGameObject;
		#endregion

		#region Public Methods
		public override void OnEnter()
		{
			base.OnEnter();
			_miniGameObject = Owner.transform.EnsureComponentAttached<MiniGameObject>();

			if (_miniGameObject.Threats.Count > 0)
			{
				Fsm.Event(threatDetectedEvent);
			}

			Finish();
		}
		#endregion
	}
}
