/*
 * Five kinds of collection change, numbered from Add (0) to Reset (4).
 */
using System.Runtime.CompilerServices;
namespace Newtonsoft.Json.ObservableSupport
{
	public enum NotifyCollectionChangedAction
	{

		Add,

		Remove,

		Replace,

		Move,

		Reset
	}
}
