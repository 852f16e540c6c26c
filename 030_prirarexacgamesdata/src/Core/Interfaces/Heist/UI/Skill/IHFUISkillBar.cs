/*
 * Heist skill bar with a read-write float Progress, a winning range given as a min and a max, and
 * a text label.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Heist.UI.Skill
{
    public interface IHFUISkillBar : IHFUIComponent
    {
        float Progress { get; set; }

        void SetWinRange(float minSkill, float maxSkill);
        void SetText(string label);
    }
}
