/// <summary>
/// Two read modes; EasyRead is the default zero value and OriginalRead is 1.
/// </summary>
public enum TextRevealReadMode 
{
	EasyRead,
	OriginalRead
}
