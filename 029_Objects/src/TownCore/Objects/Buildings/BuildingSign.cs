/*
 * Building sign that passes its enabled state on to its first ISignLights child, if there is one;
 * SlotBuilding reaches the public sign sprite directly to swap its shader.
 */
using System;
using System.Linq;
using Core.Common.Objects.Shaders;
using Core.Interfaces.Towns.Objects.Buildings.Sign;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("BuildingSign")]
    public sealed class BuildingSign : CustomObject, IBuildingSign
    {
        private readonly ISignLights _Lights;
        public Sprite _SignSprite;

        public BuildingSign(ParsedPackage package)
            : base(package, true, true)
        {
            _Lights = GetAll<ISignLights>().FirstOrDefault();
            _SignSprite = Get<Sprite>("BuildingSignSprite");
        }

        public void SetEnabled(bool toEnable)
        {
            // With no lights child this does nothing.
            _Lights?.SetEnabled(toEnable);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
