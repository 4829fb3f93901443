using System;
using EZData;

namespace PRIVARA.Common.UnityUISystem.Core
{
    /// <summary>
    /// A UIObjectInstance that can show and hide its UI object, whatever its view model. Show and
    /// Hide called before the object exists set the state it is created in.
    /// </summary>
    public abstract class UIView : UIObjectInstance
    {
        public bool IsShowing
        {
            get { return UIObject != null && UIObject.GetCurrentState() == ObjectState.Enabled; }
        }

        /// <summary>
        /// True while the UI object tweens on or off screen.
        /// </summary>
        public bool IsAnimationActive
        {
            get { return UIObject != null && UIObject.IsAnimating; }
        }

        public void Show()
        {
            SetState(ObjectState.Enabled);
        }

        public void Hide()
        {
            SetState(ObjectState.Hidden);
        }

        protected virtual void Update()
        {
        }

        private void SetState(ObjectState state)
        {
            if (UIObject != null)
            {
                UIObject.SetState(state);
            }
            else
            {
                UIState = state;
            }
        }
    }

    /// <summary>
    /// A view whose view model is created with it and, once the UI object is created, set as the
    /// context of the data context on the object's root, for the bindings below it.
    /// </summary>
    public class UIView<T> : UIView where T : Context
    {
        private T _viewModel;

        public T ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = Activator.CreateInstance<T>();
                }
                return _viewModel;
            }
        }

        protected override void Start()
        {
            base.Start();

            NguiDataContext dataContext = UIObject != null ? UIObject.GetComponent<NguiDataContext>() : null;
            if (dataContext != null)
            {
                dataContext.SetContext(ViewModel);
            }
        }
    }
}
