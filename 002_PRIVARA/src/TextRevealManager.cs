using System;
using Jboy;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.GameFramework;
using PRIVARA.Common.Helpers.Extensions;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

/// <summary>
/// TextRevealManager is the database interface for retrieving, operating,
/// and controlling TextReveals for the defined text reveal assets.
/// </summary>
public class TextRevealManager
{
    #region Members

    /// <summary>
    /// Fade in seconds applied when voice-over is stopped on a passage change.
    /// </summary>
    private const float TEXTREAVEAL_FADETIME = 0.5f;

    /// <summary>
    /// The sprite used for the previous button
    /// </summary>
    readonly UISprite _prevSprite;
    /// <summary>
    /// The sprite used for the next button
    /// </summary>
    readonly UISprite _nextSprite;

    /// <summary>
    /// The current text reveal group id
    /// </summary>
    int _currentTextRevealGroupID;

    /// <summary>
    /// The recently viewed / viewable (in case the next button was pressed too early) text reveal group id
    /// </summary>
    int _previousTextRevealGroupID;

    /// <summary>
    /// The text reveal progress the child is at
    /// </summary>
    int _textRevealProgress;

    /// <summary>
    /// The text reveal asset data
    /// </summary>
    TextRevealAssetData _textRevealsData;

    /// <summary>
    /// The text reveal container and controller for how text should be displayed and read - background, etc.
    /// </summary>
    TextRevealType _textRevealPanel;

    /// <summary>
    /// List of instantiated text reveal prefab data
    /// </summary>
    List<TextRevealHelperData> _instantiatedTextReveals;

    /// <summary>
    /// List of text reveal cue / audio file data pairs
    /// </summary>
    List<TextCueAudioPair> _textCueAudioPairs;

    /// <summary>
    /// A reference to the playmaker fsm that manages the text reveal (example: FSM_TextReveals)
    /// </summary>
    PlayMakerFSM _managingFsm;

    /// <summary>
    /// Used to get reference to text cue the PlayReVo US done
    /// </summary>
    private string _lastPlayedAudioId;

    #endregion

    #region Properties

    /// <summary>
    /// Check if the TextRevealManager is done loading the data.
    /// </summary>
    public bool HasFinishedLoadingAssetData { get; set; }

