/*
 * Holds the string names of Animator parameters, each a path-like name that must match a parameter
 * in the Animator controller exactly. AnimationLookup turns the AnimationType enum chosen in
 * PlayMaker actions into one of these names through GetAnimation. Other constants, such as SPEED,
 * DIRECTION, SUCCESS and LOOK_AT_LEFT_RIGHT, are read directly by AnimationController and the
 * locomotion actions. Layers gives the layer indices passed to Animator.SetLayerWeight.
 */
using System.Collections.Generic;

public class AnimationConstants {
    public const string WASH = "Idles/Wash";
    public const string YAWN = "Idles/Yawn";
    public const string SCRATCH = "Idles/Scratch";
    public const string READ = "Idles/Read";
    public const string READSTOP = "Idles/ReadStop";
    public const string LOOKAROUND = "Idles/Lookaround";
    public const string SIGH = "Idles/Sigh";
    public const string SHIFTwEIGHT = "Idles/ShiftWeight";
    public const string SCRATCHFACE = "Idles/ScratchFace";
    public const string ZAP = "Actions/Zap";
    public const string TICKLE = "Actions/Interact/Tickle";
    public const string PUSHOVER = "Actions/PushOver";
    public const string HINT = "Actions/Hint";
    public const string HUG = "Actions/Hug";
    public const string WAVE = "Actions/Wave";
    public const string PIETHROW = "Actions/Pie/Throw";
    public const string PIEIDLE = "Actions/Pie/Idle";
    /// <summary>
    /// Distinct from TICKLE: this resolves to "Actions/Tickle" while TICKLE resolves to
    /// "Actions/Interact/Tickle", so the two enum members drive different parameters.
    /// </summary>
    public const string TICKLE_MINKUS = "Actions/Tickle";
    public const string LOOT_DRAGGING = "Loot/IsDragging";
    public const string LOOT_CANCEL = "Loot/Cancel";
    public const string LOOT_EAT = "Loot/Eat";
    public const string SPAWN_RUN = "Spawn/Run";
    public const string SPAWN_SPLAT = "Spawn/Splat";
    public const string HORIZONTAL = "Horizontal";
    public const string VERTICAL = "Vertical";
    public const string SPEED = "Locomotion/Speed";
    public const string DIRECTION = "Locomotion/Direction";
    public const string LOOK_AT_LEFT_RIGHT = "BodyParts/LookAtLR";
    public const string LOOK_UP_DOWN = "BodyParts/LookAtDownUp";
    public const string SUCCESS = "Success";
    public const string FAIL = "Fail";
    public const string IDLE = "Idle";
    public const string RANDOM = "Random";
    /// <summary>
    /// The PIG_ names use the singular "Action/" prefix while most action names here use
    /// "Actions/". Each string is matched exactly against an Animator parameter, so changing a
    /// prefix here without renaming the parameter leaves that animation unreachable.
    /// </summary>
    public const string PIG_TICKLE = "Action/Tickle/Tickle";
    public const string PIG_FLIP = "Action/Flip";
    public const string PIG_JUMP = "Locomotion/Jump";
    public const string PIG_JUMP_HSTACK = "Action/JumpHStack";
    public const string PIG_CHEW = "Action/Chew";
    public const string LAUGH = "Actions/Emotes/Laugh";
    public const string PIG_MUDBATH = "Action/MudBath";
    public const string PIG_YUMYUM = "Action/YumYum";
    public const string PIG_SLEEP = "Action/Sleep";
    public const string SPYLING_SMASH = "Combat/Smash";
    public const string SPYLING_GETHIT = "Combat/GetHit";
    public const string SPYLING_SHOOTGROUND = "Combat/ShootGround";
    public const string SPYLING_SHOOT = "Combat/Shoot";
    public const string JUMP_HAYSTACK = "Jump/HayStack";

    /// <summary>
    /// Every value is one of the constants above. An AnimationType with no entry here makes
    /// GetAnimation throw, so a new enum member used by a PlayMaker action needs a line in this
    /// table. Two entries with the same key would throw when the class is first initialized, since
    /// the collection initializer calls Add.
    /// </summary>
    private static readonly Dictionary<AnimationType, string> AnimationLookup = new Dictionary<AnimationType, string> {
        { AnimationType.Wash, WASH },
        { AnimationType.Yawn, YAWN },
        { AnimationType.Scratch, SCRATCH },
        { AnimationType.Read, READ },
        { AnimationType.ReadStop, READSTOP },
        { AnimationType.LookAround, LOOKAROUND },
        { AnimationType.Sigh, SIGH },
        { AnimationType.ShiftWeight, SHIFTwEIGHT },
        { AnimationType.ScratchFace, SCRATCHFACE },
        { AnimationType.Zap, ZAP },
        { AnimationType.Tickle, TICKLE },
        { AnimationType.PushOver, PUSHOVER },
        { AnimationType.Hint, HINT },
        { AnimationType.Hug, HUG },
        { AnimationType.Wave, WAVE },
        { AnimationType.LootDragging, LOOT_DRAGGING },
        { AnimationType.LootCancel, LOOT_CANCEL },
        { AnimationType.SpawnRun, SPAWN_RUN },
        { AnimationType.SpawnSplat, SPAWN_SPLAT },
        { AnimationType.PigTickle, PIG_TICKLE },
        { AnimationType.PigFlip, PIG_FLIP },
        { AnimationType.PigJump, PIG_JUMP },
        { AnimationType.PigChew, PIG_CHEW },
        { AnimationType.Laugh, LAUGH },
        { AnimationType.PieThrow, PIETHROW },
        { AnimationType.PieIdle, PIEIDLE },
        { AnimationType.PigJumpHStack, PIG_JUMP_HSTACK },
        { AnimationType.PigMudBath, PIG_MUDBATH },
        { AnimationType.PigYumYum, PIG_YUMYUM },
        { AnimationType.PigSleep, PIG_SLEEP },
        { AnimationType.SpylingSmash, SPYLING_SMASH },
        { AnimationType.SpylingGetHit, SPYLING_GETHIT },
        { AnimationType.SpylingShootGround, SPYLING_SHOOTGROUND },
        { AnimationType.SpylingShoot, SPYLING_SHOOT },
        { AnimationType.JumpHayStack, JUMP_HAYSTACK },
        { AnimationType.TickleMinkus, TICKLE_MINKUS }
    };

    /// <summary>
    /// Uses the dictionary indexer rather than TryGetValue, so an unmapped value raises
    /// KeyNotFoundException instead of returning null; for example,
    /// GetAnimation(AnimationType.Wave) gives "Actions/Wave".
    /// </summary>
    public static string GetAnimation(AnimationType animation) {
        return AnimationLookup[animation];
    }

    /// <summary>
    /// Values are Animator layer indices: 0 is the controller's base layer, and
    /// AnimationController.SetLookAt turns layer 1 on or off by weight.
    /// </summary>
    public enum Layers {
        FullBody = 0,
        LookAt = 1
    }
}
