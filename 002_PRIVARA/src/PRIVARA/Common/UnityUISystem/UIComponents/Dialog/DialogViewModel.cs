/*
 * Holds the content and button state of a dialog: title, message, item name, description and
 * image, a money value with currency image, and six buttons named Confirm, Close, Yes, No, Next
 * and Prev. Apart from the item atlas, each value is paired with a bool flag that writing the
 * value sets to true, so content becomes valid, or a button available, just by being given. Text
 * setters localize by default. A button method such as Confirm raises its event only while that
 * button is available, and CommonDialogView subscribes to these events. Reset clears the values
 * and flags so the model can be reused.
 */
using System;
using EZData;
using PRIVARA.Common.UnityLocalization;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Dialog
{
	public class DialogViewModel : Context
	{
		/// <summary>
		/// Button events raised by Confirm, Close, Yes, No, Next and Prev. They are public
		/// multicast fields, and Reset does not remove handlers.
		/// </summary>
		public Action onConfirm;
		public Action onClose;
		public Action onYes;
		public Action onNo;
		public Action onNext;
		public Action onPrev;
		
		/// <summary>
		/// Backing objects for the bindable values. Each is created once and exposed read-only
		/// through a matching Property getter, with a plain accessor beside it.
		/// </summary>
		private readonly Property<string> _privateTitleTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsTitleValidProperty = new Property<bool>();
		private readonly Property<string> _privateMessageTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsMessageValidProperty = new Property<bool>();
		private readonly Property<string> _privateItemNameTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsItemNameValidProperty = new Property<bool>();
		private readonly Property<string> _privateItemDescriptionTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsItemDescriptionValidProperty = new Property<bool>();
		private readonly Property<string> _privateItemImageProperty = new Property<string>();
		private readonly Property<UIAtlas> _privateItemAtlasProperty = new Property<UIAtlas>();
		private readonly Property<bool> _privateIsItemImageValidProperty = new Property<bool>();
		private readonly Property<string> _privateMoneyValueTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsMoneyValueValidProperty = new Property<bool>();
		private readonly Property<string> _privateMoneyCurrencyImageProperty = new Property<string>();
		private readonly Property<bool> _privateIsMoneyCurrencyImageValidProperty = new Property<bool>();
		private readonly Property<bool> _privateIsConfirmAvailableProperty = new Property<bool>();
		private readonly Property<string> _privateConfirmTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsCloseAvailableProperty = new Property<bool>();
		private readonly Property<string> _privateCloseTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsYesAvailableProperty = new Property<bool>();
		private readonly Property<string> _privateYesTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsNoAvailableProperty = new Property<bool>();
		private readonly Property<string> _privateNoTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsNextAvailableProperty = new Property<bool>();
		private readonly Property<string> _privateNextTextProperty = new Property<string>();
		private readonly Property<bool> _privateIsPrevAvailableProperty = new Property<bool>();
		private readonly Property<string> _privatePrevTextProperty = new Property<string>();

		/// <summary>
		/// This Property object is what TitleText and both SetTitleText overloads read and write.
		/// </summary>
		public Property<string> TitleTextProperty
		{
			get { return _privateTitleTextProperty; }
		}

		/// <summary>
		/// Assigning TitleText goes through SetTitleText, so the assigned string is treated as
		/// input to PRIVARALocalization.Localize. Call SetTitleText(text, false) to store it
		/// exactly as given.
		/// </summary>
		public string TitleText
		{
			get { return TitleTextProperty.GetValue(); }
			set { SetTitleText(value); }
		}

		public string SetTitleText(string text)
		{
			return SetTitleText(text, true);
		}

		/// <summary>
		/// Writes the value first, then sets IsTitleValid, then returns the value read back from
		/// the property. With isLocalizable true, the caller gets the output of Localize rather
		/// than the argument. For example, SetTitleText(k, false) stores k and returns k.
		/// </summary>
		public string SetTitleText(string text, bool isLocalizable)
		{
			TitleTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsTitleValid = true;
			return TitleText;
		}

		public Property<bool> IsTitleValidProperty
		{
			get { return _privateIsTitleValidProperty; }
		}

		/// <summary>
		/// Set true by every title write. It can also be assigned directly, which Reset does after
		/// clearing the text.
		/// </summary>
		public bool IsTitleValid
		{
			get { return IsTitleValidProperty.GetValue(); }
			set { IsTitleValidProperty.SetValue(value); }
		}

		public Property<string> MessageTextProperty
		{
			get { return _privateMessageTextProperty; }
		}

		/// <summary>
		/// Assignment localizes, as for TitleText.
		/// </summary>
		public string MessageText
		{
			get { return MessageTextProperty.GetValue(); }
			set { SetMessageText(value); }
		}

		public string SetMessageText(string text)
		{
			return SetMessageText(text, true);
		}

		/// <summary>
		/// Same steps as the title: localize on request, store, then mark the message valid.
		/// </summary>
		public string SetMessageText(string text, bool isLocalizable)
		{
			MessageTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsMessageValid = true;
			return MessageText;
		}

		public Property<bool> IsMessageValidProperty
		{
			get { return _privateIsMessageValidProperty; }
		}

		public bool IsMessageValid
		{
			get { return IsMessageValidProperty.GetValue(); }
			set { IsMessageValidProperty.SetValue(value); }
		}

		public Property<string> ItemNameTextProperty
		{
			get { return _privateItemNameTextProperty; }
		}

		public string ItemNameText
		{
			get { return ItemNameTextProperty.GetValue(); }
			set { SetItemNameText(value); }
		}

		public string SetItemNameText(string text)
		{
			return SetItemNameText(text, true);
		}

		/// <summary>
		/// Follows the title steps for the item name and sets IsItemNameValid.
		/// </summary>
		public string SetItemNameText(string text, bool isLocalizable)
		{
			ItemNameTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsItemNameValid = true;
			return ItemNameText;
		}

		public Property<bool> IsItemNameValidProperty
		{
			get { return _privateIsItemNameValidProperty; }
		}

		public bool IsItemNameValid
		{
			get { return IsItemNameValidProperty.GetValue(); }
			set { IsItemNameValidProperty.SetValue(value); }
		}

		public Property<string> ItemDescriptionTextProperty
		{
			get { return _privateItemDescriptionTextProperty; }
		}

		public string ItemDescriptionText
		{
			get { return ItemDescriptionTextProperty.GetValue(); }
			set { SetItemDescriptionText(value); }
		}

		public string SetItemDescriptionText(string text)
		{
			return SetItemDescriptionText(text, true);
		}

		/// <summary>
		/// Follows the title steps for the item description and sets IsItemDescriptionValid.
		/// </summary>
		public string SetItemDescriptionText(string text, bool isLocalizable)
		{
			ItemDescriptionTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsItemDescriptionValid = true;
			return ItemDescriptionText;
		}

		public Property<bool> IsItemDescriptionValidProperty
		{
			get { return _privateIsItemDescriptionValidProperty; }
		}

		public bool IsItemDescriptionValid
		{
			get { return IsItemDescriptionValidProperty.GetValue(); }
			set { IsItemDescriptionValidProperty.SetValue(value); }
		}

		public Property<string> ItemImageProperty
		{
			get { return _privateItemImageProperty; }
		}

		/// <summary>
		/// Stored as given, with no localization. Any assignment, null included, sets
		/// IsItemImageValid to true.
		/// </summary>
		public string ItemImage
		{
			get { return ItemImageProperty.GetValue(); }
			set
			{
				ItemImageProperty.SetValue(value);
				IsItemImageValid = true;
			}
		}

		public Property<UIAtlas> ItemAtlasProperty
		{
			get { return _privateItemAtlasProperty; }
		}

		/// <summary>
		/// Unlike the other values, setting the atlas changes no validity flag, and Reset does not
		/// clear it.
		/// </summary>
		public UIAtlas ItemAtlas
		{
			get { return ItemAtlasProperty.GetValue(); }
			set { ItemAtlasProperty.SetValue(value); }
		}

		public Property<bool> IsItemImageValidProperty
		{
			get { return _privateIsItemImageValidProperty; }
		}

		/// <summary>
		/// Can be set false on its own while ItemImage keeps its value.
		/// </summary>
		public bool IsItemImageValid
		{
			get { return IsItemImageValidProperty.GetValue(); }
			set { IsItemImageValidProperty.SetValue(value); }
		}

		public Property<string> MoneyValueTextProperty
		{
			get { return _privateMoneyValueTextProperty; }
		}

		public string MoneyValueText
		{
			get { return MoneyValueTextProperty.GetValue(); }
			set { SetMoneyValueText(value); }
		}

		public string SetMoneyValueText(string text)
		{
			return SetMoneyValueText(text, true);
		}

		/// <summary>
		/// Localized by default like the other texts. Pass isLocalizable false to store the text
		/// unchanged.
		/// </summary>
		public string SetMoneyValueText(string text, bool isLocalizable)
		{
			MoneyValueTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsMoneyValueValid = true;
			return MoneyValueText;
		}

		public Property<bool> IsMoneyValueValidProperty
		{
			get { return _privateIsMoneyValueValidProperty; }
		}

		public bool IsMoneyValueValid
		{
			get { return IsMoneyValueValidProperty.GetValue(); }
			set { IsMoneyValueValidProperty.SetValue(value); }
		}

		public Property<string> MoneyCurrencyImageProperty
		{
			get { return _privateMoneyCurrencyImageProperty; }
		}

		/// <summary>
		/// Stored unlocalized. Any assignment, null included, sets IsMoneyCurrencyImageValid to
		/// true.
		/// </summary>
		public string MoneyCurrencyImage
		{
			get { return MoneyCurrencyImageProperty.GetValue(); }
			set
			{
				MoneyCurrencyImageProperty.SetValue(value);
				IsMoneyCurrencyImageValid = true;
			}
		}

		public Property<bool> IsMoneyCurrencyImageValidProperty
		{
			get { return _privateIsMoneyCurrencyImageValidProperty; }
		}

		public bool IsMoneyCurrencyImageValid
		{
			get { return IsMoneyCurrencyImageValidProperty.GetValue(); }
			set { IsMoneyCurrencyImageValidProperty.SetValue(value); }
		}

		public Property<bool> IsConfirmAvailableProperty
		{
			get { return _privateIsConfirmAvailableProperty; }
		}

		/// <summary>
		/// Gates Confirm. It becomes true after SetConfirmText or a direct assignment, and false
		/// after Reset.
		/// </summary>
		public bool IsConfirmAvailable
		{
			get { return IsConfirmAvailableProperty.GetValue(); }
			set { IsConfirmAvailableProperty.SetValue(value); }
		}

		/// <summary>
		/// Raises onConfirm only when the button is available and a handler is attached. Otherwise
		/// the call does nothing.
		/// </summary>
		public void Confirm()
		{
			if (IsConfirmAvailable && onConfirm != null)
			{
				onConfirm();
			}
		}

		public Property<string> ConfirmTextProperty
		{
			get { return _privateConfirmTextProperty; }
		}

		public string ConfirmText
		{
			get { return ConfirmTextProperty.GetValue(); }
			set { SetConfirmText(value); }
		}

		public string SetConfirmText(string text)
		{
			return SetConfirmText(text, true);
		}

		/// <summary>
		/// Setting the label also sets IsConfirmAvailable, so any label, even an empty string,
		/// enables Confirm.
		/// </summary>
		public string SetConfirmText(string text, bool isLocalizable)
		{
			ConfirmTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsConfirmAvailable = true;
			return ConfirmText;
		}

		public Property<bool> IsCloseAvailableProperty
		{
			get { return _privateIsCloseAvailableProperty; }
		}

		public bool IsCloseAvailable
		{
			get { return IsCloseAvailableProperty.GetValue(); }
			set { IsCloseAvailableProperty.SetValue(value); }
		}

		/// <summary>
		/// Same gate as Confirm, using IsCloseAvailable and onClose.
		/// </summary>
		public void Close()
		{
			if (IsCloseAvailable && onClose != null)
			{
				onClose();
			}
		}

		public Property<string> CloseTextProperty
		{
			get { return _privateCloseTextProperty; }
		}

		public string CloseText
		{
			get { return CloseTextProperty.GetValue(); }
			set { SetCloseText(value); }
		}

		public string SetCloseText(string text)
		{
			return SetCloseText(text, true);
		}

		/// <summary>
		/// Setting the close label makes Close available, as with Confirm.
		/// </summary>
		public string SetCloseText(string text, bool isLocalizable)
		{
			CloseTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsCloseAvailable = true;
			return CloseText;
		}

		public Property<bool> IsYesAvailableProperty
		{
			get { return _privateIsYesAvailableProperty; }
		}

		public bool IsYesAvailable
		{
			get { return IsYesAvailableProperty.GetValue(); }
			set { IsYesAvailableProperty.SetValue(value); }
		}

		/// <summary>
		/// Fires onYes only while IsYesAvailable is true and a handler is attached.
		/// </summary>
		public void Yes()
		{
			if (IsYesAvailable && onYes != null)
			{
				onYes();
			}
		}

		public Property<string> YesTextProperty
		{
			get { return _privateYesTextProperty; }
		}

		public string YesText
		{
			get { return YesTextProperty.GetValue(); }
			set { SetYesText(value); }
		}

		public string SetYesText(string text)
		{
			return SetYesText(text, true);
		}

		public string SetYesText(string text, bool isLocalizable)
		{
			YesTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsYesAvailable = true;
			return YesText;
		}

		public Property<bool> IsNoAvailableProperty
		{
			get { return _privateIsNoAvailableProperty; }
		}

		public bool IsNoAvailable
		{
			get { return IsNoAvailableProperty.GetValue(); }
			set { IsNoAvailableProperty.SetValue(value); }
		}

		/// <summary>
		/// Fires onNo only while IsNoAvailable is true and a handler is attached.
		/// </summary>
		public void No()
		{
			if (IsNoAvailable && onNo != null)
			{
				onNo();
			}
		}

		public Property<string> NoTextProperty
		{
			get { return _privateNoTextProperty; }
		}

		public string NoText
		{
			get { return NoTextProperty.GetValue(); }
			set { SetNoText(value); }
		}

		public string SetNoText(string text)
		{
			return SetNoText(text, true);
		}

		public string SetNoText(string text, bool isLocalizable)
		{
			NoTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsNoAvailable = true;
			return NoText;
		}

		public Property<bool> IsNextAvailableProperty
		{
			get { return _privateIsNextAvailableProperty; }
		}

		public bool IsNextAvailable
		{
			get { return IsNextAvailableProperty.GetValue(); }
			set { IsNextAvailableProperty.SetValue(value); }
		}

		/// <summary>
		/// Fires onNext only while IsNextAvailable is true and a handler is attached.
		/// </summary>
		public void Next()
		{
			if (IsNextAvailable && onNext != null)
			{
				onNext();
			}
		}

		public Property<string> NextTextProperty
		{
			get { return _privateNextTextProperty; }
		}

		public string NextText
		{
			get { return NextTextProperty.GetValue(); }
			set { SetNextText(value); }
		}

		public string SetNextText(string text)
		{
			return SetNextText(text, true);
		}

		public string SetNextText(string text, bool isLocalizable)
		{
			NextTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsNextAvailable = true;
			return NextText;
		}

		public Property<bool> IsPrevAvailableProperty
		{
			get { return _privateIsPrevAvailableProperty; }
		}

		public bool IsPrevAvailable
		{
			get { return IsPrevAvailableProperty.GetValue(); }
			set { IsPrevAvailableProperty.SetValue(value); }
		}

		/// <summary>
		/// Fires onPrev only while IsPrevAvailable is true and a handler is attached.
		/// </summary>
		public void Prev()
		{
			if (IsPrevAvailable && onPrev != null)
			{
				onPrev();
			}
		}

		public Property<string> PrevTextProperty
		{
			get { return _privatePrevTextProperty; }
		}

		public string PrevText
		{
			get { return PrevTextProperty.GetValue(); }
			set { SetPrevText(value); }
		}

		public string SetPrevText(string text)
		{
			return SetPrevText(text, true);
		}

		public string SetPrevText(string text, bool isLocalizable)
		{
			PrevTextProperty.SetValue(isLocalizable ? PRIVARALocalization.Localize(text) : text);
			IsPrevAvailable = true;
			return PrevText;
		}

		/// <summary>
		/// Returns every text to empty, both image names to null and every flag to false. Each
		/// Set…Text call passes isLocalizable false, so the empty string is stored directly instead
		/// of going through Localize. Each flag is cleared after its value because that value's
		/// setter has just turned the flag on; swapping a pair would leave the flag true.
		/// </summary>
		public void Reset()
		{
			SetTitleText(string.Empty, false);
			IsTitleValid = false;

			SetMessageText(string.Empty, false);
			IsMessageValid = false;

			SetItemNameText(string.Empty, false);
			IsItemNameValid = false;

			SetItemDescriptionText(string.Empty, false);
			IsItemDescriptionValid = false;

			ItemImage = null;
			IsItemImageValid = false;

			SetMoneyValueText(string.Empty, false);
			IsMoneyValueValid = false;

			MoneyCurrencyImage = null;
			IsMoneyCurrencyImageValid = false;

			// After this pair, Confirm() does nothing until a new confirm label is set or
			// IsConfirmAvailable is assigned true again.
			SetConfirmText(string.Empty, false);
			IsConfirmAvailable = false;

			SetCloseText(string.Empty, false);
			IsCloseAvailable = false;

			SetYesText(string.Empty, false);
			IsYesAvailable = false;

			SetNoText(string.Empty, false);
			IsNoAvailable = false;

			SetNextText(string.Empty, false);
			IsNextAvailable = false;

			SetPrevText(string.Empty, false);
			IsPrevAvailable = false;
		}
	}
}
