namespace HF08.Stage1.Interfaces
{
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Interface for passengers.
    /// </summary>
    public interface IPassenger : INameable, IDisposable
    {
        /// <summary>Gets whether the passenger is complete.</summary>
        bool IsComplete { get; }

        /// <summary>Makes the passenger run.</summary>
        void Run();
    }
}
