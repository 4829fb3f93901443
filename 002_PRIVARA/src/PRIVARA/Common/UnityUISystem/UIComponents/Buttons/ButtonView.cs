/*
 * A view typed to ButtonViewModel through UIView, adding no members.
 */
using UnityEngine;
using PRIVARA.Common.UnityUISystem.Core;
using EZData;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Buttons {
    public class ButtonView : UIView<ButtonViewModel> {
        
        

    }
}
