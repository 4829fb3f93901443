
/*
 * Holds two PlayMaker actions that stop a text reveal for the chosen TemporalSelection through the
 * TextRevealManager singleton and then finish. The second action also stops voiceover.
 */
namespace PRIVARA.Actions
{
	[HutongGames.PlayMaker.ActionCategory("TextReveal")]
	[HutongGames.PlayMaker.Tooltip("Stops highlighting the current/previous textreveal, and sets its as visible false")]
	public class StopTextReveal : HutongGames.PlayMaker.FsmStateAction
	{
		public TemporalSelection temporalSelection;
		
		public override void OnEnter()
		{
			TextRevealManager.Instance.StopTextReveal(temporalSelection);
			Finish();
		}
	}
	
	[HutongGames.PlayMaker.ActionCategory("TextReveal")]
	[HutongGames.PlayMaker.Tooltip("Stops highlighting the current/previous textreveal, and sets its as visible false. Also stops all voiceover.")]
	public class StopTextRevealAndAudio : HutongGames.PlayMaker.FsmStateAction
	{
		public TemporalSelection temporalSelection;
				
		public override void OnEnter()
		{
			TextRevealManager.Instance.StopTextReveal(temporalSelection);
			// Voiceover is stopped after the text reveal, with 0.1f passed to StopVoiceOver.
			TextRevealManager.Instance.StopVoiceOver(0.1f);
			Finish();
		}
	}
}
