using System;

namespace PRIVARA.iBook
{
    /// <summary>
    /// One collectible item: what it is, the collection it counts towards and whether the
    /// collector wants it.
    /// </summary>
    public class LootItemData
    {
        public LootType lootType;
        public CollectionType TypeOfCollection;
        public bool IsWhatCollectorWants;

        public LootItemData()
        {
        }

        public LootItemData(LootType type)
        {
            lootType = type;
        }

        /// <summary>
        /// The item's sprite in the collections menu: the UILootItemSpriteName of its loot type.
        /// </summary>
        public string MenuIconName
        {
            get { return Enum.Parse(typeof(UILootItemSpriteName), "Loot_" + lootType, true).ToString(); }
        }
    }
}
