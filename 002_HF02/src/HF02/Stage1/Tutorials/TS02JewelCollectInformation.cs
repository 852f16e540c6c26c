/*
 * Shows the "Grab the loot!" prompt before jewel collection and ends at once. It reads the
 * tutorial compartment stored by TS02GlassSmashInteraction, so it must run after that state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;

using HeistCore.States;

using HF02.Scenes;
using HF02.Stage1.Interfaces;

#endregion

namespace HF02.Stage1.Tutorials
{
    [UnSkippable]
    public sealed class TS02JewelCollectInformation : TutorialState
    {
        public TS02JewelCollectInformation() : base("TSJewelCollectInformation")
        {
        }

        #region Private Members

        private NinePatchTextBox _TxtBox;
        private List<IJewel> _Jewels;

        #endregion

        protected override void OnEnter()
        {
            base.OnEnter();
            _TxtBox = GetScene<HF02TutorialScene>().TextBox;
            var scene = GetScene<HF02TutorialScene>();
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Grab the loot!", TimeSpan.FromSeconds(0.2));
            // Dereferences TutorialCompartment, so this throws if that property was never set.
            _Jewels = scene.TutorialCompartment.Jewels.Where(j => j.Collected == false).ToList();
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Jewels.Clear();
        }
    }
}
