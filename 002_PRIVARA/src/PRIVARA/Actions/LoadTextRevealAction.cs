/*
 * Starts loading the text reveal data for the current page in the reader's chosen read mode, then
 * waits each frame until loading finishes. It can show the first text reveal before finishing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Actions
{
    [ActionCategory("TextReveal")]
    [Tooltip("Loads the TextReveals associated with the current page")]
    public class LoadTextRevealAction : FsmStateAction
    {
        [Tooltip("When set to true. It will show the first text reveal. When set to false, the first text revel will be shown when the ShowNextTextReveal is clicked")]
        public FsmBool ShowFirstTextReveal = true;
        
        public LoadTextRevealAction()
        {

        }
        

        public override void OnEnter()
        {
            TextRevealReadMode readMode;

            // The original version setting maps to OriginalRead; any other reader setting loads
            // EasyRead data.
            if (PRIVARA.iBook.ReaderManager.CurrentReader.Settings.IsOriginalVersion)
                readMode = TextRevealReadMode.OriginalRead;
            else
                readMode = TextRevealReadMode.EasyRead;

            TextRevealManager.Instance.LoadAssetData(readMode);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (TextRevealManager.Instance.HasFinishedLoadingAssetData)
            {
                if (ShowFirstTextReveal.Value)
                {
                    // The first reveal is shown by advancing once with NextTextReveal.
                    TextRevealManager.Instance.NextTextReveal();
                }

                Finish();
            }
        }
    }

}
