/*
 * Profiles a fixed run of game rounds and writes them to a CSV file under the application's base
 * directory. Each StartGameRound bumps the round counter and stamps a start time, GameRoundFound
 * stores the round's total win, and EndGameRound appends a record whose duration is measured only
 * once the counter passes _ProfiledGames. TurboMode stays true until that count is reached. Once
 * _TotalGamesToPlay rounds have been counted, EndGameRound writes the records and KillGame becomes
 * true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.PlatformMonitor
{
    /// <summary>
    /// One output row; ToString joins Number, Duration, Link as 1 or 0, and TotalWin with colons,
    /// e.g. an untimed round 5 prints 5:0:0: followed by the win.
    /// </summary>
    internal struct CatCRoundData
    {
        public long Number;
        public double Duration;
        public bool Link;
        public Currency TotalWin;

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2}:{3}", Number, Duration, Link ? 1 : 0, TotalWin);
        }
    }

    public class CatCMonitor : BasePlatformMonitor
    {
        #region Properties

        public override bool KillGame => _KillGame;
        /// <summary>
        /// True while the counter is below 101000 and false from round 101000 on.
        /// </summary>
        public override bool TurboMode => _CurrentGameRoundNumber < _ProfiledGames;

        #endregion

        #region Fields

        private DateTime _CurrentGameRoundStartTime;
        private bool _Recording;
        private long _CurrentGameRoundNumber;

        private readonly List<CatCRoundData> _GameRoundData = new List<CatCRoundData>();

        private readonly string _GameName;
        private readonly Currency _Stake;
        private readonly int _RTP;
        private readonly string _FilePath;

        private Currency _GameRoundWinnings;

        /// <summary>
        /// Rounds whose counter is above _ProfiledGames, 12880 of them up to this limit, get
        /// measured durations.
        /// </summary>
        private readonly int _TotalGamesToPlay = 113880;
        private readonly int _ProfiledGames = 101000;

        private bool _KillGame = false;
        #endregion

        #region Constructors

        public CatCMonitor(string gameName, Currency stake, int rtp, string fileName = null)
        {
            _GameName = gameName;
            _Stake = stake;
            _RTP = rtp;
            // Long names are cut to 10 characters, keeping the first nine and the last: a
            // 15-character name loses indices 9 to 13. Only the file name uses the cut name;
            // _GameName already holds the full one.
            if (gameName.Length > 10)
            {
                gameName = gameName.Remove(9, gameName.Length - 10);
            }

            // An explicit fileName replaces the generated name entirely.
            var gamename = fileName ?? gameName + "_CatC_Data.csv";
            _FilePath = AppDomain.CurrentDomain.BaseDirectory + gamename;
        }

        #endregion

        #region BasePlatformMonitor Implementation

        public override void GameRoundFound(ISlotGameStats data)
        {
            // Only the last win reported before EndGameRound is recorded; if none arrives for a
            // round, the previous round's win is reused.
            _GameRoundWinnings = data.TotalWin;
        }

        public override void StartGameRound()
        {
            _CurrentGameRoundStartTime = DateTime.Now;
            _CurrentGameRoundNumber++;
            if (_Recording) return;
            _Recording = true;
        }

        public override void EndGameRound()
        {
            // Rounds up to and including _ProfiledGames record 0 ms.
            var gameRoundDuration = _CurrentGameRoundNumber > _ProfiledGames ? (DateTime.Now - _CurrentGameRoundStartTime).TotalMilliseconds : 0;
            // Number follows the list length, not _CurrentGameRoundNumber, so it counts
            // EndGameRound calls from 1.
            _GameRoundData.Add(new CatCRoundData
                               {
                                   Number = _GameRoundData.Count + 1,
                                   Duration = gameRoundDuration,
                                   Link = false,
                                   TotalWin = _GameRoundWinnings
                               });
            // Stays true on every later EndGameRound, so further rounds rewrite the whole file.
            if (_CurrentGameRoundNumber >= _TotalGamesToPlay)
            {
                PrintGameRound();
                _KillGame = true;
            }
        }

        private void PrintGameRound()
        {
            // A StreamWriter opened with only a path overwrites any existing file.
            using (var file = new StreamWriter(_FilePath))
            {
                file.WriteLine($"GameName:{_GameName}");
                file.WriteLine("Category:C");
                file.WriteLine($"Jackpot:{GameConstants.JackpotTotal}");
                file.WriteLine($"Stake played:{_Stake}");
                file.WriteLine($"RTP:{_RTP}%");
                file.WriteLine($"Total Games:{_CurrentGameRoundNumber}");
                file.WriteLine("");
                file.WriteLine("Game Number:Round Duration (ms):Link?:Total Win (pence)");

                foreach (var data in _GameRoundData)
                {
                    file.WriteLine(data);
                }
            }
        }

        #endregion
    }
}
