// Small working replacement for the Mecanim Event System: an event set on a state of an Animator
// layer calls a function, with its parameter, on the animated object when the state passes the
// event's normalized time, if its condition on an Animator parameter holds.
using UnityEngine;

public class MecanimEvent
{
    public int layer;
    public string stateName;
    public float normalizedTime;
    public string functionName;
    public MecanimEventEmitTypes emitType;
    public MecanimEventParamTypes paramType;
    public int intParam;
    public float floatParam;
    public string stringParam;
    public bool boolParam;
    public EventCondition condition;

    /// <summary>The state and event being sent, for the function that receives it.</summary>
    public static EventContext Context { get; internal set; }

    public object parameter
    {
        get
        {
            switch (paramType)
            {
                case MecanimEventParamTypes.Int32:
                    return intParam;
                case MecanimEventParamTypes.Float:
                    return floatParam;
                case MecanimEventParamTypes.String:
                    return stringParam;
                case MecanimEventParamTypes.Boolean:
                    return boolParam;
            }

            return null;
        }
    }
}

/// <summary>A comparison of an Animator parameter with a value; a Boolean compares as 0 or 1.</summary>
public class EventCondition
{
    public string conditionParam;
    public EventConditionParamTypes conditionParamType;
    public EventConditionModes conditionMode;
    public float value;

    public bool Test(Animator animator)
    {
        float actual = conditionParamType == EventConditionParamTypes.Int ? animator.GetInteger(conditionParam)
            : conditionParamType == EventConditionParamTypes.Float ? animator.GetFloat(conditionParam)
            : animator.GetBool(conditionParam) ? 1f : 0f;
        switch (conditionMode)
        {
            case EventConditionModes.NotEqual:
                return actual != value;
            case EventConditionModes.GreaterThan:
                return actual > value;
            case EventConditionModes.LessThan:
                return actual < value;
            case EventConditionModes.GreaterEqualThan:
                return actual >= value;
            case EventConditionModes.LessEqualThan:
                return actual <= value;
        }

        return actual == value;
    }
}
