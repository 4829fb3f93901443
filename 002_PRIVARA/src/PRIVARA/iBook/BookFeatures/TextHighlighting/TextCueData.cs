using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BookFeatures.TextHighlighting
{
	/// <summary>
	/// A structure that denotes the entire Cue File information for a particular vo.  Includes the <see cref="SampleRate"/> the <see cref="TextCue"/>'s were sampled at.
	/// </summary>
	public class TextCueData
	{
		/// <summary>
		/// Construct a new instance of <see cref="TextCueData"/>.
		/// </summary>
		public TextCueData()
		{
			// Cues starts empty rather than null, so ImportCues can return this object unchanged
			// when there is no XML.
			this.Cues = new List<TextCue>();
		}

		/// <summary>
		/// The sample rate of the owner AudioFile. Used to calculate <see cref="TextCue.Timing"/> and <see cref="TextCue.SavedTiming"/>
		/// </summary>
		public int SampleRate
		{
			get;
			set;
		}

		/// <summary>
		/// The length of the Vo in samples. Useful for determining the <see cref="LengthInSeconds"/>
		/// </summary>
		public int Length
		{
			get;
			set;
		}

		/// <summary>
		/// The length of the Vo in seconds.
		/// </summary>
		public float LengthInSeconds
		{
			get
			{
				// Example: Length 88200 at 44100 gives 2.0 seconds. An unset instance has
				// SampleRate 0, so this throws.
				if (this.SampleRate > 0)
					return (float)Length / (float)SampleRate;
				else
					throw new System.Exception("SampleRate = 0!");
			}
		}

		/// <summary>
		/// A list of all <see cref="TextCue"/> instances for the owned AudioFile.
		/// </summary>
		public List<TextCue> Cues
		{
			get;
			set;
		}

		/// <summary>
		/// Accessor to a cue of a particular index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public TextCue this[int index]
		{
			get
			{
				// Index must be within Cues; List throws ArgumentOutOfRangeException otherwise.
				return this.Cues[index];
			}
			set
			{
				this.Cues[index] = value;
			}
		}
	}
}
