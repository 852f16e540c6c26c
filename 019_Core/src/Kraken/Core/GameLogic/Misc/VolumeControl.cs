/*
 * Implements a button that steps the master volume through four levels, full, medium, low and off,
 * on each activation. The chosen level sets the audio master volume from _VolLevels and is
 * broadcast through the VolumeControlOnChange engine event. Every hooked control, including the
 * sender, takes that level and swaps its sprites to match, so several controls stay in step.
 * StaticInit defines the event before controls are built, each control hooks it when constructed
 * and unhooks in Dispose. Controls come either from code or from a ParsedPackage produced by
 * XMLToParsedPackage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.ErrorManagement.Exceptions;

namespace Kraken.Core.GameLogic.Misc
{
    public class VolumeControl : Button
    {
        #region Volume Level

        /// <summary>
        /// NUM_VOLUMES is not a level; it is the count of levels and the modulus used for cycling.
        /// </summary>
        public enum VolumeLevel {FULL, MEDIUM, LOW, OFF, NUM_VOLUMES}

        #endregion

        /// <summary>
        /// Sprite names indexed by VolumeLevel; all four button sprites are rebuilt from the one
        /// for the current level.
        /// </summary>
        protected readonly string[] _ButtonSprites;
        /// <summary>
        /// Cached clipping, replayed by UpdateButtonStates after the sprites are replaced.
        /// </summary>
        protected Rect _ClipperBounds;
        protected bool _ClipperState;

        protected VolumeLevel _Vol;

        #region Properties

        /// <summary>
        /// The setters record the value as well as passing it on, so it can be applied again after
        /// a sprite swap.
        /// </summary>
        public override bool ClipperState
        {
            set
            {
                base.ClipperState = value;
                _ClipperState = value;
            }
        }

        public override OpenTK.Vector4 ClipperBounds
        {
            set
            {
                base.ClipperBounds = value;

                _ClipperBounds = new Rect(value);
            }
        }

        #endregion

        internal const string PARSEDPACKAGENAME = "VolumeControl";

        /// <summary>
        /// Master volume for each level, in VolumeLevel order; SetVolumeLevel indexes it directly.
        /// </summary>
        protected static readonly float[] _VolLevels = {1.0f, 0.6f, 0.3f, 0.0f};

        /// <summary>
        /// Guards sprite replacement and the level step. Monitor locks are re-entrant, so
        /// OnReleased can hold it while the triggered event reaches UpdateButtonStates on the same
        /// thread.
        /// </summary>
        protected readonly object _LockingObject = new object();

        #region Engine Methods

        /// <summary>
        ///     This constructor creates a new volume control
        /// </summary>
        /// <param name="z">the z depth of the control</param>
        /// <param name="anchor">the anchor of the control</param>
        /// <param name="volSprites">the sprites that make up the control</param>
        /// <param name="onPress">should the control update / fire when pressed or when pressed and then released (default)</param>
        public VolumeControl(int z, Anchor anchor, string[] volSprites,
            bool onPress = false)
            : base(z, new Sprite(), null, null, null, null, null)
        {
            // Exactly four sprite names are required, one per level.
            if (volSprites.Length != (int) VolumeLevel.NUM_VOLUMES)
            {
                throw new ArgumentException("Requires exactly " + ((int) VolumeLevel.NUM_VOLUMES) +
                                            " sprites for VolumeControl object", "volSprites");
            }

            _ButtonSprites = new string[(int) VolumeLevel.NUM_VOLUMES];
            for (var i = 0; i < ((int) VolumeLevel.NUM_VOLUMES); ++i)
            {
                _ButtonSprites[i] = volSprites[i];
            }

            // The same handler advances the level, whether it fires on press or on release.
            if (onPress)
            {
                OnPress += OnReleased;
            }
            else
            {
                OnRelease += OnReleased;
            }

            ParentAnchor = anchor;

            Visible = true;

            EventsService.HookEvent(Defined.Audio.VolumeControlOnChange, OnVolumeChange);

            #region Set Volume

            // Setting FULL also sets the master volume to 1.0 and broadcasts FULL to every hooked
            // control.
            CurrentLevel = VolumeLevel.FULL;

            #endregion

            UpdateButtonStates();
        }

        /// <summary>
        /// Reads the sprites and starting level from the package. The FULL assignment runs before
        /// any sprites exist, so UpdateButtonStates returns early at that point, and a later VLevel
        /// entry overrides the level.
        /// </summary>
        public VolumeControl(ParsedPackage package)
            : base(package)
        {
            EventsService.HookEvent(Defined.Audio.VolumeControlOnChange, OnVolumeChange);

            #region Set Volume

            CurrentLevel = VolumeLevel.FULL;

            #endregion

            foreach (var values in package.Values)
            {
                switch (values.Item1)
                {
                    case "VSprites":
                        var valuesList = (List<String>) values.Item2;

                        _ButtonSprites = new string[(int) VolumeLevel.NUM_VOLUMES];

                        for (var i = 0; i < ((int) VolumeLevel.NUM_VOLUMES); ++i)
                        {
                            _ButtonSprites[i] = valuesList[i];
                        }
                        UpdateButtonStates();
                        break;
                    case "VLevel":
                        // XMLToParsedPackage stored the level as a short.
                        CurrentLevel = (VolumeLevel) ((short)values.Item2);
                        break;
                }
            }

            // A package without VSprites is rejected here, after the level has already been set
            // and broadcast.
            if (_ButtonSprites == null)
            {
                throw new BadLayoutXML("The VolumeSprites have not been set - there should be " +
                                       ((int) VolumeLevel.NUM_VOLUMES) + " sprites defined");
            }

            OnRelease += OnReleased;
        }

        /// <summary>
        /// Defines the change event once; later calls do nothing.
        /// </summary>
        public static void StaticInit()
        {
            if (!EventsService.IsEventRegistered(Defined.Audio.VolumeControlOnChange))
            {
                EventsService.DefineEvent(Defined.Audio.VolumeControlOnChange, EventsService.EventType.ENGINE);
            }
        }

        public static void StaticDispose()
        {
            if (EventsService.IsEventRegistered(Defined.Audio.VolumeControlOnChange))
            {
                EventsService.UnDefineEvent(Defined.Audio.VolumeControlOnChange);
            }
        }
        public override void CheckSpriteValid()
        {
            //Bypasses the Inset so it does not break
        }

        /// <summary>
        /// Receives each broadcast level; data must be a boxed VolumeLevel, which is what
        /// CurrentLevel sends.
        /// </summary>
        public void OnVolumeChange(object data)
        {
            var newVol = (VolumeLevel) data;
            if (_Vol != newVol)
            {
                _Vol = newVol;
            }
            UpdateButtonStates();
        }

        /// <summary>
        ///     Set the volume level with the value in the settings
        /// </summary>
        public static void SetVolumeLevel(int level)
        {
            // level must be 0 to 3 because it indexes _VolLevels directly; MEDIUM gives 0.6.
            AudioService.Instance.SetMasterVolume(_VolLevels[level]);
        }

        /// <summary>
        /// Unhooks only while the event is still defined, since StaticDispose may already have
        /// removed it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (EventsService.IsEventRegistered(Defined.Audio.VolumeControlOnChange))
            {
                EventsService.UnHookEvent(Defined.Audio.VolumeControlOnChange, OnVolumeChange);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns early when no sprite names are set yet, as happens during the package
        /// constructor.
        /// </summary>
        protected virtual void UpdateButtonStates()
        {
            if (_ButtonSprites == null)
            {
                return;
            }
            lock (_LockingObject)
            {
                SetSprite(ButtonSprites.LIT, new Sprite(_ButtonSprites[(int) _Vol]));
                SetSprite(ButtonSprites.LIT_PRESSED, new Sprite(_ButtonSprites[(int) _Vol]));
                SetSprite(ButtonSprites.OFF, new Sprite(_ButtonSprites[(int) _Vol]));
                SetSprite(ButtonSprites.OFF_PRESSED, new Sprite(_ButtonSprites[(int) _Vol]));
            }

            // Reassigning the cached clipping state and bounds applies them again after the
            // sprites change.
            ClipperState = _ClipperState;

            if (_ClipperBounds != null)
            {
                ClipperBounds = new OpenTK.Vector4(_ClipperBounds.X, _ClipperBounds.Y, _ClipperBounds.Width,
                    _ClipperBounds.Height);
            }
        }

        /// <summary>
        /// Steps to the next level and wraps around: OFF (3) + 1 = 4, and 4 % 4 gives FULL.
        /// </summary>
        internal void OnReleased(ClickableObject btn)
        {
            lock (_LockingObject)
            {
                VolumeLevel nextVol = (VolumeLevel) (((int) _Vol + 1)%((int) VolumeLevel.NUM_VOLUMES));

                CurrentLevel = nextVol;
            }
        }

        /// <summary>
        /// The setter stores the level, applies the master volume and then broadcasts, so handlers
        /// find _Vol already updated.
        /// </summary>
        public VolumeLevel CurrentLevel
        {
            get { return _Vol; }
            set
            {
                _Vol = value;
                SetVolumeLevel((int) CurrentLevel);
                EventsService.TriggerEvent(Defined.Audio.VolumeControlOnChange, CurrentLevel);
            }
        }

        /// <summary>
        /// Builds on the button's package. Child element names are matched without case, and
        /// volumesprites must hold exactly four children, taken in order. volumelevel is read with
        /// Enum.Parse without ignoreCase, so its text is case-sensitive. Values are stored under
        /// VSprites and VLevel for the package constructor.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage pp = Button.XMLToParsedPackage(node);
            List<Tuple<string, object>> values = new List<Tuple<String, object>>();

            foreach (XElement child in node.Elements())
            {
                switch (child.Name.ToString().ToLowerInvariant())
                {
                    case "volumesprites":
                        if (child.Elements().Count() != ((int) VolumeLevel.NUM_VOLUMES))
                        {
                            throw new BadLayoutXML("There should be " + ((int) VolumeLevel.NUM_VOLUMES) +
                                                   " volume sprites!");
                        }

                        var valuesList = new List<string>();

                        var children = child.Elements().ToList();
                        for (int i = 0; i < ((int) VolumeLevel.NUM_VOLUMES); ++i)
                        {
                            valuesList.Add(children[i].Value);
                        }

                        values.Add(new Tuple<string, object>("VSprites", valuesList));
                        break;
                    case "volumelevel":
                        values.Add(new Tuple<string, object>("VLevel",
                            (short)(VolumeLevel)Enum.Parse(typeof(VolumeLevel), child.Value)));
                        break;
                }
            }

            pp.Type = PARSEDPACKAGENAME;
            pp.Values.AddRange(values);

            return pp;
        }

        #endregion
    }
}
