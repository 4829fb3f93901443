namespace PRIVARA.iBook
{
    /// <summary>
    /// A collected item under the name it was collected by.
    /// </summary>
    public class LootItemDataCollection
    {
        public string name;
        public LootItemData data;
    }
}
