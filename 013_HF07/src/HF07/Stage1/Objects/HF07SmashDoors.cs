/*
 * Runs a tap-to-smash door sequence: once started and active, each mouse release advances a stage,
 * hits the falling sign, plays a smash animation on the left, right or both doors plus a pooled
 * dust puff, and notifies listeners. When MaxStage is reached the input hook is removed and
 * listeners learn the doors are smashed. OpenDoors then plays the open animation, or jumps to its
 * end, and reports the doors opened. The _Hooked flag tracks the subscription made in Start, so
 * completion, DoorsOpened and Reset each remove it at most once.
 */
namespace HF07.Stage1.Objects {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using HF07.Stage1.Interfaces;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;
    using Core.Interfaces.Core.Audio;
    using OpenTK;


    [ObjectTag("HF07SmashDoors")]
    public sealed class HF07SmashDoors : CustomObject, ISmashDoors {
        /// <summary>
        /// _Started stops Start from hooking input twice; _Completed blocks further taps once the
        /// last stage is reached.
        /// </summary>
        private bool _Started;

        private bool _Completed;

        /// <summary>
        /// True while ScreenPressed is subscribed to MouseReleased; every unhook checks it, so the
        /// handler is removed only once.
        /// </summary>
        private bool _Hooked;

        private readonly AnimSprite[] _SmashDoors;

        private readonly AnimSprite[] _OpenDoors;

        /// <summary>
        /// Three copies of the DustImpact sprite, used in turn so that up to three puffs can play
        /// at once.
        /// </summary>
        private readonly AnimSprite[] _DustImpactPool;

        private int _ImpactIndex;

        private readonly Vector2 _ImpactDustOffset;

        private HF07FallingSign _DoorSign;

        private ISoundEffect _SmashSound;

        private ISoundEffect _OpenSound;

        private readonly float _ScreenCenter;

        /// <summary>
        /// Half-width, in pixels, of the central band; taps that close to the screen centre smash
        /// both doors.
        /// </summary>
        private readonly float _CenterWidth;
        private readonly List<ISmashDoorsListener> _Listeners;

