/*
 * Animates a UISprite frame by frame by renaming its sprite, while sliding it from its starting
 * local position toward a target x and y. Frames and movement keep separate elapsed times. Once a
 * non-looping animation shows its last frame, Update stops both after that frame.
 */
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{

    public UISprite spriteObject;
    public string AtlasName;
    public int NoOfFrames;
    public int FramesPerSecond;
    public string SpriteNameFormat = "MK_Action_01_LootReact_{0}";
    public bool isLoop;

    public Vector2 MoveTowards;
    public float MoveDuration;

    private float _progressedAnimationTime;
    private float _progressedMovementTime;
    private bool _playedLastFrame;
    private Vector3 _startPosition;

    void Start()
    {
        _startPosition = this.spriteObject.transform.localPosition;
    }

    void Update()
    {
        if (!ValidateCorrectValues()) return;

        AnimateSprite();

        MoveSprite();
    }

    bool ValidateCorrectValues()
    {
        if (_playedLastFrame)
            return false;

        if (FramesPerSecond == 0)
        {
            Debug.LogError("FramesPerSecond must be greater than 0");
            return false;
        }

        return true;
    }

    void AnimateSprite()
    {
        // This is float division: 30 frames at 15 fps gives 2 seconds.
        var totalDuration = NoOfFrames / Mathf.Clamp(FramesPerSecond, 1, float.MaxValue);

        var progressRate = _progressedAnimationTime / totalDuration;
        // Lerp clamps progress to 0..1 and the cast truncates, so 30 frames at progress 0.5 gives
        // 15.5, which becomes frame 15. The last frame appears only at progress 1 or more.
        var currentFrame = (int)Mathf.Lerp(1, NoOfFrames, progressRate);

        if (currentFrame == NoOfFrames)
        {
            if (isLoop)
            {
                // When looping, the last frame is drawn and time resets, so frame 1 comes next
                // update.
                _progressedAnimationTime = 0;
            }
            else
            {
                _playedLastFrame = true;
            }
        }

        // The frame number is padded to three digits, so frame 7 becomes 007 in the name.
        spriteObject.spriteName = string.Format(SpriteNameFormat, currentFrame.ToString("D3"));

        _progressedAnimationTime += Time.deltaTime;
    }

    void MoveSprite()
    {
        if (MoveDuration == 0)
        {
            spriteObject.transform.localPosition = new Vector3(MoveTowards.x, MoveTowards.y, _startPosition.z);
            return;
        }

        // Vector3.Lerp clamps past 1, so the sprite rests at the target once MoveDuration has
        // passed.
        var progressRate = _progressedMovementTime / MoveDuration;
        
        var end = new Vector3(MoveTowards.x, MoveTowards.y, _startPosition.z);
        var newPosition = Vector3.Lerp(_startPosition, end, progressRate);

        spriteObject.transform.localPosition = newPosition;

        _progressedMovementTime += Time.deltaTime;
    }
}
