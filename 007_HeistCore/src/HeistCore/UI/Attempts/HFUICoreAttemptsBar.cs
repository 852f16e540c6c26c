/*
 * Shows an attempt count as a row of sprites, plus one text label. The constructor finds every
 * child sprite named after this object's Name plus "Node-" and a number, and stores each one in an
 * array at that number. SetAttempts clamps the count to the range zero to maxAttempts and lights
 * the first CurrentAttempts sprites. Reset sets the count to zero and hides every sprite.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Heist.UI.Attempts;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace HeistCore.UI.Attempts
{
    [ObjectTag("HFUICoreAttemptsBar")]
    public sealed class HFUICoreAttemptsBar : CustomObject, IHFUIAttemptsBar, IResettable
    {
        #region Fields
        private readonly Sprite[] _AttemptSprites;
        private TextPrinter _Label;
        #endregion

        #region IHFUIAttemptsBar
        public bool Active { get; set; }
        public int CurrentAttempts { get; private set; }
        public int MaxAttempts { get; set; }
        #endregion

        public HFUICoreAttemptsBar(ParsedPackage package) 
            : base(package)
        {
            _Label = Get<TextPrinter>();

            var nodes = GetAll<GameObject>().OfType<Sprite>().Where(s => s.Name.StartsWith($"{Name}Node-")).ToList();
            _AttemptSprites = new Sprite[nodes.Count];
            foreach (var node in nodes)
            {
                int index;
                // The text after "Node-" is the slot. With Name "Bar", the sprite "BarNode-2" goes
                // to index 2 of an array sized to the number of nodes found.
                int.TryParse(node.Name.Replace($"{Name}Node-", ""), out index);
                _AttemptSprites[index] = node;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void SetAttempts(int attempts, int maxAttempts)
        {
            CurrentAttempts = attempts;
            MaxAttempts = maxAttempts;

            if (CurrentAttempts < 0)
            {
                CurrentAttempts = 0;
            }
            if (CurrentAttempts > MaxAttempts)
            {
                CurrentAttempts = MaxAttempts;
            }

            for (var i = 0; i < _AttemptSprites.Length; i++)
            {
                // A sprite is lit only when its index is below the count and the bar itself is
                // Visible. For example, 2 of 3 shows indices 0 and 1.
                _AttemptSprites[i].Visible = Visible && i < CurrentAttempts;
            }
        }

        public void SetText(string label)
        {
            _Label.Text = label;
        }

        public void Reset()
        {
            CurrentAttempts = 0;
            foreach (var node in _AttemptSprites)
            {
                node.Visible = false;
            }
        }
    }
}
