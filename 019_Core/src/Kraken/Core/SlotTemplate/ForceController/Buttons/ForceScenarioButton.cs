/*
 * A ForceButton with nothing added, built by ForceScenario.CreateForceButton for each scenario.
 */
namespace Kraken.Core.SlotTemplate.ForceController.Buttons
{
    class ForceScenarioButton : ForceButton
    {

        public ForceScenarioButton(string forcerName, ForceCategory forceCategory)
            : base(forcerName, forceCategory)
        {
        }
    }
}
