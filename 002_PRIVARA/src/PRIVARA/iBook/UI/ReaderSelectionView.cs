/*
 * Lists readers in a paged collection and makes the one the user picks the current reader. Start
 * takes one of two paths: in debug builds with the test flag set, it fills the collection with
 * generated names and logs selections. Otherwise it applies the page size and scroll mode, listens
 * for selection changes, and refills the list from ReaderManager.Readers each time the UI object
 * is enabled. A selection turns the page number and the index within the page into one flat index
 * into the same reader list that filled the collection.
 */
using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
	public class ReaderSelectionView : UIView<ReaderSelectionViewModel>
	{
		public bool IsPageByPageScroll = false;
		public int VisiblePageSize = 1;

		/// <summary>
		/// Snapshot of ReaderManager.Readers taken in FillViewModel; selection indexes into it, so
		/// its order must match the collection's.
		/// </summary>
		List<Reader> _allAccounts;

		public bool isTestEnabled;
		public int testReaderCount = 1;

		protected override void Start()
		{
			base.Start();

			// Outside debug builds the test flag is ignored and the real data path always runs.
			if (isTestEnabled && Debug.isDebugBuild)
			{
				FillWithTestDetails();
			}
			else
			{
				ViewModel.ReadersCollection.VisiblePageSize = VisiblePageSize;
				ViewModel.ReadersCollection.IsPageByPageScroll = IsPageByPageScroll;

				ViewModel.ReadersCollection.VisiblePage.OnSelectionChange += VisiblePage_OnSelectionChange;

				// Refills on every enable, so readers added while the view was hidden appear when
				// it is shown again.
				UIObject.OnUISystemObjectEnabled += (UISystemObject uiObject) =>
				{
					FillViewModel();
				};

			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Detaches the handler added in Start so the collection no longer calls into this
			// destroyed view.
			ViewModel.ReadersCollection.VisiblePage.OnSelectionChange -= VisiblePage_OnSelectionChange;

		}

		void FillViewModel()
		{
			// Cleared first so repeated enables do not add duplicate entries.
			ViewModel.ReadersCollection.Clear();
			
			_allAccounts = ReaderManager.Readers;

			foreach (Reader rdr in _allAccounts)
			{
				ViewModel.ReadersCollection.Add(new ReaderViewModel()
				{
					Name = rdr.ReaderName
				});
			}

		}

		void VisiblePage_OnSelectionChange()
		{
			// PageIndex is made zero-based here; a PageIndex of 0 gives -1, which is rejected
			// below.
			int pageSelectionIndex = ViewModel.ReadersCollection.PageIndex - 1;
			int visiblePageSize = ViewModel.ReadersCollection.VisiblePageSize;
			int visibleIndex = ViewModel.ReadersCollection.VisiblePage.SelectedIndex;

			if (visibleIndex == -1 || pageSelectionIndex == -1)
			{
				string msg = string.Format("visibleIndex value is {0}. pageSelectionIndex is {1}. These values cannot be -1", visibleIndex, pageSelectionIndex);
				PRIVARADebug.Log(msg);
				return;
			}

			// Example: page size 3, PageIndex 2 and selected slot 2 give 1 * 3 + 2 = 5, the sixth
			// reader.
			var readerIndex = pageSelectionIndex * visiblePageSize + visibleIndex;
			string rdrName = _allAccounts[readerIndex].ReaderName;

			// Current Reader model is saved
			// Will reflect automatically on the other Views
			ReaderManager.SetCurrentReader(rdrName);

			// Turn off selection
			ViewModel.IsSelectionActive = false;

			

		}

		/// <summary>
		/// Same collection setup as Start, but with generated names and a handler that only logs.
		/// </summary>
		void FillWithTestDetails()
		{
			ViewModel.ReadersCollection.VisiblePageSize = VisiblePageSize;
			ViewModel.ReadersCollection.IsPageByPageScroll = IsPageByPageScroll;

			ViewModel.ReadersCollection.VisiblePage.OnSelectionChange += Test_OnSelectionChange;

			// Names count from 1; testReaderCount 3 gives "Reader 1" to "Reader 3".
			for (int i = 0; i < testReaderCount; i++)
			{
				// ALWAYS ADD INDIVIDUALLY THROUGH Add() method

				ViewModel.ReadersCollection.Add(new ReaderViewModel()
				{
					Name =  string.Format("Reader {0}", i+1)
				});
			}
		}

		/// <summary>
		/// Test only. Use for debuggin iteration through Views
		/// </summary>
		void Test_OnSelectionChange()
		{
			int pageSelectionIndex = ViewModel.ReadersCollection.PageIndex - 1;
			int visiblePageSize = ViewModel.ReadersCollection.VisiblePageSize;
			int visibleIndex = ViewModel.ReadersCollection.VisiblePage.SelectedIndex;

			if (visibleIndex == -1 || pageSelectionIndex == -1)
			{
				string msg = string.Format("visibleIndex value is {0}. pageSelectionIndex is {1}. These values cannot be -1", visibleIndex, pageSelectionIndex);
				PRIVARADebug.Log(msg);
				return;
			}

			// Same page-to-flat index mapping, logged instead of looked up, since test mode fills
			// no reader list.
			var readerIndex = pageSelectionIndex * visiblePageSize + visibleIndex;

			PRIVARADebug.Log(PRIVARA.Common.UnityLogger.LogLevel.Debug, string.Format("Selected Reader {0}", readerIndex));

		}
	}
}
