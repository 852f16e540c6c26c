/*
 * Models a jewel made of several stacked stage sprites that is taken one layer per press. Sprites
 * named after the object with a "-Stage-n" suffix are stored by n. Each press hides the current
 * stage and tells every registered IJewelListener. It then either shows the next stage with that
 * stage's own hitbox or, after the last stage, stops all glints and marks the object collected.
 * Glints start fading in the constructor, and the top and middle ones are also stopped at
 * configured stage numbers. Reset returns to stage 0 with input off.
 */
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Interaction;
using HF02.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HF02.Stage1.Objects
{
    [ObjectTag("HF02Gems")]
    public sealed class HF02Gems : CustomObject, IJewel, Kraken.Core.Interfaces.IInputListener
    {
        /// <summary>
        /// Indexed by the number parsed from each sprite name, so the names must cover 0 to count-1
        /// without gaps or repeats.
        /// </summary>
        private readonly Sprite[] _Sprites;
        /// <summary>
        /// Read by stage number in UpdateHitbox, so it needs one StageHitbox entry per stage, in
        /// stage order.
        /// </summary>
        private readonly Rect[] _Hitboxes;

        private readonly IGlint _GlintTop;
        private readonly IGlint _GlintMiddle;
        private readonly IGlint[] _Glints;
        /// <summary>
        /// Stage numbers read from the package at which the top and middle glints are stopped; they
        /// are compared after a press has advanced the stage.
        /// </summary>
        private readonly int _GlintTopRemove;
        private readonly int _GlintMiddleRemove;

        /// <summary>
        /// Index of the visible stage; it equals Contents once the gem is collected.
        /// </summary>
        private int _CurrentStage;

        /// <summary>
        /// Number of stages, and so the number of presses needed to collect the gem.
        /// </summary>
        public int Contents { get; }
        private Hitbox _Hitbox;
        public bool Collected { get; private set; }
        private Vector2 _MinHitBoxSize;

        public long Value { get; set; }

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        public bool Active
        {
            get { return InputEnabled; }
            set { InputEnabled = value; }
        }

        public List<IJewelListener> Listeners { get; } = new List<IJewelListener>();
        public Rect HitBox => _Hitbox.GetGlobalRect();

        public HF02Gems(ParsedPackage package) : base(package, true, false)
        {
            var sprs = GetAll<Sprite>().Where(s => s.Name.StartsWith(Name + "-Stage-")).ToList();
            _Sprites = new Sprite[sprs.Count];
            Contents = _Sprites.Length;

            var hitboxes = new List<Rect>();
            foreach (var sprite in sprs)
            {
                // A suffix that isn't a number parses to 0, so that sprite lands in slot 0.
                int.TryParse(sprite.Name.Replace(Name + "-Stage-", ""), out var stage);
                _Sprites[stage] = sprite;

                if (package.TryGetValue<Rect>($"StageHitbox-{stage}", out var hit))
                {
                    hitboxes.Add(hit);
                }
            }
            _Hitboxes = hitboxes.ToArray();

            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            // Starts on the stage 0 rect; the minimum size is applied later by SetHitBoxSize.
            _Hitbox.SetSourceRect(_Hitboxes[_CurrentStage]);
            // Touch priority follows the first stage's sprite depth and is not changed as stages
            // advance.
            TouchPriority = _Sprites[_CurrentStage].Z;

            _GlintTop = Get<IGlint>(Name + "-Top-Glint");
            _GlintMiddle = Get<IGlint>(Name + "-Middle-Glint");
            _Glints = GetAll<IGlint>().ToArray();
            foreach (var glint in _Glints)
            {
                glint.ShouldFade = true;
                glint.Start();
            }

            _GlintTopRemove = GetValue<int>("GlintTopStop");
            _GlintMiddleRemove = GetValue<int>("GlintMiddleStop");

            InputManager.RegisterInputListener(this);
        }

        public void Initialise(long value)
        {
            Value = value;
        }

        public void SetHitBoxSize(Vector2 minHitBoxSize)
        {
            _MinHitBoxSize = minHitBoxSize;
            UpdateHitbox();
        }

        private void UpdateHitbox()
        {
            // Resetting to the current stage's rect first means the minimum is applied to that
            // rect rather than to an earlier, already enlarged one.
            _Hitbox.SetSourceRect(_Hitboxes[_CurrentStage]);
            // When GetMinSize returns true, it supplies a replacement rect that is used instead.
            if (_Hitbox.GetSourceRect().GetMinSize(_MinHitBoxSize, out var minSize))
            {
                _Hitbox.SetSourceRect(minSize);
            }
        }

        public void RegisterListener(IJewelListener listener)
        {
            Listeners.Add(listener);
        }
        public void DeregisterListener(IJewelListener listener)
        {
            Listeners.Remove(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // The press is consumed even when the gem is already collected.
            shouldConsume = true;
            if (Collected)
            {
                return false;
            }
            // Example with three stages: presses one and two show stages 1 and 2; press three
            // makes the stage 3, equal to Contents, so every glint stops and Collected turns true.
            var newStageValue = _CurrentStage + 1;
            _Sprites[_CurrentStage].Visible = false;
            _CurrentStage = newStageValue;
            if (_CurrentStage == Contents)
            {
                foreach (var glint in _Glints)
                {
                    glint.Stop();
                }
                Collected = true;
            }
            foreach (var listener in Listeners)
            {
                // Each press reports Value and the centre of the stage just removed, so listeners
                // are called once per stage, three times for a three-stage gem.
                listener.Collected(Value, _Sprites[_CurrentStage - 1].GetCenterPosition());
            }
            // There is no sprite at index Contents, so the method must leave here before indexing
            // _Sprites with it.
            if (Collected)
            {
                //get out if we ahve finished 
                return false;
            }

            UpdateGlint();

            _Sprites[_CurrentStage].Visible = true;

            UpdateHitbox();

            return false;
        }

        private void UpdateGlint()
        {
            // Because this is an else-if, when both stop numbers are equal only the top glint
            // stops.
            if (_CurrentStage == _GlintTopRemove)
            {
                _GlintTop.Stop();
            }
            else if (_CurrentStage == _GlintMiddleRemove)
            {
                _GlintMiddle.Stop();
            }
        }

        public void CancelPress(object data = null)
        { }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        { }

        public bool PerformHitTest(Vector2 position)
        {
            return _Hitbox.GetGlobalRect().Contains(position);
        }

        public void Reset()
        {
            _CurrentStage = 0;
            // Only stage 0 is made visible; glints are not restarted here.
            for (var i = 0; i < _Sprites.Length; i++)
            {
                _Sprites[i].Visible = i == _CurrentStage;
            }
            UpdateHitbox();
            Collected = false;
            // Input stays off until Active is set again.
            InputEnabled = false;
        }
        public override void Dispose()
        {
            base.Dispose();

            // Walks backwards so that removing an entry doesn't shift entries not yet visited.
            for (var i = Listeners.Count - 1; i >= 0; i--)
            {
                var listener = Listeners[i];
                DeregisterListener(listener);
            }
            InputManager.UnRegisterInputListener(this);
        }
    }
}
