// Small working replacement for the NData bindings between view models and NGUI widgets: a
// data context holds the view model of the objects below it; each binding finds the nearest
// context up its parents and follows the member its Path names ("Title" reads TitleProperty,
// "Slider.Value" goes through Slider): a text binding shows a property on its label, a command
// binding calls a method of the view model on a click, and an items-source binding keeps one copy
// of its item template per item of a collection, each with that item as its context.
using System;
using System.Collections.Generic;
using System.Linq;
using EZData;
using UnityEngine;

public class NguiDataContext : MonoBehaviour
{
    private Context _context;

    public Context Context
    {
        get { return _context; }
    }

    /// <summary>Every binding below is bound again to the new view model.</summary>
    public void SetContext(Context context)
    {
        _context = context;
        foreach (IBinding binding in GetComponentsInChildren<NguiBinding>(true))
        {
            binding.OnContextChange();
        }
    }
}

public abstract class NguiBinding : MonoBehaviour, IBinding
{
    public string Path;

    public IList<string> ReferencedPaths
    {
        get { return new[] { Path }; }
    }

    public void OnContextChange()
    {
        Unbind();
        for (var current = transform; current != null; current = current.parent)
        {
            var dataContext = current.GetComponent<NguiDataContext>();
            if (dataContext != null && dataContext.Context != null)
            {
                Bind(dataContext.Context);
                return;
            }
        }
    }

    protected abstract void Bind(Context context);

    protected abstract void Unbind();

    protected virtual void Start()
    {
        OnContextChange();
    }

    protected virtual void OnDestroy()
    {
        Unbind();
    }

    /// <summary>The object the path leads to from the context: each name's Property if it has one, else the member itself.</summary>
    protected static object Resolve(object source, IEnumerable<string> names)
    {
        foreach (string name in names)
        {
            source = Member(source, name + "Property") ?? Member(source, name);
        }

        return source;
    }

    private static object Member(object source, string name)
    {
        var property = source == null ? null : source.GetType().GetProperty(name);
        var field = source == null ? null : source.GetType().GetField(name);
        return property != null ? property.GetValue(source) : field != null ? field.GetValue(source) : null;
    }
}

public class NguiTextBinding : NguiBinding
{
    private Property _property;

    protected override void Bind(Context context)
    {
        _property = Resolve(context, Path.Split('.')) as Property;
        if (_property != null)
        {
            _property.OnChange += Refresh;
            Refresh();
        }
    }

    protected override void Unbind()
    {
        if (_property != null)
        {
            _property.OnChange -= Refresh;
            _property = null;
        }
    }

    private void Refresh()
    {
        GetComponent<UILabel>().text = _property.Value == null ? string.Empty : _property.Value.ToString();
    }
}

public class NguiCommandBinding : NguiBinding
{
    private Command _command;

    protected override void Bind(Context context)
    {
        string[] names = Path.Split('.');
        var owner = Resolve(context, names.Take(names.Length - 1));
        _command = owner == null ? null : (Command)Delegate.CreateDelegate(typeof(Command), owner, names.Last(), false, false);
    }

    protected override void Unbind()
    {
        _command = null;
    }

    private void OnClick()
    {
        if (_command != null)
        {
            _command();
        }
    }
}

public class NguiItemsSourceBinding : NguiBinding
{
    /// <summary>The object copied for each item; it stays inactive itself.</summary>
    public GameObject itemTemplate;

    private Collection _collection;
    private readonly List<GameObject> _items = new List<GameObject>();

    public virtual void Awake()
    {
        if (itemTemplate != null)
        {
            itemTemplate.SetActive(false);
        }
    }

    protected override void Bind(Context context)
    {
        _collection = Resolve(context, Path.Split('.')) as Collection;
        if (_collection != null)
        {
            _collection.OnItemInsert += OnItemInsert;
            _collection.OnItemRemove += OnItemRemove;
            _collection.OnItemsClear += OnItemsClear;
            for (int i = 0; i < _collection.Count; i++)
            {
                OnItemInsert(i, _collection.ItemAt(i));
            }
        }
    }

    protected override void Unbind()
    {
        if (_collection != null)
        {
            _collection.OnItemInsert -= OnItemInsert;
            _collection.OnItemRemove -= OnItemRemove;
            _collection.OnItemsClear -= OnItemsClear;
            OnItemsClear();
            _collection = null;
        }
    }

    /// <summary>The copies stay in the items' order among this object's children.</summary>
    protected virtual void OnItemInsert(int position, Context item)
    {
        var copy = (GameObject)Instantiate(itemTemplate);
        copy.transform.SetParent(transform, false);
        copy.transform.localPosition = itemTemplate.transform.localPosition;
        copy.SetActive(true);
        copy.AddComponent<NguiDataContext>().SetContext(item);
        _items.Insert(position, copy);
        foreach (var later in _items.Skip(position + 1))
        {
            later.transform.SetParent(transform, false);
        }
    }

    protected virtual void OnItemRemove(int position)
    {
        DestroyImmediate(_items[position]);
        _items.RemoveAt(position);
    }

    protected virtual void OnItemsClear()
    {
        foreach (var item in _items)
        {
            DestroyImmediate(item);
        }

        _items.Clear();
    }
}
