/*
 * Drives a TimerViewModel from Unity frame time. While the model is playing, Update counts Timer
 * down from Duration or up from zero, and calls Expire once Timer passes the end. OnPlay and
 * OnExpire both reset it.
 */
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Timer
{
	public class TimerView : UIView<TimerViewModel> 
	{
		public bool countdown = true;
		public string timeFormat;

		private float _timer;
		/// <summary>
		/// Each write also pushes the raw seconds, and the same value formatted with timeFormat, to
		/// the model, so both update every frame.
		/// </summary>
		private float Timer
		{
			get { return _timer; }
			set
			{
				_timer = value;
				ViewModel.Time = _timer;
				ViewModel.FormattedTime = _timer.ToString(timeFormat);
			}
		}

		protected override void Start()
		{
			base.Start();
			ViewModel.OnPlay += ResetTimer;
			ViewModel.OnExpire += ResetTimer;
			ResetTimer();
		}
		
		protected override void Update()
		{
			base.Update();

			if (ViewModel.IsPlaying)
			{
				if (countdown)
				{
					Timer -= Time.deltaTime;
					if (Timer < 0.0f)
					{
						ViewModel.Expire();
					}
				}
				else
				{
					Timer += Time.deltaTime;
					if (Timer >= ViewModel.Duration)
					{
						ViewModel.Expire();
					}
				}
			}
		}

		private void ResetTimer()
		{
			if (countdown)
			{
				Timer = ViewModel.Duration;
			}
			else
			{
				Timer = 0.0f;
			}
		}
	}
}
