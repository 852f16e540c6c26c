/*
 * Reads an anchor name and a scale from a parsed package into read-only properties, and does
 * nothing in its per-frame update.
 */
using System;
using Core.Interfaces.Towns.Objects.Movement;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace TownCore.Objects.Movement
{
    [ObjectTag("AnchorScalar")]
    public class AnchorScalar : GameObject, IAnchorScalar
    {
        public Anchor Anchor { get; }
        
        public float Scale { get; }

        public AnchorScalar(ParsedPackage package) : base(package, true)
        {
            // The anchor is looked up by name once here, so reading the property later does no
            // lookup.
            Anchor = Anchor.GetAnchorByName(package.GetValue<string>("AnchorName"));
            Scale = package.GetValue<float>("Scale");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
