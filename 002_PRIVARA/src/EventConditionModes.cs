/// <summary>
/// Six comparison modes numbered 0 to 5; Equal is the default zero value.
/// </summary>
public enum EventConditionModes
{
    Equal,
    NotEqual,
    GreaterThan,
    LessThan,
    GreaterEqualThan,
    LessEqualThan
}
