/// <summary>
/// Two-way selector; Current is the default zero value and Previous is 1.
/// </summary>
public enum TemporalSelection
{
    Current,
    Previous
}
