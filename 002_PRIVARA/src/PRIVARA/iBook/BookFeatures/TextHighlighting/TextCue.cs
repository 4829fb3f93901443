using UnityEngine;
using System;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BookFeatures.TextHighlighting
{
	/// <summary>
	/// Represents a cue within a VO dialog for a particular book.
	/// </summary>
	public class TextCue
	{
		/// <summary>
		/// Owner TextCueData that makes use of this TextCue.
		/// </summary>
		public TextCueData Owner;

		/// <summary>
		/// Construct a new instance of <see cref="TextCue"/>.
		/// </summary>
		/// <param name="owner">The TextCueData that owns this.</param>
		public TextCue(TextCueData owner)
		{
			// Owner is required: SampleRate, Timing and SavedTiming all read through it and throw
			// NullReferenceException when it is null.
			this.Owner = owner;
		}

		/// <summary>
		/// Shorthand accessor to the sample rate of the owner <see cref="TextCueData"/>. Useful for converting the <see cref="Position"/> into Seconds.
		/// </summary>
		public int SampleRate
		{
			get
			{
				return this.Owner.SampleRate;
			}
		}

		/// <summary>
		/// The amount of samples into the sound file in which this cue occurs.
		/// </summary>
		public int Position
		{
			get;
			set;
		}

		/// <summary>
		/// The saved amount of samples into the sound file in which this cue occurs.
		/// </summary>
		public int SavedPosition
		{
			// Holds the position as read from the cue file; ImportCues sets it to the same value
			// as Position.
			get; set;
		}

		/// <summary>
		/// The amount of seconds into the sound file in which this cue occurs.
		/// </summary>
		public float Timing
		{
			get
			{
				// Example: Position 44100 at SampleRate 22050 gives 2.0 seconds. A zero or
				// negative rate throws rather than dividing.
				if (this.SampleRate > 0)
					return (float)this.Position / (float)this.SampleRate;
				else
					throw new Exception("SampleRate = 0!");
			}
		}

		/// <summary>
		/// The amount of seconds into the sound file of the <see cref="SavedPosition"/>.
		/// </summary>
		public float SavedTiming
		{
			get
			{
				if (this.SampleRate > 0)
					return (float)this.SavedPosition / (float)this.SampleRate;
				else
					throw new Exception("SampleRate = 0!");
			}
		}
	}
}
