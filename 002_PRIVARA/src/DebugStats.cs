using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The Debug Statistics class is used to track and display various statistics to allow a developer in the field
/// to gain a better understanding of performance to be able to provide feedback on potential problems that need to be fixed.
/// 
/// The statistics are intended to be disabled in a production build but can be turned on (with the aid of some magic key stokes from the IT limit)
/// for troubleshooting purposes.
/// 
/// Simple Statistics 
///   Version Number - pulled from the "version" file in the Resources folder
///   FPS - frames per second at a given moment
///   Total Memory Used - This utilises the "Profiler" utility class offered by Unity. It reports the total memory currently used by Mono.
///   Display Advanced Statistics Button - allows toggling of Advanced Statistics display
/// 
/// Advanced Statistics
///   Mono Heap - More details about the memory consumed by the application
///     Used - Shows the actually used memory out of the total heap
///     Total Size - Shows the total allocated heap
///     Delta - Shows the difference between the current and previous Used values
///     % Used - Indicates the percentage of the total memory that is actually being used
///   Detailed Memory - A snapshot of the memory consumption a the particular moment.  Count indicates the number of instances of the type being tracked
///     Textures - total number of textures currently in memory
///     Meshes - total number of meshes currently in memory
///     Materials - total number of materials currently in memory
///     Animation Clips - total number of animation clips currently in memory
///     Audio Clips - total number of audio clips currently in memory
///   Draw Calls - A log of the draw calls triggered when the application is running and in focus
/// </summary>
public class DebugStats : MonoBehaviour
{
    #region Magic Numbers (consts)
    /// <summary>
    /// The default number of seconds to wait before capturing and reporting the next set of statistics.
    /// </summary>
    public float updateInterval = 0.5f;

    /// <summary>
    /// The width of the debug window.
    /// </summary>
    private const int WINDOW_WIDTH = 450;

    /// <summary>
    /// The width of the Show/Hide Advanced Statistics button.
    /// </summary>
    private const float ADVANCED_BUTTON_WIDTH = 45.0f;

    /// <summary>
    /// The height of the Show/Hide Advanced Statistics button.
    /// </summary>
    private const float ADVANCED_BUTTON_HEIGHT = 45.0f;

    /// <summary>
    /// The number of frames per second until a performance issue will be shown in yellow.
    /// </summary>
    private const int FPS_WARNING_THRESHOLD = 30;

    /// <summary>
    /// The number of frames per second until a performance issue will be shown in red.
    /// </summary>
    private const int FPS_EXTREME_THRESHOLD = 10;

    /// <summary>
    /// The total memory consumed by all objects until unusual consumption is shown in yellow.
    /// </summary>
    private const int MEMORY_WARNING_THRESHOLD = 150 /*MiB*/ * 1024 * 1024;

    /// <summary>
    /// The total memory consumed by all objects until extreme consumption is shown in red.
    /// </summary>
    private const int MEMORY_EXTREME_THRESHOLD = 200 /*MiB*/ * 1024 * 1024;

    /// <summary>
    /// The number of bytes per second before unusual network transfer warnings are shown in yellow.
    /// </summary>
    private const int NETWORK_BPS_WARNING_THRESHOLD = 1000;

    /// <summary>
    /// The number of bytes per second before extreme network transfer warnings are shown in red.
    /// </summary>
    private const int NETWORK_BPS_EXTREME_THRESHOLD = 5000;
    #endregion

    #region Private Fields
    /// <summary>
    /// True if advanced statistics are to be displayed.
    /// </summary>
    private bool _areAdvancedStatisticsEnabled = false;

    /// <summary>
    /// True if simple statistics are to be displayed.
    /// </summary>
    private bool _areSimpleStatisticsEnabled = true;

    /// <summary>
    /// The number of seconds before the next update should be reported.
    /// </summary>
    private float _intervalTimeLeft;

    /// <summary>
    /// The real time summed since the last FPS sample.
    /// </summary>
    private float _accum;

    /// <summary>
    /// The number of frames counted since the last FPS sample.
    /// </summary>
    private int _frames;

    /// <summary>
    /// The version number of the application as of the time of startup
    /// </summary>
    private string _versionNumber = "Unknown/Custom";

