// Plain stand-in for a Unibill purchasable item, as Resources/UnibillInventory lists it.
public class PurchasableItem
{
    public string Id;
    public string name;
    public string description;
    public string localizedPriceString = string.Empty;
}
