/*
 * Copies each MaskedBlur on this object onto the scene camera and disables the originals, then
 * sorts the copies into two lists by whether their mask name contains "_ER_" or "_OR_". When the
 * reader's IsOriginalVersion setting changes, or a next or previous text-reveal event arrives,
 * UpdateState turns on the copies in the active list whose mask matches the current reveal group's
 * letter and turns off every copy in the other list. A page-load event turns off every MaskedBlur
 * on the camera. _isOriginal keeps the last setting seen, so the per-frame check only acts when
 * that setting changes.
 */
using System.Collections.Generic;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.Effects;
using PRIVARA.Common.UnityLogger;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;

/// <summary>
/// This class handles switching of the masked blurs at runtime.
/// </summary>
public class BlurMaskReadType : MonoBehaviour
{
    /// <summary>
    /// Markers searched for in mask texture names; each is followed by a group letter, as in "_ER_"
    /// + 'B'.
    /// </summary>
    private const string ER = "_ER_";
    private const string OR = "_OR_";
    private List<MaskedBlur> _erMaskedBlurs = new List<MaskedBlur>();
    private List<MaskedBlur> _orMaskedBlurs = new List<MaskedBlur>();

    /// <summary>
    /// Seeded in Awake, so Update reacts only to a later change of the setting.
    /// </summary>
    private bool _isOriginal;

    /// <summary>
    /// Handlers are added here and removed in OnDisable in matching pairs, so a disabled component
    /// receives no events.
    /// </summary>
    public void OnEnable()
	{
		this.AddListener<NextTextRevealClicked>(NextEventInvoked);
		this.AddListener<PreviousTextRevealClicked>(PreviousEventInvoked);
        this.AddListener<LoadingPageEvent>(OnLoadPageEvent);
    }


    public void OnDisable()
	{
		this.RemoveListener<NextTextRevealClicked>(NextEventInvoked);
		this.RemoveListener<PreviousTextRevealClicked>(PreviousEventInvoked);
        this.RemoveListener<LoadingPageEvent>(OnLoadPageEvent);
    }

    /// <summary>
    /// Acts on every MaskedBlur on the camera object, including copies added there by other
    /// components.
    /// </summary>
    void OnLoadPageEvent(object sender, PRIVARA.Common.EventSystem.Events.BaseEvent receivedevent)
    {
        MaskedBlur[] masks = UIManager.FindCamera(gameObject).gameObject.GetComponents<MaskedBlur>();
        if(masks == null)
        {
            return;
        }
        else {
            foreach (MaskedBlur b in masks) {
                b.enabled = false;
            }
        }
    }
	/// <summary>
	/// Builds the camera copies once per component. The reader setting is read once here, so
	/// ReaderManager.CurrentReader must already be set.
	/// </summary>
	public void Awake()
	{
		MaskedBlur[] maskedBlurs = gameObject.GetComponents<MaskedBlur>();

		if (maskedBlurs == null)
		{
			PRIVARADebug.Log("CurrentReaderAction.OnEnter", LogLevel.Info, string.Format("No masked blur components found"));
			return;
		}

        Camera c = UIManager.FindCamera(gameObject);
		_isOriginal = ReaderManager.CurrentReader.Settings.IsOriginalVersion;

        List<MaskedBlur> addedBlurs = new List<MaskedBlur>();
        foreach (MaskedBlur blur in maskedBlurs)
        {
            // The original is turned off so that only its camera copy is used.
            blur.enabled = false;
            MaskedBlur dynamicAddedBlur = c.gameObject.AddComponent<MaskedBlur>();
            dynamicAddedBlur.attachToCamera = false;
            dynamicAddedBlur.blurMask = blur.blurMask;
            dynamicAddedBlur.blurRange = blur.blurRange;
            dynamicAddedBlur.usePreviewShader = blur.usePreviewShader;
            dynamicAddedBlur.invertVertically = blur.invertVertically;
            addedBlurs.Add(dynamicAddedBlur);
        }

        // Collects the blurs this page added to the camera and sorts them by
        // the marker in their mask name.
        MaskedBlur[] camMaskedBlurs = addedBlurs.ToArray();
                
        // A copy whose mask name contains "_ER_" goes only into the ER list, even if the name also
        // contains "_OR_". A copy whose name has neither marker is never switched by UpdateState.
        foreach (MaskedBlur blur in camMaskedBlurs) {
            if (blur.blurMask.name.Contains(ER))
            {
                if(_erMaskedBlurs == null)
                {
                    _erMaskedBlurs = new List<MaskedBlur>();
                }
                _erMaskedBlurs.Add(blur);
            }
            else if(blur.blurMask.name.Contains(OR))
            {
                if(_orMaskedBlurs == null)
                {
                    _orMaskedBlurs = new List<MaskedBlur>();
                }
                _orMaskedBlurs.Add(blur);
            }
        }
    }

