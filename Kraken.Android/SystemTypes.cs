using Kraken.Core.GameLogic;
using Kraken.Core.Platform.Rating;
using CoreTypes = Kraken.Core.SystemTypes;

namespace Kraken.Android
{
	/// <summary>
	/// Found by the engine as "Kraken.Android.SystemTypes, Kraken.Android" when it starts; its static
	/// constructor tells the engine the Android types to create
	/// </summary>
	public static class SystemTypes
	{
		static SystemTypes()
		{
			GameCore.CurrentGameMode = GameCore.GameMode.ANDROID;

			CoreTypes.IO = typeof(AndroidIo);
			CoreTypes.Pal = typeof(AndroidPal);
			CoreTypes.InputInputHandler = typeof(AndroidInputHandler);
			CoreTypes.AssetsAssetLoader = typeof(AndroidAssetLoader);
			CoreTypes.PurchaseHandler = typeof(AndroidPurchaseHandler);
			RatingManager.Instance._Handler = new AndroidRatingHandler();

			//No renderer or audio device is rebuilt: the engine's headless dummies stand for them
			CoreTypes.GLFunctions = typeof(HeadlessGLFunctions);
			CoreTypes.GraphicsWindowInstance = typeof(Kraken.Core.Debugging.Dummy.Graphics.WindowInstance);
			CoreTypes.AudioManager = typeof(Kraken.Core.Debugging.Dummy.Audio.AudioManager);
		}
	}
}
