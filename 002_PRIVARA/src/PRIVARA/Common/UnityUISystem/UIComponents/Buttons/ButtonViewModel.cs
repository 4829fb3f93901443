/*
 * Holds a button's bindable state (background and image sprite names with their atlases, label
 * text and enabled flag) as EZData Property objects, and relays clicks to a handler. Each value is
 * exposed twice: once as the Property instance itself, for binding, and once as a plain property
 * that calls GetValue and SetValue on that same instance. A value set through either form is
 * therefore visible through both. Click invokes OnClick only when a handler is assigned.
 */
using EZData;
using System;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Buttons {
    public class ButtonViewModel : Context {

        private readonly Property<string> _privateBackgroundProperty = new Property<string>();
        private readonly Property<UIAtlas> _privateBackgroundAtlasProperty = new Property<UIAtlas>();
        private readonly Property<string> _privateImageProperty = new Property<string>();
        private readonly Property<UIAtlas> _privateImageAtlasProperty = new Property<UIAtlas>();
        private readonly Property<string> _privateTextProperty = new Property<string>();
        /// <summary>
        /// Only IsEnabled has an explicit starting value: true, so a new button counts as enabled
        /// until it is set otherwise.
        /// </summary>
        private readonly Property<bool> _privateIsEnabledProperty = new Property<bool>(true);

        /// <summary>
        /// A public delegate field: assigning with = replaces any earlier handler, while += adds
        /// one.
        /// </summary>
        public Action OnClick;

        /// <summary>
        /// Returns the same readonly instance on every call, so a binding made to it stays valid
        /// for the model's lifetime.
        /// </summary>
        public Property<string> BackgroundProperty {
            get { return _privateBackgroundProperty; }
        }

        public string Background {
            get { return BackgroundProperty.GetValue(); }
            set { BackgroundProperty.SetValue(value); }
        }

        public Property<UIAtlas> BackgroundAtlasProperty {
            get { return _privateBackgroundAtlasProperty; }
        }

        public UIAtlas BackgroundAtlas {
            get { return BackgroundAtlasProperty.GetValue(); }
            set { BackgroundAtlasProperty.SetValue(value); }
        }

        public Property<string> ImageProperty {
            get { return _privateImageProperty; }
        }

        public string Image
        {
            get { return ImageProperty.GetValue(); }
            set { ImageProperty.SetValue(value); }
        }

        public Property<UIAtlas> ImageAtlasProperty
        {
            get { return _privateImageAtlasProperty; }
        }

        public UIAtlas ImageAtlas
        {
            get { return ImageAtlasProperty.GetValue(); }
            set { ImageAtlasProperty.SetValue(value); }
        }

        public Property<string> TextProperty {
            get { return _privateTextProperty; }
        }

        public string Text {
            get { return TextProperty.GetValue(); }
            set { TextProperty.SetValue(value); }
        }

        public Property<bool> IsEnabledProperty {
            get { return _privateIsEnabledProperty; }
        }

        public bool IsEnabled {
            get { return IsEnabledProperty.GetValue(); }
            set { IsEnabledProperty.SetValue(value); }  
        }

        /// <summary>
        /// Does nothing when no handler is assigned.
        /// </summary>
        public void Click(){
            if(OnClick !=null){OnClick();}
        }
    }
}
