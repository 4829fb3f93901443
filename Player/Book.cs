// The start's part for the book, as the Bootstrap scene holds it: the scene loader with what it
// finds and uses, and the downloader that fetches bundles ahead.
using UnityEngine;

public static partial class Program
{
    /// <summary>
    /// The book: the scene loader that turns its pages, with the camera that shows them, the screen
    /// texture it fades from one page to the next (on the UI root) and the downloader that fetches
    /// bundles ahead; all are kept from page to page. Its first frame opens the book.
    /// </summary>
    public static SceneLoader CreateBook(GameObject uiRoot)
    {
        var book = new GameObject("SceneLoader");
        new GameObject("BackgroundContentCamera", typeof(Camera)).transform.SetParent(book.transform, false);
        var sceneLoader = book.AddComponent<SceneLoader>();
        var fade = new GameObject("ScreenFadingTexture") { layer = UI_LAYER };
        fade.transform.SetParent(uiRoot.transform, false);
        sceneLoader.screenFadingTexture = fade.AddComponent<UITexture>();
        book.AddComponent<AutoDownloader>();
        return sceneLoader;
    }
}
