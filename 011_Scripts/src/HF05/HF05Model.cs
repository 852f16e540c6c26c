/*
 * Holds the locker-sequence game's state. ParseData reads the server string through the hotel
 * parser and keeps one highlight sequence per stage, a flat cash value per success and the attempt
 * limit. Callers then cycle through SequenceStarted, GetSequence, SequenceComplete and
 * EndOfSequence. A successful sequence adds LockerValue to CurrentWin and moves on to the next
 * stage's sequence, while a failed one keeps the same sequence for the retry. Every completion
 * counts one attempt, capped at MaxAttempts.
 */
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using HeistReaders.Heists;
using Object = Kraken.Core.Object;

namespace HF05
{
	public class HF05Model : IHeistModel
	{
		private Hf05HotelParser _Model;

		private int[] _TutorialSequence;

		private long[] _WinValues;

		private int[][] _Sequences;

		private int _SequenceIndex;

		[Editable(Value = "0.75", Min = "0", Max = "10", Description = "Seconds highlighting selected Locker.")]
		public float HighlightSeconds { get; set; } = 0.75f;

		[Editable(Value = "4", Min = "1", Max = "4", Description = "Lockers for first stage.")]
		public int Stage1LockerCount { get; set; } = 4;

		[Editable(Value = "5", Min = "1", Max = "5", Description = "Lockers for second stage.")]
		public int Stage2LockerCount { get; set; } = 5;

		[Editable(Value = "6", Min = "1", Max = "6", Description = "Lockers for third stage.")]
		public int Stage3LockerCount { get; set; } = 6;

		[Editable(Value = "7", Min = "1", Max = "7", Description = "Lockers for forth stage.")]
		public int Stage4LockerCount { get; set; } = 7;

		[Editable(Value = "8", Min = "1", Max = "8", Description = "Lockers for fifth stage.")]
		public int Stage5LockerCount { get; set; } = 8;

		[HeistTutorial]
		public bool TutorialActive { get; set; } = true;

		public long CurrentWin { get; private set; }

		public long MaxWin { get; private set; }

		/// <summary>
		/// Computed in double so the ratio isn't truncated; for example, 300 won of 1200 gives
		/// 0.25.
		/// </summary>
		public double PercentageWon => (double)CurrentWin / (double)MaxWin;

		public long GetStarsWon()
		{
			return _Model.StarsWon(CurrentWin);
		}

		public void ParseData(string serverString, long maxWin)
		{
			_Model = new Hf05HotelParser();
			_Model.Read(serverString, maxWin);

			MaxWin = maxWin;

			// Each parser sequence is copied into its own array, one per stage, indexed by
			// _SequenceIndex.
			_Sequences = _Model.LockersToHighlight.Select(s => s.ToArray()).ToArray();
			_SequenceIndex = 0;
			CurrentAttempts = 0;
			MaxAttempts = _Model.Attempts;

			_WinValues = new long[_Sequences.Length];
			// The server sequence lengths overwrite the editable stage counts for the first five
			// stages only. Every stage pays the same CashPerSuccess.
			for (var i = 0; i < _WinValues.Length; i++)
			{
				if (i == 0)
				{
					Stage1LockerCount = _Sequences[i].Length;
				}
				else if (i == 1)
				{
					Stage2LockerCount = _Sequences[i].Length;
				}
				else if (i == 2)
				{
					Stage3LockerCount = _Sequences[i].Length;
				}
				else if (i == 3)
				{
					Stage4LockerCount = _Sequences[i].Length;
				}
				else if (i == 4)
				{
					Stage5LockerCount = _Sequences[i].Length;
				}
				_WinValues[i] = _Model.CashPerSuccess;
			}

			// The tutorial sequence is fixed and does not depend on server data; its last entry is
			// the locker the tutorial opens.
			_TutorialSequence = new[] { 2, 1, 5 };
		}

		public int[] GetTutorialSequence()
		{
			return _TutorialSequence;
		}

		/// <summary>
		/// Valid only while _SequenceIndex is below the number of parsed sequences.
		/// </summary>
		public long LockerValue => _WinValues[_SequenceIndex];

		public int CurrentAttempts { get; private set; }

		public int MaxAttempts { get; private set; }

		/// <summary>
		/// Keeps the first count-1 entries and then always appends the sequence's final entry, so
		/// trimming never drops the last locker. For example, highlight {3,7,1,4,6} with a count of
		/// 3 gives {3,7,6}. An index above 4 leaves the count at 0, which returns only the last
		/// entry. The sequence must be non-empty for Last to succeed.
		/// </summary>
		public int[] GetSequence()
		{
			var highlight = _Sequences[_SequenceIndex];
			var sequences = new System.Collections.Generic.List<int>();

			var sequenceLockerCount = 0;
			switch (_SequenceIndex)
			{
				case 0:
					sequenceLockerCount = System.Math.Min(Stage1LockerCount, highlight.Length);
					break;
				case 1:
					sequenceLockerCount = System.Math.Min(Stage2LockerCount, highlight.Length);
					break;
				case 2:
					sequenceLockerCount = System.Math.Min(Stage3LockerCount, highlight.Length);
					break;
				case 3:
					sequenceLockerCount = System.Math.Min(Stage4LockerCount, highlight.Length);
					break;
				case 4:
					sequenceLockerCount = System.Math.Min(Stage5LockerCount, highlight.Length);
					break;
			}

			for (var i = 0; i < sequenceLockerCount - 1; i++)
			{
				sequences.Add(highlight[i]);
			}
			sequences.Add(highlight.Last());

			return sequences.ToArray();
		}

		public void SequenceStarted()
		{
			SequenceSuccesful = false;
		}

		public bool SequenceSuccesful { get; private set; }

		/// <summary>
		/// The win is added using the current stage's LockerValue before EndOfSequence advances the
		/// index.
		/// </summary>
		public void SequenceComplete(bool success)
		{
			SequenceSuccesful = success;
			if (SequenceSuccesful)
			{
				CurrentWin += LockerValue;
			}

			CurrentAttempts++;
			if (CurrentAttempts > MaxAttempts)
			{
				CurrentAttempts = MaxAttempts;
			}
		}

		/// <summary>
		/// Only a success advances to the next sequence; after a failure the same sequence is
		/// replayed.
		/// </summary>
		public void EndOfSequence()
		{
			if (!SequenceSuccesful)
				return;

			_SequenceIndex++;
		}
	}
}