	/// <summary>
	/// Compares the setting every frame, but calls UpdateState only on a change. Flipping the
	/// setting from false to true enables the OR group's blur and disables all ER blurs.
	/// </summary>
	public void Update()
	{
		// Don't run per frame updates because this will be processing heavy.
		if (_isOriginal != ReaderManager.CurrentReader.Settings.IsOriginalVersion)
		{
			_isOriginal = ReaderManager.CurrentReader.Settings.IsOriginalVersion;
			UpdateState();
		}
	}

    /// <summary>
    /// Picks the list from _isOriginal and the group letter from the reveal group ID.
    /// </summary>
    void UpdateState()
    {
        int currentGroup = TextRevealManager.Instance.CurrentTextRevealGroupID;

        if (_isOriginal)
        {
            // In ascii, 'A' is defined by the number 65. 'A' + 1 = 'B' so we can just create a new char by adding to the 65 and casting it to a char.
            EnableORBlur((char)(65 + currentGroup));
            DisableERBlurs();
        }
        else
        {
            // For example, group ID 2 gives 65 + 2 = 67, which is 'C'. That enables the ER copies
            // whose mask name contains "_ER_C".
            EnableERBlur((char)(65 + currentGroup));
            DisableORBlurs();
        }
    }

    void PreviousEventInvoked(object sender, PRIVARA.Common.EventSystem.Events.BaseEvent receivedevent)
    {
        UpdateState();
    }

    void NextEventInvoked(object sender, PRIVARA.Common.EventSystem.Events.BaseEvent receivedevent)
    {
        UpdateState();
    }
    
    /// <summary>
    /// Turns off all OR copies first, so after the call only the copies whose name contains "_OR_"
    /// plus the letter stay on. Because the match uses Contains, a name must have that text
    /// somewhere, not exactly.
    /// </summary>
    void EnableORBlur(char textRevealGroup)
    {
        DisableORBlurs();

        if(_orMaskedBlurs != null) {
            foreach (MaskedBlur blur in _orMaskedBlurs) {
                if (blur.blurMask.name.Contains(OR + textRevealGroup))
                {
                    // The Unity object test skips a copy that has been destroyed.
                    if (blur)
                    {
                        blur.enabled = true;
                    }
                }
            }
        }
      
    }

    void EnableERBlur(char textRevealGroup)
    {
        DisableERBlurs();

        if (_erMaskedBlurs != null)
        {
            foreach (MaskedBlur blur in _erMaskedBlurs)
            {
                if (blur.blurMask.name.Contains(ER + textRevealGroup))
                {
                    if (blur)
                    {
                        blur.enabled = true;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Turns off every OR copy. UpdateState uses it when the ER group is active.
    /// </summary>
    void DisableORBlurs()
    {
        if (_orMaskedBlurs != null)
        {
            foreach (MaskedBlur blur in _orMaskedBlurs)
            {
                if (blur)
                {
                    blur.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Turns off every ER copy. UpdateState uses it when the OR group is active.
    /// </summary>
    void DisableERBlurs()
    {
        if (_erMaskedBlurs != null)
        {
            foreach (MaskedBlur blur in _erMaskedBlurs)
            {
                if (blur)
                {
                    blur.enabled = false;
                }
            }
        }
    }
}
