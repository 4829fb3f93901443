/*
 * Deactivates a Transform's GameObject when the state is entered. It then finishes the action on
 * the first update in which the object no longer counts as active in the hierarchy.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip("Disable a selected gameobject. Finish will be called when the object is disabled (This might take a few frames)")]
[ActionCategory("GameObject")]
public class DisableGameObjectAction : FsmStateAction
{
    [RequiredField]
    public Transform transformToDisable;

    /// <summary>
    /// A null result means no error; the message is returned only when the transform field is
    /// empty.
    /// </summary>
    public override string ErrorCheck()
    {
        if (transformToDisable == null)
        {
            return "DisableGameObjectAction.ErrorCheck:: The object to disable is required";
        }

        return null;
    }

    public override void OnEnter()
    {
        // Finish is left to OnUpdate, which confirms the deactivation.
        transformToDisable.gameObject.SetActive(false);
    }

    public override void OnUpdate()
    {
        if (!transformToDisable.gameObject.activeInHierarchy)
        {
            Finish();
        }
    }
}
