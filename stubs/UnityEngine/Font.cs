// Plain stand-in for the Unity engine's fonts: a font is its file's name in Resources, and nothing
// is rasterised, so every character of a font is half the font size wide.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public struct CharacterInfo
    {
        public float width;
    }

    public sealed class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { width = size / 2f };
            return true;
        }
    }
}
