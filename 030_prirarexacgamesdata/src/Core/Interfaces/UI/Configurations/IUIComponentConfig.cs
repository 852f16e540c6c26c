/*
 * Configuration for one named UI object, applied to a component under a config id and a
 * scene-enabled flag.
 */
using Core.Interfaces.UI.Components;

namespace Core.Interfaces.UI.Configurations
{
    public interface IUIComponentConfig
    {
        string ObjectName { get; }

        void Apply(string configId, IUIComponent component, bool sceneEnabled);
    }
}
