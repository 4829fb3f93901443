using UnityEngine;

namespace PRIVARA.iBook
{
    /// <summary>
    /// A loot item on screen; it counts as dragged while a finger or the mouse holds it.
    /// </summary>
    public class LootItem : MonoBehaviour
    {
        public bool IsBeingDragged { get; private set; }

        private void OnPress(bool isPressed)
        {
            IsBeingDragged = isPressed;
        }
    }
}
