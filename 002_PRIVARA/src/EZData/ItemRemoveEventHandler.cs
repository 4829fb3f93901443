/*
 * Callback signature that reports only the index of a removed item.
 */
namespace EZData
{
	public delegate void ItemRemoveDelegate(int position);

}
