/*
 * Declares a crow ambient that can be positioned by initial offset, scaled and sped up.
 */
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.Interfaces;
using OpenTK;

namespace T01.Interfaces.Ambients
{
	public interface ICrow : IAmbient, IVisible
	{
        void SetInitialOffset(Vector2 offset);
        void SetScale(Vector2 scale);
        void SetSpeed(float speed);
	}
}
