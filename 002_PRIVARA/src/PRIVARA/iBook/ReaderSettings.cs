using System.Collections.Generic;
using PRIVARA.iBook.MiniGames.SilverwingFlyer;

namespace PRIVARA.iBook
{
    /// <summary>
    /// A reader's own settings and progress, stored with the reader. A new reader hears the
    /// narration and music, can interact, reads the original version and is shown the tutorial.
    /// </summary>
    public class ReaderSettings
    {
        public ReaderSettings()
        {
            NarrationOn = true;
            MusicOn = true;
            InteractionOn = true;
            IsOriginalVersion = true;
            HasToShowTutorial = true;
            PlayedGames = new Dictionary<MiniGameName, int>();
            UnlockedPages = new List<int>();
            Scores = new int[System.Enum.GetValues(typeof(MiniGameName)).Length];
        }

        public bool NarrationOn { get; set; }
        public bool MusicOn { get; set; }
        public bool InteractionOn { get; set; }
        public bool IsOriginalVersion { get; set; }
        public bool HasToShowTutorial { get; set; }
        public bool IsMinkusPuzzleComplete { get; set; }

        /// <summary>
        /// Index in the book's pages of the last navigatable page loaded.
        /// </summary>
        public int BookmarkPage { get; set; }

        /// <summary>
        /// Each game played, with the number of times it was played again.
        /// </summary>
        public Dictionary<MiniGameName, int> PlayedGames { get; set; }
        public List<int> UnlockedPages { get; set; }

        /// <summary>
        /// High scores indexed by MiniGameName, one for each game from the start.
        /// </summary>
        public int[] Scores { get; set; }
        public ControlStyle SilverWingFlyerControlStyle { get; set; }
    }
}
