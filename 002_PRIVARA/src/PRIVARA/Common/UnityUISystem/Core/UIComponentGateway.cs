/*
 * A MonoBehaviour that holds four wrapper objects, for buttons, labels, sprites and widgets, and
 * forwards each public accessor's GameObject argument straight to the matching wrapper. Awake
 * creates every wrapper and initializes it with this component, so no accessor may be called
 * before Awake has run. Each protected UIButtonOn... handler builds a messenger for the sender and
 * passes it through the button wrapper twice, first as the original message and then as the
 * registered-callback message. Only after both sends does the handler raise its matching C# event.
 * UIGroupState is a small serializable pair of group type and object state that compares by value.
 */
using System;
using PRIVARA.Common.UnityLocalization;
using PRIVARA.Common.UnityUISystem.NGUIHandlers;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.Core
{
    public class UIComponentGateway : MonoBehaviour
    {
        /// <summary>
        /// Signature shared by all six button events: the gateway that raised the event and the
        /// GameObject its handler received as sender.
        /// </summary>
        public delegate void UIButtonCallback(UIComponentGateway uiObject, GameObject button);
        /// <summary>
        /// Each event is raised at the end of its matching UIButtonOn... handler, after both
        /// wrapper sends; with no subscribers the handler skips it.
        /// </summary>
        public event UIButtonCallback OnUIButtonClicked;
        public event UIButtonCallback OnUIButtonDoubleClicked;
        public event UIButtonCallback OnUIButtonMouseOut;
        public event UIButtonCallback OnUIButtonMouseOver;
        public event UIButtonCallback OnUIButtonPressed;
        public event UIButtonCallback OnUIButtonReleased;

        /// <summary>
        /// Assigned in Awake; until then it is null, so the register and clear methods below would
        /// throw.
        /// </summary>
        protected UIButtonWrapper _uiButtonHandler;
        #region UIButton methods
        /// <summary>
        /// Forwarded unchanged to the button wrapper; ClearUIButtonMessageCallback takes the same
        /// three arguments for removal.
        /// </summary>
        public void RegisterButtonEventCallback(GameObject targetObject, ButtonEvent buttonEvent,
            Action<MonoBehaviour, GameObject, ButtonEvent> callBack)
        {
            _uiButtonHandler.RegisterUIButtonMessageCallback(targetObject, buttonEvent, callBack);
        }

        public void ClearUIButtonMessageCallback(GameObject targetObject, ButtonEvent buttonEvent,
            Action<MonoBehaviour, GameObject, ButtonEvent> callBack)
        {
            _uiButtonHandler.ClearUIButtonMessageCallback(targetObject, buttonEvent, callBack);
        }
        #endregion

        /// <summary>
        /// Label wrapper, also assigned in Awake.
        /// </summary>
        protected UILabelWrapper _uiLabelHandler;
        #region UILabel methods
        public string GetLabelText(GameObject labelObject)
        {
            return _uiLabelHandler.GetLabelText(labelObject);
        }

        /// <summary>
        /// Writes the text as given, with no localization lookup.
        /// </summary>
        public void SetTextNotLocalized(GameObject labelObject, string text)
        {
            _uiLabelHandler.SetLabelText(labelObject, text);
        }

        /// <summary>
        /// Treats the argument as a key: PRIVARALocalization.Localize resolves it first, and the
        /// resolved string is what reaches the label.
        /// </summary>
        public void SetTextLocalized(GameObject labelObject, string localizedTextName)
        {
            _uiLabelHandler.SetLabelText(labelObject, PRIVARALocalization.Localize(localizedTextName));
        }
        #endregion

        /// <summary>
        /// Sprite wrapper set up in Awake; the virtual accessors below only forward to it, so a
        /// subclass can override single calls.
        /// </summary>
        protected UISpriteWrapper _uiSpriteHandler;
        #region UISprite Accessors
        public virtual void ChangeSprite(GameObject spriteObject, string replacementSprite)
        {
            _uiSpriteHandler.ChangeSprite(spriteObject, replacementSprite);
        }

        public virtual void ChangeSpriteAtlas(GameObject spriteObject, UIAtlas atlas)
        {
            _uiSpriteHandler.ChangeSpriteAtlas(spriteObject, atlas);
        }

        public virtual string GetSpriteName(GameObject spriteObject)
        {
            return _uiSpriteHandler.GetSpriteName(spriteObject);
        }

        public virtual void SetSpriteName(GameObject spriteObject, string spriteName)
        {
            _uiSpriteHandler.SetSpriteName(spriteObject, spriteName);
        }

        public virtual bool GetIsValid(GameObject spriteObject)
        {
            return _uiSpriteHandler.GetIsValid(spriteObject);
        }

        public virtual Vector4 GetBorder(GameObject spriteObject)
        {
            return _uiSpriteHandler.GetBorder(spriteObject);
        }
        #endregion

        /// <summary>
        /// Widget wrapper, initialized in Awake with UIWidget as its type argument; each accessor
        /// in this region calls the wrapper method of the same name.
        /// </summary>
        protected UIWidgetWrapper _uiWidgetHandler;
        #region UIWidget Accessors
        public virtual bool IsVisible(GameObject widgetObject)
        {
            return _uiWidgetHandler.IsVisible(widgetObject);
        }

        public virtual Color GetColor(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetColor(widgetObject);
        }

        public virtual void SetColour(GameObject widgetObject, Color widgetColour)
        {
            _uiWidgetHandler.SetColour(widgetObject, widgetColour);
        }

        public virtual float GetAlpha(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetAlpha(widgetObject);
        }

        public virtual void SetAlpha(GameObject widgetObject, float widgetAlpha)
        {
            _uiWidgetHandler.SetAlpha(widgetObject, widgetAlpha);
        }

        public virtual float GetFinalAlpha(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetFinalAlpha(widgetObject);
        }

        public virtual Anchor2D GetPivot(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetPivot(widgetObject);
        }

        public virtual void SetPivot(GameObject widgetObject, Anchor2D pivot)
        {
            _uiWidgetHandler.SetPivot(widgetObject, pivot);
        }

        public virtual int GetDepth(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetDepth(widgetObject);
        }

        public virtual void SetDepth(GameObject widgetObject, int depth)
        {
            _uiWidgetHandler.SetDepth(widgetObject, depth);
        }

        public virtual Material GetMaterial(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetMaterial(widgetObject);
        }

        public virtual void SetMaterial(GameObject widgetObject, Material newMaterial)
        {
            _uiWidgetHandler.SetMaterial(widgetObject, newMaterial);
        }

        public virtual Texture GetMainTexture(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetMainTexture(widgetObject);
        }

        public virtual void SetMainTexture(GameObject widgetObject, Texture mainTexture)
        {
            _uiWidgetHandler.SetMainTexture(widgetObject, mainTexture);
        }

        public virtual int CompareFunc(GameObject leftWidgetObject, GameObject rightWidgetObject)
        {
            return _uiWidgetHandler.CompareFunc(leftWidgetObject, rightWidgetObject);
        }

        public virtual void MarkAsChangedLite(GameObject widgetObject)
        {
            _uiWidgetHandler.MarkAsChangedLite(widgetObject);
        }

        public virtual void MarkAsChanged(GameObject widgetObject)
        {
            _uiWidgetHandler.MarkAsChanged(widgetObject);
        }

        public virtual void CreatePanel(GameObject widgetObject)
        {
            _uiWidgetHandler.CreatePanel(widgetObject);
        }

        public virtual void CheckLayer(GameObject widgetObject)
        {
            _uiWidgetHandler.CheckLayer(widgetObject);
        }

        public virtual void CheckParent(GameObject widgetObject)
        {
            _uiWidgetHandler.CheckParent(widgetObject);
        }

        public virtual void UpdateWidget(GameObject widgetObject)
        {
            _uiWidgetHandler.UpdateWidget(widgetObject);
        }

        public virtual void MakePixelPerfect(GameObject widgetObject)
        {
            _uiWidgetHandler.MakePixelPerfect(widgetObject);
        }

        public virtual Vector2 GetPivotOffset(GameObject widgetObject)
        {
            return _uiWidgetHandler.GetPivotOffset(widgetObject);
        }

        /// <summary>
        /// Forwards to the wrapper's OnUpdate; this is the one widget accessor whose name differs
        /// from the wrapper method it calls.
        /// </summary>
        public virtual bool OnWidgetUpdate(GameObject widgetObject)
        {
            return _uiWidgetHandler.OnUpdate(widgetObject);
        }
        #endregion

        /// <summary>
        /// Creates the four wrappers and hands each one this component; a subclass that overrides
        /// Awake must call this base version, or every accessor above throws on a null wrapper.
        /// </summary>
        protected virtual void Awake()
        {
            _uiButtonHandler = new UIButtonWrapper();
            _uiButtonHandler.InitializeUIButtonWrapper(this);

            _uiLabelHandler = new UILabelWrapper();
            _uiLabelHandler.InitializeUILabelWrapper(this);

            _uiSpriteHandler = new UISpriteWrapper();
            _uiSpriteHandler.InitializeUISpriteWrapper(this);

            _uiWidgetHandler = new UIWidgetWrapper();
            _uiWidgetHandler.InitializeUIWidgetWrapper<UIWidget>(this);

        }

        protected virtual void UIButtonOnClick(GameObject sender)
        {
            // The messenger carries the sender and the OnClick trigger. Both wrapper sends run in
            // this fixed order before any subscriber. Example: a click on button B sends two
            // wrapper messages for B, then calls each OnUIButtonClicked subscriber with (this, B).
            var messenger = new UIButtonWrapper.UIButtonMessenger();
            messenger.gameObject = sender;
            messenger.trigger = Conversion.ButtonEventToButtonMessageTrigger(ButtonEvent.OnClick);

            _uiButtonHandler.SendOriginalUIButtonMessage(messenger);
            _uiButtonHandler.SendUIButtonMessage(messenger);

            if (OnUIButtonClicked != null)
            {
                OnUIButtonClicked(this, sender);
            }
        }

        protected virtual void UIButtonOnDoubleClick(GameObject sender)
        {
            // Same sequence as the click handler, with the OnDoubleClick trigger and
            // OnUIButtonDoubleClicked.
            var messenger = new UIButtonWrapper.UIButtonMessenger();
            messenger.gameObject = sender;
            messenger.trigger = Conversion.ButtonEventToButtonMessageTrigger(ButtonEvent.OnDoubleClick);

            _uiButtonHandler.SendOriginalUIButtonMessage(messenger);
            _uiButtonHandler.SendUIButtonMessage(messenger);

            if (OnUIButtonDoubleClicked != null)
            {
                OnUIButtonDoubleClicked(this, sender);
            }
        }

        protected virtual void UIButtonOnMouseOut(GameObject sender)
        {
            // Same sequence, with the OnMouseOut trigger and OnUIButtonMouseOut.
            var messenger = new UIButtonWrapper.UIButtonMessenger();
            messenger.gameObject = sender;
            messenger.trigger = Conversion.ButtonEventToButtonMessageTrigger(ButtonEvent.OnMouseOut);

            _uiButtonHandler.SendOriginalUIButtonMessage(messenger);
            _uiButtonHandler.SendUIButtonMessage(messenger);

            if (OnUIButtonMouseOut != null)
            {
                OnUIButtonMouseOut(this, sender);
            }
        }

        protected virtual void UIButtonOnMouseOver(GameObject sender)
        {
            // Same sequence, with the OnMouseOver trigger and OnUIButtonMouseOver.
            var messenger = new UIButtonWrapper.UIButtonMessenger();
            messenger.gameObject = sender;
            messenger.trigger = Conversion.ButtonEventToButtonMessageTrigger(ButtonEvent.OnMouseOver);

            _uiButtonHandler.SendOriginalUIButtonMessage(messenger);
            _uiButtonHandler.SendUIButtonMessage(messenger);

            if (OnUIButtonMouseOver != null)
            {
                OnUIButtonMouseOver(this, sender);
            }
        }

        protected virtual void UIButtonOnPress(GameObject sender)
        {
            // Same sequence, with the OnPress trigger and OnUIButtonPressed.
            var messenger = new UIButtonWrapper.UIButtonMessenger();
            messenger.gameObject = sender;
            messenger.trigger = Conversion.ButtonEventToButtonMessageTrigger(ButtonEvent.OnPress);

            _uiButtonHandler.SendOriginalUIButtonMessage(messenger);
            _uiButtonHandler.SendUIButtonMessage(messenger);

            if (OnUIButtonPressed != null)
            {
                OnUIButtonPressed(this, sender);
            }
        }

        protected virtual void UIButtonOnRelease(GameObject sender)
        {
            // Same sequence, with the OnRelease trigger and OnUIButtonReleased.
            var messenger = new UIButtonWrapper.UIButtonMessenger();
            messenger.gameObject = sender;
            messenger.trigger = Conversion.ButtonEventToButtonMessageTrigger(ButtonEvent.OnRelease);

            _uiButtonHandler.SendOriginalUIButtonMessage(messenger);
            _uiButtonHandler.SendUIButtonMessage(messenger);

            if (OnUIButtonReleased != null)
            {
                OnUIButtonReleased(this, sender);
            }
        }
        

    }

    /// <summary>
    /// Serializable, so Unity can store this pair when it is used as a serialized field.
    /// </summary>
    [Serializable]
    public class UIGroupState
    {
        public UISystemObject.GroupType groupType;
        public ObjectState groupState;

        /// <summary>
        /// Two instances are equal when both groupType and groupState match; null or an object of
        /// any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj is UIGroupState && ((UIGroupState)obj).groupType == groupType && ((UIGroupState)obj).groupState == groupState;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
