/*
 * Wraps a loaded package object as a loading indicator whose only behavior is replacing the text
 * of its text printer through SetText; it does nothing per frame.
 */
using System;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Store.Objects;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("LoadingVisual")]
    public sealed class LoadingVisual : CustomObject, ILoadingVisual
    {
        #region Members

        private readonly TextPrinter _LoadingText;
        #endregion

        public LoadingVisual(ParsedPackage package) : base(package, true, true)
        {
            // The cast to string selects the name-based lookup overload rather than a predicate
            // one; the printer is fetched once here and reused by every SetText call.
            _LoadingText = Get<TextPrinter>((string)null);
        }

        #region ILoadingVisual Implementation

        public void SetText(string text)
        {
            _LoadingText.Text = text;
        }
        #endregion

        /// <summary>
        /// Left empty: the displayed text changes only when SetText is called.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
