/*
 * Callback signature giving a moved item's old and new index.
 */
namespace EZData
{
		
	public delegate void ItemsReorderDelegate(int oldPosition, int newPosition);

}
