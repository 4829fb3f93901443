// Plain stand-in for the PlayMaker runtime's GUI component: nothing is drawn, so it only holds its
// settings, such as whether state labels are drawn.
using UnityEngine;

public class PlayMakerGUI : MonoBehaviour
{
    public static PlayMakerGUI Instance { get; private set; }

    public bool drawStateLabels = true;

    private void Awake()
    {
        Instance = this;
    }
}