    /// <summary>
    /// The number Frames Per Second (FPS) that the application is running at.
    /// </summary>
    private float _fps;

    /// <summary>
    /// The total memory, in bytes, being consumed by the application.
    /// </summary>
    private int _totalMemoryUsed;

    /// <summary>
    /// The difference between the heap size now and when it was last updated.
    /// </summary>
    private int _monoUsedHeapDelta;

    /// <summary>
    /// The used heap size at the last update interval.
    /// </summary>
    private int _previousMonoUsedHeap = 0;

    /// <summary>
    /// The number of bytes in the allocated heap currently actually being used.
    /// </summary>
    private int _monoUsedHeapSize;

    /// <summary>
    /// The total number of bytes allocated to the heap.
    /// </summary>
    private int _monoHeapSize;

    /// <summary>
    /// The percentage of the heap currently being used.
    /// </summary>
    private float _percentageMonoHeapUsed;

    /// <summary>
    /// Collection of object memory consumption keyed off the type of the object.
    /// </summary>
    private Dictionary<System.Type, ObjectMemoryConsumption> _memoryConsumption = new Dictionary<System.Type, ObjectMemoryConsumption>();

    /// <summary>
    /// Specifies the colour (black) of the statistics text when the values are within normal ranges.
    /// </summary>
    private GUIStyle _normalColour = new GUIStyle();

    /// <summary>
    /// Specifies the colour (yellow) of the statistics text when the values are are within warning ranges.
    /// </summary>
    private GUIStyle _warningColour = new GUIStyle();

    /// <summary>
    /// Specifies the colour (red) of the statistics text when the values are extreme.
    /// </summary>
    private GUIStyle _extremeColour = new GUIStyle();

    /// <summary>
    /// A collection of the Draw Calls triggered at the particular snapshot.
    /// </summary>
    private string _drawCalls;
    #endregion

    private void Start()
    {
        // Keeps the overlay, and its accumulated statistics, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        _intervalTimeLeft = updateInterval;

        // The styles are configured here rather than in the field initialisers, which run before
        // Unity has started the component.
        _normalColour.normal.textColor = Color.black;
        _normalColour.fontSize = 18;

        _warningColour.normal.textColor = Color.yellow;
        _warningColour.fontSize = 18;

        _extremeColour.normal.textColor = Color.red;
        _extremeColour.fontSize = 18;

        CalculateAndStoreOneOffStatistics();
    }

    private void Update()
    {
        // CheatKey.showGUI is polled every frame, so the overlay follows that flag and no button
        // here can turn it off.
        _areSimpleStatisticsEnabled = CheatKey.showGUI;

        // Don't do anything if the simple statistics are turned off, otherwise we'll be wasting cycles that could be used for something more productive.
        if (!_areSimpleStatisticsEnabled)
        {
            return;
        }

        // The interval is decremented before the call, so the frame that crosses zero is both
        // counted and published in the same call.
        _intervalTimeLeft -= Time.deltaTime;
        CalculateAndStoreCheapStatistics(_intervalTimeLeft <= 0);

        if (_intervalTimeLeft <= 0)
        {
            // Resets to the full interval. Any overshoot past zero is dropped, so samples are
            // spaced at least updateInterval apart.
            _intervalTimeLeft = updateInterval;
        }
    }

    private void OnGUI()
    {
        // No need to display simple statistics if the user doesn't want to see them.
        if (_areSimpleStatisticsEnabled == false)
        {
            return;
        }

        DisplayStatistics();
    }

    private void OnLevelWasLoaded(int level)
    {
        // Memory is measured only on scene loads, so "Total Memory Used" can be stale between
        // loads.
        CalculateAndStoreLevelDependentStatistics();
    }

    /// <summary>
    /// Calculates the and updates in-memory the draw call statistics.
    /// </summary>
    /// <param name="message"></param>
    public void UpdateDrawCallStatistics(string message)
    {
        _drawCalls = message;
    }

