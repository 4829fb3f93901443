using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Loads fonts from Resources/FontFiles and caches them by requested name, falling back to the
/// first discovered font.
/// </summary>
public class FontManager
{
    private const string FONT_RESOURCE_MODE = "FontFiles/";
    private const string TTF_EXTENSION = ".ttf";
    private const string OTF_EXTENSION = ".otf";

    /// <summary>
    /// Keyed by the requested name, so a fallback font is cached under the missing name and later
    /// calls skip the failed load.
    /// </summary>
    static Dictionary<string, Font> alreadyLoadedFonts = new Dictionary<string, Font>();
    public static List<string> availableFonts = new List<string>();

    /// <summary>
    /// The font list is filled before the class is first used, so GetFont can fall back to the first
    /// font found.
    /// </summary>
    static FontManager()
    {
        LoadFonts();
    }

    public static Font GetFont(string selectedFontName)
    {
        if (alreadyLoadedFonts.ContainsKey(selectedFontName))
        {
            return alreadyLoadedFonts[selectedFontName];
        }

        var fontResourcePath = Path.Combine(FONT_RESOURCE_MODE, selectedFontName);
        Font fontToLoad = (Font)Resources.Load(fontResourcePath, typeof(Font));
        
        //Load the first available font if we can't load the target font
        if (fontToLoad == null)
        {
            // Needs LoadFonts to have found at least one font; with an empty list this index
            // throws.
            string availableFont = availableFonts[0];
            PRIVARADebug.Log(LogLevel.Info, string.Format("Could not load font {0} at directory {1}. Will load {2} instead", selectedFontName, fontResourcePath, availableFont));
            fontResourcePath = Path.Combine(FONT_RESOURCE_MODE, availableFont);
            fontToLoad = (Font)Resources.Load(fontResourcePath, typeof(Font));
        }

        // Add would throw on a duplicate key, but the early return above means a name is only
        // added once.
        alreadyLoadedFonts.Add(selectedFontName, fontToLoad);

        return alreadyLoadedFonts[selectedFontName];
    }

    public static void LoadFonts()
    {
        // Scans the project's Assets folder on disk when it exists; otherwise lists the fonts
        // packed into the built player's Resources.
        var directory = string.Format("{0}/Resources/{1}", Application.dataPath, FONT_RESOURCE_MODE);
        if (!Directory.Exists(directory))
        {
            foreach (var font in Resources.LoadAll(FONT_RESOURCE_MODE.TrimEnd('/'), typeof(Font)))
            {
                if (font != null && !availableFonts.Contains(font.name))
                {
                    availableFonts.Add(font.name);
                }
            }
            return;
        }
        string[] fileEntries = Directory.GetFiles(directory);

        foreach (var file in fileEntries)
        {
            string fileExtension = Path.GetExtension(file);
            if (fileExtension != null)
            {
                // Extension check is case-insensitive, so ".TTF" and ".Otf" also count.
                if (fileExtension.ToLower() == TTF_EXTENSION || fileExtension.ToLower() == OTF_EXTENSION)
                {
                    string fontName = Path.GetFileNameWithoutExtension(file);
                    // Duplicates are skipped, so calling LoadFonts again does not grow the list.
                    if (!availableFonts.Contains(fontName))
                    {
                        availableFonts.Add(fontName);
                    }
                }
            }
        }
    }
}
