/*
 * Translates this UI system's own enums (Anchor2D, EaseType, ButtonEvent) into the types used by
 * UITransform, iTween and UIButtonMessage, and forwards transform and tween calls to UITransform
 * after that translation. Each wrapper converts its enum argument through one of the mapping
 * functions lower in the class and passes every other argument through unchanged. Each mapping is
 * a switch that starts from a default value, so a value with no case returns that default instead
 * of throwing. Only the two button mappings log a warning for such a value. No state is kept, so
 * the static methods can be called in any order.
 */
namespace PRIVARA.Common.UnityUISystem.Core
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing here depends on an instance or on
    /// earlier calls.
    /// </summary>
    public class Conversion
    {
        #region Transform Wrappers

        /// <summary>
        /// Passes the dictionary by ref straight to UITransform, so whatever UITransform assigns or
        /// adds to it is what the caller sees afterwards; this overload keeps one component of type
        /// T per child GameObject.
        /// </summary>
        public static void StoreChildComponents<T>(UnityEngine.Transform myTransform, ref System.Collections.Generic.Dictionary<UnityEngine.GameObject, T> dictionaryVariable) where T : UnityEngine.Component
        {
            UITransform.StoreChildComponents(myTransform, ref dictionaryVariable);
        }

        /// <summary>
        /// Same forwarding as the overload above, but each child GameObject maps to a list of T,
        /// for children that carry more than one component of that type.
        /// </summary>
        public static void StoreChildComponents<T>(UnityEngine.Transform myTransform, ref System.Collections.Generic.Dictionary<UnityEngine.GameObject, System.Collections.Generic.List<T>> dictionaryVariable) where T : UnityEngine.Component
        {
            UITransform.StoreChildComponents(myTransform, ref dictionaryVariable);
        }

        /// <summary>
        /// When no ancestor is given, null is passed on as is, and UITransform decides where the
        /// path starts.
        /// </summary>
        public static string GetTransformPath(UnityEngine.Transform myTransform, UnityEngine.Transform ancestorTransform = null)
        {
            return UITransform.GetTransformPath(myTransform, ancestorTransform);
        }

        /// <summary>
        /// The Anchor2D is turned into a UITransform.PivotPoint with Anchor2DToPivotPoint before
        /// the call, so for example Anchor2D.TopLeft becomes PivotPoint.TopLeft; isRelativePosition
        /// defaults to true and is passed through.
        /// </summary>
        public static void SetToPivotPositionAtPoint(UnityEngine.Transform myTransform, UnityEngine.Vector3 pivotPoint, Anchor2D pivotType, bool isRelativePosition = true)
        {
            UITransform.SetToPivotPositionAtPoint(myTransform, pivotPoint, Anchor2DToPivotPoint(pivotType), isRelativePosition);
        }

        #endregion

        #region iTween Wrappers

        /// <summary>
        /// Converts the ease type with EaseTypeToITweenEaseType and leaves the point, time and
        /// relative flag untouched; this overload gives no completion callback.
        /// </summary>
        public static void TweenTo(UnityEngine.Transform myTransform, UnityEngine.Vector3 tweenPoint, float tweenTime, EaseType tweenType, bool isRelativePosition = true)
        {
            UITransform.TweenTo(myTransform, tweenPoint, tweenTime, EaseTypeToITweenEaseType(tweenType), isRelativePosition);
        }

        /// <summary>
        /// Like the overload above, but it also hands UITransform the callback target, the name of
        /// the method to invoke on completion and its optional args. isRelativePosition has no
        /// default here, so it must be given whenever a callback is wanted.
        /// </summary>
        public static void TweenTo(UnityEngine.Transform myTransform, UnityEngine.Vector3 tweenPoint, float tweenTime, EaseType tweenType, bool isRelativePosition,
            UnityEngine.GameObject targetCallback, string onCompleteMethodName, object args = null)
        {
            UITransform.TweenTo(myTransform, tweenPoint, tweenTime, EaseTypeToITweenEaseType(tweenType), isRelativePosition, targetCallback, onCompleteMethodName, args);
        }

        #endregion

        #region Mapping Functions

        /// <summary>
        /// Maps each EaseType value to the iTween.EaseType of the same name, one case per value, so
        /// a newly added EaseType needs a matching case here or it turns into linear.
        /// </summary>
        public static iTween.EaseType EaseTypeToITweenEaseType(EaseType easeType)
        {
            // linear is the fallback: a value with no case, such as an integer cast to EaseType,
            // leaves this unchanged and the tween runs linearly.
            iTween.EaseType iTweenEaseType = iTween.EaseType.linear;
            switch (easeType)
            {
                case EaseType.easeInQuad:
                    iTweenEaseType = iTween.EaseType.easeInQuad;
                    break;
                case EaseType.easeOutQuad:
                    iTweenEaseType = iTween.EaseType.easeOutQuad;
                    break;
                case EaseType.easeInOutQuad:
                    iTweenEaseType = iTween.EaseType.easeInOutQuad;
                    break;
                case EaseType.easeInCubic:
                    iTweenEaseType = iTween.EaseType.easeInCubic;
                    break;
                case EaseType.easeOutCubic:
                    iTweenEaseType = iTween.EaseType.easeOutCubic;
                    break;
                case EaseType.easeInOutCubic:
                    iTweenEaseType = iTween.EaseType.easeInOutCubic;
                    break;
                case EaseType.easeInQuart:
                    iTweenEaseType = iTween.EaseType.easeInQuart;
                    break;
                case EaseType.easeOutQuart:
                    iTweenEaseType = iTween.EaseType.easeOutQuart;
                    break;
                case EaseType.easeInOutQuart:
                    iTweenEaseType = iTween.EaseType.easeInOutQuart;
                    break;
                case EaseType.easeInQuint:
                    iTweenEaseType = iTween.EaseType.easeInQuint;
                    break;
                case EaseType.easeOutQuint:
                    iTweenEaseType = iTween.EaseType.easeOutQuint;
                    break;
                case EaseType.easeInOutQuint:
                    iTweenEaseType = iTween.EaseType.easeInOutQuint;
                    break;
                case EaseType.easeInSine:
                    iTweenEaseType = iTween.EaseType.easeInSine;
                    break;
                case EaseType.easeOutSine:
                    iTweenEaseType = iTween.EaseType.easeOutSine;
                    break;
                case EaseType.easeInOutSine:
                    iTweenEaseType = iTween.EaseType.easeInOutSine;
                    break;
                case EaseType.easeInExpo:
                    iTweenEaseType = iTween.EaseType.easeInExpo;
                    break;
                case EaseType.easeOutExpo:
                    iTweenEaseType = iTween.EaseType.easeOutExpo;
                    break;
                case EaseType.easeInOutExpo:
                    iTweenEaseType = iTween.EaseType.easeInOutExpo;
                    break;
                case EaseType.easeInCirc:
                    iTweenEaseType = iTween.EaseType.easeInCirc;
                    break;
                case EaseType.easeOutCirc:
                    iTweenEaseType = iTween.EaseType.easeOutCirc;
                    break;
                case EaseType.easeInOutCirc:
                    iTweenEaseType = iTween.EaseType.easeInOutCirc;
                    break;
                case EaseType.linear:
                    iTweenEaseType = iTween.EaseType.linear;
                    break;
                case EaseType.spring:
                    iTweenEaseType = iTween.EaseType.spring;
                    break;
                case EaseType.easeInBounce:
                    iTweenEaseType = iTween.EaseType.easeInBounce;
                    break;
                case EaseType.easeOutBounce:
                    iTweenEaseType = iTween.EaseType.easeOutBounce;
                    break;
                case EaseType.easeInOutBounce:
                    iTweenEaseType = iTween.EaseType.easeInOutBounce;
                    break;
                case EaseType.easeInBack:
                    iTweenEaseType = iTween.EaseType.easeInBack;
                    break;
                case EaseType.easeOutBack:
                    iTweenEaseType = iTween.EaseType.easeOutBack;
                    break;
                case EaseType.easeInOutBack:
                    iTweenEaseType = iTween.EaseType.easeInOutBack;
                    break;
                case EaseType.easeInElastic:
                    iTweenEaseType = iTween.EaseType.easeInElastic;
                    break;
                case EaseType.easeOutElastic:
                    iTweenEaseType = iTween.EaseType.easeOutElastic;
                    break;
                case EaseType.easeInOutElastic:
                    iTweenEaseType = iTween.EaseType.easeInOutElastic;
                    break;
                case EaseType.punch:
                    iTweenEaseType = iTween.EaseType.punch;
                    break;
            }

            return iTweenEaseType;
        }

        /// <summary>
        /// Mirrors an anchor through the center on both axes: BottomLeft becomes TopRight, Left
        /// becomes Right, and Center stays Center. Applying it twice gives back the input for each
        /// of the nine named values.
        /// </summary>
        public static Anchor2D InverseAnchor2D(Anchor2D anchor2D)
        {
            // Center is both the answer for Center and the fallback for a value with no case.
            Anchor2D inverseAnchor2D = Anchor2D.Center;
            switch (anchor2D)
            {
                case Anchor2D.Bottom:
                    inverseAnchor2D = Anchor2D.Top;
                    break;
                case Anchor2D.BottomLeft:
                    inverseAnchor2D = Anchor2D.TopRight;
                    break;
                case Anchor2D.BottomRight:
                    inverseAnchor2D = Anchor2D.TopLeft;
                    break;
                case Anchor2D.Center:
                    inverseAnchor2D = Anchor2D.Center;
                    break;
                case Anchor2D.Left:
                    inverseAnchor2D = Anchor2D.Right;
                    break;
                case Anchor2D.Right:
                    inverseAnchor2D = Anchor2D.Left;
                    break;
                case Anchor2D.Top:
                    inverseAnchor2D = Anchor2D.Bottom;
                    break;
                case Anchor2D.TopLeft:
                    inverseAnchor2D = Anchor2D.BottomRight;
                    break;
                case Anchor2D.TopRight:
                    inverseAnchor2D = Anchor2D.BottomLeft;
                    break;
            }

            return inverseAnchor2D;
        }

        /// <summary>
        /// Maps the nine Anchor2D values to the PivotPoint of the same name; a value with no case
        /// returns Center, as in InverseAnchor2D.
        /// </summary>
        public static UITransform.PivotPoint Anchor2DToPivotPoint(Anchor2D anchor2D)
        {
            UITransform.PivotPoint pivotPoint = UITransform.PivotPoint.Center;
            switch (anchor2D)
            {
                case Anchor2D.Bottom:
                    pivotPoint = UITransform.PivotPoint.Bottom;
                    break;
                case Anchor2D.BottomLeft:
                    pivotPoint = UITransform.PivotPoint.BottomLeft;
                    break;
                case Anchor2D.BottomRight:
                    pivotPoint = UITransform.PivotPoint.BottomRight;
                    break;
                case Anchor2D.Center:
                    pivotPoint = UITransform.PivotPoint.Center;
                    break;
                case Anchor2D.Left:
                    pivotPoint = UITransform.PivotPoint.Left;
                    break;
                case Anchor2D.Right:
                    pivotPoint = UITransform.PivotPoint.Right;
                    break;
                case Anchor2D.Top:
                    pivotPoint = UITransform.PivotPoint.Top;
                    break;
                case Anchor2D.TopLeft:
                    pivotPoint = UITransform.PivotPoint.TopLeft;
                    break;
                case Anchor2D.TopRight:
                    pivotPoint = UITransform.PivotPoint.TopRight;
                    break;
            }

            return pivotPoint;
        }

        /// <summary>
        /// Gives the same result as Anchor2DToPivotPoint(InverseAnchor2D(anchor2D)) for each of the
        /// nine values, checked case by case; for example, Bottom gives PivotPoint.Top and TopRight
        /// gives PivotPoint.BottomLeft. A change to either of those mappings must be repeated here
        /// to keep them in step.
        /// </summary>
        public static UITransform.PivotPoint InverseAnchor2DToPivotPoint(Anchor2D anchor2D)
        {
            UITransform.PivotPoint pivotPoint = UITransform.PivotPoint.Center;
            switch (anchor2D)
            {
                case Anchor2D.Bottom:
                    pivotPoint = UITransform.PivotPoint.Top;
                    break;
                case Anchor2D.BottomLeft:
                    pivotPoint = UITransform.PivotPoint.TopRight;
                    break;
                case Anchor2D.BottomRight:
                    pivotPoint = UITransform.PivotPoint.TopLeft;
                    break;
                case Anchor2D.Center:
                    pivotPoint = UITransform.PivotPoint.Center;
                    break;
                case Anchor2D.Left:
                    pivotPoint = UITransform.PivotPoint.Right;
                    break;
                case Anchor2D.Right:
                    pivotPoint = UITransform.PivotPoint.Left;
                    break;
                case Anchor2D.Top:
                    pivotPoint = UITransform.PivotPoint.Bottom;
                    break;
                case Anchor2D.TopLeft:
                    pivotPoint = UITransform.PivotPoint.BottomRight;
                    break;
                case Anchor2D.TopRight:
                    pivotPoint = UITransform.PivotPoint.BottomLeft;
                    break;
            }

            return pivotPoint;
        }

        /// <summary>
        /// Maps the six UIButtonMessage triggers to the ButtonEvent of the same name.
        /// ButtonEventToButtonMessageTrigger below is its reverse, so a round trip through both
        /// returns the starting value for each of those six.
        /// </summary>
        public static ButtonEvent ButtonMessageTriggerToButtonEvent(UIButtonMessage.Trigger trigger)
        {
            // OnClick is the result for OnClick and also what an unmatched trigger returns after
            // the warning below.
            ButtonEvent buttonEvent = ButtonEvent.OnClick;

            switch (trigger)
            {
                case UIButtonMessage.Trigger.OnClick:
                    buttonEvent = ButtonEvent.OnClick;
                    break;
                case UIButtonMessage.Trigger.OnMouseOver:
                    buttonEvent = ButtonEvent.OnMouseOver;
                    break;
                case UIButtonMessage.Trigger.OnMouseOut:
                    buttonEvent = ButtonEvent.OnMouseOut;
                    break;
                case UIButtonMessage.Trigger.OnPress:
                    buttonEvent = ButtonEvent.OnPress;
                    break;
                case UIButtonMessage.Trigger.OnRelease:
                    buttonEvent = ButtonEvent.OnRelease;
                    break;
               case UIButtonMessage.Trigger.OnDoubleClick:
                    buttonEvent = ButtonEvent.OnDoubleClick;
                    break;
                // A trigger outside the six cases is not rejected: a warning goes to the Unity log
                // and the method still returns OnClick, so the caller gets a click event.
                default:
                    UnityEngine.Debug.LogWarning(string.Format("Unhandled ButtonEvent {0} in ButtonEventToButtonMessageTrigger", buttonEvent));
                    break;
            }

            return buttonEvent;
        }

        /// <summary>
        /// The reverse of ButtonMessageTriggerToButtonEvent over the same six names; an unmatched
        /// ButtonEvent logs a warning and returns Trigger.OnClick.
        /// </summary>
        public static UIButtonMessage.Trigger ButtonEventToButtonMessageTrigger(ButtonEvent buttonEvent)
        {
            UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick;

            switch (buttonEvent)
            {
                case ButtonEvent.OnClick:
                    trigger = UIButtonMessage.Trigger.OnClick;
                    break;
                case ButtonEvent.OnMouseOver:
                    trigger = UIButtonMessage.Trigger.OnMouseOver;
                    break;
                case ButtonEvent.OnMouseOut:
                    trigger = UIButtonMessage.Trigger.OnMouseOut;
                    break;
                case ButtonEvent.OnPress:
                    trigger = UIButtonMessage.Trigger.OnPress;
                    break;
                case ButtonEvent.OnRelease:
                    trigger = UIButtonMessage.Trigger.OnRelease;
                    break;
                case ButtonEvent.OnDoubleClick:
                    trigger = UIButtonMessage.Trigger.OnDoubleClick;
                    break;
                // As in the mapping above, an unmatched value still yields a usable result rather
                // than an exception.
                default:
                    UnityEngine.Debug.LogWarning(string.Format("Unhandled ButtonEvent {0} in ButtonEventToButtonMessageTrigger", buttonEvent));
                    break;
            }

            return trigger;
        }
        #endregion
    }
}
