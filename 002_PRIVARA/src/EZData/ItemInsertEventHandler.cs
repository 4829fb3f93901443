/*
 * Callback signature for an insertion: the index and the inserted Context.
 */
namespace EZData
{

	public delegate void ItemInsertDelegate(int position, Context insertedItem);

}
