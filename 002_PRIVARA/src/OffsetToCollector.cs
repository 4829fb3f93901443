/*
 * Keeps this object placed near the MinkusAnimationManager object. It repeatedly waits one second,
 * projects that object's position plus Offset from the main camera into this object's UI camera,
 * and then moves there.
 */
using UnityEngine;
using PRIVARA.Common.UnityUISystem.Core;
using System.Collections;

public class OffsetToCollector : MonoBehaviour {

    public Vector3 Offset = new Vector3(0.2f, 1f, 0f);
   

    private void Start()
    {
        StartCoroutine(PlaceToolTip());
    }

    IEnumerator PlaceToolTip()
    {
        yield return new WaitForSeconds(1f);
        var uiCam = UIManager.FindCamera(gameObject);
        var mainCam = Camera.main;
        
        // Offset is added in world space before projection. The screen point is then turned back
        // into UI-camera world space.
        Vector3 MinkusToScreenPosition = mainCam.WorldToScreenPoint(MinkusAnimationManager.Instance.gameObject.transform.position + Offset);
        Vector3 ScreenToUIPosition = uiCam.ScreenToWorldPoint(MinkusToScreenPosition);
        // Only x and y are replaced, so this object keeps its own depth.
        Vector3 newPos = transform.position;
        newPos.x = ScreenToUIPosition.x;
        newPos.y = ScreenToUIPosition.y;

        transform.position = newPos;

        //Poll PlaceToolTip
        StartCoroutine(PlaceToolTip());
    }
}
