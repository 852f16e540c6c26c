/*
 * Drives a chimney-smoke effect that alternates between a SPAWNING phase, in which the object's
 * child sprites are launched one after another as rising, fading puffs, and a WAITING phase with
 * no new puffs. The constructor reads the timings from the package and picks a random starting
 * phase. Update counts the timers down each frame and flips the phase when its timer drops below
 * zero. Child sprites are reused round-robin, and AnimateSprite cancels any tween still running on
 * a sprite before restarting it from the default offset.
 */
using System;
using System.Collections.Generic;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using OpenTK;


namespace T01.Objects.Ambients
{
	[ObjectTag("T01ChimneySmoke")]
	public sealed class ChimneySmoke : CustomObject
	{
		/// <summary>
		/// Static, so every ChimneySmoke instance draws from this one random sequence.
		/// </summary>
		private static readonly System.Random _Rng = new Random();

		#region Private Fields

		/// <summary>
		/// Replaced in the constructor by the object's own Sprite children; Update indexes it
		/// round-robin, so SPAWNING needs at least one sprite here.
		/// </summary>
		private readonly List<Sprite> _ActiveSprites = new List<Sprite>();

        private readonly Tweener _Tweener = new Tweener(true);

        /// <summary>
        /// Offset captured at construction; every puff restarts here and tweens toward this plus
        /// _EndOffset.
        /// </summary>
        private readonly Vector2 _DefaultOffset;
        private readonly int _MinimumTimeTilWait;
        private readonly int _MaximumTimeTilWait;

        private readonly int _MinimumTimeTilSpawn;
        private readonly int _MaximumTimeTilSpawn;
        private readonly Vector2 _EndOffset;
        private readonly float _AnimationTime;
        private readonly float _StartScale;
        /// <summary>
        /// Gap between puffs during SPAWNING, read from the package as milliseconds.
        /// </summary>
        private readonly TimeSpan _SpawnTime;

        private int _NextSpriteIndex;
        private State _CurrentState;
        /// <summary>
        /// Starts at zero, so the first SPAWNING update with a positive elapsed time launches a
        /// puff at once.
        /// </summary>
        private TimeSpan _TimeTilSpawn;
        private TimeSpan _TimeTilStateChange;
		#endregion

