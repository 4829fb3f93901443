// Small working replacement for the NGUI widgets: a widget holds its colour, alpha, depth, pivot,
// size, material and texture, knows its panel and the rectangle it covers; a label holds its
// text; a sprite its atlas and sprite name; an atlas its sprites; a sprite animation steps a
// sprite through the atlas sprites of a name prefix over frames. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [field: SerializeField] public Color color { get; set; } = Color.white;

    [field: SerializeField] public Pivot pivot { get; set; } = Pivot.Center;

    [field: SerializeField] public int depth { get; set; }

    [field: SerializeField] public int width { get; set; } = 100;

    [field: SerializeField] public int height { get; set; } = 100;

    [field: SerializeField] public Material material { get; set; }

    [field: SerializeField] public Texture mainTexture { get; set; }

    public UIPanel panel { get; set; }

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    /// <summary>The widget's alpha times its panel's.</summary>
    public float finalAlpha
    {
        get { return panel == null ? alpha : alpha * panel.alpha; }
    }

    /// <summary>Enabled, active, not transparent and on an enabled panel.</summary>
    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f && (panel == null || panel.enabled); }
    }

    /// <summary>Where the pivot sits in the widget: 0 left or bottom, 1 right or top.</summary>
    public Vector2 pivotOffset
    {
        get { return new Vector2((int)pivot % 3 / 2f, 1f - (int)pivot / 3 / 2f); }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public static int CompareFunc(UIWidget left, UIWidget right)
    {
        return left.depth.CompareTo(right.depth);
    }

    public void CreatePanel()
    {
        panel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    public void ParentHasChanged()
    {
        CreatePanel();
    }

    /// <summary>A widget takes the layer of its panel.</summary>
    public void CheckLayer()
    {
        if (panel != null && panel.gameObject.layer != gameObject.layer)
        {
            gameObject.layer = panel.gameObject.layer;
        }
    }

    public void Update()
    {
        if (panel == null)
        {
            CreatePanel();
        }
    }

    /// <summary>Puts the widget on whole pixels.</summary>
    public void MakePixelPerfect()
    {
        var position = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
    }

    /// <summary>Nothing is drawn, so there is no geometry to rebuild.</summary>
    public void MarkAsChanged()
    {
    }

    public void MarkAsChangedLite()
    {
    }

    public void WriteToBuffers(BetterList<Vector3> v, BetterList<Vector2> u, BetterList<Color32> c, BetterList<Vector3> n, BetterList<Vector4> t)
    {
    }

    public void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }

    /// <summary>The corners of the widget's rectangle in world space, bottom left first.</summary>
    internal Vector3[] worldCorners
    {
        get
        {
            float left = -pivotOffset.x * width;
            float bottom = -pivotOffset.y * height;
            return new[] { new Vector3(left, bottom), new Vector3(left, bottom + height), new Vector3(left + width, bottom + height), new Vector3(left + width, bottom) }
                .Select(corner => transform.TransformPoint(corner)).ToArray();
        }
    }

    internal bool Contains(Vector3 worldPoint)
    {
        Vector3 local = transform.InverseTransformPoint(worldPoint);
        float left = -pivotOffset.x * width;
        float bottom = -pivotOffset.y * height;
        return local.x >= left && local.x <= left + width && local.y >= bottom && local.y <= bottom + height;
    }
}

public partial class UILabel : UIWidget
{
    [field: SerializeField] public string text { get; set; } = string.Empty;
}

public class UISprite : UIWidget
{
    [field: SerializeField] public UIAtlas atlas { get; set; }

    [field: SerializeField] public string spriteName { get; set; }

    /// <summary>True when the atlas holds the sprite.</summary>
    public bool isValid
    {
        get { return atlas != null && atlas.GetSprite(spriteName) != null; }
    }

    /// <summary>The sprite's border: left, bottom, right, top.</summary>
    public Vector4 border
    {
        get { return isValid ? atlas.GetSprite(spriteName).border : new Vector4(0f, 0f, 0f, 0f); }
    }
}

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name;
        public Vector4 border;
    }

    public List<Sprite> spriteList = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        return spriteList.FirstOrDefault(s => s.name == name);
    }
}

/// <summary>Shows the atlas sprites whose names start with the prefix, in name order, at the frame rate.</summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = string.Empty;
    public bool loop = true;

    private float _delta;
    private int _frame;
    private bool _playing = true;

    private UISprite Sprite
    {
        get { return GetComponent<UISprite>(); }
    }

    private List<string> Frames
    {
        get
        {
            return Sprite.atlas == null ? new List<string>() : Sprite.atlas.spriteList.Select(s => s.name)
                .Where(n => n.StartsWith(namePrefix, StringComparison.Ordinal)).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }
    }

    private void Update()
    {
        var frames = Frames;
        if (!_playing || frames.Count == 0 || framesPerSecond <= 0)
        {
            return;
        }

        for (_delta += Time.deltaTime; _delta >= 1f / framesPerSecond; _delta -= 1f / framesPerSecond)
        {
            if (++_frame >= frames.Count)
            {
                _playing = loop;
                _frame = loop ? 0 : frames.Count - 1;
            }
        }

        Sprite.spriteName = frames[_frame];
    }

    /// <summary>Plays again from the first frame.</summary>
    public void Reset()
    {
        _playing = true;
        _frame = 0;
        _delta = 0f;
        var frames = Frames;
        if (frames.Count > 0)
        {
            Sprite.spriteName = frames[0];
        }
    }
}