    #region Internal Functions
    /// <summary>
    /// Gets the total used memory by the application.
    /// </summary>
    /// <returns></returns>
    public static int GetTotalUsedMemory()
    {
        int totalMemory = 0;

        // Walks every loaded object, including hidden and asset objects. The cost grows with the
        // asset count, which is why this is not called per frame.
        Object[] objects = Resources.FindObjectsOfTypeAll(typeof(Object));

        foreach (Object ob in objects)
        {
            // This is a list of types of items we are only interested in. We can add to it or remove from it based on a requirement.
            if (ob is Texture ||
                ob is Mesh ||
                ob is Material ||
                ob is AnimationClip ||
                ob is AudioClip)
            {
                // The total is an int, so it wraps past about 2 GiB.
                totalMemory += Profiler.GetRuntimeMemorySize(ob);
            }
        }

        return totalMemory;
    }

    /// <summary>
    /// This we need to display the statistics.  It creates an area at the right edge of the screen to display the statistics.
    /// </summary>
    private void DisplayStatistics()
    {
        // A strip WINDOW_WIDTH pixels wide along the right edge, at full screen height.
        GUILayout.BeginArea(new Rect(Screen.width - WINDOW_WIDTH, 0, WINDOW_WIDTH, Screen.height));
        GUILayout.BeginHorizontal();
        // The flexible spaces on both sides centre the vertical column inside the strip.
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();

        DisplaySimpleStatistics();

        if (_areAdvancedStatisticsEnabled)
        {
            DisplayAdvancedStatistics();
        }

        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }

    /// <summary>
    /// This displays the simple statistics - used when the advanced statistics are turned off.
    /// </summary>
    private void DisplaySimpleStatistics()
    {
        GUILayout.Label(string.Format("V: {0}", _versionNumber), _normalColour);

        // As time goes one, the framerate will probably map better.
        GUILayout.Label(string.Format("FPS: {0:F2}", _fps),
            _fps < FPS_EXTREME_THRESHOLD ?
            _extremeColour : _fps < FPS_WARNING_THRESHOLD ?
            _warningColour : _normalColour);

        GUILayout.Label(string.Format("Total Memory Used: {0}", GetMemorySizeString(_totalMemoryUsed)),
            _totalMemoryUsed > MEMORY_EXTREME_THRESHOLD ?
            _extremeColour : _totalMemoryUsed > MEMORY_WARNING_THRESHOLD ?
            _warningColour : _normalColour);

        // On slow down displays, we need to ensure that the button is always at least a decent size so we don't need to be so accurate
        // when wanting to turn the advanced statistics on or off.
        if (GUILayout.Button(string.Format("{0}", _areAdvancedStatisticsEnabled ? "Hide" : "Show"),
            GUILayout.Width(ADVANCED_BUTTON_WIDTH),
            GUILayout.Height(ADVANCED_BUTTON_HEIGHT)))
        {
            _areAdvancedStatisticsEnabled = !_areAdvancedStatisticsEnabled;

            // When turning it on, we want to ensure that the advanced statistics are current.
            if (_areAdvancedStatisticsEnabled)
            {
                // Detailed memory is captured only when the panel is switched on. It stays a
                // frozen snapshot until the panel is hidden and shown again.
                CalculateAndStoreExpensiveStatistics();
            }
        }
    }