        public HF07SmashDoors(ParsedPackage package) : base(package) {
            this._Listeners = new List<HF07.Stage1.Interfaces.ISmashDoorsListener>();

            {
                // Sprites are matched by name prefix and sorted by their numeric suffix, so suffix
                // 2 sorts before 10; a suffix that is not an integer makes int.Parse throw.
                var topDust = this.GetAll<AnimSprite>(s => s.Name.StartsWith(this.Name + "-TopDust"))
                        .OrderBy(s => int.Parse(s.Name.Replace(this.Name + "-TopDust", "")))
                        .ToArray();

                this._SmashDoors = this.GetAll<AnimSprite>(s => s.Name.StartsWith(this.Name + "-SmashDoor"))
                        .OrderBy(s => int.Parse(s.Name.Replace(this.Name + "-SmashDoor", "")))
                        .ToArray();

                for (var i = 0; i < this._SmashDoors.Length; i++) {
                    // The loop index is copied so each end action refers to its own door's dust
                    // sprite; topDust is indexed in step with _SmashDoors, so both need the same
                    // count.
                    var i1 = i;
                    this._SmashDoors[i].AddEndAction(
                            s => {
                                // When a smash animation ends it rewinds to frame 0 and shows the
                                // matching top dust, which restarts only if it is not already
                                // playing, so a quick second hit does not cut it off.
                                s.CurrentFrame = 0;
                                if (!topDust[i1].Playing) {
                                    topDust[i1].Restart();
                                }

                                topDust[i1].Visible = true;
                            }, false);
                }

                this._OpenDoors = this.GetAll<AnimSprite>(s => s.Name.StartsWith(this.Name + "-OpenDoor"))
                        .OrderBy(s => int.Parse(s.Name.Replace(this.Name + "-OpenDoor", "")))
                        .ToArray();
            }

            // A Z name in the package is mapped through LayoutOrders; otherwise Z is read as an
            // integer value.
            this.Z = package.TryGetValue("Z", out string z) ? LayoutOrders.GetZValue(z) : this.GetValue<int>("Z");
            // Half of ScreenContainer's width; tap X positions are compared against this centre.
            this._ScreenCenter = Container.GetContainerByName("ScreenContainer").Width / 2f;
            this._CenterWidth = package.TryGetValue("CenterWidth", out int cw) ? cw : 200;

            {
                var sprite = this.Get<AnimSprite>(this.Name + "-DustImpact");
                this._DustImpactPool = new AnimSprite[3];
                for (var i = 0; i < this._DustImpactPool.Length; i++) {
                    // The copies, not the original sprite, are the ones ScreenPressed plays.
                    this.Add(this._DustImpactPool[i] = (AnimSprite) sprite.Copy());
                }
            }

            this._ImpactDustOffset = this.GetValue<Vector2>("ImpactDustOffset");

            this._DoorSign = this.Get<HF07FallingSign>();

            this._SmashSound = this.Get<ISoundEffect>(this.Name + "SmashedSound");
            this._OpenSound = this.Get<ISoundEffect>(this.Name + "OpeningSound");
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public float Progress { get; set; }
        public int MaxStage { get; set; }
        public int CurrentStage { get; private set; }

        /// <summary>
        /// Clamps at MaxStage and recomputes Progress; with MaxStage 5, the third hit gives 3/5 =
        /// 0.6. With MaxStage 0 the stage stays at 0 and Progress becomes NaN.
        /// </summary>
        public void IncrementStage() {
            this.CurrentStage++;
            if (this.CurrentStage >= this.MaxStage)
                this.CurrentStage = this.MaxStage;
            this.Progress = (float) this.CurrentStage / (float) this.MaxStage;
        }

        public bool Opened { get; private set; }

        public bool Active { get; set; }

        public void Start() {
            if (this._Started)
                return;

            this._Started = true;
            this.CurrentStage = 0;
            // Caps the sign's swing and drop counts at MaxStage-2 and MaxStage-1; with MaxStage 5
            // they are limited to 3 and 4.
            this._DoorSign.SwingCount = Math.Min(this._DoorSign.SwingCount, this.MaxStage - 2);
            this._DoorSign.DropCount = Math.Min(this._DoorSign.DropCount, this.MaxStage - 1);

            this._Hooked = true;
            // Taps are only received after Start, and the handler still ignores them until Active
            // is set.
            EventsService.HookEvent(Kraken.Core.Events.Defined.Input.MouseReleased, this.ScreenPressed);
        }

        public void OpenDoors(bool skip = false) {
            foreach (var door in this._SmashDoors) {
                door.Visible = false;
                door.Playing = false;
            }

            this._OpenSound.Play();

            if (!this._DoorSign.Dropped)
                this._DoorSign.Drop();

            // Skip shows every open door on its last frame and reports opened at once; otherwise
            // the first open door's end action calls DoorsOpened when its animation finishes.
            if (skip) {
                foreach (var door in this._OpenDoors) {
                    door.Visible = true;
                    door.Playing = false;
                    door.CurrentFrame = door.UpperFrameBound;
                }

                this.DoorsOpened();
            } else {
                this._OpenDoors.First().AddEndAction(s => this.DoorsOpened(), true);

                foreach (var door in this._OpenDoors) {
                    door.Visible = true;
                    door.CurrentFrame = 0;
                    door.Playing = true;
                }
            }
        }

        private void ScreenPressed(object data) {
            // The event data must be an object array whose first two items are boxed floats for X
            // and Y; any other data is ignored.
            if (!this._Started || !this.Active || this._Completed || !(data is object[] touch))
                return;

            var touchPos = new Vector2((float) touch[0], (float) touch[1]);
            this.IncrementStage();
            // Completion is decided after the increment, so the MaxStage-th tap completes; that
            // tap plays no smash or dust and only unhooks input.
            this._Completed = this.CurrentStage >= this.MaxStage;
            this._DoorSign.Hit();
            this._SmashSound.Play();

            if (!this._Completed) {
                // With a 1280-wide container and CenterWidth 200 the centre is 640: X below 440
                // smashes door 0, X above 840 smashes door 1, and anything between smashes both.
                if (touchPos.X < this._ScreenCenter - this._CenterWidth) {
                    this._SmashDoors[0].Playing = true;
                } else if (touchPos.X > this._ScreenCenter + this._CenterWidth) {
                    this._SmashDoors[1].Playing = true;
                } else { // If in center then smash both doors
                    // Requires at least two SmashDoor sprites.
                    for (var i = 0; i < 2; i++)
                        this._SmashDoors[i].Playing = true;
                }

                // Advances before use, wrapping round the pool: with three sprites the index goes
                // 1, 2, 0, 1.
                this._ImpactIndex++;
                this._ImpactIndex %= this._DustImpactPool.Length;

                var sprite = this._DustImpactPool[this._ImpactIndex];
                sprite.Restart();
                sprite.Playing = true;
                sprite.Visible = true;
                sprite.Position = touchPos + this._ImpactDustOffset;
            } else {
                this._Hooked = false;
                EventsService.UnHookEvent(Kraken.Core.Events.Defined.Input.MouseReleased, this.ScreenPressed);
            }

            // Listeners are walked backwards so one can deregister itself during a callback
            // without skipping another; OnDoorHit also fires for the final tap, before
            // OnDoorsSmashed.
            for (var i1 = this._Listeners.Count - 1; i1 >= 0; i1--) {
                this._Listeners[i1].OnDoorHit(touchPos);
            }

            if (!this._Completed)
                return;

            for (var i = this._Listeners.Count - 1; i >= 0; i--) {
                this._Listeners[i].OnDoorsSmashed(this);
            }
        }

        private void DropOffSign() {
        }

        private void DoorsOpened() {
            // DoorsOpened can follow a skip before any taps, or a completion that already unhooked
            // input, so the unhook is guarded.
            if (this._Hooked) {
                this._Hooked = false;
                EventsService.UnHookEvent(Kraken.Core.Events.Defined.Input.MouseReleased, this.ScreenPressed);
            }

            this.Opened = true;
            for (var i = this._Listeners.Count - 1; i >= 0; i--) {
                this._Listeners[i].OnDoorsOpened(this);
            }
        }

        public void RegisterListener(ISmashDoorsListener listener) {
            // Duplicates are ignored, so each listener is called at most once per event.
            if (this._Listeners.Contains(listener))
                return;

            this._Listeners.Add(listener);
        }

        public void DeregisterListener(ISmashDoorsListener listener) {
            if (!this._Listeners.Contains(listener))
                return;

            this._Listeners.Remove(listener);
        }

        /// <summary>
        /// Returns the doors to their closed, unstarted and inactive state: sign reset, input
        /// unhooked, smash doors shown and stopped, open doors hidden. Opened, CurrentStage and the
        /// impact index are left as they are.
        /// </summary>
        public void Reset() {
            this._DoorSign.Reset();

            if (this._Hooked) {
                this._Hooked = false;
                EventsService.UnHookEvent(Kraken.Core.Events.Defined.Input.MouseReleased, this.ScreenPressed);
            }

            foreach (var smashDoor in this._SmashDoors) {
                smashDoor.Restart();
                smashDoor.Visible = true;
                smashDoor.Playing = false;
            }

            foreach (var openDoor in this._OpenDoors) {
                openDoor.Restart();
                openDoor.Playing = false;
                openDoor.Visible = false;
            }

            this._Started = false;
            this._Completed = false;
            this.Active = false;
        }
    }
}
