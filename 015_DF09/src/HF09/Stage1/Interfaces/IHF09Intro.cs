/*
 * Intro animation contract: Start runs it, then listeners receive OnCovered and OnComplete
 * notifications.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace HF09.Stage1.Interfaces {
    public interface IHF09Intro : IVisible, INotifier<IHF09IntroListener> {
        void Start();
    }

    public interface IHF09IntroListener {
        void OnCovered(IHF09Intro intro);
        void OnComplete(IHF09Intro intro);
    }
}
