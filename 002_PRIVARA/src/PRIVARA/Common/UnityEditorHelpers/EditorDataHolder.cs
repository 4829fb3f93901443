using PRIVARA.Common.UnityHelpers;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace PRIVARA.Common.UnityEditorHelpers 
{ 
    public class EditorDataHolder<T> :  DataHolder<T> where T : ScriptableObject
    {
        #region Public Methods

        public EditorDataHolder(EditorClassInfo classInfo)
            : base(classInfo)
        {
        }
        #endregion
    }

}
