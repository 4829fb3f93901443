/*
 * Four collection kinds numbered 0 to 3, with Undefined last at 4.
 */
namespace PRIVARA.iBook
{
	public enum CollectionType
	{
		Food,

		ScienceAndNature,

		LostAndFound,

		Magic,

		Undefined
	}
}
