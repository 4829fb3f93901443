/*
 * On Start, moves this GameObject under the AudioController instance's transform.
 */
using UnityEngine;

public class AudioControllerChild : MonoBehaviour 
{
    void Start()
    {
        transform.parent = AudioController.Instance.transform;
    }
}
