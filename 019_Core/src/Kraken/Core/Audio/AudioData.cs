namespace Kraken.Core.Audio
{
	/// <summary>
	/// A loaded sound, as held by the platform's audio manager
	/// </summary>
	public class AudioData
	{
	}
}
