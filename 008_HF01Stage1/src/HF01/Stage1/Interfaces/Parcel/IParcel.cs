/*
 * Contract for a parcel that can be shown, hit-tested, reset and disposed. It drops in,
 * highlights, can be destroyed, and notifies press and destroy listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;
using OpenTK;
using System;

namespace HF01.Stage1.Interfaces.Parcel
{
    public interface IParcel : IVisible, Kraken.Core.Interfaces.IDisposable, System.IDisposable, IResettable, IHitbox, INotifier<IParcelPressListener>, INotifier<IParcelDestroyListener>
    {
        int ID { get; set; }
        int Z { get; set; }
        bool Destroyed { get; }
        bool Active { get; set; }
        int SequenceID { get; set; }
        /// <summary>
        /// The scene's Intro counts calls to complete to know when every parcel has landed.
        /// </summary>
        void DropIn(Vector2 moveBy, Action complete);
        void Highlight(bool success);
        void StopHighlight();
        void Destroy();
    }

    public interface IParcelDestroyListener
    {
        void ParcelDestroyed(IParcel parcel);
    }

    public interface IParcelPressListener
    {
        void ParcelPressed(IParcel parcel);
    }
}
