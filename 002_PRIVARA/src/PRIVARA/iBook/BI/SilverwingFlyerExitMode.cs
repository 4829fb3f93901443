/*
 * Explicit values: Finish is 1, StartNew is 2 and Exit is 3.
 */
namespace PRIVARA.iBook.BI
{
	public enum SilverWingFlyerExitMode
	{
		Finish = 1,
		StartNew = 2,
		Exit = 3
	}
}
