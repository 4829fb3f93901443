// Small working replacement for the NGUI event system: the first UI camera turns each frame's
// touches and mouse into NGUI's messages to the object under the point, as a collider would
// catch them: the topmost visible widget there (by panel, then widget depth) whose own object or
// a parent's listens for them. OnHover(true/false) as the mouse comes and goes, OnPress(true)
// and OnPress(false), OnDrag(delta) to the pressed object as the touch or the mouse moves,
// OnClick when released over the pressed object, OnDoubleClick for a second click on it within a
// quarter of a second. A button message passes one of these on to a target.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    private const float DOUBLE_CLICK_TIME = 0.25f;
    private static readonly string[] Notifications = { "OnHover", "OnPress", "OnDrag", "OnClick", "OnDoubleClick" };
    private static readonly Dictionary<System.Type, bool> _listens = new Dictionary<System.Type, bool>();

    public static BetterList<UICamera> list = new BetterList<UICamera>();

    /// <summary>The camera that processed the latest events.</summary>
    public static Camera currentCamera;

    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;
    public int eventReceiverMask = -1;

    private readonly Dictionary<int, GameObject> _pressed = new Dictionary<int, GameObject>();
    private readonly Dictionary<int, Vector2> _positions = new Dictionary<int, Vector2>();
    private GameObject _hovered;
    private GameObject _lastClicked;
    private float _lastClickTime;

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    private void Update()
    {
        if (list.First() != this)
        {
            return;
        }

        currentCamera = GetComponent<Camera>();

        if (useTouch)
        {
            foreach (var touch in Input.touches)
            {
                Touched(touch.fingerId, touch.position, touch.phase == TouchPhase.Began, touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
            }
        }

        if (useMouse)
        {
            var hovered = Find(Input.mousePosition);
            if (hovered != _hovered)
            {
                Notify(_hovered, "OnHover", false);
                Notify(hovered, "OnHover", true);
                _hovered = hovered;
            }

            Touched(-1, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
        }
    }

    private void Touched(int id, Vector2 position, bool began, bool ended)
    {
        GameObject pressed;
        Vector2 last;
        if (began)
        {
            _pressed[id] = Find(position);
            Notify(_pressed[id], "OnPress", true);
        }
        else if (_pressed.TryGetValue(id, out pressed) && _positions.TryGetValue(id, out last) && position != last)
        {
            Notify(pressed, "OnDrag", position - last);
        }

        _positions[id] = position;

        if (ended && _pressed.TryGetValue(id, out pressed))
        {
            _pressed.Remove(id);
            Notify(pressed, "OnPress", false);
            if (pressed != null && Find(position) == pressed)
            {
                Notify(pressed, "OnClick", null);
                if (pressed == _lastClicked && Time.realtimeSinceStartup - _lastClickTime < DOUBLE_CLICK_TIME)
                {
                    Notify(pressed, "OnDoubleClick", null);
                }

                _lastClicked = pressed;
                _lastClickTime = Time.realtimeSinceStartup;
            }
        }
    }

    private static void Notify(GameObject target, string message, object parameter)
    {
        if (target != null)
        {
            target.SendMessage(message, parameter, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The listening object under the screen point, or null.</summary>
    private static GameObject Find(Vector2 position)
    {
        var hits = new List<KeyValuePair<UIWidget, GameObject>>();
        foreach (var uiCamera in list)
        {
            var camera = uiCamera.GetComponent<Camera>();
            int mask = camera.cullingMask & uiCamera.eventReceiverMask;
            Vector3 point = camera.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            foreach (var widget in FindObjectsOfType<UIWidget>().Where(w => (mask & (1 << w.gameObject.layer)) != 0 && w.isVisible && w.Contains(point)))
            {
                var listener = widget.transform;
                while (listener != null && !Listens(listener.gameObject))
                {
                    listener = listener.parent;
                }

                if (listener != null)
                {
                    hits.Add(new KeyValuePair<UIWidget, GameObject>(widget, listener.gameObject));
                }
            }
        }

        return hits.OrderByDescending(h => h.Key.panel == null ? 0 : h.Key.panel.depth).ThenByDescending(h => h.Key.depth)
            .Select(h => h.Value).FirstOrDefault();
    }

    private static bool Listens(GameObject gameObject)
    {
        return gameObject.GetComponents<MonoBehaviour>().Any(b => Listens(b.GetType()));
    }

    private static bool Listens(System.Type type)
    {
        bool listens;
        if (!_listens.TryGetValue(type, out listens))
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var current = type; !listens && current != typeof(MonoBehaviour); current = current.BaseType)
            {
                listens = current.GetMethods(flags).Any(m => Notifications.Contains(m.Name));
            }

            _listens[type] = listens;
        }

        return listens;
    }
}

/// <summary>Sends functionName, with the button as its argument, to the target (or the button itself) when its trigger happens.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    private void OnHover(bool isOver)
    {
        Send(isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut);
    }

    private void OnPress(bool isPressed)
    {
        Send(isPressed ? Trigger.OnPress : Trigger.OnRelease);
    }

    private void OnClick()
    {
        Send(Trigger.OnClick);
    }

    private void OnDoubleClick()
    {
        Send(Trigger.OnDoubleClick);
    }

    private void Send(Trigger happened)
    {
        if (enabled && happened == trigger && !string.IsNullOrEmpty(functionName))
        {
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
