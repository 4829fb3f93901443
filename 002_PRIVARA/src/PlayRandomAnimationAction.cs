/*
 * PlayMaker action that picks one clip at random and assigns it to the owner's legacy Animation
 * component, adding that component if absent. It plays the clip only when playAutomatically is
 * true, then finishes.
 */
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip(
    "Plays a random animation from a list. (Requires animation clips)")]
[ActionCategory("Animation")]
public class PlayRandomAnimationAction : FsmStateAction {
    [RequiredField]
    public AnimationClip[] animations;

    public FsmBool playAutomatically;

    public override void OnEnter() {
        int animationCount = animations.Length;
        // The int overload excludes the upper bound, so 3 clips give an index from 0 to 2; an
        // empty array makes the next line throw.
        int animationIndex = Random.Range(0, animationCount);
        AnimationClip clip = animations[animationIndex];

        var animation = Owner.GetComponent<Animation>();
        if (animation == null) {
            animation = Owner.AddComponent<Animation>();
        }

        animation.clip = clip;
        animation.playAutomatically = playAutomatically.Value;
        if (playAutomatically.Value) {
            animation.Play();
        }

        Finish();
    }
}
