/*
 * Copies the device gyroscope readings from Unity's Input.gyro into FSM variables on entry and
 * again on every update. It never finishes on its own, so the variables keep tracking the sensor
 * while the state is active.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace PRIVARA.iBook.MiniGames.PlayMaker.Actions.Device
{
	[ActionCategory(ActionCategory.Device)]
	[Tooltip("Gets Gyro Information and saves them into variables.")]
	public class GetGyroInfoAction : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmBool enabled;
		[UIHint(UIHint.Variable)]
		public FsmQuaternion attitude;
		[UIHint(UIHint.Variable)]
		public FsmVector3 gravity;
		[UIHint(UIHint.Variable)]
		public FsmVector3 rotationRate;
		[UIHint(UIHint.Variable)]
		public FsmVector3 rotationRateUnbiased;
		[UIHint(UIHint.Variable)]
		public FsmFloat updateInterval;
		[UIHint(UIHint.Variable)]
		public FsmVector3 userAcceleration;

		public override void Reset()
		{
			base.Reset();
            
			enabled = null;
			attitude = null;
			gravity = null;
			rotationRate = null;
			rotationRateUnbiased = null;
			updateInterval = null;
			userAcceleration = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			this.GetInformation();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			this.GetInformation();
		}

		private void GetInformation()
		{
			// All seven values are read fresh on each call, so they refresh at the frame rate
			// rather than at the gyro's own updateInterval, which is itself copied out.
			this.enabled.Value = Input.gyro.enabled;
			this.attitude.Value = Input.gyro.attitude;
			this.gravity.Value = Input.gyro.gravity;
			this.rotationRate.Value = Input.gyro.rotationRate;
			this.rotationRateUnbiased.Value = Input.gyro.rotationRateUnbiased;
			this.updateInterval.Value = Input.gyro.updateInterval;
			this.userAcceleration.Value = Input.gyro.userAcceleration;
		}
	}
}
