/*
 * Data context for the reader picker: holds the paged reader list and a bindable flag for whether
 * selection is showing, and passes the guest and new-reader commands on to callbacks.
 */
using EZData;
using PRIVARA.Common.UnityUISystem.NDataExtensions;

namespace PRIVARA.iBook.UI
{
	public class ReaderSelectionViewModel : Context
	{
		public System.Action onGuestReader;
		public System.Action onNewReader;

		readonly PagedCollection<ReaderViewModel> _privateReadersCollection = 
			new PagedCollection<ReaderViewModel>(false);

		public PagedCollection<ReaderViewModel> ReadersCollection { get { return this._privateReadersCollection; } }

		readonly Property<bool> _privateIsSelectionActiveProperty = new Property<bool>();

		public Property<bool> IsSelectionActiveProperty { get { return this._privateIsSelectionActiveProperty; } }

		/// <summary>
		/// Reads and writes go through the Property object, so bound views follow the value.
		/// </summary>
		public bool IsSelectionActive { get { return IsSelectionActiveProperty.GetValue(); } set { IsSelectionActiveProperty.SetValue(value); } }
		

		public void ToggleSelectionActive()
		{
			IsSelectionActive = !IsSelectionActive;
		}

		public void GuestReader()
		{
			// The callbacks are optional; with none assigned, the command does nothing.
			if(onGuestReader != null)
			{
				onGuestReader();
			}
		}

		public void NewReader()
		{
			if(onNewReader != null)
			{
				onNewReader();
			}
		}
	}
}
