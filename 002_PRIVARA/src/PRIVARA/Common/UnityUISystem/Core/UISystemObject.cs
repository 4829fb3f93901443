/*
 * Drives a UI element through Initializing, Enabled, Disabled, Hidden and Closed with a state
 * machine, and turns each state change into visibility, screen movement and events. The state
 * actually entered combines two requests: the object's own, set by SetState, and its group's, set
 * by SetGroupState. Each enter handler shows or hides the panel and asks UIPositioning to move the
 * object on or off screen, tweened or not. While a tween runs, the work that must wait for it,
 * hiding or destroying, is done later in ObjectOffScreen. Hiding disables the UIPanel and
 * reparents the object under a generated wrapper placed at HIDDEN_POSITION; showing undoes both.
 */
using System;
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Common.UnityUISystem.Core
{
    /// <summary>
    /// Handles state logic for UI
    /// </summary>
    public class UISystemObject : UIComponentGateway
    {
        #region member variables

        /// <summary>
        /// A parent counts as a hidden wrapper when its name starts with HIDDEN_PREFIX, and
        /// HIDDEN_FORMAT builds those names, so the two must keep the same leading text: an object
        /// named "Menu" gets a wrapper named "~HIDDEN_Menu".
        /// </summary>
        protected const string HIDDEN_PREFIX = "~HIDDEN";
        protected const string HIDDEN_FORMAT = "~HIDDEN_{0}";
        /// <summary>
        /// Passed together with the rendering camera to UIPositioning.Instance when the object is
        /// first activated; Default unless set in the inspector.
        /// </summary>
        public UISystemObject.GroupType group;
        
        // Screen positioning
        public Anchor2D screenAnchor = Anchor2D.Center;
        public UnityEngine.Vector2 screenAnchorOffset;
        public bool allowOverridePivot = true;

        /// <summary>
        /// Used as the depth by the parameterless ActivateObject; the inspector limits it to 0
        /// through 10.
        /// </summary>
        [UnityEngine.RangeAttribute(0, 10)]
        public int layerDepth = 3;
        
        // Tweening
        public UIPositioning.OffScreenTransitionType offScreenTransition = UIPositioning.OffScreenTransitionType.Right;
        public bool useTweening = true;
        /// <summary>
        /// Consulted only when closing: a close tweens only if both useTweening and this flag are
        /// true, while the other states look at useTweening alone.
        /// </summary>
        [UnityEngine.HideInInspector]
        public bool canUseTweening = true;

        // Positions
        protected UnityEngine.Vector3 _onScreenPosition;
        protected UnityEngine.Vector3 _offScreenPosition;
        
        // State Machines
        protected PRIVARA.Common.UnityHelpers.FSM.FSM<ObjectState, ObjectState> _objectStateMachine;
        /// <summary>
        /// The object's own requested state and its group's requested state. SetState and
        /// SetGroupState each combine them to pick the state the machine actually enters. Because
        /// _baseState starts at Initializing, the first SetState call with any other state always
        /// goes through.
        /// </summary>
        protected ObjectState _baseState = ObjectState.Initializing;
        protected ObjectState _groupState = ObjectState.Enabled;

        // UI Positioning
        protected UIPositioning _uiPosition;

        // Misc
        protected UnityEngine.Camera _renderingCamera;
        /// <summary>
        /// Cached on the first read of WorldBounds; a zero size means the bounds have not been
        /// measured yet.
        /// </summary>
        protected UnityEngine.Bounds _worldBounds = default(UnityEngine.Bounds);
        /// <summary>
        /// Local position given to the hidden wrapper, so the object under it sits at this large
        /// offset from its parent while hidden.
        /// </summary>
        protected readonly UnityEngine.Vector3 HIDDEN_POSITION = new UnityEngine.Vector3(-90000000000, -90000000000, -90000000000);
        /// <summary>
        /// Set through SetAnimatingOnStateChange when a move starts, and cleared by ObjectOnScreen
        /// or ObjectOffScreen when the move ends.
        /// </summary>
        protected bool isAnimating;

        /// <summary>
        /// Before Start runs, EnablePanel only records the wanted panel state in
        /// _enablePanelOnStart, and Start then applies the last value recorded.
        /// </summary>
        private bool _isStarted;
        private bool _enablePanelOnStart = true;

        #endregion member variables

        #region events

        /// <summary>
        /// Every event below passes the object that raised it.
        /// </summary>
        public delegate void UISystemObjectCallback(UISystemObject uiObject);
        public event UISystemObjectCallback OnUISystemObjectEnabled;
        public event UISystemObjectCallback OnUISystemObjectDisabled;
        public event UISystemObjectCallback OnUISystemObjectHidden;
        public event UISystemObjectCallback OnUISystemObjectClosed;
        public event UISystemObjectCallback OnUISystemObjectOnScreen;
        public event UISystemObjectCallback OnUISystemObjectOffScreen;
        public event UISystemObjectCallback OnUISystemObjectGroupEnabled;
        public event UISystemObjectCallback OnUISystemObjectGroupDisabled;
        public event UISystemObjectCallback OnUISystemObjectGroupHidden;
        public event UISystemObjectCallback OnUISystemObjectGroupClosed;

        #endregion events

        #region properties

        public UnityEngine.Bounds WorldBounds
        {
            // The bounds are measured with the transform moved to the world origin, so they
            // describe the object's extent regardless of where it currently stands. If the
            // measured size is zero, the next read measures again.
            get
            {
                if (_worldBounds.size == UnityEngine.Vector3.zero)
                {
                    // Temporarily reset position to determine bounds
                    var position = this.transform.position;
                    this.transform.position = UnityEngine.Vector3.zero;

                    _worldBounds = this.transform.GetWorldTransformBounds();
                    
                    // The widget wrapper is created here if nothing earlier set it, so the bounds
                    // can be read before any other setup has run.
                    if (_uiWidgetHandler == null)
                    {
                        _uiWidgetHandler = new NGUIHandlers.UIWidgetWrapper();
                        _uiWidgetHandler.InitializeUIWidgetWrapper<UIWidget>(this);
                    }

                    // The widget bounds are added to the transform bounds when those have a size,
                    // and replace them otherwise, because encapsulating into a zero-size box would
                    // keep that box's center point inside the result.
                    if (_worldBounds.size != UnityEngine.Vector3.zero)
                    {
                        _worldBounds.Encapsulate(_uiWidgetHandler.GetWorldBounds());
                    }
                    else
                    {
                        _worldBounds = _uiWidgetHandler.GetWorldBounds();
                    }

                    // Restore the position
                    this.transform.position = position;
                }

                return _worldBounds;
            }
        }

        #endregion properties

        #region methods
        public ObjectState State
        {
            get { return _baseState; }
        }

        public bool IsAnimating
        {
            get { return isAnimating; }
        }

        /// <summary>
        /// Returns the machine's current state, which can differ from State: State gives the
        /// object's own request, while the machine may have followed the group's state instead. The
        /// machine is created by the first SetState with a state other than Initializing, so that
        /// call must come first.
        /// </summary>
        public virtual ObjectState GetCurrentState()
        {
            return _objectStateMachine.CurrentStateID;
        }

        /// <summary>
        /// Combines the new own state with the stored group state: Enabled follows the group,
        /// Disabled takes effect only under an Enabled group, Hidden gives way only to a Closed
        /// group, and Closed always wins. For example, with the group Hidden, SetState(Disabled)
        /// moves the machine to Hidden, and a later SetGroupState(Enabled) moves it to Disabled.
        /// </summary>
        public virtual void SetState(ObjectState objectState)
        {
            if (objectState == ObjectState.Initializing)
            {
                return;
            }
            
            // The machine is built lazily on the first real request; building it starts it in
            // Initializing, whose enter handler is OnUIObjectInitializing.
            if (_objectStateMachine == null)
            {
                CreateUISystemObjectStateMachine();
            }

            // Checked only after the machine is built, so the machine exists even when the request
            // repeats the stored one.
            if (_baseState == objectState)
            {
                return;
            }

            _baseState = objectState;
            switch (objectState)
            {
                case ObjectState.Enabled:
                    _objectStateMachine.PerformTransition(_groupState);
                    break;
                case ObjectState.Disabled:
                    if(_groupState == ObjectState.Enabled)
                    {
                        _objectStateMachine.PerformTransition(objectState);
                    }
                    else
                    {
                        _objectStateMachine.PerformTransition(_groupState);
                    }
                    break;
                case ObjectState.Hidden:
                    if (_groupState == ObjectState.Closed)
                    {
                        _objectStateMachine.PerformTransition(_groupState);
                    }
                    else
                    {
                        _objectStateMachine.PerformTransition(objectState);
                    }
                    break;
                case ObjectState.Closed:
                    _objectStateMachine.PerformTransition(objectState);
                    break;
                case ObjectState.Initializing:
                    this.SetState(ObjectState.Enabled);
                    break;
                default:
                    UnityEngine.Debug.LogWarning(string.Format("Unhandled state {0} for method SetState in UISystemObject.", objectState));
                    break;
            }
        }

        /// <summary>
        /// Mirrors SetState with the roles of the two states swapped, and raises the matching group
        /// event after the transition. Before the machine exists, the group state is only stored;
        /// it takes effect when SetState(Enabled) later transitions to _groupState.
        /// </summary>
        public virtual void SetGroupState(ObjectState groupState)
        {
            if (groupState == ObjectState.Initializing)
            {
                return;
            }

            _groupState = groupState;
            if (_objectStateMachine == null)
            {
                return;
            }

            switch (groupState)
            {
                case ObjectState.Enabled:
                    _objectStateMachine.PerformTransition(_baseState);
                    if (this.OnUISystemObjectGroupEnabled != null)
                    {
                        this.OnUISystemObjectGroupEnabled(this);
                    }
                    break;
                case ObjectState.Disabled:
                    // A Disabled group only disables an object that asked to be Enabled; an object
                    // that asked for Disabled, Hidden or Closed keeps its own state.
                    if (_baseState == ObjectState.Enabled)
                    {
                        _objectStateMachine.PerformTransition(groupState);
                    }
                    else
                    {
                        _objectStateMachine.PerformTransition(_baseState);
                    }
                    if (this.OnUISystemObjectGroupDisabled != null)
                    {
                        this.OnUISystemObjectGroupDisabled(this);
                    }
                    break;
                case ObjectState.Hidden:
                    // Hidden gives way only to an object that is itself Closed, matching the
                    // Hidden case in SetState.
                    if (_baseState == ObjectState.Closed)
                    {
                        _objectStateMachine.PerformTransition(_baseState);
                    }
                    else
                    {
                        _objectStateMachine.PerformTransition(groupState);
                    }
                    if (this.OnUISystemObjectGroupHidden != null)
                    {
                        this.OnUISystemObjectGroupHidden(this);
                    }
                    break;
                case ObjectState.Closed:
                    _objectStateMachine.PerformTransition(groupState);
                    if (this.OnUISystemObjectGroupClosed != null)
                    {
                        this.OnUISystemObjectGroupClosed(this);
                    }
                    break;
                default:
                    UnityEngine.Debug.LogWarning(string.Format("UISystemObject.SetGroupState: Unhandled state {0}.", groupState));
                    break;
            }
        }

        public void ActivateObject()
        {
            ActivateObject(this.layerDepth);
        }

        /// <summary>
        /// Finds the rendering camera once and caches it. UIPositioning is set up only when that
        /// camera is orthographic; otherwise no positioning happens, and the state handlers just
        /// show and hide the panel.
        /// </summary>
        public virtual void ActivateObject(int layerDepth)
        {
            if (_renderingCamera == null)
            {
                _renderingCamera = GetRenderingCamera();
            }

            if (_uiPosition == null && _renderingCamera.isOrthoGraphic)
            {
                _uiPosition = UIPositioning.Instance(_renderingCamera, this.group);
                // Registration reads WorldBounds, which measures the object at this point if
                // nothing has read it yet.
                _uiPosition.InitializeObjectPosition(this.gameObject, this.WorldBounds, layerDepth, offScreenTransition, 0.3f);
            }

            if (_uiPosition != null)
            {
                _uiPosition.ActivateObject(this.gameObject, layerDepth);
            }
        }

        /// <summary>
        /// A hidden object sits under its wrapper rather than directly under its parent, so the
        /// wrapper is removed first, the object reparented, and a fresh wrapper made under the new
        /// parent. Setting the parent with the wrapper still in place would leave the old wrapper
        /// behind and take the object out of its hidden position.
        /// </summary>
        public void ChangeParent(UnityEngine.Transform newParent)
        {
            // Unity's overloaded null check is also true for a destroyed object, so a destroyed
            // object stops here.
            if(this.gameObject == null)
            {
                return;
            }

            bool hadHiddenParent = HasHiddenObjectParent();
            if(hadHiddenParent)
            {
                RemoveHiddenObjectParent();
            }

            this.gameObject.transform.parent = newParent;

            if(hadHiddenParent)
            {
                EnsureHiddenObjectParent();
            }
        }
          #endregion

        #region Unity Events
        protected override void Awake()
        {
            base.Awake();

            // Disable the panel until State is correct
            UIPanel panel = this.GetComponent<UIPanel>();
            if (panel != null)
            {
                // The panel's prior enabled flag is kept so Start can restore it, unless Show or
                // Hide records a different value first.
                _enablePanelOnStart = panel.enabled;
                panel.enabled = false;
            }
        }

        public void Start()
        {
            _isStarted = true;
            EnablePanel(_enablePanelOnStart);
        }

        public void OnDestroy()
        {
            // Destroying the object by any route still raises the Closed event. A close through
            // the state machine already raised it in OnUIObjectClosed, so it is not raised again here.
            if (this.OnUISystemObjectClosed != null && (_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Closed))
            {
                this.OnUISystemObjectClosed(this);
            }

            // Destroys the wrapper, if there is one, since destroying this object does not remove
            // its parent; the object is then unregistered from UIPositioning.
            RemoveHiddenObjectParent();

            if (_uiPosition != null)
            {
                _uiPosition.RemoveObject(this.gameObject);
            }
        }
        #endregion

        #region UI Object State callbacks
        /// <summary>
        /// Places the object off screen at once, without a tween, and hides it, so nothing is drawn
        /// before its first real state. The local isAnimating here holds the move's result, not the
        /// field.
        /// </summary>
        protected virtual void OnUIObjectInitializing()
        {
            ActivateObject();

            bool didHide = true;
            if (_uiPosition != null)
            {
                // Start off screen
                bool isAnimating = _uiPosition.MoveObjectOffScreen(this.gameObject, false);
                // Passing false clears the field, since this move is not tweened.
                SetAnimatingOnStateChange("UISystemObject.OnUIObjectInitializing", false);
                didHide = !isAnimating;
            }

            if (didHide)
            {
                Hide();
            }
        }

        protected virtual void OnUIObjectEnabled()
        {
            if (this.OnUISystemObjectEnabled != null)
            {
                this.OnUISystemObjectEnabled(this);
            }

            // Show runs before the move, so the panel is enabled and the object is out of its
            // wrapper when the move on screen begins.
            Show();
            if (_uiPosition != null)
            {
                bool animating = _uiPosition.MoveObjectOnScreen(this.gameObject, this.useTweening);
                SetAnimatingOnStateChange("UISystemObject.OnUIObjectEnabled", animating && this.useTweening);
            }
        }

        /// <summary>
        /// Shows and moves the object exactly as Enabled does; the difference lies in the button
        /// handlers below, which drop input unless the machine is in Enabled.
        /// </summary>
        protected virtual void OnUIObjectDisabled()
        {
            if (this.OnUISystemObjectDisabled != null)
            {
                this.OnUISystemObjectDisabled(this);
            }

            Show();
            if (_uiPosition != null)
            {
                bool animating = _uiPosition.MoveObjectOnScreen(this.gameObject, this.useTweening);
                SetAnimatingOnStateChange("UISystemObject.OnUIObjectDisabled", animating && this.useTweening);
            }
        }

        protected virtual void OnUIObjectHidden()
        {
            if (this.OnUISystemObjectHidden != null)
            {
                this.OnUISystemObjectHidden(this);
            }

            // Without positioning, or when the move completes at once, the object is hidden here.
            // When the move is tweened, hiding waits for ObjectOffScreen, which hides only if the
            // machine is still in Hidden by then.
            bool didHide = true;
            if (_uiPosition != null)
            {
                bool animating = _uiPosition.MoveObjectOffScreen(this.gameObject, this.useTweening);
                SetAnimatingOnStateChange("UISystemObject.OnUIObjectHidden", animating && this.useTweening);
                didHide = !animating;
            }

            if (didHide)
            {
                Hide();
            }
        }

        protected virtual void OnUIObjectClosed()
        {
            // The Closed event is raised before any move or destroy, so listeners hear it while
            // the object still exists.
            if (this.OnUISystemObjectClosed != null)
            {
                this.OnUISystemObjectClosed(this);
            }

            bool animatingOffScreen = false;
            if (_uiPosition != null)
            {
                // Logs when useTweening asks for a tween that canUseTweening blocks; the move then
                // happens without a tween.
                if(this.useTweening && !this.canUseTweening)
                {
                    PRIVARADebug.Log("UISystemObject.OnUIObjectClosed", PRIVARA.Common.UnityLogger.LogLevel.Debug, string.Format("Tweening on game object {0} was prevented.", this.gameObject.name));
                }
                animatingOffScreen = _uiPosition.MoveObjectOffScreen(this.gameObject, this.useTweening && this.canUseTweening);
                SetAnimatingOnStateChange("UISystemObject.OnUIObjectClosed", animatingOffScreen && this.useTweening && this.canUseTweening);
            }

            // With no positioning or no tween running, the object is destroyed here. Otherwise
            // ObjectOffScreen destroys it when the move ends; Closed has no outgoing transitions,
            // so the machine is still in Closed by then.
            if (!animatingOffScreen)
            {
                // Cannot destroy until after tween completes, so try to destroy in ObjectOffScreen
                UnityEngine.Object.Destroy(this.gameObject);
            }

        }
        #endregion

        #region Callbacks from UIPositioning
        /// <summary>
        /// Logs at Info when a new animated move starts while one is still flagged as running; the
        /// flag takes the new value either way.
        /// </summary>
        private void SetAnimatingOnStateChange(string state, bool newValue)
        {
            // Warn if isAnimating gets changed while it is on
            if(isAnimating && newValue)
            {
                PRIVARADebug.Log("UISystemObject.SetAnimatingOnStateChange", PRIVARA.Common.UnityLogger.LogLevel.Info, "State change during animation, new state could be visually wrong! State: {0}", state);
            }
            isAnimating = newValue;
        }	

        protected virtual void ObjectOnScreen()
        {
            // Finished animating on screen
            this.isAnimating = false;

            if (this.OnUISystemObjectOnScreen != null)
            {
                this.OnUISystemObjectOnScreen(this);
            }
        }

        /// <summary>
        /// Acts on the machine's state when the move ends, not when it began: if the object was
        /// re-enabled during a Hidden tween, it is neither hidden nor destroyed here.
        /// </summary>
        protected virtual void ObjectOffScreen()
        {
            // Finished animation off screen
            this.isAnimating = false;

            if (_objectStateMachine.CurrentStateID == ObjectState.Closed)
            {
                // Unity carries out Destroy at the end of the frame, so the OffScreen listeners
                // below can still use the object.
                UnityEngine.Object.Destroy(this.gameObject);
            }
            else if (_objectStateMachine.CurrentStateID == ObjectState.Hidden)
            {
                Hide();
            }

            if (this.OnUISystemObjectOffScreen != null)
            {
                this.OnUISystemObjectOffScreen(this);
            }
        }
        #endregion

        #region UIButton events
        protected override void UIButtonOnClick(UnityEngine.GameObject sender)
        {
            if(_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Enabled)
            {
                // Ignore clicks unless the object is Enabled.
                // This avoids clicking on stuff while animating
                return;
            }
            base.UIButtonOnClick(sender);
        }

        /// <summary>
        /// Same gate as the click handler above: double clicks, mouse over and out, press and
        /// release reach the base class only while the machine exists and is in Enabled, so
        /// Disabled, Hidden, Closed and Initializing objects ignore them.
        /// </summary>
        protected override void UIButtonOnDoubleClick(UnityEngine.GameObject sender)
        {
            if (_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Enabled)
            {
                return;
            }
            base.UIButtonOnDoubleClick(sender);
        }

        protected override void UIButtonOnMouseOut(UnityEngine.GameObject sender)
        {
            if (_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Enabled)
            {
                return;
            }
            base.UIButtonOnMouseOut(sender);
        }

        protected override void UIButtonOnMouseOver(UnityEngine.GameObject sender)
        {
            if (_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Enabled)
            {
                return;
            }
            base.UIButtonOnMouseOver(sender);
        }

        protected override void UIButtonOnPress(UnityEngine.GameObject sender)
        {
            if (_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Enabled)
            {
                return;
            }
            base.UIButtonOnPress(sender);
        }

        protected override void UIButtonOnRelease(UnityEngine.GameObject sender)
        {
            if (_objectStateMachine == null || _objectStateMachine.CurrentStateID != ObjectState.Enabled)
            {
                return;
            }
            base.UIButtonOnRelease(sender);
        }

        #endregion

        #region private methods
        /// <summary>
        /// Each state except Closed has a transition to every other state except itself and
        /// Initializing. Closed has none, so once entered the machine stays there, and Initializing
        /// can only be the starting state.
        /// </summary>
        protected void CreateUISystemObjectStateMachine()
        {
            _objectStateMachine = new PRIVARA.Common.UnityHelpers.FSM.FSM<ObjectState, ObjectState>("FSM");
            _objectStateMachine.CreateState(ObjectState.Initializing)
                    .AddTransition(ObjectState.Enabled, ObjectState.Enabled)
                    .AddTransition(ObjectState.Disabled, ObjectState.Disabled)
                    .AddTransition(ObjectState.Hidden, ObjectState.Hidden)
                    .AddTransition(ObjectState.Closed, ObjectState.Closed)
                    .AssignOnEnter(this.OnUIObjectInitializing);
            _objectStateMachine.CreateState(ObjectState.Enabled)
                    .AddTransition(ObjectState.Disabled, ObjectState.Disabled)
                    .AddTransition(ObjectState.Hidden, ObjectState.Hidden)
                    .AddTransition(ObjectState.Closed, ObjectState.Closed)
                    .AssignOnEnter(this.OnUIObjectEnabled);
            _objectStateMachine.CreateState(ObjectState.Disabled)
                    .AddTransition(ObjectState.Enabled, ObjectState.Enabled)
                    .AddTransition(ObjectState.Hidden, ObjectState.Hidden)
                    .AddTransition(ObjectState.Closed, ObjectState.Closed)
                    .AssignOnEnter(this.OnUIObjectDisabled);
            _objectStateMachine.CreateState(ObjectState.Hidden)
                    .AddTransition(ObjectState.Enabled, ObjectState.Enabled)
                    .AddTransition(ObjectState.Disabled, ObjectState.Disabled)
                    .AddTransition(ObjectState.Closed, ObjectState.Closed)
                    .AssignOnEnter(this.OnUIObjectHidden);
            _objectStateMachine.CreateState(ObjectState.Closed)
                .AssignOnEnter(this.OnUIObjectClosed);

            // Started only after all five states and their transitions have been created.
            _objectStateMachine.Start(ObjectState.Initializing);
        }

        /// <summary>
        /// Gets the rendering camera that is the barrier between 3D and 2D world. Should only be called after the GameObject has been set.
        /// </summary>
        protected virtual UnityEngine.Camera GetRenderingCamera()
        {
            // Camera.main is the result when no camera draws the object's layer.
            UnityEngine.Camera renderingCamera = UnityEngine.Camera.main;
            foreach (UnityEngine.Camera iterCamera in UnityEngine.Camera.allCameras)
            {
                // A camera draws the object when its culling mask has the layer's bit set: for
                // layer 5 that bit is 1 << 5 = 32, so any mask containing 32 matches.
                if ((iterCamera.cullingMask & (1 << this.gameObject.layer)) == (1 << this.gameObject.layer))
                {
                    // Sets the camera that renders the game object layer contained in the camera culling mask
                    renderingCamera = iterCamera;

                    UICamera uiCamera = iterCamera.GetComponent<UICamera>();
                    // The search goes on past a camera that takes no touches on this layer; the
                    // event mask is tested against the layer bit, as the culling mask is above.
                    if (uiCamera == null || (uiCamera.eventReceiverMask & (1 << this.gameObject.layer)) != (1 << this.gameObject.layer))
                    {
                        continue;
                    }

                    // The first camera that both draws the layer and has a UICamera whose event
                    // mask includes it is taken at once. If none qualifies, the result is the last
                    // camera whose culling mask includes the layer.
                    renderingCamera = iterCamera;
                    break;
                }
            }

            return renderingCamera;
        }

        private void Show()
        {
            EnablePanel(true);
            RemoveHiddenObjectParent();
        }

        private void Hide()
        {
            EnablePanel(false);
            EnsureHiddenObjectParent();
        }
        
        /// <summary>
        /// Before Start, this only records the wanted state, so a Show or Hide between Awake and
        /// Start is applied by Start rather than overwritten by it.
        /// </summary>
        private void EnablePanel(bool enable)
        {
            if (_isStarted)
            {
                UIPanel panel = this.GetComponent<UIPanel>();
                if (panel != null)
                {
                    panel.enabled = enable;
                }
            }
            else
            {
                _enablePanelOnStart = enable;
            }
        }

        /// <summary>
        /// Wraps the object in a new empty GameObject under its current parent, calls ResetLocal on
        /// both, and moves only the wrapper to HIDDEN_POSITION. It does nothing if a wrapper is
        /// already there.
        /// </summary>
        private void EnsureHiddenObjectParent()
        {
            if (this.gameObject != null && !this.HasHiddenObjectParent())
            {
                UnityEngine.Transform hiddenParent = new UnityEngine.GameObject(GetHiddenObjectParentName()).transform;
                hiddenParent.parent = this.gameObject.transform.parent;
                hiddenParent.transform.ResetLocal();
                this.gameObject.transform.parent = hiddenParent;
                this.gameObject.transform.ResetLocal();
                hiddenParent.localPosition = HIDDEN_POSITION;
            }
        }

        /// <summary>
        /// Moves the object back to the wrapper's parent, calls ResetLocal on it, and destroys the
        /// wrapper; it does nothing if no wrapper is present.
        /// </summary>
        private void RemoveHiddenObjectParent()
        {
            if (this.gameObject != null && this.HasHiddenObjectParent())
            {
                UnityEngine.Transform hiddenParent = this.gameObject.transform.parent;
                this.gameObject.transform.parent = hiddenParent.parent;
                this.gameObject.transform.ResetLocal();
                UnityEngine.Object.Destroy(hiddenParent.gameObject);
            }
        }

        /// <summary>
        /// Any parent whose name starts with HIDDEN_PREFIX counts, including one that
        /// EnsureHiddenObjectParent did not create.
        /// </summary>
        private bool HasHiddenObjectParent()
        {
            UnityEngine.Transform hiddenParent = this.gameObject.transform.parent;
            return hiddenParent != null && IsHiddenObjectParentName(hiddenParent.gameObject.name);
        }

        private string GetHiddenObjectParentName()
        {
            return string.Format(HIDDEN_FORMAT, this.gameObject.name);
        }
        private bool IsHiddenObjectParentName(string name)
        {
            return name.StartsWith(HIDDEN_PREFIX);
        }

        #endregion private methods

        #region types
        public enum GroupType
        {
            Default,
            HUD,
            ActionsHUD,
            AccessoryHUD,
            PartyHUD,
        }
        #endregion
    }
}
