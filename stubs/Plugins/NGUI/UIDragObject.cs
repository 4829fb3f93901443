// Small working replacement for NGUI's drag object: pressed while enabled and active, it moves its
// target with each drag the UI camera sends, as far on the screen as the touch moved, at the
// target's own depth.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
    public Transform target;

    private bool _pressed;

    protected virtual void OnPress(bool pressed)
    {
        _pressed = pressed && enabled && NGUITools.GetActive(gameObject) && target != null;
    }

    private void OnDrag(Vector2 delta)
    {
        if (_pressed && enabled)
        {
            Camera camera = UICamera.currentCamera;
            target.position = camera.ScreenToWorldPoint(camera.WorldToScreenPoint(target.position) + (Vector3)delta);
        }
    }
}
