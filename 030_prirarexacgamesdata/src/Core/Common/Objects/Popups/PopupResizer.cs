/*
 * Shrinks named popup objects on short screens. At construction it compares the ScreenContainer
 * height with TargetHeight and keeps HeightDifference only when the screen is smaller. Apply then
 * subtracts that amount from each listed object found in the given scene map.
 */
using System.Collections.Generic;
using Core.Interfaces.UI.Popups;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace Core.Common.Objects.Popups
{
    [ObjectTag(TAG)]
    public sealed class PopupResizer : CustomObject, IPopupResizer
    {
        #region Statics

        private const string OBJECT_NAMES = "ObjectNames";
        private const string TARGET_HEIGHT = "TargetHeight";
        private const string HEIGHT_DIFFERENCE = "HeightDifference";
        private const string SCREEN_CONTAINER_NAME = "ScreenContainer";
        private const string TAG = "PopupResizer";

        #endregion

        #region Fields/Properties

        private readonly string[] _ObjectNames;

        public float HeightDifference { get; }

        #endregion

        /// <inheritdoc />
        public PopupResizer(ParsedPackage package) : base(package, true, true)
        {
            _ObjectNames = GetArray<string>(OBJECT_NAMES);

            var screenHeight = Container.GetContainerByName(SCREEN_CONTAINER_NAME).Height;
            var targetHeight = GetValue<float>(TARGET_HEIGHT);

            // Example: with a screen height of 900 and TargetHeight 1024, the package's
            // HeightDifference is used; with a screen of 1080 it is 0 and Apply changes nothing.
            HeightDifference = screenHeight < targetHeight ? GetValue<float>(HEIGHT_DIFFERENCE) : 0;
        }

        public void Apply(Dictionary<string, GameObject> sceneObjects)
        {
            for (var i = 0; i < _ObjectNames.Length; ++i)
            {
                var obj = _ObjectNames[i];
                // Names missing from the map are skipped; each call subtracts again, so calling
                // Apply twice shrinks twice.
                if (sceneObjects.ContainsKey(obj))
                    sceneObjects[obj].Height -= HeightDifference;
            }
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
