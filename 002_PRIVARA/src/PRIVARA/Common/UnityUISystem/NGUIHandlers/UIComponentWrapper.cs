using System;
using System.Collections.Generic;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIHandlers
{
    /// <summary>
    /// Base of the label and sprite wrappers: maps each GameObject under a gateway behaviour to its
    /// T component. Get logs a warning and returns null, and Set changes nothing, when the wrapper
    /// is uninitialised or the object has no registered T.
    /// </summary>
    public class UIComponentWrapper<T> : UnityEngine.Object where T : Component
    {
        protected MonoBehaviour _uiComponentGateway;
        protected Dictionary<GameObject, T> _gameObjectToComponents = new Dictionary<GameObject, T>();

        protected void InitializeWrapper(MonoBehaviour uiComponentGateway)
        {
            _uiComponentGateway = uiComponentGateway;
            _gameObjectToComponents = new Dictionary<GameObject, T>();
            Conversion.StoreChildComponents<T>(_uiComponentGateway.transform, ref _gameObjectToComponents);
        }

        protected T Get(GameObject componentObject)
        {
            if (_uiComponentGateway == null)
            {
                Debug.LogWarning(string.Format("{0} has not been initialized.", GetType().Name));
                return null;
            }

            T component;
            if (!_gameObjectToComponents.TryGetValue(componentObject, out component))
            {
                Debug.LogWarning(string.Format("No {0} sub component registered in {1}", typeof(T).Name, componentObject.name));
            }
            return component;
        }

        protected void Set(GameObject componentObject, Action<T> change)
        {
            T component = Get(componentObject);
            if (component != null)
            {
                change(component);
            }
        }
    }
}
