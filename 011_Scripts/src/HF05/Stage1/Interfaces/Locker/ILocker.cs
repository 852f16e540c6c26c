/*
 * A pressable locker whose ID keys it in the sequencer's dictionary, with its step in the shown
 * sequence, highlight states, and press and open notifications.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;

namespace HF05.Stage1.Interfaces.Locker
{
    public interface ILocker : ITranslatable, IVisible, IResettable, IHitbox, IEnable, INotifier<ILockerPressListener>, INotifier<ILockerOpenListener>
    {
        int ID { get; set; }
        bool IsOpen { get; }
        int SequenceID { get; set; }

        void Highlight(bool success);
        void Open();
        void StopHighlight();
    }
}
