// Small working replacement for NGUI's TweenAlpha: Begin fades the widget on a game object from its
// alpha to the one given, evenly over the duration, a step each frame.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
    private float _from;
    private float _to;
    private float _duration;
    private float _elapsed;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenAlpha>();
        }

        tween._from = go.GetComponent<UIWidget>().alpha;
        tween._to = alpha;
        tween._duration = duration;
        tween._elapsed = 0f;
        tween.enabled = true;
        return tween;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        GetComponent<UIWidget>().alpha = Mathf.Lerp(_from, _to, _duration > 0f ? _elapsed / _duration : 1f);
        if (_elapsed >= _duration)
        {
            enabled = false;
        }
    }
}
