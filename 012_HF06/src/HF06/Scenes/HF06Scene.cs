using System;
using HF06.Stage1.Interfaces.Crate;
using Kraken.Core;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Core.Common.Helper;
using Core.Interfaces.Core;

namespace HF06.Scenes
{
    /// <summary>
    /// Die eigentliche Spiel-Szene von HF06
    /// </summary>
    public class HF06Scene : Scene, IResettable
    {
        #region Felder

        /// <summary>
        /// Der Tweener für die Animationen
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);

        #endregion


        #region Konstruktor

        /// <summary>
        /// Erstellt die Spiel-Szene
        /// </summary>
        [ObjectBuilder.Attributes.ContentReadingConstructor]
        public HF06Scene() : base("HF06Scene", true, false)
        {
        }

        #endregion


        #region Methoden

        /// <summary>
        /// Shows the crate text, then runs two overlapping tweens. The light switch rises 500 units
        /// over 0.5s and is hidden when it arrives. The black overlay waits 0.5s and then fades
        /// over 0.2s, so the fade begins as the switch leaves.
        /// </summary>
        public void Intro(Action action)
        {
            //Anweisung einblenden
            this.Get<ICrate>().ShowText();

            //Licht Schalter schwingt nach obende und Sichtbarkeit wird ausgeblendet
            var lightSwitch = GetObjectFromScene<Sprite>("HF06LightSwitch");
            var newLightOffset = lightSwitch.Offset + new Vector2(0,-500);
            _Tweener.Tween(lightSwitch, new { Offset = newLightOffset }, 0.5f).Ease(Ease.BackIn).OnComplete(() => { lightSwitch.Visible = false; });

            //Schwarze Blende löst sich aus
            var black = GetObjectFromScene<Sprite>("HF06Black");
            _Tweener.Tween(black, new { Alpha = 0 }, 0.2f, 0.5f).OnComplete(() =>
            {
                black.Visible = false;
                // The callback runs only after the overlay is fully faded and hidden, about 0.7s
                // after Intro is called.
                action();
            });

        }

        #endregion

        #region Events

        /// <summary>
        /// Aktualisiert den Stage1 Spiel Bereich
        /// </summary>
        /// <param name="timeSinceLastUpdate"></param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }



        /// <summary>
        /// Forwards the reset to every IResettable that GetAll returns for this scene.
        /// </summary>
        public void Reset()
        {
            foreach (var i in this.GetAll<IResettable>())
            {
                i.Reset();
            }
        }
        #endregion

    }
}
