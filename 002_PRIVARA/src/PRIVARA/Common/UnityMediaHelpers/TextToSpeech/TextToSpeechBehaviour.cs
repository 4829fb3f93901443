/*
 * Turns a string into spoken audio using a remote text-to-speech REST service, through one lazily
 * created component that survives scene loads. GenerateTextToSpeechAudio splits the string into
 * plain-text parts and {audio:name} placeholders. It caches the resulting container under the
 * caller's ID and starts one download coroutine per text part. Each coroutine posts an XML
 * request, reads back a file URL, downloads the clip into its part and then refreshes the
 * remaining account credit. PlayAudioWhenReady, started separately with the same ID, polls the
 * cache until the container reports that downloading has finished, then plays the parts in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using UnityEngine;

using TextToSpeechAudioContainer = PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model.TextToSpeechAudioContainer;
using TextToSpeechAudioBase = PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model.TextToSpeechAudioBase;
using TextToSpeechString = PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model.TextToSpeechString;
using TextToSpeechPreGeneratedAudio = PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model.TextToSpeechPregeneratedAudio;

namespace PRIVARA.Common.UnityMediaHelpers.TextToSpeech
{
  /// <summary>
  /// Currently supports Cereproc Text To Speech REST request. 
  /// This should be split up into a new folder for the API being hit. 
  /// Multiple implementations could be written for different language packs / firm calls.
  /// </summary>
  internal class TextToSpeechBehaviour : MonoBehaviour
  {
    /// <summary>
    /// Seconds PlayAudioWhenReady waits between checks of whether a container has finished
    /// downloading.
    /// </summary>
    private const float YIELD_POLLING = 0.25f;

    private const string TTS_AUDIO_OBJECT_NAME = "textToSpeech";
    /// <summary>
    /// Marks a brace placeholder as the name of a pre-generated clip rather than text to
    /// synthesise.
    /// </summary>
    private const string AUDIO_CLIP_TAG = "audio:";

    #region REST Generic Settings
    private static object _instanceLock = new object();
    private static TextToSpeechBehaviour _instance;
    public static TextToSpeechBehaviour Instance
    {
      get
      {
        // Double-checked creation. Unity's overloaded null check also treats a destroyed instance
        // as null, so a new host object is then created.
        if (_instance == null)
        {
          lock (_instanceLock)
          {
            if (_instance == null)
            {
              GameObject instanceObject = new GameObject("_TextToSpeechInstance");
              DontDestroyOnLoad(instanceObject);          // can also be done in Awake()
              _instance = instanceObject.AddComponent<TextToSpeechBehaviour>();
            }
          }
        }
        return _instance;
      }
    }

    private const string TTS_CONTENT_TYPE_HEADER = "text/xml";
    private const string TTS_CONNECTION_HEADER = "keep-alive";
    private const string TTS_RESULT_CODE_TAG = "resultCode";
    #endregion

    #region Audio Caching Members
    // Stores all audio clips/gameobject parts against a name
    private Dictionary<string, TextToSpeechAudioContainer> _audioCache = new Dictionary<string, TextToSpeechAudioContainer>();
    #endregion

    #region REST Remaining Credit Settings
    private const string TTS_ACCOUNTID = "YOUR_ACCOUNT_ID";
    private const string TTS_REMAINING_CREDIT_SETTING = "TextToSpeechRemainingCreditUrl";
    private const string TTS_REMAINING_CREDIT_DEFAULT_URL = @"https://cerevoice.com/rest/rest_1_1.php";
    private const string TTS_REMAINING_CREDIT_XML_FORMATSTRING = "<?xml version='1.0'?><getCredit><accountID>{0}</accountID><password>{1}</password></getCredit>";
    private const string TTS_REMAINING_CREDIT_RESULT_NODELIST_TAG = "charsAvailable";

    /// <summary>
    /// Keeps its start value until a credit request returns a credit element.
    /// </summary>
    private string _charsAvailableString = "Unknown";
    private string _passwordText = string.Empty;

    /// <summary>
    /// Both request kinds put this password into their XML body; until it is set,
    /// DetermineRemainingCredit sends nothing.
    /// </summary>
    public void SetPassword(string password)
    {
      _passwordText = password;
    }

    /// <summary>
    /// Requests the remaining character credit of the account and stores it.
    /// </summary>
    public IEnumerator DetermineRemainingCredit()
    {
      // No password, no request.
      if (_passwordText == string.Empty)
      {
        yield break;
      }

      // Escaping keeps characters such as < or & in the credentials from breaking the XML body.
      string xml = string.Format(TTS_REMAINING_CREDIT_XML_FORMATSTRING, SecurityElement.Escape(TTS_ACCOUNTID), SecurityElement.Escape(_passwordText));

      byte[] byteArray = Encoding.UTF8.GetBytes(xml);

      Hashtable headers = new Hashtable();
      headers["Content-Type"] = TTS_CONTENT_TYPE_HEADER;
      headers["Content-Length"] = byteArray.Length;
      headers["Connection"] = TTS_CONNECTION_HEADER;
      string creditUrl = PRIVARASettings.Get(TTS_REMAINING_CREDIT_SETTING, TTS_REMAINING_CREDIT_DEFAULT_URL);

      using (WWW creditRequest = new WWW(creditUrl, byteArray, headers))
      {
        yield return creditRequest; // Wait until the response has arrived

        // A transport error or an empty body ends the request silently, leaving the stored credit
        // unchanged.
        if (!string.IsNullOrEmpty(creditRequest.error) || creditRequest.bytes.Length == 0)
        {
          yield break;
        }

        XmlDocument responseDoc = new XmlDocument();
        responseDoc.Load(XmlReader.Create(new StringReader(creditRequest.text)));

        XmlNodeList resultCodes = responseDoc.GetElementsByTagName(TTS_RESULT_CODE_TAG);
        XmlNodeList creditNodes = responseDoc.GetElementsByTagName(TTS_REMAINING_CREDIT_RESULT_NODELIST_TAG);

        // A result code other than 1 (compared ignoring case) is logged as a failure. When no
        // result code is present, the credit element is read directly.
        if (resultCodes.Count > 0 && string.Compare(resultCodes[0].InnerText, "1", true) != 0)
        {
          PRIVARADebug.Log("TextToSpeechBehaviour.DetermineRemainingCredit", LogLevel.Error, "Request failed with result code: {0}", resultCodes[0].InnerText);
        }
        else if (creditNodes.Count > 0)
        {
          _charsAvailableString = creditNodes[0].InnerText;
          PRIVARADebug.Log("TextToSpeechBehaviour.DetermineRemainingCredit", LogLevel.Debug, "Remaining credits: {0}", _charsAvailableString);
        }
        else
        {
          PRIVARADebug.Log("TextToSpeechBehaviour.DetermineRemainingCredit", LogLevel.Error, "Failed to obtain '{0}' element from TTS Remaining Credit REST Request", TTS_REMAINING_CREDIT_RESULT_NODELIST_TAG);
        }
      }
    }
    #endregion

    #region REST Generate Text To Speech Audio
    /// <summary>
    /// Lazily matches each brace-delimited segment, so "{a} x {b}" yields "{a}" and "{b}" as
    /// separate matches.
    /// </summary>
    private const string TTS_PARSE_STRING_REGEX = @"{(.*?)}";
    #endregion

    #region REST Download Text To Speech Audio
    private const string TTS_DOWNLOAD_AUDIO_SETTING = "TextToSpeechDownloadAudioUrl";
    private const string TTS_DOWNLOAD_AUDIO_DEFAULT_URL = @"https://tts-audio.example/rest/rest_1_1.php";
    private const string TTS_DOWNLOAD_AUDIO_XML_FORMATSTRING = "<?xml version='1.0'?><speakExtended><accountID>{0}</accountID><password>{1}</password><voice>Zora</voice><sampleRate>44100</sampleRate><audioFormat>{2}</audioFormat><text>{3}</text></speakExtended>";
    private const string TTS_DOWNLOAD_AUDIO_RESULT_FILEURL_TAG = "fileUrl";
    private const string TTS_DOWNLOAD_AUDIO_MP3_AUDIOFORMAT = "mp3";
    private const string TTS_DOWNLOAD_AUDIO_OGG_AUDIOFORMAT = "ogg";

    /// <summary>
    /// Builds the TextToSpeechAudioContainer object and begins downloading all the audio.
    /// </summary>
    /// <param name="textToSpeechID"></param>
    /// <param name="textToSpeechString"></param>
    public void GenerateTextToSpeechAudio(string textToSpeechID, string textToSpeechString)
    {
      var audioContainer = ParseTextToSpeechString(textToSpeechString);

      // Dictionary.Add throws when the ID is already cached, so each ID can be generated only once
      // unless its entry was removed.
      _audioCache.Add(textToSpeechID, audioContainer);

      // Counts every part, including pre-generated ones, so each coroutine's index matches the
      // part's position in textToSpeechAudioParts.
      int i = 0;
      foreach (var text2Speech in audioContainer.textToSpeechAudioParts)
      {
        var tts = text2Speech as TextToSpeechString;
        if (tts != null)
        {
          StartCoroutine(DownloadTextToSpeechAudio(tts.textToSpeechString, textToSpeechID, i));
        }

        i++;
      }
    }

    /// <summary>
    /// Example: "Hello {audio:ding} world" gives three parts. The first is text "Hello ", then
    /// pre-generated clip "ding", then text " world". Matches come from the original string while
    /// the string itself is cut down after each closing brace.
    /// </summary>
    private TextToSpeechAudioContainer ParseTextToSpeechString(string textToSpeechString)
    {
      var container = new TextToSpeechAudioContainer();

      var regEx = new Regex(TTS_PARSE_STRING_REGEX, RegexOptions.IgnoreCase);

      int lastIndex = 0;

      foreach (Match match in regEx.Matches(textToSpeechString))
      {
        // Searched in the shortened string, so lastIndex stays 0 and "index" is the length of text
        // before this placeholder.
        int index = textToSpeechString.IndexOf(match.Value);

        if (index > lastIndex)
        {
          string ttsStringPart = textToSpeechString.Substring(lastIndex, index - lastIndex);
          var audioPart = new TextToSpeechString();
          audioPart.textToSpeechString = ttsStringPart;
          container.textToSpeechAudioParts.Add(audioPart);
        }

        // A brace segment without the audio tag adds no part, so its content is dropped from
        // speech.
        if (match.Success && match.Value.Contains(AUDIO_CLIP_TAG))
        {
          var audioPart = new TextToSpeechPreGeneratedAudio();
          audioPart.clipName = match.Value.Replace("{" + AUDIO_CLIP_TAG, string.Empty).Replace("}", string.Empty);
          container.textToSpeechAudioParts.Add(audioPart);
        }

        // Cuts everything up to and including the first closing brace, so the next match is looked
        // up in what remains.
        int endTagPos = textToSpeechString.IndexOf("}");

        if (endTagPos != -1)
        {
          if (endTagPos + 1 < textToSpeechString.Length)
          {
            textToSpeechString = textToSpeechString.Substring(endTagPos + 1);
          }
          else // Else it will finish on "}"
          {
            textToSpeechString = string.Empty;
          }
        }
      }

      // Text after the last placeholder, or the whole string when there was none, becomes the
      // final spoken part.
      if (textToSpeechString.Length > 0)
      {
        var ttsStringPart = new TextToSpeechString();
        ttsStringPart.textToSpeechString = textToSpeechString;
        container.textToSpeechAudioParts.Add(ttsStringPart);
      }

      return container;
    }

    /// <summary>
    /// Downloads an audio clip for a string and stores it in the shared object.
    /// To keep the main thread alive, a co-routine will handle the responsibility
    /// of updating the object with the result once it's been returned.
    /// </summary>
    /// <param name="textToSpeechString"></param>
    private IEnumerator DownloadTextToSpeechAudio(string textToSpeechString, string clipName, int partIndex)
    {
      // The container may already have been removed after another part failed, in which case
      // nothing is requested.
      if (!_audioCache.ContainsKey(clipName))
      {
        yield break;
      }

      // Requests mp3 on iPhone and ogg on all other platforms; the text is escaped like the
      // credentials.
      string xml = string.Format(TTS_DOWNLOAD_AUDIO_XML_FORMATSTRING, SecurityElement.Escape(TTS_ACCOUNTID), SecurityElement.Escape(_passwordText), Application.platform == RuntimePlatform.IPhonePlayer ? TTS_DOWNLOAD_AUDIO_MP3_AUDIOFORMAT : TTS_DOWNLOAD_AUDIO_OGG_AUDIOFORMAT, SecurityElement.Escape(textToSpeechString));

      // Encode the string into UTF-8, street standard.
      byte[] byteArray = Encoding.UTF8.GetBytes(xml);

      Hashtable headers = new Hashtable();
      headers["Content-Type"] = TTS_CONTENT_TYPE_HEADER;
      headers["Content-Length"] = byteArray.Length;
      headers["Connection"] = TTS_CONNECTION_HEADER;
      string textToSpeechUrl = PRIVARASettings.Get(TTS_DOWNLOAD_AUDIO_SETTING, TTS_DOWNLOAD_AUDIO_DEFAULT_URL);

      using (WWW request = new WWW(textToSpeechUrl, byteArray, headers))
      {
        yield return request; // Wait until the download is complete

        if (!string.IsNullOrEmpty(request.error) || request.bytes.Length == 0)
        {
          yield break;
        }

        XmlDocument xmlDoc = new XmlDocument();
        XmlReader reader = XmlReader.Create(new StringReader(request.text));
        xmlDoc.Load(reader);

        XmlNodeList resultCode = xmlDoc.GetElementsByTagName(TTS_RESULT_CODE_TAG);
        XmlNodeList fileUrlNode = xmlDoc.GetElementsByTagName(TTS_DOWNLOAD_AUDIO_RESULT_FILEURL_TAG);

        // Same result-code rule as the credit request: anything other than 1 is logged, and the
        // file URL is used only when no failing code is present.
        if (resultCode.Count > 0 && string.Compare(resultCode[0].InnerText, "1", true) != 0)
        {
          PRIVARADebug.Log("TextToSpeechBehaviour.DownloadTextToSpeechAudio", LogLevel.Error, "Request failed with result code: {0}", resultCode[0].InnerText);
        }
        else if (fileUrlNode.Count > 0)
        {
          string url = fileUrlNode[0].InnerText;
          PRIVARADebug.Log("TextToSpeechBehaviour.DownloadTextToSpeechAudio", LogLevel.Debug, "Downloading audio clip from: {0}", url);

          using (WWW www = new WWW(url))
          {
            AudioClip clip = www.GetAudioClip(false, false);

            yield return www; // Wait until the download is complete

            if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0)
            {
              // A failed clip download removes the whole container, so every part of this ID is
              // dropped from the cache.
              _audioCache.Remove(clipName);
              yield break;
            }

            TextToSpeechAudioContainer container;
            if (_audioCache.TryGetValue(clipName, out container))
            {
              // The container is looked up again because it may have been removed while this
              // download was waiting.
              container.textToSpeechAudioParts[partIndex].Clip(clip);
            }
          }
        }
        else
        {
          PRIVARADebug.Log("TextToSpeechBehaviour.DownloadTextToSpeechAudio", LogLevel.Error, "Failed to obtain '{0}' element from TTS Download Audio REST Request", TTS_DOWNLOAD_AUDIO_RESULT_FILEURL_TAG);
        }
      }

      // Reached only when the request itself succeeded; errors that end the coroutine early skip
      // the credit refresh.
      StartCoroutine(DetermineRemainingCredit());
    }
    #endregion

    /// <summary>
    /// Polls for the audio to be ready, and then plays it.
    /// </summary>
    public IEnumerator PlayAudioWhenReady(string textToSpeechID)
    {
      // As long as the ID is not cached or not finished, this keeps checking every YIELD_POLLING
      // seconds.
      while (true)
      {
        // Check all the audio is ready
        if (_audioCache.ContainsKey(textToSpeechID)
             && _audioCache[textToSpeechID] != null
             && _audioCache[textToSpeechID].IsFinishedDownloading())
        {
          int clipIndex = 0;

          // Parts play one after another in the order ParseTextToSpeechString produced them.
          foreach (var part in _audioCache[textToSpeechID].textToSpeechAudioParts)
          {
            float clipLength = 0;

            var audioPart = part as TextToSpeechPreGeneratedAudio;
            if (audioPart != null)
            {
              var audioObject = AudioController.Play(audioPart.clipName, this.transform);
              clipLength = audioObject.clipLength;
            }
            else
            {
              // Every synthesised part reuses the first sub-item of the one shared audio item, so
              // its clip is swapped in just before each play.
              AudioController.GetAudioItem(TTS_AUDIO_OBJECT_NAME).subItems[0].Clip = _audioCache[textToSpeechID].textToSpeechAudioParts[clipIndex].Clip();

              var audioObject = AudioController.Play(TTS_AUDIO_OBJECT_NAME, this.transform);
              clipLength = audioObject.clipLength;
            }

            // Waiting for the reported clip length keeps the next part from starting over the
            // current one.
            yield return new WaitForSeconds(clipLength);

            clipIndex++;
          }

          yield break;
        }

        yield return new WaitForSeconds(YIELD_POLLING);
      }
    }
  }
}
