/*
 * A MonoBehaviour holding a serialized list of per-group wait settings for text reveals.
 */
using System.Collections.Generic;

using UnityEngine;


public class WaitTimeForNextTextReveal : MonoBehaviour
{
    public List<WaitTimeForNextTextRevealData> WaitDuration;
}
