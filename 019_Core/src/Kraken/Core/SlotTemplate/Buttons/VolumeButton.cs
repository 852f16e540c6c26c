/*
 * Volume control, made visible on creation, that divides each positive inherited volume level by
 * _VolScale and logs every level at debug.
 */
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.Layout;

namespace Kraken.Core.SlotTemplate.Buttons
{
    public class VolumeButton : VolumeControl
    {
        private readonly float _VolScale = 1f;

        public VolumeButton(int z, Anchor anchor, string[] volSprites) : base(z, anchor, volSprites)
        {
            Visible = true;

            for (var a = 0; a < _VolLevels.Length; a++)
            {
                // With _VolScale at 1 each level is unchanged, so 0.5 stays 0.5; zero and negative
                // levels are skipped.
                if (_VolLevels[a] > 0) _VolLevels[a] = _VolLevels[a] / _VolScale;
                Logger.Log(Logger.LogType.DEBUG, $"Log Volume: {_VolLevels[a]}");
            }
        }
    }
}
