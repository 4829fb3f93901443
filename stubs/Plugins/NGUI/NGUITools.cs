// Small working replacement for NGUI's helpers, list and localization: NGUITools finds the camera
// that draws a layer, moves a hierarchy to a layer, finds a component up the parents and tells
// whether an object is active;
// BetterList is a list; Localization holds the "key = value" lines of the text file
// Resources/Localization/<language>; a UILocalize label shows its key's text whenever it hears
// OnLocalize.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    /// <summary>The first enabled camera whose culling mask holds the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        return Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << layer)) != 0);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var current = go.transform; current != null; current = current.parent)
        {
            var found = current.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}

public class BetterList<T> : IEnumerable<T>
{
    private readonly List<T> _items = new List<T>();

    public void Add(T item)
    {
        _items.Add(item);
    }

    public bool Remove(T item)
    {
        return _items.Remove(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return _items.ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public static class Localization
{
    private static Dictionary<string, string> _texts = new Dictionary<string, string>();
    private static string _language;

    /// <summary>Setting it reads that language's file; a language with no file has no texts.</summary>
    public static string language
    {
        get { return _language; }
        set
        {
            _language = value;
            _texts = new Dictionary<string, string>();
            var file = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;
            foreach (string line in file == null ? new string[0] : file.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }
    }

    /// <summary>The key's text in the language, or the key itself.</summary>
    public static string Localize(string key)
    {
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }
}

[RequireComponent(typeof(UILabel))]
public class UILocalize : MonoBehaviour
{
    public string key;

    private void Start()
    {
        OnLocalize();
    }

    private void OnLocalize()
    {
        GetComponent<UILabel>().text = Localization.Localize(key);
    }
}
