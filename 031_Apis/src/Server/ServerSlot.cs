/*
 * Fetches and caches slot game metadata, a per-slot stakes table and the user's default stakes
 * from a remote games service, and also starts, ends and locates slot sessions through the same
 * server. Each cached getter follows one pattern: a pending dirty flag forces a refresh, the
 * callback joins a per-cache queue, and only the first queued caller either serves the cache or
 * issues a remote call. That call's response fills the cache, stamps the shared update time, tells
 * registered listeners and drains the queue. All three caches share one timestamp, so refreshing
 * any of them renews the expiry of the others.
 */
using System;

using Google.Apis.Requests;

using Newtonsoft.Json;

using Core.Common.Helper;
using Core.Data;
using Core.Data.Server.Slot;
using Core.Data.Server.Town;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Slot;

using QuateTro.Apis.Midavik.v1.Data;

using Server.Helper;

using SlotGameReference = QuateTro.Apis.Midavik.v1.Data.SlotGameReference;

namespace Server
{
	public class ServerSlot : IServerSlot
	{
		/// <summary>
		/// Keys into _DirtyFlags; SetDirty(true) marks all three, and each getter consumes only its
		/// own key.
		/// </summary>
		private const string SLOT_DIRTY = "Slot";
		private const string STAKES_DIRTY = "Stakes";
		private const string DEFAULT_STAKES_DIRTY = "Default_Stakes";

		private readonly Notifier<IServerSlotListener> _Notifier = new Notifier<IServerSlotListener>();
		private readonly Notifier<Action<SlotStaticData>> _StaticCallbacks = new Notifier<Action<SlotStaticData>>();
		private readonly Notifier<Action<StakeData>> _StakeCallbacks = new Notifier<Action<StakeData>>();
		private readonly Notifier<Action<StakeData>> _DefaultStakeCallbacks = new Notifier<Action<StakeData>>();
		private readonly DirtyFlags<string> _DirtyFlags = new DirtyFlags<string>();

		private readonly CoreServer _Server;
		private DateTime _LastUpdated;
		private string _StakeSlotId;
		/// <summary>
		/// True once the server-adjusted time since the last refresh of any cache exceeds
		/// ExpiryTime; with a five-minute expiry and a refresh six minutes ago, 6 &gt; 5, so the
		/// next getter fetches again.
		/// </summary>
		private bool OutOfDate => (ConversionMethods.AdjustedFromServer(DateTime.UtcNow) - _LastUpdated) > ExpiryTime;

		internal SlotStaticData SlotData { get; set; }
		internal StakeData StakeData { get; set; }
		internal StakeData DefaultStakeData { get; set; }

		internal TimeSpan ExpiryTime { get; set; }

		public Action<Type> OnMarkServiceDirty { get; set; }

		public ServerSlot( CoreServer server, TimeSpan expiryTime )
		{
			_Server = server;
			ExpiryTime = expiryTime;
		}

		/// <summary>
		/// Passing false leaves existing flags untouched; only true marks every key.
		/// </summary>
		public void SetDirty( bool isDirty )
		{
			if( isDirty )
			{
				_DirtyFlags.MarkAll();
			}
		}

		public void StartSlotSession( string slotId, Action onComplete )
		{
			_Server.RemoteMethod( () => _Server.ServerService.Midavik.Games.StartSlotSession( _Server.ClientGuid, slotId ), response => onComplete(), null );
		}

		public void GetSlotGameURL( string gameID, bool isStaging, Action<SlotGameURLResponse> onComplete )
		{
			// The request is built and configured before RemoteMethod so Staging and Platform are
			// set on the object the lambda returns.
			var urlRequester = _Server.ServerService.Midavik.Games.GetGameURL( _Server.ClientGuid, gameID );
			urlRequester.Staging = isStaging;
			urlRequester.Platform = _Server.Platform;
			_Server.RemoteMethod( () => urlRequester, response =>
			{
				onComplete( new SlotGameURLResponse
				{
					Success = response?.Success == true,
					GameURL = response?.GamePresentationURL
				} );
			}, null );
		}

		public void EndSlotSession( Action onComplete )
		{
			_Server.RemoteMethod( () => _Server.ServerService.Midavik.Games.EndSlotSession( _Server.ClientGuid ), response => onComplete(), null );
		}