    /// <summary>
    /// Gets the managing FSM. (Example: FSM_TextReveal)
    /// </summary>
    /// <value>
    /// The text reveal FSM.
    /// </value>
    public PlayMakerFSM ManagingFSM
    {
        get
        {
            // Looked up once and cached. A TextRevealType must exist in the scene, because its
            // GetComponent is called without a check.
            if (_managingFsm == null)
            {
                TextRevealType revealType = UnityEngine.Object.FindObjectOfType(typeof(TextRevealType)) as TextRevealType;
                _managingFsm = revealType.GetComponent<PlayMakerFSM>();

                if (_managingFsm == null)
                {
                    PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
                        PRIVARA.Common.UnityLogger.LogLevel.Warning,
                        "The object of 'TextRevealType' does not have a PlayMakerFSM component. The 'TextRevealType' object must manage the TextReveal"
                        );
                }
            }

            return _managingFsm;
        }
    }

    /// <summary>
    /// Gets the instance of TextRevealManager
    /// </summary>
    public static TextRevealManager Instance
    {
        get
        {
            // Created on first use. The constructor registers event listeners, so one instance
            // receives the bundle and narration events.
            if (_instance == null)
                _instance = new TextRevealManager();
            return _instance;
        }
    }

    /// <summary>
    /// Gets the current text reveal group identifier.
    /// </summary>
    /// <value>
    /// The current text reveal group identifier.
    /// </value>
    public int CurrentTextRevealGroupID
    {
        get { return _currentTextRevealGroupID; }
    }

    /// <summary>
    /// Gets the previous text reveal group identifier.
    /// </summary>
    /// <value>
    /// The previous text reveal group identifier.
    /// </value>
    public int PreviousTextRevealGroupID
    {
        get { return _previousTextRevealGroupID; }
    }

    /// <summary>
    /// Gets the total number of text reveal groups on this page based on the read mode
    /// </summary>
    public int TotalTextReveals
    {
        get
        {
            if (_textRevealsData == null)
            {
                return 0;
            }
            return _textRevealsData.NumberOfDistinctGroups;
        }
    }

    /// <summary>
    /// Gets the text reveal progress.
    /// </summary>
    /// <value>
    /// We are at the group of text reveals indicated by the new method of indexing
    /// based on TextRevealReadMode by adding 1 to the getter
    /// </value>
    public int TextRevealProgress
    {
        // _textRevealProgress is a zero-based group id, so this returns a one-based count. Just
        // after loading it is 0, which reads as 1.
        get { return _textRevealProgress + 1; }
    }

    /// <summary>
    /// Gets whether or not the text reveal indicated by the group id is the last text reveal on the page
    /// </summary>
    /// <param name="groupId">The text reveal group identifier.</param>
    /// <returns></returns>
    public bool IsLastTextReveal(int groupId)
    {
        // With nothing instantiated, a group counts as both first and last. "Last" means the final
        // entry in list order, so this relies on the list being in group order.
        if (_instantiatedTextReveals == null || _instantiatedTextReveals.Count == 0)
            return true;

        return _instantiatedTextReveals[_instantiatedTextReveals.Count - 1].GroupID == groupId;
    }

    public bool ShouldLoadNextPage
    {
        get
        {
            // With no data for the page, moving forward always loads the next page.
            if (_textRevealsData == null || IsLastTextReveal(_currentTextRevealGroupID))
            {
                return true;
            }

            // A group that runs on into the next one also asks for the next page, even when it is
            // not the last group.
            if (_textRevealsData.groupsMergedWithNext.Contains(_currentTextRevealGroupID))
            {
                return true;
            }

            return false;
        }
    }

    public bool ShouldReloadPage
    {
        get
        {
            // With no data, or at the first group, going back never reloads the page.
            if (_textRevealsData == null || IsFirstTextReveal(_currentTextRevealGroupID))
            {
                return false;
            }

            // True when the group before this one runs on into it, or this one runs on into the
            // next. Example: current group 3 reloads if groupsMergedWithNext holds 2 or 3.
            if (_textRevealsData.groupsMergedWithNext.FindAll(x => x == _currentTextRevealGroupID - 1 || x == _currentTextRevealGroupID).Count > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets whether or not the text reveal indicated by the group id is the first text reveal on the page
    /// </summary>
    /// <param name="groupId">The text reveal group identifier.</param>
    /// <returns></returns>
    public bool IsFirstTextReveal(int groupId)
    {
        if (_instantiatedTextReveals == null || _instantiatedTextReveals.Count == 0)
            return true;


        return _instantiatedTextReveals[0].GroupID == groupId;
    }

    #endregion

    #region TextReveal API

    /// <summary>
    /// Gets the text reveals associated with the defined group (dictated by temporal selection arg)
    /// </summary>
    /// <param name="temporalSelection">The temporal selection.</param>
    /// <returns></returns>
    public TextRevealHelperData[] GetTextReveals(TemporalSelection temporalSelection)
    {
        // Previous selects the group that was left by the most recent Next or Previous step.
        int groupIdToUse = temporalSelection == TemporalSelection.Current
                               ? _currentTextRevealGroupID
                               : _previousTextRevealGroupID;
        if (!CheckGroupIdValid(groupIdToUse))
        {
            return null;
        }

        List<TextRevealHelperData> textReveals = new List<TextRevealHelperData>();
        foreach (TextRevealHelperData dat in _instantiatedTextReveals)
        {
            if (dat.GroupID == groupIdToUse)
            {
                textReveals.Add(dat);
            }
        }

        return textReveals.ToArray();
    }

    /// <summary>
    /// Gets the child labels of the text reveals for the group id indicated by the temporal selection
    /// </summary>
    /// <param name="temporalSelection">The temporal selection.</param>
    /// <param name="ValidOnly">if set to <c>true</c> [valid only].</param>
    /// <returns></returns>
    public UIWidget[] GetTextRevealChildLabels(TemporalSelection temporalSelection, bool ValidOnly)
    {
        object obj = GetTextRevealChildLabels(temporalSelection, ValidOnly, false);
        // The private overload returns null when the group id is not valid.
        return obj == null ? null : (UIWidget[])obj;
    }

    public UILabel[][] GetJoinedTextRevealChildLabels(TemporalSelection temporalSelection, bool ValidOnly)
    {
        return (UILabel[][])GetTextRevealChildLabels(temporalSelection, ValidOnly, true);
    }

    /// <summary>
    /// Gets the child labels of the text reveals for the group id indicated by the temporal selection
    /// </summary>
    /// <param name="temporalSelection">The temporal selection.</param>
    /// <param name="ValidOnly">if set to <c>true</c> [valid only].</param>
    /// <param name="joinWords">if set to <c>true</c> [join words].</param>
    /// <returns></returns>
    private object GetTextRevealChildLabels(TemporalSelection temporalSelection, bool ValidOnly, bool joinWords)
    {
        int groupIdToUse = temporalSelection == TemporalSelection.Current
                               ? _currentTextRevealGroupID
                               : _previousTextRevealGroupID;
        if (!CheckGroupIdValid(groupIdToUse))
        {
            return null;
        }

        List<UIWidget> childLabels = new List<UIWidget>();
        List<List<UILabel>> joinedWordCollection = new List<List<UILabel>>();
        // The join flag carries across helper entries of the same group, so a joined run can span
        // entries. Example: A(joined), B(joined), C, D gives [[A,B,C],[D]].
        bool previousWordJoined = false;
        foreach (TextRevealHelperData dat in _instantiatedTextReveals)
        {
            if (dat.GroupID == groupIdToUse)
            {
                TextRevealWord[] words = dat.ChildLabels.Keys.ToArray();
                foreach (TextRevealWord word in words)
                {
                    // A skipped word leaves previousWordJoined unchanged, so its own join flag is
                    // ignored.
                    if (ValidOnly && !TextRevealHelper.IsWordValid(word.uiLabel.text))
                    {
                        continue;
                    }

                    if (!joinWords)
                    {
                        childLabels.Add(word.uiLabel);
                    }
                    else
                    {
                        var newArray = new List<UILabel>();
                        newArray.Add(word.uiLabel);

                        //If the previous word is joined, add it to the previous array
                        if (word.isJoinedWithNext || previousWordJoined)
                        {
                            if (!previousWordJoined)
                            {
                                joinedWordCollection.Add(newArray);
                            }
                            else
                            {
                                joinedWordCollection[joinedWordCollection.Count - 1].Add(word.uiLabel);
                            }
                        }
                        //Otherwise, make a new array
                        else
                        {
                            joinedWordCollection.Add(newArray);
                        }

                        previousWordJoined = word.isJoinedWithNext;
                    }
                }
            }
        }

        if (!joinWords)
        {
            return childLabels.ToArray();
        }

        List<UILabel[]> returnVal = new List<UILabel[]>();
        foreach (List<UILabel> array in joinedWordCollection)
        {
            returnVal.Add(array.ToArray());
        }
        return returnVal.ToArray();
    }

    /// <summary>
    /// Checks whether the passed in index exists within the text reveal helper data array
    /// </summary>
    /// <param name="groupId">The group id to check for.</param>
    /// <returns></returns>
    bool CheckGroupIdValid(int groupId)
    {
        // -1 means no group is shown yet, so it is rejected before the scan.
        if (_instantiatedTextReveals == null || groupId == -1)
            return false;

        foreach (TextRevealHelperData dat in _instantiatedTextReveals)
        {
            if (dat.GroupID == groupId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays the text reveal 
    /// </summary>
    /// <param name="highlightColor">Color of the highlight.</param>
    /// <param name="temporalSelection">The temporal selection.</param>
    public void PlayTextReveal(Color highlightColor, TemporalSelection temporalSelection)
    {
        int groupIdToUse = temporalSelection == TemporalSelection.Current
                       ? _currentTextRevealGroupID
                       : _previousTextRevealGroupID;

        //Grab all labels for the current text reveal
        var labels = GetJoinedTextRevealChildLabels(TemporalSelection.Current, true);

        //Check that we got some labels
        if (labels == null || labels.Length == 0)
        {
            PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
                "TextRevealManager.PlayTextReveal",
                PRIVARA.Common.UnityLogger.LogLevel.Warning,
                "Cannot play text reveal if there are not text reveals");
            return;
        }

        //Attempt to grab a component that will highlight the labels when they playing
        //Text revelas data does not have a highlight component on start up
        HighlightToggle highlightComponent = labels[0][0].transform.parent.GetComponent<HighlightToggle>();

        //If there has never been a HighlightToggle component init, init it now
        if (highlightComponent == null)
        {
            highlightComponent = labels[0][0].transform.parent.gameObject.AddComponent<HighlightToggle>();

            //Set the highlight color and cue data and play the text reveal
            highlightComponent.highlightColor = highlightColor;
            // Cue data and labels are set only when the component is first added. Later calls
            // reuse the existing component with the values it already holds.
            if (groupIdToUse < _textCueAudioPairs.Count)
            {
                highlightComponent.cueData = _textCueAudioPairs[groupIdToUse].TextCueInfo;
            }
            highlightComponent.textRevealLabels = labels;
            SetAudioAndPlay(highlightComponent);
        }
        //There is already a highlight toggle, simply play!
        else
        {
            SetAudioAndPlay(highlightComponent);
        }
    }

    private void SetAudioAndPlay(HighlightToggle highlightComponent)
    {
        // The pair index is the current group even when PlayTextReveal was asked for the previous
        // one. With no pair for this group, nothing new starts, and whatever is already playing
        // carries on.
        if (_currentTextRevealGroupID >= _textCueAudioPairs.Count)
        {
            PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
                "TextRevealManager",
                PRIVARA.Common.UnityLogger.LogLevel.Warning,
                "Possible missing VO.  Will continue playing the same one." + _currentTextRevealGroupID + " - "
                + _textCueAudioPairs.Count);
            return;
        }

        //If there is an audio file connected to the label, highlight and play it
        if (_textCueAudioPairs[_currentTextRevealGroupID].AudioFileClip != null)
        {
            //Highlighting component needs the audio id (the audio file clip name)
            var audioId = _textCueAudioPairs[_currentTextRevealGroupID].AudioFileClip.name;

            //This text reveal plays as a music element
            if (_textRevealsData.groupsToPlayAsMusic.Contains(_currentTextRevealGroupID))
            {
                //text reveal is a continuation from the previous music element
                if (_textRevealsData.groupsMergedWithNext.Contains(_currentTextRevealGroupID - 1) &&
                    AudioController.GetPlayingAudioObjects(_lastPlayedAudioId).Length > 0)
                {
                    // Continuation of a merged group: no new audio starts. The highlight attaches
                    // to the object still playing under _lastPlayedAudioId; with none playing, the
                    // group's own music starts below.
                    highlightComponent.audioObject = AudioController.GetPlayingAudioObjects(_lastPlayedAudioId)[0];
                    StartHighlight(highlightComponent);

                    //Play the audio (joined string will take care of what it says)
                }
                //Otherwise, kickoff music playback on music transition point
                else
                {
                    // Remembered so that a later group merged with this one can find the playing
                    // audio.
                    _lastPlayedAudioId = audioId;

                    //Play music
                    AudioController.PlayMusic(audioId,
                        PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers.MusicChangeMode.
                            OnIdealTransitionPoint);
                    // Music starts at the next transition point rather than at once, so there is
                    // no audio object to highlight yet. Highlighting is deferred to
                    // OnMusicChangedEvent.
                    PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers.MusicController.Instance.
                            onMusicChangedEvent += OnMusicChangedEvent;
                }
            }
            //Otherwise, kickoff playback immedietly
            else
            {
                //text reveal is a continuation from the previous music element
                if (_textRevealsData.groupsMergedWithNext.Contains(_currentTextRevealGroupID - 1) &&
                    AudioController.GetPlayingAudioObjects(_lastPlayedAudioId).Length > 0)
                {
                    highlightComponent.audioObject = AudioController.GetPlayingAudioObjects(_lastPlayedAudioId)[0];
                    StartHighlight(highlightComponent);

                    //Play the audio (joined string will take care of what it says)
                }
                //normal play
                else
                {
                    _lastPlayedAudioId = audioId;

                    highlightComponent.audioObject = AudioController.Play(audioId);
                    StartHighlight(highlightComponent);
                }
            }
        }
    }

    private void OnMusicChangedEvent(PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers.MusicObject
                                         musicObject)
    {
        //Grab all labels for the current text reveal
        var labels = GetJoinedTextRevealChildLabels(TemporalSelection.Current, true);

        //Check that we got some labels
        if (labels == null)
        {
            return;
        }

        //Attempt to grab a component that will highlight the labels when they playing
        //Text revelas data does not have a highlight component on start up
        HighlightToggle highlightComponent = labels[0][0].transform.parent.GetComponent<HighlightToggle>();
        // Uses the music object handed over by the music controller, not one looked up by id.
        highlightComponent.audioObject = musicObject.audioObject;
        StartHighlight(highlightComponent);

        if (musicObject != null)
            PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers.MusicController.Instance.onMusicChangedEvent -= OnMusicChangedEvent;
    }

    private void StartHighlight(HighlightToggle highlightComponent)
    {
        // Audio plays whatever the setting is; only the word highlighting depends on narration
        // being on.
        if (ReaderManager.CurrentReader.Settings.NarrationOn)
        {
            highlightComponent.StartHighlight();
        }
    }

    /// <summary>
    /// Starts or stops highlighting on the current group's component when narration is switched. It
    /// does nothing until PlayTextReveal has added a component.
    /// </summary>
    private void NarrationToggled(object sender, BaseEvent baseEvent)
    {
        var labels = GetJoinedTextRevealChildLabels(TemporalSelection.Current, true);

        //Check that we got some labels
        if (labels == null || labels.Length == 0)
        {
            return;
        }

        UILabel label = labels[0][0];
        if (label == null)
        {
            return;
        }

        //Attempt to grab a component that will highlight the labels when they playing
        //Text revelas data does not have a highlight component on start up
        HighlightToggle highlightComponent = label.transform.parent.GetComponent<HighlightToggle>();

        //If there has never been a HighlightToggle component init, there is nothing to toggle
        if (highlightComponent == null)
        {
            return;
        }

        NarrationToggledEvent narrationEvent = baseEvent as NarrationToggledEvent;
        if (narrationEvent.CurrentValue)
        {
            highlightComponent.StartHighlight();
        }
        else
        {
            highlightComponent.StopHighlight();
        }
    }


    /// <summary>
    /// Stops playing a text reveal labeled with the group id dictated by TemporalSelection
    /// </summary>
    /// <param name="temporalSelection">The temporal selection.</param>
    public void StopTextReveal(TemporalSelection temporalSelection)
    {
        int groupIdToUse = temporalSelection == TemporalSelection.Current
                       ? _currentTextRevealGroupID
                       : _previousTextRevealGroupID;

        // Also returns here for -1, before any passage is shown.
        if (groupIdToUse < 0 || groupIdToUse > _instantiatedTextReveals.Count - 1)
            return;

        TextRevealHelperData[] dat = GetTextReveals(temporalSelection);

        foreach (TextRevealHelperData d in dat)
        {
            if (d.ParentObject == null) continue;

            d.ParentObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops any audio in the VoiceOver category that may be playing.
    /// </summary>
    /// <param name="secondsForFade">The seconds for fade.</param>
    public void StopVoiceOver(float secondsForFade)
    {
        // Only the VoiceOver category is stopped; items registered as music are left playing.
        AudioObject[] playingTransactions = AudioController.GetPlayingAudioObjectsInCategory("VoiceOver");
        if (playingTransactions.Length > 0)
        {
            foreach (AudioObject ao in playingTransactions)
            {
                if (ao != null)
                {
                    ao.Stop(secondsForFade);
                }
            }
        }
    }

    /// <summary>
    /// Moves to the next text reveal in the collection
    /// </summary>
    /// <returns></returns>
    public bool NextTextReveal()
    {
        bool validId = CheckGroupIdValid(_currentTextRevealGroupID + 1);
        if (!validId)
        {
            Debug.Log(
                "Cannot go to next TextReveal. You are already seeing the last TextReveal");
            return false;
        }

        //We Don't want to stop the voiceover if the next phrase is meant to be spoken in the same breath
        if (_textRevealsData.groupsMergedWithNext.Contains(_currentTextRevealGroupID) == false)
        {
            //Stop all playing VO 
            StopVoiceOver(TEXTREAVEAL_FADETIME);
        }

        //Cache off previous text reveal group id (just in case it's needed -- probably won't be though)
        _previousTextRevealGroupID = _currentTextRevealGroupID;
        //++ current Id
        _currentTextRevealGroupID++;

        //Update the readers progress
        if (_currentTextRevealGroupID > _textRevealProgress)
        {
            _textRevealProgress = _currentTextRevealGroupID;
        }

        //Show the text reveal
        ShowCurrentTextReveal();

        //Broadcast to all that we've moved to the next text reveal
        EventExtensions.PostEvent(this, new NextTextRevealClicked { TextRevealGroup = _currentTextRevealGroupID });
        return true;
    }

    /// <summary>
    /// Moves to the previous text reveal in the collection
    /// </summary>
    /// <returns></returns>
    public bool PreviousTextReveal()
    {
        //Is this valid?
        bool validId = CheckGroupIdValid(_currentTextRevealGroupID - 1);
        if (!validId)
        {
            Debug.Log(
                "Cannot go to previous TextReveal. You are already seeing the first TextReveal");
            return false;
        }

        //Stop all playing VO 
        StopVoiceOver(TEXTREAVEAL_FADETIME);

        //Cache off previous text reveal group id (just in case it's needed -- probably won't be though)
        _previousTextRevealGroupID = _currentTextRevealGroupID;
        //-- current Id
        _currentTextRevealGroupID--;

        //Show the text reveal
        ShowCurrentTextReveal();

        //Broadcast to all that we've moved to the previous text reveal
        EventExtensions.PostEvent(this, new PreviousTextRevealClicked { TextRevealGroup = _currentTextRevealGroupID });
        return true;
    }

    /// <summary>
    /// Shows the current text reveal
    /// </summary>
    void ShowCurrentTextReveal()
    {
        TextRevealHelperData[] dat = GetTextReveals(TemporalSelection.Current);

        foreach (TextRevealHelperData text in dat)
        {
            if (text.ParentObject == null)
            {
                // Stops at the first entry without a parent object; entries after it in the group
                // are not activated.
                return;
            }
            text.ParentObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides all instantiated text reveal widgets
    /// </summary>
    public void HideTextReveals()
    {
        // Requires Instantiate to have run, since the list is null before that.
        foreach (var dat in _instantiatedTextReveals)
        {
            dat.ParentObject.SetActive(false);
        }
    }

    #endregion

    #region Instantiation and Universal Setup

    public void LoadAssetData(TextRevealReadMode textRevealMode)
    {
        // A previous page's audio is stopped and unregistered before new data replaces it.
        if (_textRevealsData != null && _textCueAudioPairs != null)
        {
            UnloadVOsFromAudioController(_textCueAudioPairs);
            _textCueAudioPairs.Clear();
        }

        // Stays false until OnBundleLoaded receives the bundle for this page.
        HasFinishedLoadingAssetData = false;

        //Load in data from asset and OR instantiate materials
        _textRevealsData = TextRevealHelper.LoadAssets(textRevealMode);

        //Reset TR progress
        _textRevealProgress = 0;

        //This will happen in the case where the loaded page does not have any text reveals!
        if (_textRevealsData == null)
        {
            PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
                "TextRevealManager.LoadAssetData",
                PRIVARA.Common.UnityLogger.LogLevel.Warning,
                "Loaded page does not have any textreveals"
                );
            EventExtensions.PostEvent(this, new NoTextRevealsAvailable());
            // -1 marks "no current group"; every group check then fails.
            _currentTextRevealGroupID = -1;
            return;
        }

        // Loading finishes asynchronously; OnBundleLoaded completes it when
        // BundleLoadedForPageEvent arrives.
        BookBundleManager.Instance.LoadRevealData(_textRevealsData);
    }

    void OnBundleLoaded(object sender, BaseEvent baseEvent)
    {
        PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
            "TextRevealManager.OnBundleLoaded",
            PRIVARA.Common.UnityLogger.LogLevel.Warning,
            "Bundle loaded callback");

        BundleLoadedForPageEvent e = baseEvent as BundleLoadedForPageEvent;
        if (e == null)
        {
            return;
        }

        //Make sure the loaded bundle is the one for this scene
        if (e.pageName.Equals(_textRevealsData.GetSceneName(), StringComparison.OrdinalIgnoreCase))
        {
            _textCueAudioPairs = e.textCueAudioPairs;
            // Group ids are used as indexes into this list (for cue data, audio and the music
            // check), so sorting by clip name is what ties each pair to its group. Ordinal
            // comparison goes character by character, so "p10" sorts before "p2"; clip names must
            // sort in the same order as their groups.
            _textCueAudioPairs.Sort((x, y) => string.CompareOrdinal(x.AudioFileClip.name, y.AudioFileClip.name));

            // Instantiate resets the flag to false and the group id to -1, so the flag is set to
            // true only after it and the audio registration are done.
            Instantiate();
            LoadVOsToAudioController(_textCueAudioPairs);

            HasFinishedLoadingAssetData = true;
        }
        else
        {
            PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
                "TextRevealManager",
                LogLevel.Error,
                "Wrong bundle loaded. Bundle: {0}. Scene: {1}",
                e.pageName,
                _textRevealsData.GetSceneName());
        }
    }

    private void LoadVOsToAudioController(List<TextCueAudioPair> textCueAudioPairs)
    {
        //Register each VO file as an audio item in the VoiceOver
        AudioCategory voiceOverCategory = AudioController.GetCategory("VoiceOver");
        AudioCategory musicCategory = AudioController.GetCategory("Music");

        // Without a VoiceOver category, nothing is registered, but the audio items are still
        // reinitialised.
        if (voiceOverCategory != null)
        {
            for (int i = 0; i < textCueAudioPairs.Count; i++)
            {
                //check to see if this VO is actually music.
                if (_textRevealsData.groupsToPlayAsMusic.Contains(i))
                {
                    AudioController.AddToCategory(musicCategory, textCueAudioPairs[i].AudioFileClip,
                        textCueAudioPairs[i].AudioFileClip.name);
                    continue;
                }
                AudioController.AddToCategory(voiceOverCategory, textCueAudioPairs[i].AudioFileClip,
                    textCueAudioPairs[i].AudioFileClip.name);
            }
        }
        AudioController.InitializeAudioItems();
    }

    private void UnloadVOsFromAudioController(List<TextCueAudioPair> textCueAudioPairs)
    {
        foreach (TextCueAudioPair pair in textCueAudioPairs)
        {
            // Only voice-over is stopped here. Music items are unregistered even while playing.
            if (
                AudioController.IsPlaying(pair.AudioFileClip.name) &&
                AudioController.GetAudioItem(pair.AudioFileClip.name).category.Name == "VoiceOver"
                )
            {
                AudioController.Stop(pair.AudioFileClip.name, TEXTREAVEAL_FADETIME);
            }

            AudioController.RemoveAudioItem(pair.AudioFileClip.name);
        }

        // Rebuilds the audio controller's item table after the removals.
        AudioController.InitializeAudioItems();
    }

    /// <summary>
    /// Instantiates all the text reveal widgets
    /// </summary>
    public void Instantiate()
    {
        PRIVARA.Common.UnityLogger.PRIVARADebug.Log(
            "TextRevealManager.Instantiate",
            PRIVARA.Common.UnityLogger.LogLevel.Warning,
            "Instantiating text reveals.");
        HasFinishedLoadingAssetData = false;

        if (_textRevealPanel == null)
        {
            _textRevealPanel = TextRevealHelper.FindParent();
            if (_textRevealPanel == null)
            {
                throw new MissingComponentException(
                    "There is no GameObject with an attached TextRevealType component");
            }
        }

        Dictionary<int, TextRevealButton[]> dict;
        _instantiatedTextReveals = TextRevealHelper.InstantiateFromAssetData(_textRevealsData, _textRevealPanel,
                                                                             _prevSprite, _nextSprite, out dict);

        PRIVARA.Common.UnityLogger.PRIVARADebug.Log("TextRevealManager.Instantiate",
                                            PRIVARA.Common.UnityLogger.LogLevel.Warning,
                                            "TextReveals Instantiated");

        // Every passage starts hidden; they are shown one group at a time by NextTextReveal and
        // PreviousTextReveal.
        HideTextReveals();
        // The first NextTextReveal checks group -1 + 1 = 0 and shows the first passage.
        _currentTextRevealGroupID = -1;

    }

    #endregion

    #region Singleton Stuff

    private static TextRevealManager _instance;

    TextRevealManager()
    {
        // The button prefabs are loaded once from Resources and shared by every instantiation.
        _prevSprite = (UISprite)Resources.Load("TextReveals/" + "PrevTextReveal",
                                                    typeof(UISprite));
        _nextSprite = (UISprite)Resources.Load("TextReveals/" + "NextTextReveal",
                                                    typeof(UISprite));

        //Listen for the event that is broadcasted when the page bundle is done loading.
        PRIVARA.Common.EventSystem.EventExtensions.AddListener<BundleLoadedForPageEvent>(this, OnBundleLoaded);
        PRIVARA.Common.EventSystem.EventExtensions.AddListener<NarrationToggledEvent>(this, NarrationToggled);
    }
    #endregion
}
