/*
 * Writes into an FSM bool whether the target object's legacy Animation component is playing
 * anything. It does this once on entry, or every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Checks if any animation is playing and stores the result in a variable.\nCheckout the Animation.IsPlaying on the Unity Documentation for further details.")]
	public class IsAnyAnimationPlaying : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UnityEngine.Animation))]
		[Tooltip("The game object with the animation.")]
		public FsmOwnerDefault gameObject;
		
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmBool storeValue;
		
		public bool everyFrame;

		public override void Reset()
		{
			gameObject = null;
			storeValue = false;
		}

		public override void OnEnter()
		{
			// Uses the owning object when the owner option says so, otherwise the object held in
			// the FSM variable; OnUpdate makes the same choice each frame.
			DoIsAnimationPlaying(gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value);
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoIsAnimationPlaying(gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value);
		}

		void DoIsAnimationPlaying(GameObject go)
		{
			if (storeValue == null)
			{
				return;
			}
			
			if(go == null)
			{
				return;
			}

			// An object with no Animation component logs at debug level and reports false, while a
			// null target or an unbound variable leaves the stored value unchanged.
			if(go.animation == null)
			{
				PRIVARADebug.Log("IsAnyAnimationPlaying.DoIsAnimationPlaying", LogLevel.Debug, "Missing Animation component on GameObject: {0}", go.name);
				storeValue.Value = false;
				return;
			}

			storeValue.Value = go.animation.isPlaying;
		}
	}
}
