using System.Collections.Generic;
using System.Linq;

namespace PRIVARA.iBook
{
    /// <summary>
    /// The items collected for one collection type, and whether the server holds the collection.
    /// </summary>
    public class LootTypeData
    {
        public bool IsSynced;
        public List<LootItemDataCollection> lootItemData;

        public bool ContainsName(string name, out LootItemDataCollection collection)
        {
            collection = lootItemData.Find(x => x.name == name);
            return collection != null;
        }

        /// <summary>
        /// True when an item of every default loot type of the collection has been collected.
        /// </summary>
        public bool AllCollected(CollectionType typeOfCollection)
        {
            LootItemData[] defaultItems;
            return new LootAggregation().GetDefaultItems().TryGetValue(typeOfCollection, out defaultItems) &&
                defaultItems.All(d => lootItemData.Exists(x => x.data.lootType == d.lootType));
        }
    }
}
