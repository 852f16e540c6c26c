/*
 * Heist UI counter for attempts against a maximum, with a text label; it can be reset.
 */
using Core.Interfaces.Core;
namespace Core.Interfaces.Heist.UI.Attempts
{
    public interface IHFUIAttemptsBar : IHFUIComponent,IResettable
    {
        int CurrentAttempts { get; }
        int MaxAttempts { get; }

        void SetAttempts(int attempts, int maxAttempts);
        void SetText(string label);
    }
}
