/*
 * Drives a set of sprite animations owned by one object, showing exactly one of them at a time
 * under a current key. The constructor collects every AnimSprite child, hides each one and
 * subscribes to its end event; the StartKey animation is then shown and played first. Callers
 * queue keys with SetNextAnimation, and each time the current sprite ends, OnAnimComplete switches
 * to the next queued key through ChangeAnimation. Scale, colour, alpha and rotation are applied to
 * every sprite so they survive a switch, while position is kept only on the current sprite and
 * copied over on each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Animations;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Core.Common.Objects.Characters
{
    #region Documentation
    /// <summary>
    /// A character that can play multiple animations
    /// Requires the object have a "StartKey" on the parsed package containing the key to start with 
    /// </summary>
    #endregion
    [ObjectTag("Character")]
    public sealed class Character : CustomObject, ICharacter
    {
        #region Inspector Variables
        public string CurrentKey { get; private set; }
        /// <summary>
        /// Indexes the dictionary, so it throws KeyNotFoundException if CurrentKey is not one of
        /// the animation names.
        /// </summary>
        public AnimSprite CurrentSprite => _Animations[CurrentKey];
        #endregion

        private Vector2 _Scale = Vector2.One;
        private Colour _Colour = Colour.White;
        private float _Rotation;

        private readonly Dictionary<string, AnimSprite> _Animations = new Dictionary<string, AnimSprite>();
        /// <summary>
        /// Keys waiting to play, consumed from the front one at a time as each animation finishes.
        /// </summary>
        private readonly List<string> _NextAnimations = new List<string>();

        public Character(ParsedPackage package) : base(package, true, true)
        {
            //Grab the animations and the variables
            foreach (AnimSprite animation in GetAll<AnimSprite>())
            {
                animation.Visible = false;
                animation.AddEndAction(OnAnimComplete, false);

                // Keys come from the sprite names; two sprites with the same name make
                // Dictionary.Add throw.
                _Animations.Add(animation.Name, animation);
            }

            if (_Animations.Count == 0)
                throw new BadLayoutXML("The character does not have any animations!");

            // StartKey must name one of the collected sprites, or the next line throws from the
            // dictionary lookup.
            CurrentKey = package.GetValue<string>("StartKey");
            CurrentSprite.Playing = true;
            CurrentSprite.Visible = true;
        }

        public void OnAnimComplete(AnimSprite anim)
        {
            // With nothing queued, the finished sprite is left as it is.
            if (_NextAnimations.Count == 0)
                return;

            string key = _NextAnimations.First();
            if (!_Animations.ContainsKey(key))
                throw new ArgumentOutOfRangeException("nextAnim",
                    $"The given key {key} does not exist for the NextAnimation to play");

            // With a queue of ["jump", "idle"], the current sprite ends, jump starts and is
            // removed; when jump ends, idle starts and the queue is empty. An unknown key throws
            // before removal, so it stays at the front of the queue.
            ChangeAnimation(key);
            _NextAnimations.RemoveAt(0);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        public AnimSprite GetAnimation(string key) => _Animations[key];

        public void ChangeAnimation(string key)
        {
            if (!_Animations.ContainsKey(key))
                throw new ArgumentOutOfRangeException(nameof(key),
                    $"The given key {key} does not exist when changing animations for the character");

            CurrentSprite.Visible = false;
            CurrentSprite.Playing = false;

            CurrentKey = key;

            CurrentSprite.Visible = true;

            CurrentSprite.Restart();

            // A positive Fps plays from LowerFrameBound; a zero or negative Fps starts at
            // UpperFrameBound.
            CurrentSprite.CurrentFrame =
                CurrentSprite.Fps > 0 ? CurrentSprite.LowerFrameBound : CurrentSprite.UpperFrameBound;
            // Only the current sprite follows SetPosition, so the new sprite is moved to the
            // character's position here, and the stored scale is reapplied as well.
            CurrentSprite.Position = Position;
            CurrentSprite.ScaleX = _Scale.X;
            CurrentSprite.ScaleY = _Scale.Y;
        }

        public void SetNextAnimation(string nextKey, bool forceChange = false) => 
            SetNextAnimation(new List<string>{nextKey}, forceChange);
        public void SetNextAnimation(IEnumerable<string> nextKeys, bool forceChange = false)
        {
            //Only want to perform this once, not every new anim
            _NextAnimations.Clear();
            // A new call replaces any keys still queued rather than appending to them. When
            // nothing is playing, or forceChange is set, the first key is applied at once through
            // OnAnimComplete.
            _NextAnimations.AddRange(nextKeys);

            //if we dont play the current one, change to the next
            if (!Playing || forceChange)
                OnAnimComplete(null);
        }

        public float Scale
        {
            set
            {
                _Scale = new Vector2(value, value);
                foreach (AnimSprite anims in _Animations.Values)
                    anims.Scale = value;
            }
        }

        public float ScaleX
        {
            get => _Scale.X;
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                foreach (AnimSprite anims in _Animations.Values)
                    anims.ScaleX = value;
            }
        }

        public float ScaleY
        {
            get => _Scale.Y;
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                foreach (AnimSprite anims in _Animations.Values)
                    anims.ScaleY = value;
            }
        }

        public float Alpha
        {
            get => _Colour.A;
            set
            {
                _Colour = new Colour(_Colour.R, _Colour.G, _Colour.B, value);
                foreach (AnimSprite animation in _Animations.Values)
                    animation.Alpha = value;
            }
        }

        public Colour Colour
        {
            get => _Colour;
            set
            {
                _Colour = value;
                foreach (AnimSprite animation in _Animations.Values)
                    animation.Colour = value;
            }
        }
        public bool Playing
        {
            get => CurrentSprite.Playing;
            set => CurrentSprite.Playing = value;
        }

        public override void SetPosition(float x, float y)
        {
            base.SetPosition(x, y);
            // While no sprites have been collected, this skips the CurrentSprite lookup, which
            // would otherwise throw.
            if (_Animations.Count == 0)
                return;

            CurrentSprite.Position = new Vector2(x, y);
        }

        public float Rotation
        {
            get => _Rotation;
            set
            {
                _Rotation = value;
                foreach (AnimSprite animation in _Animations.Values)
                    animation.Rotation = value;
            }
        }

        public void Rotate(float rotation)
        {
            // Unlike the Rotation setter, this turns only the current sprite and leaves the stored
            // rotation unchanged.
            CurrentSprite.Rotate(rotation);
        }

        public override void Dispose()
        {
            base.Dispose();

            _Animations.Clear();
        }
    }
}
