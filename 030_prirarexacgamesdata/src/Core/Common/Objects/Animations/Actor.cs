using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace Core.Common.Objects.Animations
{
    /// <summary>
    /// Allows a parent to have many animations which are handled by the Actor class
    /// Actor will align all animations together based on how their anchors are defined
    /// </summary>
    [ObjectTag("Actor")]
    public sealed class Actor : CustomObject, IRotatable, IScalable, IAlphable, IColourable
    {
        private readonly Dictionary<string, AnimSprite> _Animations = new Dictionary<string, AnimSprite>();
        private readonly List<string> _NextAnimations = new List<string>();

        private readonly Dictionary<string, List<Callback>> _Callbacks = new Dictionary<string, List<Callback>>();

        private struct Callback
        {
            public Action<AnimSprite> Action { get; set; }
            public int Repeat { get; set; }

            public Callback(Action<AnimSprite> action, int repeat)
            {
                Action = action;
                Repeat = repeat;
            }
        }

        public string CurrentKey { get; private set; }

        private Anchor _Anchor;

        /// <summary>
        /// Throws KeyNotFoundException when CurrentKey is not mapped, so the current animation must
        /// stay registered.
        /// </summary>
        public AnimSprite CurrentAnim => _Animations[CurrentKey];

        public bool Playing
        {
            get => CurrentAnim.Playing;
            set => CurrentAnim.Playing = value;
        }

        public override Vector2 Position
        {
            // All animations hang off _Anchor, so moving the actor moves every animation. _Anchor
            // is null until the constructor assigns it, so until then this falls back to base.
            get => _Anchor?.Position ?? base.Position;
            set
            {
                if (_Anchor != null)
                {
                    _Anchor.Position = value;
                }
                else
                {
                    base.Position = value;
                }
            }
        }

        public override Vector2 Offset
        {
            get => _Anchor?.Offset ?? base.Offset;
            set
            {
                if (_Anchor != null)
                {
                    _Anchor.Offset = value;
                }
                else
                {
                    base.Offset = value;
                }
            }
        }

        #region IRotatable

        public float Rotation
        {
            get => CurrentAnim.Rotation;
            set
            {
                // Setters apply to every animation so a switch keeps the look; getters read only
                // the current one.
                foreach (AnimSprite anim in _Animations.Values)
                {
                    anim.Rotation = value;
                }
            }
        }

        public void Rotate(float rotation)
        {
            foreach (AnimSprite anim in _Animations.Values)
            {
                anim.Rotate(rotation);
            }
        }

        #endregion

        #region IScalable

        public float Scale
        {
            set
            {
                foreach (AnimSprite anim in _Animations.Values)
                {
                    anim.Scale = value;
                }
            }
        }

        public float ScaleX
        {
            get => CurrentAnim.ScaleX;
            set
            {
                foreach (AnimSprite anim in _Animations.Values)
                {
                    anim.ScaleX = value;
                }
            }
        }

        public float ScaleY
        {
            get => CurrentAnim.ScaleY;
            set
            {
                foreach (AnimSprite anim in _Animations.Values)
                {
                    anim.ScaleY = value;
                }
            }
        }

        #endregion

        #region IAlphable

        public float Alpha
        {
            get => CurrentAnim.Alpha;
            set
            {
                foreach (AnimSprite anim in _Animations.Values)
                {
                    anim.Alpha = value;
                }
            }
        }

        #endregion

        #region IColourable

        public Colour Colour
        {
            get => CurrentAnim.Colour;
            set
            {
                foreach (AnimSprite anim in _Animations.Values)
                {
                    anim.Colour = value;
                }
            }
        }

        #endregion

        public Actor(ParsedPackage package) : base(package)
        {
            // Every child AnimSprite is re-parented to this anchor and hidden. Only the chosen one
            // is shown below.
            _Anchor = new Anchor(null, ParentAnchor, Offset.X, Offset.Y);
            foreach (AnimSprite anim in GetAll<AnimSprite>())
            {
                anim.ParentAnchor = _Anchor;
                anim.Visible = false;
                // Chaining runs from each sprite's end action, so every animation must stop at its
                // end.
                if (anim.EndBehaviour != AnimSprite.EndAnimBehaviour.STOP_AT_END)
                {
                    anim.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
                    Logger.Log(Logger.LogType.WARNING,
                        $"{anim} requires {AnimSprite.EndAnimBehaviour.STOP_AT_END}, has been set as such.");
                }

                AddAnimation(GetKey(anim), anim);
            }

            string key = GetValue<string>("CurrentKey");
            if (key == null)
            {
                // Without a stored CurrentKey, the first registered animation is used. First()
                // throws InvalidOperationException when the actor has no AnimSprite children.
                key = GetKey(_Animations.First().Value);
            }

            CurrentKey = key;

            CurrentAnim.Restart();
            CurrentAnim.Visible = true;
            Playing = true;
        }

        private string GetKey(AnimSprite anim)
        {
            // Strips the actor name prefix: actor "Hero" with sprite "Hero-Walk" gives key "Walk".
            return anim.Name.Replace(Name + "-", "");
        }

        /// <summary>
        /// Adds an animation to the playable list of animations mapped to the given key
        /// </summary>
        /// <param name="key">The key to use to define the given animation</param>
        /// <param name="sprite">The animation to use as one of the allowed animations</param>
        public void AddAnimation(string key, AnimSprite sprite)
        {
            if (_Animations.ContainsKey(key))
            {
                throw new ArgumentException("The given key " + key + " already exists in the Character");
            }

            // A sprite not yet owned by the actor is added as a child. New animations stay stopped
            // and hidden until selected.
            if (!_GameObjects.Contains(sprite))
            {
                AddSprite(sprite);
            }

            sprite.Playing = false;
            sprite.Visible = false;
            sprite.AddEndAction(OnAnimComplete, false);

            _Animations.Add(key, sprite);
        }

        /// <summary>
        /// Removes the animation mapped to the given key
        /// </summary>
        /// <param name="key">The key of the animation to remove</param>
        public void RemoveAnimation(string key)
        {
            if (!_Animations.ContainsKey(key))
            {
                return;
            }

            RemoveSprite(_Animations[key]);
            _Animations[key].RemoveEndActions();
            _Animations[key].Dispose();

            _Animations.Remove(key);
        }

        /// <summary>
        /// Runs when the current animation ends, and also from SetNextAnimation with anim null. In
        /// that case the end callbacks still fire, receive null and count down.
        /// </summary>
        private void OnAnimComplete(AnimSprite anim)
        {
            //call any callbacks for the end of a current animation
            if (_Callbacks.TryGetValue(CurrentKey, out List<Callback> callbacks))
            {
                // Iterate over a copy so callbacks may add or remove entries on the live list.
                List<Callback> copyCallbacks = callbacks.ToList();
                for (int i = 0; i < copyCallbacks.ToList().Count; i++)
                {
                    Callback callback = copyCallbacks.ToList()[i];
                    callback.Action?.Invoke(anim);
                    if (callback.Repeat != -1)
                    {
                        int index = callbacks.IndexOf(callback);
                        // Callback is a struct, so the decrement changes only the local copy and
                        // is written back by index. IndexOf matches on field equality. Repeat n
                        // gives n + 1 calls: repeat 2 runs three times, then is removed. Repeat 0
                        // runs once; -1 never counts down.
                        if (--callback.Repeat < 0)
                        {
                            if (index >= 0)
                            {
                                callbacks.RemoveAt(index);
                            }
                        }
                        else if (index >= 0)
                        {
                            callbacks[index] = callback;
                        }
                    }
                }

                _Callbacks[CurrentKey] = callbacks;
            }

            //play next animation
            string nextKey = CurrentKey;
            // A queued key is consumed first. With an empty queue the current animation replays.
            if (_NextAnimations.Any())
            {
                nextKey = _NextAnimations.First();
                _NextAnimations.RemoveAt(0);
            }

            // Also accepts keys given with the full "Name-" prefix.
            if (!_Animations.ContainsKey(nextKey))
            {
                nextKey = nextKey.Replace(Name + "-", "");
            }

            if (!_Animations.ContainsKey(nextKey))
            {
                throw new ArgumentOutOfRangeException("nextAnim",
                    $"The given key {nextKey} does not exist for the NextAnimation to play");
            }

            SetNextAnimation(nextKey, true);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// Sets the next animation, notes that if the animation does not exist an ArgumentOutOfRangeException is thrown
        /// Usually setting the next animation waits for the current animation to finish, if you set a force change,
        /// it immediately starts the next animation
        /// </summary>
        /// <param name="key">The key of the animation to set</param>
        /// <param name="forceChange">True if the Actor should override the current animation</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the given key does not exist</exception>
        public void SetNextAnimation(string key, bool forceChange = false)
        {
            // A non-forced change replaces the whole queue with this one key.
            if (!forceChange)
            {
                SetNextAnimation(new[] {key});
                return;
            }

            if (!_Animations.ContainsKey(key))
            {
                throw new ArgumentOutOfRangeException(nameof(key),
                    $"The given key {key} does not exist when changing animations for the character");
            }

            //change animation
            CurrentAnim.Visible = false;
            CurrentAnim.Playing = false;
            CurrentKey = key;
            CurrentAnim.Visible = true;
            CurrentAnim.Restart();

            //update animtion position
            CurrentAnim.CurrentFrame = CurrentAnim.Fps > 0 ? CurrentAnim.LowerFrameBound : CurrentAnim.UpperFrameBound;
        }

        /// <summary>
        /// Sets the list of animations to play, notes that if an animation does not exist
        /// an ArgumentOutOfRangeException is thrown once it is due to play
        /// </summary>
        /// <param name="nextKeys">The follow on list of animations to play</param>
        /// <param name="forceChange">True if the Actor should override the current animation</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if a key due to play doesn't exist</exception>
        public void SetNextAnimation(string[] nextKeys, bool forceChange = false)
        {
            // Replaces any earlier queue. A stopped animation has no end left to wait for, so it
            // switches at once.
            _NextAnimations.Clear();
            _NextAnimations.AddRange(nextKeys);
            if (!Playing || forceChange)
            {
                OnAnimComplete(null);
            }
        }

        /// <summary>
        /// Allows for a side affect to occur when a given key animation completes
        /// Note adding an end callback may cause other animations to be setup on a complete
        /// </summary>
        /// <param name="key">The animtion key to be called when it completes</param>
        /// <param name="callback">The action to call once it completes</param>
        /// <param name="repeat">How many times to repeat, -1 for infinity</param>
        public void AddEndCallback(string key, Action<AnimSprite> callback, int repeat = 0)
        {
            // Callbacks are keyed by the exact current key, so they fire only when CurrentKey
            // equals this key.
            if (!_Callbacks.ContainsKey(key))
            {
                _Callbacks.Add(key, new List<Callback>());
            }

            _Callbacks[key].Add(new Callback(callback, repeat));
        }

    }
}
