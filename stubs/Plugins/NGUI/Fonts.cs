// Small working replacement for NGUI's label fonts: a label holds its font (a dynamic font or a
// bitmap UIFont), size, style, effect and overflow; its processed text is its text, since nothing
// is wrapped for drawing. A UIFont measures printed text as the engine's fonts do: each character
// half the size wide, each line the size high.
using System.Linq;
using UnityEngine;

public partial class UILabel
{
    public enum Effect
    {
        None,
        Shadow,
        Outline
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeHeight,
        ResizeFreely
    }

    [field: SerializeField] public Font trueTypeFont { get; set; }

    [field: SerializeField] public UIFont bitmapFont { get; set; }

    [field: SerializeField] public int fontSize { get; set; } = 16;

    [field: SerializeField] public FontStyle fontStyle { get; set; }

    [field: SerializeField] public Effect effectStyle { get; set; }

    [field: SerializeField] public Color effectColor { get; set; } = Color.black;

    [field: SerializeField] public Vector2 effectDistance { get; set; } = Vector2.one;

    [field: SerializeField] public Overflow overflowMethod { get; set; }

    public string processedText
    {
        get { return text; }
    }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle
    {
        None,
        Uncolored,
        Colored
    }

    public Vector2 CalculatePrintedSize(string text, int size, bool encoding, SymbolStyle symbolStyle)
    {
        string[] lines = text.Split('\n');
        return new Vector2(lines.Max(line => line.Length) * size / 2f, lines.Length * size);
    }
}
