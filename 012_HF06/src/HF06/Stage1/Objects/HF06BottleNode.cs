/*
 * A package-built marker object that carries nothing but an integer ID, which is read from the
 * package's "ID" value when it is built.
 */
using System;
using Core.Common.Objects;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using JetBrains.Annotations;

namespace HF06.Stage1.Objects
{
  [ObjectTag("BottleNode")]
  public class HF06BottleNode : CustomObject
  {
    public int ID { get; private set; }

    public HF06BottleNode([NotNull] ParsedPackage package) : base(package, false, true)
    {
      ID = GetValue<int>("ID");
    }

    public override void Update(TimeSpan timeSinceLastUpdate)
    {
      
    }
  }
}
