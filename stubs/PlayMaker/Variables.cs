// Plain stand-in for the PlayMaker runtime's variables: each holds a value that actions read and
// write; actions that are handed the same variable object share it.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }

        /// <summary>Whether the action reads a state machine variable or the value typed in.</summary>
        public bool UseVariable { get; set; }

        /// <summary>True when the action's field is bound to a named variable of the graph.</summary>
        public bool UsesVariable
        {
            get { return !string.IsNullOrEmpty(Name); }
        }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { Value = value };
        }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }
    }

    public class FsmString : NamedVariable
    {
        public string Value { get; set; } = string.Empty;

        public static implicit operator FsmString(string value)
        {
            return new FsmString { Value = value };
        }
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value { get; set; }

        public static implicit operator FsmVector2(Vector2 value)
        {
            return new FsmVector2 { Value = value };
        }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }

        public static implicit operator FsmVector3(Vector3 value)
        {
            return new FsmVector3 { Value = value };
        }
    }

    public class FsmQuaternion : NamedVariable
    {
        public Quaternion Value { get; set; } = Quaternion.identity;
    }

    public class FsmColor : NamedVariable
    {
        public Color Value { get; set; } = Color.black;
    }

    public class FsmRect : NamedVariable
    {
        public Rect Value { get; set; }
    }

    public class FsmObject : NamedVariable
    {
        public Object Value { get; set; }

        public static implicit operator FsmObject(Object value)
        {
            return new FsmObject { Value = value };
        }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }

        public static implicit operator FsmGameObject(GameObject value)
        {
            return new FsmGameObject { Value = value };
        }
    }

    public class FsmMaterial : NamedVariable
    {
        public Material Value { get; set; }
    }

    public class FsmTexture : NamedVariable
    {
        public Texture Value { get; set; }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>The owner of the state machine, or a game object named instead.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
    }
}
