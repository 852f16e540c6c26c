/*
 * Tracks which player journey steps are done and stores them as one game value. Load must run
 * before IsComplete, Complete or Save, because those calls use the progress object that Load
 * builds. Load reads the stored packet if there is one and otherwise starts from an empty package.
 * PlayerJourneyProgress holds one flag for each enum member, filled in by the member's name, and
 * every Complete call writes the whole set back at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.GameStructure;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Core.Data.PlayerJourney;
using Sbatman.Serialize;

namespace PlayerJourney.Data
{
    public sealed class PlayerJourneyRecord : IPlayerJourneyRecord
    {
        private const string SAVE_LOCATION = "PlayerJourneyData";
        
        private PlayerJourneyProgress _Progress;
        
        public void Load()
        {
            ParsedPackage package;
            if (DataManager.GetGameValue(SAVE_LOCATION) is Packet stored)
            {
                package = stored.ToParsedPackage();
            }
            else
            {
                package = new ParsedPackage("PlayerJourneyRecord");
            }

            _Progress = new PlayerJourneyProgress(package);
        }
        
        public void Save()
        {
            DataManager.SetGameValue(SAVE_LOCATION, _Progress.ToPackage().ToPacket());
        }

        public bool IsComplete(PlayerJourneyStep step)
        {
            return _Progress.Check(step);
        }
        
        public void Complete(PlayerJourneyStep step)
        {
            _Progress.Complete(step);
            Save();
        }
    }

    public class PlayerJourneyProgress
    {
        private readonly Dictionary<PlayerJourneyStep, bool> _Steps = new Dictionary<PlayerJourneyStep, bool>();

        public PlayerJourneyProgress(ParsedPackage package)
        {
            foreach (var step in Enum.GetValues(typeof(PlayerJourneyStep)).OfType<PlayerJourneyStep>())
            {
                // A step counts as done only when its key exists and reads as true. A missing key
                // leaves value false.
                bool isComplete = package.TryGetValue(step.ToString(), out bool value) & value;

                _Steps.Add(step, isComplete);
            }
        }

        public void Complete(PlayerJourneyStep step)
        {
            // The constructor adds every enum member, so this check only skips values outside the
            // enum, such as a cast integer.
            if (_Steps.ContainsKey(step))
            {
                _Steps[step] = true;
            }
        }
        
        public ParsedPackage ToPackage()
        {
            var package = new ParsedPackage("PlayerJourneyProgress");
            foreach (var data in _Steps)
            {
                package.Add(data.Key.ToString(), data.Value.ToString());
            }

            return package;
        }

        public bool Check(PlayerJourneyStep step)
        {
            return _Steps.ContainsKey(step) && _Steps[step];
        }
    }
}
