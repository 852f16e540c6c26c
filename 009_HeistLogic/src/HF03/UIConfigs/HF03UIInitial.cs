/*
 * Names the initial UI configuration that Load and TS03Reset apply.
 */
using Core.Interfaces.Heist.UI.Configure;

namespace HF03.UIConfigs
{
    public class HF03UIInitial : IHFUIName
    {
        public string Name => "HF03UIConfig-Initial";
    }
}
