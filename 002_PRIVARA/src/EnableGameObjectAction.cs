/*
 * Activates a Transform's GameObject when the state is entered and finishes the action.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("GameObject")]
[Tooltip("Enable a selected gameobject. Finish will be called when the object is enabled (This might take a few frames)")]
public class EnableGameObjectAction : FsmStateAction
{
    [RequiredField]
    public Transform transformToEnable;

    public override string ErrorCheck()
    {
        if (transformToEnable == null)
        {
            return "EnableGameObjectAction.ErrorCheck:: The object to enable is required";
        }

        return null;
    }

    public override void OnEnter()
    {
        transformToEnable.gameObject.SetActive(true);
        
        // Finish is called immediately after activation.
        Finish();
    }

    public override void OnUpdate()
    {
        // activeInHierarchy is true only when the object and all of its parents are active.
        if (transformToEnable.gameObject.activeInHierarchy)
        {
            Finish();
        }
    }
}
