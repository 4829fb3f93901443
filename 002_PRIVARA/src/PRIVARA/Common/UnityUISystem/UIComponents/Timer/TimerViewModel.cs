/*
 * Holds the state of a timer: Duration set by callers, Time and FormattedTime written by the view
 * each frame, and read-only IsPlaying and IsExpired flags. The flags change only through Play,
 * Stop and Expire. Each of those three acts only when the playing state actually changes, and then
 * raises its matching event.
 */
using System;
using EZData;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Timer
{
	/// <summary>
	/// Model/UI-View Model combo for a Timer-type UI.
	/// </summary>
	public class TimerViewModel : Context
	{
		public Action OnPlay;
		public Action OnStop;
		public Action OnExpire;

		private readonly Property<float> _privateTimeProperty = new Property<float>();
		private readonly Property<string> _privateFormattedTimeProperty = new Property<string>();
		private readonly Property<float> _privateDurationProperty = new Property<float>();
		private readonly Property<bool> _privateIsExpiredProperty = new Property<bool>(false);
		private readonly Property<bool> _privateIsPlayingProperty = new Property<bool>(false);

		public Property<float> TimeProperty
		{
			get { return _privateTimeProperty; }
		}

		public float Time
		{
			get { return TimeProperty.GetValue(); }
			set { TimeProperty.SetValue(value); }
		}

		public Property<string> FormattedTimeProperty
		{
			get { return _privateFormattedTimeProperty; }
		}

		public string FormattedTime
		{
			get { return FormattedTimeProperty.GetValue(); }
			set { FormattedTimeProperty.SetValue(value); }
		}

		public Property<float> DurationProperty
		{
			get { return _privateDurationProperty; }
		}

		public float Duration
		{
			get { return DurationProperty.GetValue(); }
			set { DurationProperty.SetValue(value); }
		}

		public Property<bool> IsExpiredProperty
		{
			get { return _privateIsExpiredProperty; }
		}

		/// <summary>
		/// There is no setter, so IsExpired and IsPlaying change only through the methods below.
		/// Both start false.
		/// </summary>
		public bool IsExpired
		{
			get { return IsExpiredProperty.GetValue(); }
		}

		public Property<bool> IsPlayingProperty
		{
			get { return _privateIsPlayingProperty; }
		}

		public bool IsPlaying
		{
			get { return IsPlayingProperty.GetValue(); }
		}

		/// <summary>
		/// A second Play while already playing is ignored, so OnPlay fires once per start. The
		/// expired flag is cleared before the start.
		/// </summary>
		public void Play()
		{
			if (!IsPlaying)
			{
				IsExpiredProperty.SetValue(false);
				IsPlayingProperty.SetValue(true);
				if (OnPlay != null)
				{
					OnPlay();
				}
			}
		}

		public void Stop()
		{
			if (IsPlaying)
			{
				IsPlayingProperty.SetValue(false);
				if (OnStop != null)
				{
					OnStop();
				}
			}
		}

		/// <summary>
		/// Unlike Stop, this also marks the timer expired. Expiring a timer that is not playing
		/// does nothing, so the view's per-frame checks raise OnExpire only once.
		/// </summary>
		public void Expire()
		{
			if (IsPlaying)
			{
				IsPlayingProperty.SetValue(false);
				IsExpiredProperty.SetValue(true);
				if (OnExpire != null)
				{
					OnExpire();
				}
			}
		}
	}
}
