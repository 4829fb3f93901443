/*
 * Shows a tooltip panel made of an optional icon sprite and an optional text label, using the
 * UISystemObject on this game object. Each ShowTooltip overload stores its arguments and ends in
 * the three-argument overload. If that overload is called before Start has found the panel's
 * children, it only sets a flag, and Start then shows the stored content. The panel's on-screen
 * and off-screen events update _isShowing, which records whether the panel last finished in the
 * Enabled state.
 */
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityHelpers.Extensions;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Tooltip
{
	[RequireComponent(typeof(UISystemObject))]
	public class TooltipController : MonoBehaviour
	{
		private GameObject _uiIconImage;
		private GameObject _uiTextLabel;
		private UISystemObject _uiTooltipPanel;
		
		private bool _isShowing;
		private bool _shouldShow;
		private string _spriteName;
		private string _text;
		private bool _isLocalizable;

		public string CurrentSpriteName
		{
			get { return _spriteName; }
		}

		private void Start()
		{
			CreateUITooltipPanel();

			if (_shouldShow)
			{
				ShowTooltip();
			}
		}

		public void ShowTooltip()
		{
			ShowTooltip(_spriteName, _text, _isLocalizable);
		}

		public void ShowTooltip(string spriteName)
		{
			ShowTooltip(spriteName, null);
		}

		public void ShowTooltipText(string text)
		{
			ShowTooltip(null, text);
		}

		public void ShowTooltip(string spriteName, string text)
		{
			ShowTooltip(spriteName, text, true);
		}
				
		public void ShowTooltip(string spriteName, string text, bool isLocalizable)
		{
			_spriteName = spriteName;
			_text = text;
			_isLocalizable = isLocalizable;

			// While a tooltip is already showing, new content is only stored, not displayed. The
			// no-argument ShowTooltip can display it later.
			if (_isShowing)
			{
				return;
			}

			// Before Start has run the panel is null, so the request is deferred.
			if (_uiTooltipPanel == null)
			{
				_shouldShow = true;
				return;
			}

			UIResetTooltip();

			// Renames the game object with the sprite and text, showing null as empty. For
			// example, Tooltip becomes "Tooltip [icon hello]".
			name = string.Format("{0} [{1} {2}]", name, spriteName ?? string.Empty, text ?? string.Empty);
			SetSprite(_uiIconImage, spriteName);
			SetText(_uiTextLabel, text, isLocalizable);
			
			_uiTooltipPanel.SetState(ObjectState.Enabled);
		}

		public void HideTooltip()
		{
			_uiTooltipPanel.SetState(ObjectState.Hidden);
		}

		private void OnAnimationEnd(UISystemObject uiObject)
		{
			// A null object, or any state other than Enabled, counts as not showing.
			_isShowing = uiObject != null && uiObject.State == ObjectState.Enabled;
		}

		private void CreateUITooltipPanel()
		{
			if (_uiTooltipPanel != null)
			{
				return;
			}

			_uiTooltipPanel = this.EnsureComponentAttached<UISystemObject>();

			var foundTransform = _uiTooltipPanel.transform;
			var newTransform = foundTransform.Find("IconImage/Foreground");
			if (newTransform != null)
			{
				_uiIconImage = newTransform.gameObject;
			}

			newTransform = foundTransform.Find("TextLabel");
			if (newTransform != null)
			{
				_uiTextLabel = newTransform.gameObject;
			}

			_uiTooltipPanel.OnUISystemObjectOnScreen += OnAnimationEnd;
			_uiTooltipPanel.OnUISystemObjectOffScreen += OnAnimationEnd;
		}

		private void SetText(GameObject label, string text, bool isTextLocalizable)
		{
			if (text != null && label != null)
			{
				label.SetActive(true);
				if (isTextLocalizable)
				{
					_uiTooltipPanel.SetTextLocalized(label, text);
				}
				else
				{
					_uiTooltipPanel.SetTextNotLocalized(label, text);
				}
			}
		}

		private void SetSprite(GameObject image, string sprite)
		{
			if(sprite != null && image != null)
			{
				image.SetActive(true);
				_uiTooltipPanel.ChangeSprite(image, sprite);
			}
		}

		private void UIResetTooltip()
		{
			if (_uiIconImage != null)
			{
				_uiIconImage.SetActive(false);
			}
			
			if (_uiTextLabel != null)
			{
				_uiTextLabel.SetActive(false);
			}
		}
	}
}
