// Small working replacement for the NData (EZData) view-model types: a Context is a view model,
// a Property<T> holds a value and tells its listeners on every set, and a Collection<T> holds
// items, tells its listeners of each insert, remove or clear before it happens, and keeps a
// selection. The delegates they raise are the ones in 002_PRIVARA/src/EZData.
using System.Collections.Generic;

namespace EZData
{
    /// <summary>A view model; bindings find its Property and Collection members by name.</summary>
    public class Context
    {
    }

    public abstract class Property
    {
        public event NotifyPropertyChanged OnChange;

        internal abstract object Value { get; }

        protected void Changed()
        {
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }

    public class Property<T> : Property
    {
        private T _value;

        public Property()
        {
        }

        public Property(T value)
        {
            _value = value;
        }

        internal override object Value
        {
            get { return _value; }
        }

        public T GetValue()
        {
            return _value;
        }

        public void SetValue(T value)
        {
            _value = value;
            Changed();
        }
    }

    public abstract class Collection
    {
        public event ItemInsertDelegate OnItemInsert;
        public event ItemRemoveDelegate OnItemRemove;
        public event ItemsClearDelegate OnItemsClear;
        public event ItemsReorderDelegate OnItemsReorder;
        public event SelectionChangeDelegate OnSelectionChange;

        public abstract int Count { get; }

        internal abstract Context ItemAt(int position);

        protected void Inserting(int position, Context item)
        {
            if (OnItemInsert != null)
            {
                OnItemInsert(position, item);
            }
        }

        protected void Removing(int position)
        {
            if (OnItemRemove != null)
            {
                OnItemRemove(position);
            }
        }

        protected void Clearing()
        {
            if (OnItemsClear != null)
            {
                OnItemsClear();
            }
        }

        protected void SelectionChanged()
        {
            if (OnSelectionChange != null)
            {
                OnSelectionChange();
            }
        }
    }

    public class Collection<T> : Collection where T : Context
    {
        private readonly List<T> _items = new List<T>();
        private readonly bool _autoSelect;

        public Collection(bool autoSelect)
        {
            _autoSelect = autoSelect;
            SelectedIndex = -1;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public int SelectedIndex { get; private set; }

        public T SelectedItem
        {
            get { return SelectedIndex < 0 ? null : _items[SelectedIndex]; }
        }

        public IEnumerable<T> Items
        {
            get { return _items; }
        }

        public T GetItem(int position)
        {
            return _items[position];
        }

        internal override Context ItemAt(int position)
        {
            return _items[position];
        }

        public void Add(T item)
        {
            Insert(_items.Count, item);
        }

        /// <summary>With auto-select, the first item in becomes the selection.</summary>
        public void Insert(int position, T item)
        {
            Inserting(position, item);
            _items.Insert(position, item);
            if (SelectedIndex >= position)
            {
                SelectedIndex++;
            }
            else if (_autoSelect && SelectedIndex < 0)
            {
                SelectItem(position);
            }
        }

        /// <summary>Removing the selected item selects the next one with auto-select, else nothing.</summary>
        public void Remove(int position)
        {
            Removing(position);
            _items.RemoveAt(position);
            if (SelectedIndex > position)
            {
                SelectedIndex--;
            }
            else if (SelectedIndex == position)
            {
                SelectItem(_autoSelect ? System.Math.Min(position, _items.Count - 1) : -1, true);
            }
        }

        public void Clear()
        {
            Clearing();
            _items.Clear();
            SelectItem(-1);
        }

        /// <summary>Selects the item at the index; an index outside the items selects nothing.</summary>
        public void SelectItem(int index)
        {
            SelectItem(index, false);
        }

        private void SelectItem(int index, bool changed)
        {
            int selected = index >= 0 && index < _items.Count ? index : -1;
            if (selected != SelectedIndex || changed)
            {
                SelectedIndex = selected;
                SelectionChanged();
            }
        }
    }
}
