/*
 * An EZData context exposing a swipe count, a numeric animation step and a text animation step.
 * Each is a bindable Property plus a plain property that reads and writes through GetValue and
 * SetValue. Nothing here links the two animation step values, so callers set each one separately.
 */
using EZData;

namespace PRIVARA.iBook.UI
{
    public class GigglePigsSwipeTickleViewModel : Context
    {
        private readonly Property<int> _privateSwipeCountProperty = new Property<int>();
        public Property<int> SwipeCountProperty { get { return _privateSwipeCountProperty; } }
        public int SwipeCount { get { return SwipeCountProperty.GetValue(); } set { SwipeCountProperty.SetValue(value); } }

        private readonly Property<int> _privateAnimationStepProperty = new Property<int>();
        public Property<int> AnimationStepProperty { get { return _privateAnimationStepProperty; } }
        public int AnimationStep { get { return AnimationStepProperty.GetValue(); } set { AnimationStepProperty.SetValue(value); } }

        private readonly Property<string> _privateAnimationStepStringProperty = new Property<string>();
        public Property<string> AnimationStepStringProperty { get { return _privateAnimationStepStringProperty; } }
        public string AnimationStepString { get { return AnimationStepStringProperty.GetValue(); } set { AnimationStepStringProperty.SetValue(value); } }

    }
}
