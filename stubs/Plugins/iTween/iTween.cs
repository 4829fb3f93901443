// Small working replacement for iTween: MoveTo moves a game object to a position over frames
// along an easing curve, after an optional delay, in world or local space, then sends the
// oncomplete message; a new MoveTo on the object replaces the one running. ScaleTo does the same
// for the local scale, beside a running MoveTo. Hash builds the arguments from name, value pairs,
// names in any case. DrawPath draws nothing here.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        punch
    }

    /// <summary>Taken as an argument; the moves here play once.</summary>
    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private Hashtable _args;
    private float _elapsed;
    private bool _started;
    private Vector3 _from;
    private bool _scales;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }

        return hash;
    }

    /// <summary>Arguments: position (Vector3 or Transform), time (1 s), delay, easetype (easeOutExpo), islocal, oncomplete, oncompletetarget, oncompleteparams.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Tween(target, args, false);
    }

    /// <summary>Arguments: scale (Vector3), and the others of MoveTo but islocal.</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Tween(target, args, true);
    }

    public static void DrawPath(Vector3[] path, Color color)
    {
    }

    private static void Tween(GameObject target, Hashtable args, bool scales)
    {
        foreach (var running in target.GetComponents<iTween>())
        {
            if (running._scales == scales)
            {
                DestroyImmediate(running);
            }
        }

        var tween = target.AddComponent<iTween>();
        tween._args = args;
        tween._scales = scales;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float delay = Argument("delay", 0f);
        if (_elapsed < delay)
        {
            return;
        }

        bool isLocal = Argument("islocal", false);
        if (!_started)
        {
            _started = true;
            _from = _scales ? transform.localScale : isLocal ? transform.localPosition : transform.position;
        }

        float time = Argument("time", 1f);
        float t = time > 0f ? Mathf.Clamp01((_elapsed - delay) / time) : 1f;
        object to = _args[_scales ? "scale" : "position"];
        Vector3 position = _from + ((to is Transform ? ((Transform)to).position : (Vector3)to) - _from) * Ease(EaseOf(_args["easetype"]), t);
        if (_scales)
        {
            transform.localScale = position;
        }
        else if (isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }

        if (t >= 1f)
        {
            DestroyImmediate(this);
            string oncomplete = _args["oncomplete"] as string;
            var oncompletetarget = _args["oncompletetarget"] as GameObject;
            if (!string.IsNullOrEmpty(oncomplete))
            {
                (oncompletetarget != null ? oncompletetarget : gameObject).SendMessage(oncomplete, _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private T Argument<T>(string name, T defaultValue)
    {
        return _args[name] is T ? (T)_args[name] : _args[name] is int ? (T)Convert.ChangeType(_args[name], typeof(T)) : defaultValue;
    }

    private static EaseType EaseOf(object value)
    {
        return value is EaseType ? (EaseType)value : value is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)value, true) : EaseType.easeOutExpo;
    }

    /// <summary>How far along the way the value is at time t (0 to 1): 0 at the start, 1 at the end; punch comes back to 0.</summary>
    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear:
                return t;
            case EaseType.spring:
                return 1f - (float)(Math.Pow(1f - t, 2) * Math.Cos(t * 3f * Math.PI));
            case EaseType.punch:
                return (float)(Math.Sin(t * 4f * Math.PI) * Math.Pow(1f - t, 2));
        }

        string name = type.ToString();
        if (name.StartsWith("easeInOut"))
        {
            string curve = name.Substring("easeInOut".Length);
            return t < 0.5f ? EaseIn(curve, 2f * t) / 2f : 1f - EaseIn(curve, 2f - 2f * t) / 2f;
        }

        return name.StartsWith("easeOut") ? 1f - EaseIn(name.Substring("easeOut".Length), 1f - t) : EaseIn(name.Substring("easeIn".Length), t);
    }

    /// <summary>The curve's ease-in form; ease-out and in-out are built from it.</summary>
    private static float EaseIn(string curve, float t)
    {
        switch (curve)
        {
            case "Quad":
                return t * t;
            case "Cubic":
                return t * t * t;
            case "Quart":
                return t * t * t * t;
            case "Quint":
                return t * t * t * t * t;
            case "Sine":
                return 1f - (float)Math.Cos(t * Math.PI / 2);
            case "Expo":
                return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
            case "Circ":
                return 1f - (float)Math.Sqrt(1f - t * t);
            case "Back":
                return t * t * (2.70158f * t - 1.70158f);
            case "Bounce":
                return 1f - BounceOut(1f - t);
            default:
                return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
        }
    }

    /// <summary>Falls to 1 and bounces off it three times, each bounce lower.</summary>
    private static float BounceOut(float t)
    {
        const float a = 7.5625f;
        if (t < 1f / 2.75f)
        {
            return a * t * t;
        }

        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return a * t * t + 0.75f;
        }

        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return a * t * t + 0.9375f;
        }

        t -= 2.625f / 2.75f;
        return a * t * t + 0.984375f;
    }
}
