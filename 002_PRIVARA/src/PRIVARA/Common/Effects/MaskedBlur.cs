using UnityEngine;

namespace PRIVARA.Common.Effects
{
  // http://blogs.unity3d.com/2013/11/18/adding-motion-blur-to-your-projects/
  /// Instructions for use:
  /// Place script onto camera
  /// Ensure the Blur shader is available
  [AddComponentMenu("Image Effects/MaskedBlur"), ExecuteInEditMode]
  public class MaskedBlur : MonoBehaviour
  {
    /// <summary>
    /// The fade state. None holds the current intensity, Fadein ramps it up to 1 after fadeInDelay,
    /// and Fadeout ramps it down and then removes the component.
    /// </summary>
    enum Action
    {
      None,
      Fadeout,
      Fadein
    };

    #region Shaders
    Shader _blurShader;
    Shader _previewShader;
    #endregion

    #region Public settings
    /// Mask texture that limits where the blur is applied
    public Texture blurMask;

    /// <summary>
    /// Passed straight to the shader as _BlurRange.
    /// </summary>
    public Vector4 blurRange = new Vector4(0, 0, 1, 1);

    /// Usually the source image is flipped upside down. If this is set, it will remain flipped.
    public bool invertVertically = true;

    /// Attach the script to the same GameObject that has the camera on it
    public bool attachToCamera = true;

    /// Allows you to freeze and restart fade in place
    bool _active = true;

    /// Strength of the blur
    public float intensity = 1.0f;

    /// Speed of the fade in and fade out
    public float fadeSpeed = 1.0f;

    /// Seconds to wait before the blur starts fading in
    public float fadeInDelay = 2f;

    public bool usePreviewShader;

    /// <summary>
    /// Starts as Default and is replaced by RGB565 in CheckSupport when the device supports that
    /// format.
    /// </summary>
    RenderTextureFormat _rtFormat = RenderTextureFormat.Default;

    /// Blur application material
    Material _apply;

    #endregion
    bool _usedPreviewShader;
    /// <summary>
    /// Starts by fading in, so the blur appears fadeInDelay seconds after rendering starts.
    /// </summary>
    Action _action = Action.Fadein;
    Camera _cameraToUse;
    float _fadeIntensity;
    #region MonoBehaviour functions

    void OnEnable()
    {

      // The order matters. CheckSupport reads _blurShader.isSupported, and CreateMaterials builds
      // the material from the same shader, so both need FindShaders to have run first.
      FindShaders();
      CheckSupport();
      CreateMaterials();
    }

    void FindShaders()
    {
      // Shader.Find runs only while no shader is cached. If the lookup fails, Supported()
      // dereferences a null shader.
      _blurShader = _blurShader ? _blurShader : Shader.Find("Hidden/MaskedBlur");
      _previewShader = _previewShader ? _previewShader : Shader.Find("Hidden/MaskedBlur_Preview");
    }

    void CreateMaterials()
    {
      // The material is created once per enable and destroyed in OnDisable. DontSave keeps the
      // runtime material out of the saved scene in edit mode.
      if (!_apply)
      {
        _apply = new Material(_blurShader);
        _apply.hideFlags = HideFlags.DontSave;
        _usedPreviewShader = usePreviewShader;
      }

    }

    bool Supported()
    {
      return SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && _blurShader.isSupported;
    }

    bool CheckSupport()
    {
      if (!Supported())
      {
        // Disabling the component stops OnRenderImage, so an unsupported device renders without
        // the effect.
        enabled = false;
        return false;
      }

      _rtFormat = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565) ? RenderTextureFormat.RGB565 : RenderTextureFormat.Default;

      return true;
    }

    void OnDisable()
    {
      if (_apply)
      {
        // DestroyImmediate is used because this can also run in edit mode, where deferred Destroy
        // is not allowed.
        DestroyImmediate(_apply);
        _apply = null;
      }
    }

    // Called by camera to apply image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
      // When inactive, the method returns without blitting to destination.
      if (!_active)
        return;



      // The delay counts down in rendered frames, including during fade-out, and never counts past
      // the first negative value.
      if (fadeInDelay > 0)
        fadeInDelay -= Time.deltaTime;


      switch (_action)
      {
        case Action.Fadein:
          if (fadeInDelay > 0)
            break;

          _fadeIntensity += Time.deltaTime * fadeSpeed;

          if (_fadeIntensity >= 1.0f)
          {
            _fadeIntensity = 1.0f;
            _action = Action.None;
          }
          break;
        case Action.Fadeout:
          // Fade-out runs at half the fade-in speed. With fadeSpeed 1, a full-intensity blur takes
          // 2 seconds to clear.
          _fadeIntensity -= Time.deltaTime * fadeSpeed / 2;

          if (_fadeIntensity <= 0.0f)
          {
            // The component removes itself at zero intensity and renders nothing in its final
            // frame.
            Destroy(this);
            return;
          }

          break;
      }
      // Half-resolution buffers make the blur passes cheaper. Both are released at the end of
      // every call.
      RenderTexture blurredImage = RenderTexture.GetTemporary(source.width / 2, source.height / 2, 24, _rtFormat);
      RenderTexture blur = RenderTexture.GetTemporary(source.width / 2, source.height / 2, 24, _rtFormat);

      _apply.SetFloat("_InvertY", invertVertically ? 1 : 0);
      _apply.SetFloat("_Intensity", intensity * _fadeIntensity);
      _apply.SetVector("_BlurRange", blurRange);

      // Passes 1 through 3 ping-pong between the two buffers. Pass 0 then blends the result onto
      // the full-size source through the mask.
      Graphics.Blit(source, blurredImage, _apply, 1);
      Graphics.Blit(blurredImage, blur, _apply, 2);

      // Discarding the old contents before the buffer is overwritten lets the driver skip
      // restoring them.
      blurredImage.DiscardContents();
      Graphics.Blit(blur, blurredImage, _apply, 3);

      _apply.SetTexture("_Blur", blurredImage);
      _apply.SetTexture("_Mask", blurMask);

      Graphics.Blit(source, destination, _apply, 0);


      RenderTexture.ReleaseTemporary(blurredImage);
      RenderTexture.ReleaseTemporary(blur);
    }

    public void FadeOut()
    {
      _action = Action.Fadeout;
    }

    public void FadeIn()
    {
      // Restarts the fade from zero, even in the middle of a fade-out, and reactivates rendering.
      // The leftover fadeInDelay is not reset.
      _fadeIntensity = 0;
      _action = Action.Fadein;
      _active = true;
    }
    #endregion
  }
}
