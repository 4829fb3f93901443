/*
 * Parameterless callback that carries no property name, so handlers re-read values.
 */
using UnityEngine;
namespace EZData
{
	public delegate void NotifyPropertyChanged();
}