    /// <summary>
    /// Displays the advanced statistics.
    /// </summary>
    private void DisplayAdvancedStatistics()
    {
        GUILayout.Label("MONO HEAP", _normalColour);
        GUILayout.Label(string.Format("  Used: {0}", GetMemorySizeString(_monoUsedHeapSize)), _normalColour);
        GUILayout.Label(string.Format("  Total Size: {0}", GetMemorySizeString(_monoHeapSize)), _normalColour);
        // The delta can be negative after a collection, and GetMemorySizeString keeps the sign.
        GUILayout.Label(string.Format("  Delta: {0}", GetMemorySizeString(_monoUsedHeapDelta)), _normalColour);
        GUILayout.Label(string.Format("  % Used: {0:0.00}%", _percentageMonoHeapUsed), _normalColour);


        // Detailed memory
        GUILayout.Label("DETAILED MEMORY (Snapshot)", _normalColour);
        GUILayout.Label(string.Format("  Textures: {0} / {1}", GetObjectCount(typeof(Texture)), GetMemorySizeString(GetMemorySize(typeof(Texture)))), _normalColour);
        GUILayout.Label(string.Format("  Meshes: {0} / {1}", GetObjectCount(typeof(Mesh)), GetMemorySizeString(GetMemorySize(typeof(Mesh)))), _normalColour);
        GUILayout.Label(string.Format("  Materials: {0} / {1}", GetObjectCount(typeof(Material)), GetMemorySizeString(GetMemorySize(typeof(Material)))), _normalColour);
        GUILayout.Label(string.Format("  Animation Clips: {0} / {1}", GetObjectCount(typeof(AnimationClip)), GetMemorySizeString(GetMemorySize(typeof(AnimationClip)))), _normalColour);
        GUILayout.Label(string.Format("  Audio Clips: {0} / {1}", GetObjectCount(typeof(AudioClip)), GetMemorySizeString(GetMemorySize(typeof(AudioClip)))), _normalColour);

        if (!string.IsNullOrEmpty(_drawCalls))
        {
            GUILayout.Label("DRAW CALLS", _normalColour);
            // Draw calls arrive as one '|'-separated string. Empty segments are dropped, so a
            // trailing '|' adds no blank line.
            string[] draws = _drawCalls.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string draw in draws)
            {
                GUILayout.Label(string.Format("  {0}", draw), _normalColour);
            }
        }
    }
    #endregion

    #region Statistics
    /// <summary>
    /// Loads the application's version number from the file in the Resources folder.
    /// </summary>
    private void CalculateAndStoreOneOffStatistics()
    {
        TextAsset version = Resources.Load("version") as TextAsset;

        // An empty or missing version file keeps the "Unknown/Custom" default.
        if (version != null && !string.IsNullOrEmpty(version.text))
        {
            _versionNumber = version.text;
        }
    }

    /// <summary>
    /// Calculates and store the statistics when a new level is loaded (usually the first frame after a level is loaded)
    /// </summary>
    private void CalculateAndStoreLevelDependentStatistics()
    {
        // No need to bind memory if we aren't going to show the statistics.
        if (_areSimpleStatisticsEnabled)
        {
            _totalMemoryUsed = GetTotalUsedMemory();
        }
    }

    /// <summary>
    /// Calculates and store cheap statistics that are capable of being updated regularly without affecting game performance.
    /// </summary>
    /// <param name="updateStatistics">True if the statistics are to be written, false if no update should occur.</param>
    private void CalculateAndStoreCheapStatistics(bool updateStatistics)
    {
        CalculateAndStoreFPS(updateStatistics);
        CalculateAndStoreMemoryUsed(updateStatistics);
    }

    /// <summary>
    /// Calculates the frames per second.
    /// </summary>
    private void CalculateAndStoreFPS(bool updateStatistics)
    {
        // Real frame time, so the time scale and a pause leave the FPS as it is.
        _accum += Time.unscaledDeltaTime;
        ++_frames;

        if (updateStatistics)
        {
            // For example, 30 frames over 0.5 s of accumulated time gives 60 FPS.
            _fps = _frames / _accum;
            _accum = 0;
            _frames = 0;
        }
    }

    /// <summary>
    /// Calculates the memory used.
    /// </summary>
    private void CalculateAndStoreMemoryUsed(bool updateStatistics)
    {
        if (updateStatistics == false)
        {
            return;
        }

        // More detailed memory statistics
        if (_areAdvancedStatisticsEnabled)
        {
            _monoUsedHeapSize = (int)Profiler.GetMonoUsedSize();
            _monoHeapSize = (int)Profiler.GetMonoHeapSize();
            _monoUsedHeapDelta = _monoUsedHeapSize - _previousMonoUsedHeap;

            _previousMonoUsedHeap = _monoUsedHeapSize;

            // The float cast avoids integer division. For example, 30 MB used of a 40 MB heap
            // gives 75.
            _percentageMonoHeapUsed = ((float)_monoUsedHeapSize / _monoHeapSize) * 100;
        }
    }

    /// <summary>
    /// This calculates the more "expensive" (detailed) statistics that normally you don't want to calculate in real-time, but rather on demand, even if just once.
    /// </summary>
    private void CalculateAndStoreExpensiveStatistics()
    {
        CalculateAndStoreDetailedMemoryStatistics();
    }

    /// <summary>
    /// This collates the totals based on the types tracked - so you can see how many (count) and the total memory for textures, materials, meshes, audio clips and animation clips.
    /// </summary>
    private void CalculateAndStoreDetailedMemoryStatistics()
    {
        // Clearing first makes each snapshot a fresh count rather than adding to the previous one.
        _memoryConsumption.Clear();

        Object[] objects = Resources.FindObjectsOfTypeAll(typeof(Object));
        foreach (Object ob in objects)
        {
            System.Type objectType = null;

            // This is a list of types of items we are only interested in. We can add to it or remove from it based on a requirement.
            if (ob is Texture)
            {
                objectType = typeof(Texture);
            }
            else if (ob is Mesh)
            {
                objectType = typeof(Mesh);
            }
            else if (ob is Material)
            {
                objectType = typeof(Material);
            }
            else if (ob is AnimationClip)
            {
                objectType = typeof(AnimationClip);
            }
            else if (ob is AudioClip)
            {
                objectType = typeof(AudioClip);
            }
            else
            {
                continue;
            }

            // Insert or alter the object.
            if (_memoryConsumption.ContainsKey(objectType))
            {
                ObjectMemoryConsumption omc = _memoryConsumption[objectType];
                // ObjectMemoryConsumption is a class, so updating the fetched instance updates the
                // stored entry without writing it back.
                omc.Count++;
                omc.MemorySize += Profiler.GetRuntimeMemorySize(ob);
            }
            else
            {
                _memoryConsumption.Add(
                    objectType,
                    new ObjectMemoryConsumption
                    {
                        Count = 1,
                        MemorySize = Profiler.GetRuntimeMemorySize(ob)
                    }
                );
            }
        }
    }
    #endregion

    #region Helper Functions
    /// <summary>
    /// Gets the memory size of all the objects of the passed in type that are currently in memory (inside the memory consumption store).
    /// </summary>
    /// <param name="objectType">The type of objects we want to see the memory consumption for.</param>
    /// <returns>An integer value representing the total consumption in bytes for the given type.</returns>
    private int GetMemorySize(System.Type objectType)
    {
        if (_memoryConsumption.ContainsKey(objectType))
        {
            return _memoryConsumption[objectType].MemorySize;
        }

        return 0;
    }

    /// <summary>
    /// Gets the number of instances of the passed in type.
    /// </summary>
    ///<param name="objectType">The type of objects we want the count for.</param>
    /// <returns>Number of instances in memory of the given type.</returns>
    private int GetObjectCount(System.Type objectType)
    {
        if (_memoryConsumption.ContainsKey(objectType))
        {
            return _memoryConsumption[objectType].Count;
        }

        return 0;
    }

    /// <summary>
    /// Returns a memory size forced into a convient stirng format
    /// </summary>
    /// <param name="size">The memory size, in bytes. Can be +ve or -ve</param>
    /// <returns>A memory string, formatted appropriately, e.g. "1.50 MB" or "-1.50 MB"</returns>
    private string GetMemorySizeString(int size)
    {
        string memSize = string.Empty;

        // The thresholds use Mathf.Abs so that negative deltas pick the same unit. Because the
        // division is integer division, for example, 1,572,864 bytes shows as "1.50 MB" and 1,536
        // bytes shows as "1.50 KB".
        if (Mathf.Abs(size) / (1024 * 1024) >= 1)
        {
            memSize = string.Format("{0:0.00} MB", (size / 1024f) / 1024f);
        }
        else if (Mathf.Abs(size) / 1024 >= 1)
        {
            memSize = string.Format("{0:0.00} KB", (size / 1024f));
        }
        else
        {
            memSize = string.Format("{0:0.00} B", size);
        }

        return memSize;
    }
    #endregion
}

/// <summary>
/// A simple class representing the number of objects in memory against an object type.
/// </summary>
class ObjectMemoryConsumption
{
    /// <summary>
    /// The number of objects of this type.
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// The memory size of the object.
    /// </summary>
    public int MemorySize { get; set; }
}
