/*
 * Reads a layout object's Step and PageCount values from its package, turning the Step text into a
 * PlayerJourneyStep and stopping the load with BadLayoutXML when that text names no member. Update
 * is empty, so the object only carries data.
 */
using System;
using Core.Data.PlayerJourney;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using ObjectTagAttribute = Kraken.Core.GameLogic.ObjectTagAttribute;

namespace PlayerJourney.Data
{
    [ObjectTag("PlayerJourneyPageData")]
    public class PlayerJourneyPageData : CustomObject
    {
        public PlayerJourneyStep Step { get; private set; }
        public int PageCount { get; private set; }

        public PlayerJourneyPageData(ParsedPackage package)
            : base(package, true, true)
        {
            var stepString = GetValue<string>("Step");
            // Enum.TryParse also accepts numeric text such as "3", even when no member has that
            // value.
            if (!Enum.TryParse(stepString, out PlayerJourneyStep step))
            {
                throw new BadLayoutXML(
                    $"{Name} cannot parse {stepString} as a PlayerJourneyStep.");
            }

            Step = step;
            PageCount = GetValue<int>("PageCount");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
