/*
 * Builds the splash scene: it sizes the background sprite to the screen container and redraws the
 * version text on every update, using a version handler fetched through the mediator. SetMediator
 * must run before the first Update.
 */
#region

using System;
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Scenes;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Language;
using Kraken.Core.Layout;

#endregion

namespace LobbyCore.Startup
{
    /// <summary>
    /// Splash screen scene showing the application version and server.
    /// </summary>
    public sealed class SplashScene : Scene, ISplashScreen
    {
        private IMediator _Mediator;
        private readonly TextPrinter _AppVersionText;

        public SplashScene() : base("SplashScene", true, false)
        {
            // Gives the background the Zw part of the screen container's bounds, so it fills that
            // container.
            GetObjectFromScene<Sprite>("SplashBackground").Size = Container.GetContainerByName("ScreenContainer").Bounds.Zw;
            _AppVersionText = GetObjectFromScene<TextPrinter>("SplashScreen-AppVersionText");

            Visible = true;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            UpdateVersionText();
        }

        /// <summary>
        /// Until this is called, _Mediator is null and UpdateVersionText fails.
        /// </summary>
        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        private void UpdateVersionText()
        {
            var versionHandler = _Mediator.GetService<IVersionHandler>();

            // For example, GetVersion "1.2" and GetServer "eu" give "1.2-eu", which fills
            // placeholder {0} of the localized "AppVersionSplash" string.
            var version = $"{versionHandler.GetVersion()}-{versionHandler.GetServer()}";
            _AppVersionText.Text = string.Format(LanguageManager.GetString("AppVersionSplash"), version);
        }
    }
}
