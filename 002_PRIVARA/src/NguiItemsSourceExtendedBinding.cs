//========================================
// References
//========================================


using EZData;


using UnityEngine;

using PRIVARA.Common.UnityUISystem.NGUIExtensions;

#region Binding Extension

[AddComponentMenu("NGUI/NData/ItemsSource Extended Binding")]
[System.Serializable]
public class NguiItemsSourceExtendedBinding : NguiItemsSourceBinding
{
    /// <summary>
    /// Optional grid on the same GameObject; when it is missing, inserts, removes and clears cause
    /// no repositioning at all.
    /// </summary>
    private UICircularGrid _uiCircularGrid;

    public override void Awake()
    {
        base.Awake();

        // Looked up after base.Awake and cached once, so every later insert, remove or clear
        // reuses this reference.
        _uiCircularGrid = GetComponent<UICircularGrid>();
    }

    protected override void OnItemInsert(int position, Context item)
    {
        base.OnItemInsert(position, item);
        RepositionContent();
    }

    protected override void OnItemRemove(int position)
    {
        base.OnItemRemove(position);
        RepositionContent();
    }

    /// <summary>
    /// If another UICircularGrid sits above this object in the hierarchy, the grid repositions at
    /// once; otherwise only its repositionNow flag is set.
    /// </summary>
    private void RepositionContent()
    {
        if (_uiCircularGrid != null)
        {
            UICircularGrid _circularParent = NguiUtils.GetComponentInParentsExcluding<UICircularGrid>(gameObject);
            if (_circularParent == null)
            {
                _uiCircularGrid.repositionNow = true;
            }
            else
            {
                _uiCircularGrid.Reposition();
            }
        }
    }

    protected override void OnItemsClear()
    {
        base.OnItemsClear();
        RepositionContent();
    }
}

#endregion