		#region Constructor
		public ChimneySmoke(ParsedPackage package) : base(package)
		{
            _ActiveSprites = GetAll<Sprite>();
            _NextSpriteIndex = 0;

            _DefaultOffset = Offset;
            _MinimumTimeTilSpawn = package.GetValue<int>("MinimumTimeTilSpawn");
            _MaximumTimeTilSpawn = package.GetValue<int>("MaximumTimeTilSpawn");
            _MinimumTimeTilWait = package.GetValue<int>("MinimumTimeTilWait");
            _MaximumTimeTilWait = package.GetValue<int>("MaximumTimeTilWait");
            _EndOffset = package.GetValue<Vector2>("EndOffset");
            _AnimationTime = package.GetValue<float>("AnimationTime");
            _StartScale = package.GetValue<float>("StartScale");
            _SpawnTime = TimeSpan.FromMilliseconds(package.GetValue<float>("SpawnTime"));

            // Determining starting stage
	        double startWithSpawnChance;
	        // StartChance is optional; the roll below picks SPAWNING only when it exceeds this
	        // value, so 0.8 gives SPAWNING about 20% of the time.
	        if (!package.TryGetValue("StartChance", out startWithSpawnChance))
	        {
                startWithSpawnChance = 0.5; // 50% chance
	        }
	        
	        // If it decides to start with a spawn ( > ) give it a random spawning duration
            // Otherwise set it to wait stage with a random waiting duration
	        if(_Rng.NextDouble() > startWithSpawnChance)
	        {
                _CurrentState = State.SPAWNING;
                // The spawning phase takes its length from the Wait range and the waiting phase
                // from the Spawn range, the same pairing Update uses; Random.Next excludes the
                // upper bound, so 1000 and 3000 give 1000 to 2999 ms.
                _TimeTilStateChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinimumTimeTilWait, _MaximumTimeTilWait));
            }
	        else
	        {
                _CurrentState = State.WAITING;
                _TimeTilStateChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinimumTimeTilSpawn, _MaximumTimeTilSpawn));
            }
        }
		#endregion

		#region CopyConstructor
		public ChimneySmoke(Vector2 originalOffset) : base()
		{
            _DefaultOffset = originalOffset;

            _TimeTilStateChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinimumTimeTilWait, _MaximumTimeTilWait));
        }
        #endregion

        #region Update
        public override void Update(TimeSpan timeSinceLastUpdate)
		{
            // Hidden or disposed smoke neither launches puffs nor advances its phase timers.
            if (!Visible || IsDisposed()) { return; }

            switch (_CurrentState)
            {
                case State.SPAWNING:
                    // Animate the next smoke if timer is up
                    _TimeTilSpawn -= timeSinceLastUpdate;
                    // At most one puff per update, however long the elapsed time; the timer is
                    // reset to the full _SpawnTime and any overshoot is dropped.
                    if (_TimeTilSpawn < TimeSpan.Zero)
                    {
                        var sprite = _ActiveSprites[_NextSpriteIndex];
                        AnimateSprite(sprite);

                        // Wraps the index, so with 3 sprites it runs 0, 1, 2, 0; the oldest puff
                        // is taken back even if its tween is still running.
                        _NextSpriteIndex = (_NextSpriteIndex + 1) % _ActiveSprites.Count;
                        _TimeTilSpawn = _SpawnTime;
                    }

                    // Change states if ready to change
                    _TimeTilStateChange -= timeSinceLastUpdate;
                    // Counted down after the spawn check, so a puff can still launch in the update
                    // that ends the phase.
                    if (_TimeTilStateChange < TimeSpan.Zero)
                    {
                        _TimeTilStateChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinimumTimeTilSpawn, _MaximumTimeTilSpawn));
                        _CurrentState = State.WAITING;
                    }
                    break;

                case State.WAITING:
                    _TimeTilStateChange -= timeSinceLastUpdate;
                    if (_TimeTilStateChange < TimeSpan.Zero)
                    {
                        _TimeTilStateChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinimumTimeTilWait, _MaximumTimeTilWait));
                        _CurrentState = State.SPAWNING;
                    }
                    break;
            }
		}
		#endregion

        /// <summary>
        /// Tweens a sprite from start to end offset while lowering it alpha and slightly lowering its scale
        /// </summary>
        /// <param name="anim"></param>
        private void AnimateSprite(Sprite anim)
        {
            // Refresh Tween
            _Tweener.TargetCancel(anim);

            // Reset stats every spawn 
            anim.Alpha = 1;
            // Scale is reset to _StartScale and tweened to 1 below, so puffs grow when StartScale
            // is below 1 and shrink when it is above.
            anim.Scale = _StartScale;
            anim.Visible = true;
            anim.Offset = _DefaultOffset;

            // Tween and go in parallel
            _Tweener.Tween(anim, new {ScaleX = 1f, ScaleY = 1f, YOffset = _DefaultOffset.Y + _EndOffset.Y, Alpha = 0f, }, _AnimationTime);
            // Horizontal drift gets its own QuadIn-eased tween running alongside the first, so the
            // sideways movement starts slowly and speeds up toward the end of _AnimationTime.
            _Tweener.Tween(anim, new { XOffset = _DefaultOffset.X + _EndOffset.X }, _AnimationTime).Ease(Ease.QuadIn);
        }


		/// <summary>
		/// Cleanup after we are disposed.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
            // Runs after base.Dispose; dropping the puff references and then cancelling and
            // disposing the tweener means no tween touches the sprites afterwards.
            _ActiveSprites.Clear();

            _Tweener.Cancel();
            _Tweener.Dispose();
		    
		}

        private enum State
        {
            SPAWNING,
            WAITING
        }
	}
}
