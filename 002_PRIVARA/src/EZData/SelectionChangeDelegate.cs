/*
 * Parameterless callback, so handlers must query the current selection themselves.
 */
namespace EZData
{
	public delegate void SelectionChangeDelegate();
}
