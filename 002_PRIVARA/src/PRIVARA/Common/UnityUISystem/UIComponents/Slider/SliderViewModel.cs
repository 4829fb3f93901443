/*
 * Holds three integer properties: a maximum, a minimum and a current value. Each is exposed both
 * as a Property object and as a plain int accessor.
 */
using EZData;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Slider
{
	/// <summary>
	/// Model/UI-View Model combo for a Slider-type UI.
	/// </summary>
	public class SliderViewModel : Context
	{
		private readonly Property<int> _privateMaxValueProperty = new Property<int>();
		private readonly Property<int> _privateMinValueProperty = new Property<int>();
		private readonly Property<int> _privateValueProperty = new Property<int>();

		public Property<int> MaxValueProperty
		{
			get { return _privateMaxValueProperty; }
		}

		public int MaxValue
		{
			get { return MaxValueProperty.GetValue(); }
			set { MaxValueProperty.SetValue(value); }
		}

		public Property<int> MinValueProperty
		{
			get { return _privateMinValueProperty; }
		}

		public int MinValue
		{
			get { return MinValueProperty.GetValue(); }
			set { MinValueProperty.SetValue(value); }
		}

		public Property<int> ValueProperty
		{
			get { return _privateValueProperty; }
		}

		/// <summary>
		/// Values are stored exactly as assigned. Nothing here keeps Value between MinValue and
		/// MaxValue, or MinValue below MaxValue.
		/// </summary>
		public int Value
		{
			get { return ValueProperty.GetValue(); }
			set { ValueProperty.SetValue(value); }
		}
	}
}
