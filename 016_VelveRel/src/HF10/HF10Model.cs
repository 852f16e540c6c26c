/*
 * Holds the heist's editable timing and hitbox settings and tracks how much the player has won.
 * ParseData builds a Hf10ShopParser from the server string. It copies the parser's per-item cash
 * values into an array and overwrites the timer and the min/max shopkeeper timings with the
 * server's values. ItemCollected then pays those values out in order, adding each to CurrentWin
 * and raising ClothesCollected once the list is used up. ParseData must run before ItemCollected
 * or GetStarsWon, because both read fields that only ParseData assigns.
 */
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using HeistReaders.Heists;

namespace HF10
{
    public class HF10Model : IHeistModel
    {
#region Model
        
        [EditableAttribute(Value = "30", Min = "1", Max = "9999", Description = "Timer duration (Seconds)")]
        public float TimerSeconds { get; set; } = 30f;

        [EditableAttribute(Value = "80", Min = "1", Max = "9999", Description = "Item hitbox min width (Pixels)")]
        public float MinHitBoxWidth { get; set; } = 80f;
        [EditableAttribute(Value = "80", Min = "1", Max = "9999", Description = "Item hitbox min height (Pixels)")]
        public float MinHitBoxHeight { get; set; } = 80f;

        [EditableAttribute(Value = "1", Min = "0.1", Max = "9999", Description = "Min Shopkeeper Alert time (seconds)")]
        public float MinAlertTime { get; set; } = 1f;

        [EditableAttribute(Value = "4", Min = "0.1", Max = "9999", Description = "Max Shopkeeper Alert time (seconds)")]
        public float MaxAlertTime { get; set; } = 4f;

        [EditableAttribute(Value = "1", Min = "0.1", Max = "9999", Description = "Min Shopkeeper Distracted time (seconds)")]
        public float MinDistractTime { get; set; } = 1f;

        [EditableAttribute(Value = "3", Min = "0.1", Max = "9999", Description = "Max Shopkeeper Distracted time (seconds)")]
        public float MaxDistractTime { get; set; } = 3f;

        [EditableAttribute(Value = "1", Min = "0.1", Max = "9999", Description = "Min Shopkeeper Peek time (seconds)")]
        public float MinPeekTime { get; set; } = 1f;
        [EditableAttribute(Value = "2", Min = "0.1", Max = "9999", Description = "Max Shopkeeper Peek time (seconds)")]
        public float MaxPeekTime { get; set; } = 2f;

        public long CurrentWin { get; private set; }
        public long MaxWin { get; private set; }

        /// <summary>
        /// Double division, so 250 won of 1000 gives 0.25; when MaxWin is 0 the result is infinity
        /// or NaN rather than an exception.
        /// </summary>
        public double PercentageWon => (double) CurrentWin / (double) MaxWin;

        /// <summary>
        /// Each read builds a new two-element array in the form {min, max}, so changes made to a
        /// returned array are not kept.
        /// </summary>
        public float[] DistractedRange => new[] {MinDistractTime, MaxDistractTime};
        public float[] AlertRange => new[] {MinAlertTime, MaxAlertTime};
        public float[] PeekRange => new[] {MinPeekTime, MaxPeekTime};

        #endregion

        private Hf10ShopParser _Model;

        /// <summary>
        /// Public field holding the value of the item collected most recently, set by
        /// ItemCollected.
        /// </summary>
        public long CashPerClothes;

        /// <summary>
        /// Position of the next value to pay out from _ClothesVaues; it starts at 0 and only
        /// ItemCollected advances it.
        /// </summary>
        private int _ClothesIndex;
        private long[] _ClothesVaues;

        public bool ClothesCollected { get; private set; }

        public void ItemCollected()
        {
            // The post-increment reads the current slot and then advances; with values {100, 200}
            // the first call pays 100 and the second pays 200 and leaves the index at 2.
            CashPerClothes = _ClothesVaues[_ClothesIndex++];
            CurrentWin += CashPerClothes;

            // The flag becomes true on the call that uses the last value, because the index then
            // equals the array length.
            ClothesCollected = _ClothesIndex >= _ClothesVaues.Length;
        }

        public long GetStarsWon()
        {
            // Star calculation is left to the parser, which receives the total won so far.
            return _Model.StarsWon(CurrentWin);
        }
        
        [HeistTutorialAttribute]
        public bool TutorialActive { get; set;} = true;

        [EditableAttribute(Value = "5", Min = "1", Max = "40", Description = "How many items to collect (Tutorial)")]
        public int TutorialCollections { get; set; } = 5;

        public void ParseData(string serverString, long maxWin)
        {
            // A new parser is created on every call, so values from a previous parse do not carry
            // over.
            _Model = new Hf10ShopParser();

            _Model.Read(serverString, maxWin);

            // ToArray takes a fixed copy of the sequence for ItemCollected to index into.
            _ClothesVaues = _Model.CashPerClothes.ToArray();

            MaxWin = maxWin;
            // The server's duration replaces the 30-second default that the attribute declares.
            TimerSeconds = _Model.Duration;
            
            // Each timing pair from the parser is read as index 0 for the minimum and index 1 for
            // the maximum.
            MinAlertTime = _Model.AlertTime[0];
            MaxAlertTime = _Model.AlertTime[1];

            MinDistractTime = _Model.DistractedTime[0];
            MaxDistractTime = _Model.DistractedTime[1];

            MinPeekTime = _Model.PeekTime[0];
            MaxPeekTime = _Model.PeekTime[1];
        }
    }
}
