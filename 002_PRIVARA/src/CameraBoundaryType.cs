/*
 * Unity component whose start and per-frame update hooks are both empty.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CameraBoundaryType : MonoBehaviour {
    
    void Start () {
        
    }
	
    void Update () {
        
    }
}
