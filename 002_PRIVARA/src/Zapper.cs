/*
 * Holds the lightning sprite used by ZapAction and counts zaps. ZapMinkus repeats ZapAction's
 * rotate-and-stretch steps to aim the parent pivot at a fixed point, acting only when a Minkus
 * object was assigned.
 */
using UnityEngine;

public class Zapper : MonoBehaviour
{
    // Minkus!
    public GameObject Minkus;
    public int NumberOfWhims = 6;
    private Vector3 _minkusPosition;
    private int _whimsZapped = 0;

    private UISprite sprite;

    private bool _minkusFound = false;

    public Vector3 CurrentPositionEdge
    {
        get
        {
            // Midpoint of the sprite's world corners 2 and 3, which the aiming code treats as the
            // current tip of the bolt.
            return (sprite.worldCorners[2] + sprite.worldCorners[3])/2;
        }
    }


    public int WhimsZapped
    {
        get { return _whimsZapped; }
        set { _whimsZapped = value; }
    }

    void Awake()
    {
        sprite = gameObject.GetComponent<UISprite>();

        if (Minkus != null)
        {
            // The aim point is this fixed position, not the Minkus object's own transform.
            _minkusPosition = new Vector3(-1.0f, -0.6f, 0);
            _minkusFound = true;
        }

    }

    public void ZapMinkus()
    {
        if (!_minkusFound)
        {
            return;
        }

        GameObject to = transform.parent.gameObject;
        Vector3 from = transform.parent.position;
        // Copying the pivot's z keeps the distance purely in x and y.
        _minkusPosition.z = from.z;

        float angleDiff = 57.29578f * Mathf.Atan2(_minkusPosition.x - from.x, _minkusPosition.y - from.y);
            // angle currently set for lightning
        float angle = 57.29578f * Mathf.Atan2(to.transform.right.x, to.transform.right.y);


        to.transform.RotateAround(to.transform.position, new Vector3(0, 0, -1),
                                            angleDiff - angle);

        Zapper zapper = to.GetComponentInChildren<Zapper>();

        Vector3 targetScreenCorner = zapper.CurrentPositionEdge;
        float desiredMagnitude = Vector3.Magnitude(_minkusPosition - from);
        float currentMagnitude = Vector3.Magnitude(targetScreenCorner - from);
        Vector3 newScale = to.transform.localScale;

        float newX = (desiredMagnitude / currentMagnitude) * newScale.x;
        to.transform.localScale = new Vector3(newX, newScale.y, newScale.z);
    }
}
