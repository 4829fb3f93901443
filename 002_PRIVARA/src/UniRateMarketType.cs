/// <summary>
/// Two store targets numbered 0 and 1; GooglePlay is the default value.
/// </summary>
public enum UniRateMarketType
{
    GooglePlay,
    AmazonAppstore
}
