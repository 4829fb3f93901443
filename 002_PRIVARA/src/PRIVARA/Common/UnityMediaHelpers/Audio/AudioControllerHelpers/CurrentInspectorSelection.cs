using System;
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
    /// <summary>
    /// Current inspector selection to keep track of what audio item is being selected at AudioController editor inspector.
    /// </summary>
    [Serializable]
    public class CurrentInspectorSelection
    {
        /// <summary>
        /// Current category being edited on AudioController editor inspector.
        /// </summary>
        public int currentCategoryIndex;

        /// <summary>
        /// Current item being edited on AudioController editor inspector.
        /// </summary>
        public int currentItemIndex;

        /// <summary>
        /// Current subitem being edited on AudioController editor inspector.
        /// </summary>
        public int currentSubitemIndex;

        /// <summary>
        /// Current playlist being edited on AudioController editor inspector.
        /// </summary>
        public int currentPlaylistIndex;

        /// <summary>
        /// The last time something was changed on inspector to detect changes done on AudioController editor.
        /// </summary>
        public int timeLastChanged;
    }
}
