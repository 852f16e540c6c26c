namespace Core.Common.Transitions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
    using Core.Data.GameEvents;
    using Core.Interfaces.Core.GameEvents;
    using Core.Resources;
    using Assets;
	using Core.Common.Attributes.Heist;
	using Core.Common.Objects.Data;
	using Core.Data.Heists;
	using Core.Data.Server;
	using Core.Data.Server.Town;
	using Core.Interfaces;
	using Core.Interfaces.Server;
	using Core.Interfaces.Server.Content;
	using Core.Interfaces.Towns.Instance;
	using Core.Interfaces.Transitions;

	/// <summary>
	/// Transition for loading the heist
	/// </summary>
	public class TownToHeistTransition : ITownToHeistTransition, ILoadingTransitionListener
	{
		/// <summary>
		/// Static list of listeners to the transition complete event
		/// </summary>
		private static readonly List<ITownToHeistTransitionListener> _Listeners = new List<ITownToHeistTransitionListener>();

		/// <summary>
		/// The mediator
		/// </summary>
		private IMediator _Mediator;

	    /// <summary>
	    /// Cache of town heist data (passed through so that the mediator has correct data at each step
	    /// </summary>
	    private TownHeistData _HeistData;

        /// <summary>
        /// Cache of the town ID (passed through so that the mediator has correct data at each step
        /// </summary>
	    private string _TownID;

        /// <summary>
        /// The loading transition
        /// </summary>
        private ILoadingTransition _LoadingTransition;

        /// <summary>
        /// Perform any necessary loading and feed into the heist initialising state
        /// </summary>
        public void Start(IMediator mediator, string townID, TownHeistData heistData)
		{
		    this._HeistData = heistData;
		    this._TownID = townID;
		    this._Mediator = mediator;
            
            this._LoadingTransition = this._Mediator.Create<ILoadingTransition>();
            this._LoadingTransition.RegisterListener(this);
            this._LoadingTransition.Start(this._Mediator);
        }

        /// <summary>
        /// Called when the loading transition has started and heist load order should start
        /// </summary>
        /// <param name="transition">Calling transition</param>
        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            var heistMetaData = LobbyScenarioData.GetData().Towns.SelectMany(s => s.Heists).ToArray().First(s => s.HeistID.Equals(this._HeistData.ID));
            var attributes = heistMetaData.ScenarioType.GetCustomAttribute<ScenarioAttribute>();

            var remoteContentLoader = this._Mediator.GetService<IServer>().Content;

            var downloadTracker = new DownloadTracker(remoteContentLoader);
            
            var assets = attributes.LoadData;
            List<Tuple<string, string>> scenarioPacks = new List<Tuple<string, string>>();
            for (var i = 0; i < attributes.LoadData.Length - 1; i += 2)
            {
                var pair = new Tuple<string, string>(assets[i], assets[i + 1]);
                scenarioPacks.Add(pair);
                downloadTracker.AddPack(new[] { new DownloadTracker.PackData(pair.Item1, pair.Item2) });
            }

            downloadTracker.AddPack(new[] { new DownloadTracker.PackData("Content/Graphics/CountDown.pack", "CountDown") });
            downloadTracker.AddPack(new[] { new DownloadTracker.PackData("Content/Graphics/HFUICore.pack", "HFUICore") });
            downloadTracker.AddPack(new[] { new DownloadTracker.PackData("Content/Graphics/HeistWide.pack", "HeistWide") });
            downloadTracker.AddPack(new[] { new DownloadTracker.PackData("Content/Audio/AHeistWide.pack", "AHeistWide") });

            downloadTracker.OnDownloadProgress += f =>
            {
                this._LoadingTransition.SetLoadProgress(f * 0.5f);
            };
            
            downloadTracker.OnDownloadComplete += () =>
            {
                var remoteLoader = new RemoteLoadingTracker(remoteContentLoader, false);
                remoteLoader.AddPacks(new[]
                {
                    new Tuple<string, string>("Content/Graphics/CountDown.pack", "CountDown"),
                    new Tuple<string, string>("Content/Graphics/HFUICore.pack", "HFUICore"),
                    new Tuple<string, string>("Content/Graphics/HeistWide.pack", "HeistWide"),
                    new Tuple<string, string>("Content/Audio/AHeistWide.pack", "AHeistWide")
                });

                remoteLoader.AddPacks(scenarioPacks.ToArray());

                remoteLoader.OnLoad((s, f) =>
                {
                    this._LoadingTransition.SetLoadProgress(0.5f + f * 0.5f);
                });

                remoteLoader.OnComplete(() =>
                {
                    this._LoadingTransition.Close();
                });

                remoteLoader.Run();
            };

            downloadTracker.Run();
        }

        /// <summary>
        /// Called when the loading transition has finished and the heist should be entered
        /// </summary>
        /// <param name="transition">Calling transition</param>
        public void OnTransitionComplete(ILoadingTransition transition)
        {
            this.Dispose();
            
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnLoadCompleted(this);
            }

            this._Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.HEIST, this._HeistData.ID));
        }

        #region INotifier
        /// <inheritdoc />
        public void RegisterListener(ITownToHeistTransitionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        /// <inheritdoc />
        public void DeregisterListener(ITownToHeistTransitionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Remove(listener);
        }

        #endregion

        /// <inheritdoc />
        public void Dispose()
        {
            this._LoadingTransition.Dispose();
        }
    }
}
