// Small working replacement for the NGUI panels and roots: a panel holds its depth, alpha and
// clip rectangle; a draggable panel scrolls its content under the clip rectangle and pulls it back
// within bounds; a root scales the UI so that one unit is one pixel of the screen height and
// broadcasts messages to every UI object; an anchor keeps itself at a side of its camera's view.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [field: SerializeField] public int depth { get; set; }

    [field: SerializeField] public float alpha { get; set; } = 1f;

    /// <summary>The clip rectangle in the panel's space: centre x, y, then width, height; no size clips nothing.</summary>
    [field: SerializeField] public Vector4 clipRange { get; set; }
}

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>The axes the content moves along.</summary>
    public Vector3 scale = new Vector3(0f, 1f, 0f);

    /// <summary>How far one unit of Scroll moves the content, in the panel's units.</summary>
    public float scrollWheelFactor = 100f;

    public void Scroll(float delta)
    {
        MoveRelative(scale * (delta * scrollWheelFactor));
    }

    /// <summary>
    /// Moves the content back when it leaves the clip rectangle, at once (nothing springs here):
    /// content larger than the rectangle must cover it, smaller content must stay inside it. True
    /// when the content was moved.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        var panel = GetComponent<UIPanel>();
        var corners = GetComponentsInChildren<UIWidget>().SelectMany(w => w.worldCorners).Select(c => transform.InverseTransformPoint(c)).ToArray();
        if (corners.Length == 0 || panel.clipRange.z <= 0f || panel.clipRange.w <= 0f)
        {
            return false;
        }

        var offset = new Vector3(
            scale.x == 0f ? 0f : Constrain(corners.Min(c => c.x), corners.Max(c => c.x), panel.clipRange.x, panel.clipRange.z),
            scale.y == 0f ? 0f : Constrain(corners.Min(c => c.y), corners.Max(c => c.y), panel.clipRange.y, panel.clipRange.w), 0f);
        if (offset.sqrMagnitude < 0.0001f)
        {
            return false;
        }

        MoveRelative(offset);
        return true;
    }

    private static float Constrain(float contentMin, float contentMax, float clipCenter, float clipSize)
    {
        float clipMin = clipCenter - clipSize / 2f;
        float clipMax = clipCenter + clipSize / 2f;
        bool covers = contentMax - contentMin >= clipSize;
        if (covers ? contentMin > clipMin : contentMin < clipMin)
        {
            return clipMin - contentMin;
        }

        return (covers ? contentMax < clipMax : contentMax > clipMax) ? clipMax - contentMax : 0f;
    }

    /// <summary>The panel moves and its clip rectangle moves back, so only the content moves on screen.</summary>
    private void MoveRelative(Vector3 relative)
    {
        var panel = GetComponent<UIPanel>();
        transform.localPosition += relative;
        var clip = panel.clipRange;
        panel.clipRange = new Vector4(clip.x - relative.x, clip.y - relative.y, clip.z, clip.w);
    }
}

public class UIRoot : MonoBehaviour
{
    private static readonly List<UIRoot> _roots = new List<UIRoot>();

    /// <summary>When set, the UI takes the screen height; else manualHeight.</summary>
    public bool automatic = true;
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return automatic ? Screen.height : manualHeight; }
    }

    /// <summary>Sends the message to every active object under every root.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (var root in _roots.ToArray())
        {
            foreach (var child in root.GetComponentsInChildren<Transform>())
            {
                child.gameObject.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void Awake()
    {
        Update();
    }

    private void OnEnable()
    {
        _roots.Add(this);
    }

    private void OnDisable()
    {
        _roots.Remove(this);
    }

    /// <summary>With a camera of orthographic size 1, one unit under the root is one pixel.</summary>
    private void Update()
    {
        transform.localScale = Vector3.one * (2f / activeHeight);
    }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    }

    public Camera uiCamera;
    public Side side = Side.Center;

    /// <summary>Moves to the side of the camera's view, keeping its depth.</summary>
    public void Update()
    {
        string name = side.ToString();
        float x = name.EndsWith("Left") ? 0f : name.EndsWith("Right") ? 1f : 0.5f;
        float y = name.StartsWith("Top") ? 1f : name.StartsWith("Bottom") ? 0f : 0.5f;
        Vector3 position = uiCamera.ScreenToWorldPoint(new Vector3(x * Screen.width, y * Screen.height, 0f));
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }
}
