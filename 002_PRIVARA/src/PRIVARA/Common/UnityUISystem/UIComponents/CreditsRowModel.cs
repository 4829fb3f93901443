/*
 * An EZData context for one row that holds a flag and two strings as Property objects. IsTitle,
 * Name1 and Name2 each read and write through their matching Property object, so the plain
 * property and the Property form share one stored value.
 */
namespace PRIVARA.Common.UnityUISystem.UIComponents
{
    using EZData;

    public class CreditsRowModel : Context
    {
        /// <summary>
        /// These fields are readonly, so each XxxProperty getter returns the same Property instance
        /// for the whole life of the row.
        /// </summary>
        private readonly Property<bool> _privateIsTitleProperty = new Property<bool>();
        private readonly Property<string> _privateName1Property = new Property<string>();
        private readonly Property<string> _privateName2Property = new Property<string>();

        public Property<bool> IsTitleProperty
        {
            get { return _privateIsTitleProperty; }
        }

        /// <summary>
        /// Property type: System.Boolean
        /// </summary>
        public bool IsTitle
        {
            get { return IsTitleProperty.GetValue(); }
            // The setter writes into the Property object, not a backing field, so the value also
            // shows through IsTitleProperty.
            set { IsTitleProperty.SetValue(value); }
        }

        public Property<string> Name1Property
        {
            get { return _privateName1Property; }
        }

        /// <summary>
        /// Property type: System.String
        /// </summary>
        public string Name1
        {
            get { return Name1Property.GetValue(); }
            set { Name1Property.SetValue(value); }
        }

        public Property<string> Name2Property
        {
            get { return _privateName2Property; }
        }

        /// <summary>
        /// Property type: System.String
        /// </summary>
        public string Name2
        {
            get { return Name2Property.GetValue(); }
            set { Name2Property.SetValue(value); }
        }
    }
}
