/// <summary>
/// Three sub-item kinds numbered 0 to 2, with Clip as the default value.
/// </summary>
public enum AudioSubItemType
{
	Clip,
	Item,
	Music,
}
