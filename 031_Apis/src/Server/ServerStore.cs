/*
 * Fetches the store data from the app-details service and caches it for ExpiryTime, merging
 * concurrent requests into one. The first caller queues its callback and either serves the cache
 * or sends a request; later callers only join the queue. The response fills the cache, stamps
 * _LastUpdated, notifies store listeners and then drains the queue.
 */
using System;
using System.Linq;

using Google.Apis.Requests;

using Core.Common.Helper;
using Core.Data.Server.Store;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Store;

using Server.Helper;

namespace Server
{
	public class ServerStore : IServerStore
	{
		private const string STORE_DIRTY = "Store";

		private readonly Notifier<IServerStoreListener> _Notifier = new Notifier<IServerStoreListener>();
		private readonly Notifier<Action<StoreServerData>> _ServerData = new Notifier<Action<StoreServerData>>();
		private readonly DirtyFlags<string> _DirtyFlags = new DirtyFlags<string>();

		private readonly CoreServer _Server;
		private DateTime _LastUpdated;
		private bool OutOfDate => (ConversionMethods.AdjustedFromServer( DateTime.UtcNow ) - _LastUpdated) > ExpiryTime;

		internal StoreServerData StoreData { get; set; }

		internal TimeSpan ExpiryTime { get; set; }

		public Action<Type> OnMarkServiceDirty { get; set; }

		public ServerStore( CoreServer server, TimeSpan expiryTime )
		{
			_Server = server;
			ExpiryTime = expiryTime;
		}

		public void SetDirty( bool isDirty )
		{
			if( isDirty )
			{
				_DirtyFlags.MarkAll();
			}
		}

		public void GetStoreData( Action<StoreServerData> onComplete, bool forced )
		{
			// A pending dirty flag, set through SetDirty(true), forces this call to refetch.
			if( _DirtyFlags.Consume( STORE_DIRTY ) )
			{
				forced = true;
			}

			lock( _ServerData )
			{
				// A non-empty queue means an earlier call is already serving or fetching, so this
				// callback simply waits for that result.
				if( _ServerData.Any() )
				{
					_ServerData.Add( onComplete );
					return;
				}

				_ServerData.Add( onComplete );
			}


			if( StoreData != null && !OutOfDate && !forced )
			{
				lock( _ServerData )
				{
					_ServerData.Invoke<Action<StoreServerData>>( s => s?.Invoke( StoreData ) );
					_ServerData.Clear();
				}
				return;
			}

			// Guid and Platform are set on the request before RemoteMethod, which only receives a
			// lambda returning this prepared object.
			var data = _Server.ServerService.Midavik.Appdetails.Getstoredata();
			data.Guid = _Server.ClientGuid;
			data.Platform = _Server.Platform;

			_Server.RemoteMethod( () => data, storeResponse =>
			{
				StoreData = storeResponse.ToData();
				_LastUpdated = ConversionMethods.AdjustedFromServer( DateTime.UtcNow );
				_Notifier.Invoke<IServerStoreDataListener>( listener => listener.OnStoreDataUpdated( storeResponse.ToData() ) );
				lock( _ServerData )
				{
					_ServerData.Invoke<Action<StoreServerData>>( s => s?.Invoke( storeResponse.ToData() ) );
					// Clearing inside the lock leaves an empty queue, so the next call issues its
					// own fetch or cache hit.
					_ServerData.Clear();
				}
			}, null );
		}

		public void RegisterListener( IServerStoreListener listener )
		{
			_Notifier.Register( listener );
		}

		public void DeregisterListener( IServerStoreListener listener )
		{
			_Notifier.Deregister( listener );
		}
	}
}
