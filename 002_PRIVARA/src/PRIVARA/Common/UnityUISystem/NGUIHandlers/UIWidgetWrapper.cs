/*
 * Keeps a map from GameObject to the UIWidget components found under a gateway MonoBehaviour's
 * transform, so callers can read and change widgets by their GameObject alone.
 * InitializeUIWidgetWrapper<T> must run first: it stores the gateway and fills the map through
 * Conversion.StoreChildComponents. Each per-object method then checks that the gateway is set and
 * the object is registered, logs a warning and returns a fallback (white, zero, null, false or
 * Center) if not, and otherwise forwards to the widget. The GetWorldBounds overloads build
 * world-space boxes by shifting each widget's position from its pivot to its centre and scaling
 * its size by lossyScale, then merge them into one Bounds. Two switch methods map Anchor2D and
 * UIWidget.Pivot to each other.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIVARA.Common.UnityUISystem.Core;

namespace  PRIVARA.Common.UnityUISystem.NGUIHandlers {
    public class UIWidgetWrapper  : Object{
        
        /// <summary>
        /// Root whose transform subtree is searched for widgets. It also acts as the initialized
        /// flag: while it is null, the per-object methods log a warning and return their fallback.
        /// HasWidget and the parameterless GetWorldBounds do not check it.
        /// </summary>
        protected MonoBehaviour _uiComponentGateway ;
        /// <summary>
        /// Starts as an empty map, so HasWidget returns false and the parameterless GetWorldBounds
        /// returns an empty Bounds before initialization.
        /// </summary>
        protected Dictionary<GameObject, UIWidget> _gameObjectToUIWidgets = new Dictionary<GameObject, UIWidget>();
        
        /// <summary>
        /// T limits which UIWidget subtype is collected, but the values are stored as UIWidget.
        /// Calling this again replaces both the gateway and the map, so every earlier registration
        /// is dropped.
        /// </summary>
        public virtual void InitializeUIWidgetWrapper<T>(MonoBehaviour uiComponentGateway) where T: UIWidget{
            _uiComponentGateway = uiComponentGateway;
            // Re-initialization starts from an empty map instead of adding to the old one.
            _gameObjectToUIWidgets = new Dictionary<GameObject, UIWidget>();

            var componentsInChildren = new Dictionary<GameObject, T>();
            // Collects the T components under the gateway into a map keyed by GameObject, which
            // Conversion fills through the ref parameter.
            Conversion.StoreChildComponents<T>(_uiComponentGateway.transform, ref componentsInChildren);

            foreach(KeyValuePair<GameObject, T> pair in componentsInChildren){
                // Add throws on a duplicate key. That cannot happen here, because the source is
                // itself keyed by GameObject and the target map was just recreated.
                _gameObjectToUIWidgets.Add(pair.Key, pair.Value);
            }
        }

        public virtual bool HasWidget(GameObject widgetObject){
            return _gameObjectToUIWidgets.ContainsKey(widgetObject);
        }
        
        /// <summary>
        /// Folds every registered widget into one box. It starts from new Bounds(), which has zero
        /// size at the origin. The helper treats that zero size as empty, so the first widget
        /// replaces it instead of pulling the origin into the result. With no widgets registered,
        /// it returns the zero-size box at the origin.
        /// </summary>
        public virtual Bounds GetWorldBounds(){ 
            Bounds worldBounds =new Bounds();

            foreach(UIWidget widget in _gameObjectToUIWidgets.Values){
                worldBounds = GetWorldBounds(widget, worldBounds);
            }

            return  worldBounds;
        }

        /// <summary>
        /// Returns the box of one registered widget. When the wrapper is uninitialized or the
        /// object is unknown, it returns a zero-size Bounds, which looks the same as a widget with
        /// no area.
        /// </summary>
        public virtual Bounds GetWorldBounds(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return new Bounds();}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return new Bounds();}

            var widgetBounds =new Bounds();
            // Passing an empty accumulator makes the helper return just this widget's own box.
            widgetBounds = GetWorldBounds(_gameObjectToUIWidgets[widgetObject], widgetBounds) ;
            return widgetBounds;
        }

        /// <summary>
        /// Turns one widget into an axis-aligned world box and merges it into widgetBounds. The
        /// transform's rotation is not applied. Example: width 100, height 50, lossyScale (0.5,
        /// 0.5, 1), pivot TopLeft, position (10, 20, 0) gives a size of (50, 25, 0). x becomes 10 +
        /// 25 = 35 and y becomes 20 - 12.5 = 7.5, so the box is centred at (35, 7.5, 0) with
        /// extents (25, 12.5, 0).
        /// </summary>
        Bounds GetWorldBounds(UIWidget widget, Bounds widgetBounds){
            var widgetPosition = widget.transform.position;
            // The depth is 0 before scaling, so the box always has zero size on z.
            var widgetSize = Vector3.Scale(new Vector3(widget.width, widget.height,0), widget.transform.lossyScale);

            // Horizontal shift from pivot to centre: a left-side pivot moves right by half the
            // width, and a right-side pivot moves left. Center, Top and Bottom need no x shift.
            switch (widget.pivot)
            {
                case UIWidget.Pivot.TopLeft:
                case UIWidget.Pivot.Left:
                case UIWidget.Pivot.BottomLeft:
                    widgetPosition.x += widgetSize.x/2f;
                    break;
                case UIWidget.Pivot.TopRight:
                case UIWidget.Pivot.Right:
                case UIWidget.Pivot.BottomRight:
                    widgetPosition.x -= widgetSize.x/2f;
                    break;
            }

            // Vertical shift: a top pivot sits above the centre, so y goes down by half the
            // height, and a bottom pivot sends it up. Left, Center and Right need no y shift.
            switch (widget.pivot)
            {
                case UIWidget.Pivot.TopLeft:
                case UIWidget.Pivot.Top:
                case UIWidget.Pivot.TopRight:
                    widgetPosition.y -= widgetSize.y/2f;
                    break;
                case UIWidget.Pivot.BottomLeft:
                case UIWidget.Pivot.Bottom:
                case UIWidget.Pivot.BottomRight:
                    widgetPosition.y += widgetSize.y/2f;
                    break;
            }

            // A zero-size accumulator counts as empty and is replaced. So if the first widgets
            // have zero width or height, they leave no trace once a widget with area arrives.
            if(widgetBounds.size == Vector3.zero){
                widgetBounds = new Bounds(widgetPosition, widgetSize);
            }else{
                // Encapsulate grows the box just enough to contain both boxes.
                widgetBounds.Encapsulate(new Bounds(widgetPosition, widgetSize));
            }

            return widgetBounds;
        }
		
        /// <summary>
        /// The false fallback cannot be told apart from a registered widget that is not visible.
        /// </summary>
        public virtual bool IsVisible(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return false;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return false;}
            
            return _gameObjectToUIWidgets[widgetObject].isVisible;
        }

        /// <summary>
        /// Falls back to Color.white, which reads the same as a registered widget whose colour is
        /// white.
        /// </summary>
        public virtual Color GetColor(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return Color.white;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return Color.white;}
            
            return _gameObjectToUIWidgets[widgetObject].color;
        }

        public virtual void SetColour(GameObject widgetObject, Color widgetColour){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}

            _gameObjectToUIWidgets[widgetObject].color = widgetColour;
        }

        /// <summary>
        /// Both the failure path and a fully transparent widget return 0.
        /// </summary>
        public virtual float GetAlpha(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return 0;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return 0;}
            
            return _gameObjectToUIWidgets[widgetObject].alpha;
        }

        public virtual void SetAlpha(GameObject widgetObject, float widgetAlpha){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].alpha = widgetAlpha;
        }

        /// <summary>
        /// Reads the widget's finalAlpha instead of the alpha property used by GetAlpha and
        /// SetAlpha.
        /// </summary>
        public virtual float GetFinalAlpha(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return 0;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return 0;}
            
            return _gameObjectToUIWidgets[widgetObject].finalAlpha;
        }

        /// <summary>
        /// The Center fallback matches a genuinely centred widget. The pivot goes through
        /// UIWidgetPivotToAnchor2D, so any pivot outside its nine cases also reads as Center.
        /// </summary>
        public virtual Anchor2D GetPivot(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return Anchor2D.Center;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return Anchor2D.Center;}
            
            return UIWidgetPivotToAnchor2D( _gameObjectToUIWidgets[widgetObject].pivot );
        }

        /// <summary>
        /// Anchor2DToUIWidgetPivot converts the value, so an Anchor2D outside its nine cases sets
        /// the pivot to Center.
        /// </summary>
        public virtual void SetPivot(GameObject widgetObject, Anchor2D pivot){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].pivot = Anchor2DToUIWidgetPivot( pivot );
        }

        public virtual int GetDepth(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return 0;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return 0;}
            
            return _gameObjectToUIWidgets[widgetObject].depth;
        }

        public virtual void SetDepth(GameObject widgetObject, int depth){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].depth = depth;
        }

        public virtual Material GetMaterial(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return null;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return null;}
            
            return _gameObjectToUIWidgets[widgetObject].material;
        }

        public virtual void SetMaterial(GameObject widgetObject, Material newMaterial){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].material = newMaterial;
        }

        public virtual Texture GetMainTexture(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return null;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return null;}
            
            return _gameObjectToUIWidgets[widgetObject].mainTexture;
        }

        public virtual void SetMainTexture(GameObject widgetObject, Texture mainTexture){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].mainTexture = mainTexture;
        }

        /// <summary>
        /// Both objects must be registered. Any failed check returns 0, which a sort treats as
        /// equal order, and only the first failing check is logged.
        /// </summary>
        public virtual int CompareFunc(GameObject leftWidgetObject, GameObject rightWidgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return 0;}
            if(!_gameObjectToUIWidgets.ContainsKey(leftWidgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", leftWidgetObject.name)); return 0;}
            if(!_gameObjectToUIWidgets.ContainsKey(rightWidgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", rightWidgetObject.name)); return 0;}

            var leftWidget = _gameObjectToUIWidgets[leftWidgetObject];
            var rightWidget = _gameObjectToUIWidgets[rightWidgetObject];

            // Once both are found, ordering is left entirely to UIWidget.CompareFunc.
            return UIWidget.CompareFunc(leftWidget, rightWidget);
        }

        public virtual void MarkAsChangedLite(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].MarkAsChangedLite();
        }

        public virtual void MarkAsChanged(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].MarkAsChanged();
        }

        public virtual void CreatePanel(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].CreatePanel();
        }

        public virtual void CheckLayer(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].CheckLayer();
        }

        /// <summary>
        /// Forwards to the widget's ParentHasChanged; the widget has no method named CheckParent.
        /// </summary>
        public virtual void CheckParent(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].ParentHasChanged();
        }

        /// <summary>
        /// Calls the widget's Update directly, outside the engine's own update call.
        /// </summary>
        public virtual void UpdateWidget(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].Update();
        }

        public virtual void MakePixelPerfect(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].MakePixelPerfect();
        }

        public virtual Vector2 GetPivotOffset(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return Vector2.zero;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return Vector2.zero;}
            
            return _gameObjectToUIWidgets[widgetObject].pivotOffset;
        }

        public virtual bool OnUpdate(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return false;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return false;}
            return false;
        }

        public virtual Transform GetCachedTransform(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return null;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return null;}
            
            return _gameObjectToUIWidgets[widgetObject].cachedTransform;
        }

        public virtual UIPanel GetPanel(GameObject widgetObject){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return null;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return null;}
            
            return _gameObjectToUIWidgets[widgetObject].panel;
        }

        public virtual void SetPanel(GameObject widgetObject, UIPanel panel){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].panel = panel;
        }

        /// <summary>
        /// The five lists go to the widget unchanged, so the widget appends to the caller's lists.
        /// </summary>
        public virtual void WriteToBuffers(GameObject widgetObject, BetterList<Vector3> v, BetterList<Vector2> u, BetterList<Color32> c, BetterList<Vector3> n, BetterList<Vector4> t){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            
            _gameObjectToUIWidgets[widgetObject].WriteToBuffers(v, u, c, n, t);
        }

        /// <summary>
        /// Forwards the vertex, UV and colour lists unchanged to the widget's OnFill.
        /// </summary>
        public virtual void OnFill(GameObject widgetObject, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols){
            if(_uiComponentGateway ==null) { Debug.LogWarning("UIWidgetHandler has not been initialized."); return;}
            if(!_gameObjectToUIWidgets.ContainsKey(widgetObject)) { Debug.LogWarning(string.Format("No UIWidget sub component registered in {0}", widgetObject.name)); return;}
            _gameObjectToUIWidgets[widgetObject].OnFill(verts, uvs, cols);
        }

        /// <summary>
        /// Each of the nine listed Anchor2D values maps to the Pivot of the same name. Any other
        /// value keeps the Center default.
        /// </summary>
        protected virtual UIWidget.Pivot Anchor2DToUIWidgetPivot(Anchor2D anchor2D){
            var pivot = UIWidget.Pivot.Center;

            switch(anchor2D){
                case Anchor2D.Bottom:
                    pivot = UIWidget.Pivot.Bottom;
                    break;
                case Anchor2D.BottomLeft:
                    pivot = UIWidget.Pivot.BottomLeft;
                    break;
                case Anchor2D.BottomRight:
                    pivot = UIWidget.Pivot.BottomRight;
                    break;
                case Anchor2D.Center:
                    pivot = UIWidget.Pivot.Center;
                    break;
                case Anchor2D.Left:
                    pivot = UIWidget.Pivot.Left;
                    break;
                case Anchor2D.Right:
                    pivot = UIWidget.Pivot.Right;
                    break;
                case Anchor2D.Top:
                    pivot = UIWidget.Pivot.Top;
                    break;
                case Anchor2D.TopLeft:
                    pivot = UIWidget.Pivot.TopLeft;
                    break;
                case Anchor2D.TopRight:
                    pivot = UIWidget.Pivot.TopRight;
                    break;
            }
            return pivot;
        }

        /// <summary>
        /// The reverse of Anchor2DToUIWidgetPivot, so the nine named values round-trip unchanged,
        /// and any other pivot becomes Center.
        /// </summary>
        protected virtual Anchor2D UIWidgetPivotToAnchor2D(UIWidget.Pivot anchor2D){
            var pivot = Anchor2D.Center;

            switch(anchor2D){
                case UIWidget.Pivot.Bottom:
                    pivot = Anchor2D.Bottom;
                    break;
                case UIWidget.Pivot.BottomLeft:
                    pivot = Anchor2D.BottomLeft;
                    break;
                case UIWidget.Pivot.BottomRight:
                    pivot = Anchor2D.BottomRight;
                    break;
                case UIWidget.Pivot.Center:
                    pivot = Anchor2D.Center;
                    break;
                case UIWidget.Pivot.Left:
                    pivot = Anchor2D.Left;
                    break;
                case UIWidget.Pivot.Right:
                    pivot = Anchor2D.Right;
                    break;
                case UIWidget.Pivot.Top:
                    pivot = Anchor2D.Top;
                    break;
                case UIWidget.Pivot.TopLeft:
                    pivot = Anchor2D.TopLeft;
                    break;
                case UIWidget.Pivot.TopRight:
                    pivot = Anchor2D.TopRight;
                    break;
            }
            return pivot;
        }
    }
}
