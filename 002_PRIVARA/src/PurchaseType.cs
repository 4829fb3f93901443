/// <summary>
/// Three purchase kinds numbered 0 to 2; Consumable is the default value.
/// </summary>
public enum PurchaseType
{
    Consumable,
    NonConsumable,
    Subscription
}
