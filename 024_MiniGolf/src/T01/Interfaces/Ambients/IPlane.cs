/*
 * Declares a plane ambient whose scale and speed can be set before it is shown.
 */
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.Interfaces;
using OpenTK;

namespace T01.Interfaces.Ambients
{
	public interface IPlane : IAmbient, IVisible
    {
        void SetScale(Vector2 scale);
        void SetSpeed(float speed);
    }
}
