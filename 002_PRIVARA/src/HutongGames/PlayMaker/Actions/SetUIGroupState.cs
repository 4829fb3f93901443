/*
 * Two PlayMaker actions that change UI states and finish on entry. SetUIState gives one
 * UISystemObject a state when the state is entered, and optionally another when the state is left;
 * NullState means leave it alone. SetUIGroupState pairs two parallel arrays into a list of group
 * and state entries, then hands the whole list to UIManager.ChangeGroupStates in one call.
 */
using System.Collections.Generic;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Sets the state of a UI object.")]
    public class SetUIState : FsmStateAction
    {
        [RequiredField]
        [ObjectType (typeof (UISystemObject))]
        [UIHint (UIHint.Variable)]
        public FsmObject uiObject;

        [Tooltip ("State to set OnEnter. Use NullState to don't change it.")]
        public ObjectState uiObjectState = ObjectState.Enabled;

        [Tooltip ("State to set OnExit. Use NullState to don't change it.")]
        public ObjectState uiObjectStateOnExit = ObjectState.Enabled;

        public override void Reset ()
        {
            uiObject = null;
            uiObjectState = ObjectState.Enabled;
            // After a reset the exit state is NullState, so leaving the state changes nothing
            // until an exit state is picked.
            uiObjectStateOnExit = ObjectState.NullState;
        }

        public override void OnEnter ()
        {
            if (!uiObject.UsesVariable || !(uiObject.Value is UISystemObject) ||
                (UISystemObject)uiObject.Value == null)
            {
                Finish ();
                return;
            }

            UISystemObject uiObjectValue = (UISystemObject)uiObject.Value;

            if (uiObjectState != ObjectState.NullState)
            {
                uiObjectValue.SetState (uiObjectState);
            }

            // Finishing here does not stop OnExit from running when the state is left, so the exit
            // state is still applied then.
            Finish ();
        }

        public override void OnExit ()
        {
            if (!uiObject.UsesVariable || !(uiObject.Value is UISystemObject) ||
                (UISystemObject)uiObject.Value == null)
            {
                return;
            }

            UISystemObject uiObjectValue = (UISystemObject)uiObject.Value;

            if (uiObjectStateOnExit != ObjectState.NullState)
            {
                uiObjectValue.SetState (uiObjectStateOnExit);
            }
        }
    }

    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Sets the group state for selected UI groups.")]
    public class SetUIGroupState : FsmStateAction
    {
        /// <summary>
        /// The editor shows uiGroup and uiState as one list of pairs, where entry i of each array
        /// belongs together.
        /// </summary>
        [CompoundArray ("Set Group States", "UI Group", "UI State")]
        public UISystemObject.GroupType[] uiGroup;
        public ObjectState[] uiState;

        public override void OnEnter ()
        {
            // Arrays of different lengths cannot be paired, so no group is changed.
            if (uiGroup.Length != uiState.Length)
            {
                Finish ();
                return;
            }

            var list = new List<UIGroupState>();

            // Example: two groups and two states give two entries, the first group with the first
            // state and the second group with the second state.
            for (int i = 0; i < uiGroup.Length; i++)
            {
                list.Add (new UIGroupState
                {
                    groupType = uiGroup[i],
                    groupState = uiState[i]
                });
            }

            // Empty arrays skip the manager call entirely.
            if (list.Count > 0)
            {
                UIManager.ChangeGroupStates(list);
            }

            Finish ();
        }
    }
}
