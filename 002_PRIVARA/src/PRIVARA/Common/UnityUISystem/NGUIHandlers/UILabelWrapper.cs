using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIHandlers
{
    /// <summary>
    /// Reads and writes the text of every UILabel found under a gateway behaviour, by GameObject.
    /// </summary>
    public class UILabelWrapper : UIComponentWrapper<UILabel>
    {
        public virtual void InitializeUILabelWrapper(MonoBehaviour uiComponentGateway)
        {
            InitializeWrapper(uiComponentGateway);
        }

        /// <summary>
        /// Empty when the object has no registered label.
        /// </summary>
        public virtual string GetLabelText(GameObject labelObject)
        {
            UILabel label = Get(labelObject);
            return label != null ? label.text : string.Empty;
        }

        public virtual void SetLabelText(GameObject labelObject, string text)
        {
            Set(labelObject, label => label.text = text);
        }
    }
}
