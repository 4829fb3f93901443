/*
 * An EZData context for the Silverwing Flyer score dialog, holding a total score, a high score and
 * a new-high-score flag. Each is stored in a readonly Property and mirrored by a plain property
 * through GetValue and SetValue. Restart, Close and Tutorial invoke the delegates of the same
 * names when they are set, so a missing handler causes no exception.
 */
using EZData;
using System;

namespace PRIVARA.iBook.UI
{
    public class SilverWingFlayerScoreViewModel : Context
    {
        /// <summary>
        /// Plain public fields, so assigning one replaces any earlier handler rather than adding to
        /// it.
        /// </summary>
        public Action onRestart;
        public Action onClose;
        public Action onTutorial;

        private readonly Property<int> _privateTotalScoreProperty = new Property<int>();
        public Property<int> TotalScoreProperty { get { return _privateTotalScoreProperty; } }
        public int TotalScore { get { return TotalScoreProperty.GetValue(); } set { TotalScoreProperty.SetValue(value); } }

        private readonly Property<int> _privateHighScoreProperty = new Property<int>();
        public Property<int> HighScoreProperty { get { return _privateHighScoreProperty; } }
        public int HighScore { get { return HighScoreProperty.GetValue(); } set { HighScoreProperty.SetValue(value); } }

        private readonly Property<bool> _privateIsNewHighScoreProperty = new Property<bool>();
        public Property<bool> IsNewHighScoreProperty { get { return _privateIsNewHighScoreProperty; } }
        public bool IsNewHighScore { get { return IsNewHighScoreProperty.GetValue(); } set { IsNewHighScoreProperty.SetValue(value); } }

        public void Restart()
        {
            if (onRestart != null)
            {
                onRestart.Invoke();
            }
        }

        public void Close()
        {
            if (onClose != null)
            {
                onClose.Invoke();
            }
        }

        public void Tutorial()
        {
            if (onTutorial != null)
            {
                onTutorial.Invoke();
            }
        }
    }
}
