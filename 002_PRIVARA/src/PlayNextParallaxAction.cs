/*
 * PlayMaker action that releases the next parallax segment. On entering its state it sets PlayNext
 * on the target's Parallax2DBase and on every Parallax2DChild under that object, then finishes at
 * once. The components are looked up on the first entry only and reused after that, so children
 * added later are not included.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using PRIVARA.iBook.Parallax2D;
using UnityEngine;

[Tooltip("Plays the next parallax animation")]
[ActionCategory("Parallax")]
public class PlayNextParallaxAction : FsmStateAction
{
    [Tooltip("The base parallax GameObject.")]
    public FsmOwnerDefault BaseParallaxObject;

    private Parallax2DBase _base;
    private List<Parallax2DChild> _children;

    private bool _isInitialized;
    public override void OnEnter()
    {
        if (!_isInitialized)
        {
            Initialize();
        }

        if (_base != null)
            _base.PlayNext = true;

        if (_children != null)
        {
            foreach (var child in _children)
            {
                child.PlayNext = true;
            }
        }

        Finish();   
    }

    private void Initialize()
    {
        var obj = Fsm.GetOwnerDefaultTarget(BaseParallaxObject);
        _base = obj.GetComponent<Parallax2DBase>();

        if (_base != null)
        {
            // Children are gathered only when the object has a base. Otherwise neither the base
            // nor any child is set.
            _children = new List<Parallax2DChild>(obj.GetComponentsInChildren<Parallax2DChild>());
        }

        _isInitialized = true;
    }
}
