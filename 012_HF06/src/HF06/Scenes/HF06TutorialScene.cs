using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using ObjectBuilder.Attributes;
using Kraken.Core.Layout;
using System;

namespace HF06.Scenes
{
    /// <summary>
    /// Die Tutorial-Szene von HF06
    /// </summary>
    public class HF06TutorialScene : Scene, IResettable
    {

        #region Eigenschaften

        /// <summary>
        /// Das erste Tutorial-Feld
        /// </summary>
        public NinePatchTextBox TextBox { get; private set; }

        #endregion

        #region Konstruktor

        /// <summary>
        /// Erstellt die Tutorial-Szene und holt das Textfeld
        /// </summary>
        [ContentReadingConstructor]
        public HF06TutorialScene() : base("HF06TutorialScene", true, false)
        {
            // The text box is looked up once, at construction. "HF06Text" must therefore already
            // exist in the scene content when it is read.
            TextBox = this.Get<NinePatchTextBox>("HF06Text");
        }

        #endregion

        #region Events

        /// <summary>
        /// Aktualisiert den Tutorial Bereich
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
