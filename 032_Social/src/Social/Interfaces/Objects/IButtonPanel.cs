/*
 * Declares a UI component that receives a list of social buttons to show.
 */
using System.Collections.Generic;
using Core.Interfaces.UI.Components;

namespace Social.Interfaces.Objects
{
    public interface IButtonPanel : IUIComponent
    {
        void SetButtons(List<ISocialButton> buttons);
    }
}