		public void GetStaticSlotInfo( string id, Action<SlotStaticData> onComplete, bool forced )
		{
			// A pending dirty flag turns this call into a forced refresh whatever the caller
			// passed.
			if( _DirtyFlags.Consume( SLOT_DIRTY ) )
			{
				forced = true;
			}

			lock( _StaticCallbacks )
			{
				// Queued callbacks mean an earlier call is already serving or fetching, so this
				// caller only waits in the queue and receives that result, even when its id or
				// forced flag differs.
				if( _StaticCallbacks.Any() )
				{
					_StaticCallbacks.Add( onComplete );
					return;
				}

				_StaticCallbacks.Add( onComplete );
			}

			// Cached data is reused only for the same non-empty id, within ExpiryTime, and when no
			// refresh was forced.
			if( !String.IsNullOrEmpty( SlotData.Id ) && SlotData.Id == id && !OutOfDate && !forced )
			{
				lock( _StaticCallbacks )
				{
					_StaticCallbacks.Invoke<Action<SlotStaticData>>( s => s?.Invoke( SlotData ) );
					_StaticCallbacks.Clear();
				}
				return;
			}

			_Server.RemoteMethod( () => _Server.ServerService.Midavik.Games.Getgameinfo( id ), response =>
			{
				SlotData = response.ToData();
				_LastUpdated = ConversionMethods.AdjustedFromServer( DateTime.UtcNow );
				// Listeners hear about the update before queued callbacks run; clearing the queue
				// under the lock lets the next call start a fresh request.
				_Notifier.Invoke<IServerSlotDataListener>( s => s.OnSlotDataUpdated( response.ToData() ) );

				lock( _StaticCallbacks )
				{
					_StaticCallbacks.Invoke<Action<SlotStaticData>>( s => s?.Invoke( response.ToData() ) );
					_StaticCallbacks.Clear();
				}
			}, null );
		}

		public void GetUserDefaultStakes( Action<StakeData> onComplete, bool forced )
		{
			if( _DirtyFlags.Consume( DEFAULT_STAKES_DIRTY ) )
			{
				forced = true;
			}

			lock( _DefaultStakeCallbacks )
			{
				if( _DefaultStakeCallbacks.Any() )
				{
					_DefaultStakeCallbacks.Add( onComplete );
					return;
				}

				_DefaultStakeCallbacks.Add( onComplete );
			}

			if( DefaultStakeData != null && !OutOfDate && !forced )
			{
				lock( _DefaultStakeCallbacks )
				{
					_DefaultStakeCallbacks.Invoke<Action<StakeData>>( s => s?.Invoke( DefaultStakeData ) );
					_DefaultStakeCallbacks.Clear();
				}
				return;
			}

			// Default stakes use the fixed "standard" table key in place of a slot id.
			_Server.RemoteMethod( () => _Server.ServerService.Midavik.Games.GetStakesTable( _Server.ClientGuid, "standard" ), response =>
			{
				DefaultStakeData = response.ToData();
				_LastUpdated = ConversionMethods.AdjustedFromServer( DateTime.UtcNow );
				_Notifier.Invoke<IServerSlotStakeListener>( s => s.OnDefaultStakeDataUpdated( response.ToData() ) );

				lock( _DefaultStakeCallbacks )
				{
					_DefaultStakeCallbacks.Invoke<Action<StakeData>>( s => s?.Invoke( response.ToData() ) );
					_DefaultStakeCallbacks.Clear();
				}
			}, null );
		}

		public void GetSlotStakes( Action<StakeData> onComplete, string slotId, bool forced )
		{
			if( _DirtyFlags.Consume( STAKES_DIRTY ) )
			{
				forced = true;
			}

			lock( _StakeCallbacks )
			{
				if( _StakeCallbacks.Any() )
				{
					_StakeCallbacks.Add( onComplete );
					return;
				}

				_StakeCallbacks.Add( onComplete );
			}

			StakeData data = StakeData;

			// Stakes are cached for one slot at a time; asking for a slotId other than
			// _StakeSlotId fetches and replaces the cache.
			if( data != null && _StakeSlotId == slotId && !OutOfDate && !forced )
			{
				lock( _StakeCallbacks )
				{
					_StakeCallbacks.Invoke<Action<StakeData>>( s => s?.Invoke( StakeData ) );
					_StakeCallbacks.Clear();
				}
				return;
			}

			_Server.RemoteMethod( () => _Server.ServerService.Midavik.Games.GetStakesTable( _Server.ClientGuid, slotId ), response =>
			{
				StakeData = response.ToData();
				// Recording the slot id with the table lets the guard above tell whose stakes are
				// cached.
				_StakeSlotId = slotId;
				_LastUpdated = ConversionMethods.AdjustedFromServer( DateTime.UtcNow );
				_Notifier.Invoke<IServerSlotStakeListener>( s => s.OnSlotStakeDataUpdated( response.ToData(), slotId ) );

				lock( _StakeCallbacks )
				{
					_StakeCallbacks.Invoke<Action<StakeData>>( s => s?.Invoke( response.ToData() ) );
					_StakeCallbacks.Clear();
				}
			}, null );
		}

		public void RegisterListener( IServerSlotListener listener )
		{
			_Notifier.Register( listener );
		}

		public void DeregisterListener( IServerSlotListener listener )
		{
			_Notifier.Deregister( listener );
		}
	}
}
