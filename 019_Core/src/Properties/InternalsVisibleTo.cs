using System.Runtime.CompilerServices;

// The Android platform layer derives from the engine's internal InputHandler and AssetLoader,
// fills SystemTypes with the engine's internal headless dummies and queues touches on InputManager.
[assembly: InternalsVisibleTo("Kraken.Android")]

// The Android host (examples/AndroidHost) prints what is shown: it reads the known scenes and the children of custom objects.
[assembly: InternalsVisibleTo("AndroidHost")]
