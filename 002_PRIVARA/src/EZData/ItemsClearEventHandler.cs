/*
 * Parameterless callback signature for clearing all items at once.
 */
namespace EZData
{
	public delegate void ItemsClearDelegate();
}
