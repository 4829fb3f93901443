/*
 * Turns the six button events of a DialogViewModel into hide-and-callback behaviour. Awake
 * attaches a handler to each view model event. When the model fires one, such as onConfirm, the
 * view hides itself unless the matching canHide predicate returns false. It then invokes the
 * matching public callback, such as onDialogConfirmed.
 */
using System;
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Dialog
{
	public class CommonDialogView<T> : UIView<T> where T : DialogViewModel
	{
		public Action onDialogClosed;
		public Action onDialogConfirmed;
		public Action onDialogNo;
		public Action onDialogYes;
		public Action onDialogNext;
		public Action onDialogPrev;

		public Func<bool> canHideOnDialogClosed;
		public Func<bool> canHideOnDialogConfirmed;
		public Func<bool> canHideOnDialogNo;
		public Func<bool> canHideOnDialogYes;
		public Func<bool> canHideOnDialogNext;
		public Func<bool> canHideOnDialogPrev;

		protected override void Awake()
		{
			ViewModel.onConfirm += OnConfirmClicked;
			ViewModel.onClose += OnCloseClicked;
			ViewModel.onYes += OnYesClicked;
			ViewModel.onNo += OnNoClicked;
			ViewModel.onNext += OnNextClicked;
			ViewModel.onPrev += OnPrevClicked;

			base.Awake();
		}

		public void ShowDialog()
		{
			Show();
		}

		public void HideDialog()
		{
			Hide();
		}

		/// <summary>
		/// Clicks that arrive while the dialog is hidden or animating are dropped, and their
		/// callback does not run either. A null predicate means hide. A predicate returning false
		/// keeps the dialog open, but the callback still runs. When the dialog does hide,
		/// HideDialog is called before the callback.
		/// </summary>
		private void OnDialogButtonClicked(Action callback, Func<bool> canHideOnDialogClicked)
		{
			if (IsShowing && !IsAnimationActive)
			{
				if (canHideOnDialogClicked == null || canHideOnDialogClicked())
				{
					HideDialog();
				}

				if (callback != null)
				{
					callback();
				}
			}
		}

		private void OnCloseClicked()
		{
			OnDialogButtonClicked(onDialogClosed, canHideOnDialogClosed);
		}

		private void OnConfirmClicked()
		{
			OnDialogButtonClicked(onDialogConfirmed, canHideOnDialogConfirmed);
		}

		private void OnNoClicked()
		{
			OnDialogButtonClicked(onDialogNo, canHideOnDialogNo);
		}

		private void OnYesClicked()
		{
			OnDialogButtonClicked(onDialogYes, canHideOnDialogYes);
		}

		private void OnNextClicked()
		{
			OnDialogButtonClicked(onDialogNext, canHideOnDialogNext);
		}

		private void OnPrevClicked()
		{
			OnDialogButtonClicked(onDialogPrev, canHideOnDialogPrev);
		}
	}
}
