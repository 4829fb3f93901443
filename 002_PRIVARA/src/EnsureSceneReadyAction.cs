/*
 * Keeps its PlayMaker state active and rechecks the scene loader every frame. It finishes once
 * loading is done and no play sequence is running.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityHelpers.Extensions;

[ActionCategory("TextReveal")]
public class EnsureSceneReadyAction : FsmStateAction
{
    public EnsureSceneReadyAction()
    {

    }


    public override void OnUpdate()
    {
        if (SceneLoader.Instance.FinishedLoading && !SceneLoader.Instance.InPlaySequence)
        {
            Finish();
        }
    }
}
