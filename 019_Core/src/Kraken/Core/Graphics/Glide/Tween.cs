using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OpenTK;

namespace Kraken.Core.Graphics.Glide
{
    /// <summary>
    /// Moves fields or properties of a target object from their current values to destination values
    /// over a duration in seconds. Created by <see cref="TweenerImpl.Tween"/>; the setters return the tween
    /// so that they can be chained.
    /// </summary>
    public class Tween
    {
        private readonly object _Target;
        private readonly List<Member> _Members;
        private readonly float _Duration;
        private float _Delay;
        private float _Time;
        private bool _Begun;
        private bool _Removed;
        private Func<float, float> _Ease;
        private Action _OnBegin;
        private Action _OnUpdate;
        private Action _OnComplete;
        /// <summary>
        /// 0 finishes after the current run. A negative count never reaches 0, because it is only
        /// decremented while positive.
        /// </summary>
        private int _Repeats;
        private float _RepeatDelay;
        private bool _Reflect;
        /// <summary>
        /// True while a reflected repeat runs the progress from 1 back to 0.
        /// </summary>
        private bool _Reflecting;
        private bool _Reverse;

        /// <summary>
        /// Only TweenerImpl creates tweens, so every tween is in a tweener's list from the start.
        /// </summary>
        private Tween(object target, List<Member> members, float duration, float delay)
        {
            _Target = target;
            _Members = members;
            _Duration = duration;
            _Delay = delay;
        }

        /// <summary>
        /// Sets the easing function (see <see cref="Glide.Ease"/>); null keeps the tween linear
        /// </summary>
        public Tween Ease(Func<float, float> ease)
        {
            _Ease = ease;
            return this;
        }

        /// <summary>
        /// Called once when the delay is over and the tween starts moving
        /// </summary>
        public Tween OnBegin(Action onBegin)
        {
            _OnBegin = onBegin;
            return this;
        }

        /// <summary>
        /// Called after every update that moved the values
        /// </summary>
        public Tween OnUpdate(Action onUpdate)
        {
            _OnUpdate = onUpdate;
            return this;
        }

        /// <summary>
        /// Called when the tween has finished, after all its repeats
        /// </summary>
        public Tween OnComplete(Action onComplete)
        {
            _OnComplete = onComplete;
            return this;
        }

        /// <summary>
        /// Plays the tween again the given number of extra times; a negative number repeats forever
        /// </summary>
        public Tween Repeat(int times = -1)
        {
            _Repeats = times;
            return this;
        }

        /// <summary>
        /// Seconds to wait before each repeat
        /// </summary>
        public Tween RepeatDelay(float delay)
        {
            _RepeatDelay = delay;
            return this;
        }

        /// <summary>
        /// Every repeat plays the previous run backwards, so the values swing to and fro
        /// </summary>
        public Tween Reflect()
        {
            _Reflect = true;
            return this;
        }

        /// <summary>
        /// Swaps the start and the destination: the values jump to the destination and move back to where they were
        /// </summary>
        public Tween Reverse()
        {
            _Reverse = true;
            return this;
        }

        /// <summary>
        /// Start values are read when the delay ends, not when the tween is created, so changes
        /// made during the delay become the starting point. _Begun stops repeats from reading them
        /// again, so every repeat replays the same From and To.
        /// </summary>
        private void ReadStartValues()
        {
            foreach (var member in _Members)
            {
                member.From = Parts(member.Get());
                if (!_Reverse) continue;
                // Under Reverse, From is the destination, so the first update makes the value jump
                // there.
                var from = member.From;
                member.From = member.To;
                member.To = from;
            }
            _Begun = true;
        }

        /// <summary>
        /// Advances the tween; returns true once it has finished
        /// </summary>
        private bool Step(float seconds)
        {
            _Time += seconds;
            // Nothing is set during the delay.
            if (_Time < _Delay) return false;

            if (!_Begun)
            {
                ReadStartValues();
                _OnBegin?.Invoke();
            }

            // A zero or negative duration jumps straight to the end. Example: delay 0.5, duration
            // 2 and _Time 1.5 give t = 0.5.
            var t = _Duration > 0 ? Math.Min((_Time - _Delay) / _Duration, 1f) : 1f;
            // Reflection runs the progress backwards before easing, so the eased curve plays
            // mirrored in time.
            if (_Reflecting) t = 1f - t;
            var eased = _Ease?.Invoke(t) ?? t;
            foreach (var member in _Members)
                member.SetAt(eased);
            _OnUpdate?.Invoke();

            // This check runs after the values are set, so the last update of a run lands exactly
            // on t = 1 (or 0 when reflecting).
            if (_Time - _Delay < _Duration) return false;
            if (_Repeats == 0) return true;

            if (_Repeats > 0) _Repeats--;
            // Keeps the overshoot. Example: delay 0.5, duration 2 and _Time 2.7 leave 0.2 s
            // counted towards the next run.
            _Time -= _Delay + _Duration;
            // The first delay is replaced, so only RepeatDelay separates repeats. OnBegin is not
            // called again because _Begun stays true.
            _Delay = _RepeatDelay;
            if (_Reflect) _Reflecting = !_Reflecting;
            return false;
        }

        private void Finish()
        {
            // Reads start values if the delay had not yet passed, so From is filled before SetAt
            // uses it.
            if (!_Begun) ReadStartValues();
            // Always sets progress 1 without the ease or reflection. Under Reverse this puts back
            // the values read at the start.
            foreach (var member in _Members)
                member.SetAt(1f);
        }

        #region Values

        /// <summary>
        /// A tweened field or property, its value split into float components
        /// </summary>
        private class Member
        {
            public string Name;
            public Type Type;
            public Func<object> Get;
            public Action<object> Set;
            public double[] From;
            public double[] To;

            /// <summary>
            /// From and To must have the same length, as both come from Parts of the same member
            /// type. Eases that leave 0..1 (Back, Elastic) extrapolate past the ends.
            /// </summary>
            public void SetAt(float t)
            {
                var parts = new double[To.Length];
                for (var i = 0; i < parts.Length; i++)
                    parts[i] = From[i] + (To[i] - From[i]) * t;
                Set(Build(Type, parts));
            }
        }

        /// <summary>
        /// Vectors and colours tween per component. Anything else must be convertible to double, or
        /// Convert throws.
        /// </summary>
        private static double[] Parts(object value)
        {
            switch (value)
            {
                case Vector2 v:
                    return new double[] { v.X, v.Y };
                case Vector3 v:
                    return new double[] { v.X, v.Y, v.Z };
                case Colour c:
                    return new double[] { c.R, c.G, c.B, c.A };
                default:
                    return new[] { Convert.ToDouble(value) };
            }
        }

        /// <summary>
        /// Must read the components in the order Parts writes them. Integer members round through
        /// Convert, which rounds halves to even (2.5 becomes 2).
        /// </summary>
        private static object Build(Type type, double[] parts)
        {
            if (type == typeof(Vector2)) return new Vector2((float)parts[0], (float)parts[1]);
            if (type == typeof(Vector3)) return new Vector3((float)parts[0], (float)parts[1], (float)parts[2]);
            if (type == typeof(Colour)) return new Colour((float)parts[0], (float)parts[1], (float)parts[2], (float)parts[3]);
            return Convert.ChangeType(parts[0], type);
        }

        /// <summary>
        /// Finds the field or property of the target (public or not, the most derived one).
        /// A property without a getter (Scale) reads its start value from the property named with an X after it (ScaleX).
        /// </summary>
        private static Member FindMember(object target, string name)
        {
            // DeclaredOnly with the walk up BaseType looks at each class level once, so a member
            // in a derived class wins over one it hides.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            PropertyInfo getter = null, setter = null;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, flags);
                if (property != null)
                {
                    // The getter and setter are kept separately and may come from different levels
                    // of the hierarchy.
                    if (getter == null && property.CanRead) getter = property;
                    if (setter == null && property.CanWrite) setter = property;
                    // Keeps climbing to find whichever accessor is still missing.
                    continue;
                }

                // Fields are only considered until a property is found, so a property in a derived
                // class wins over a base-class field.
                var field = getter == null && setter == null ? type.GetField(name, flags) : null;
                if (field != null)
                    return new Member { Name = name, Type = field.FieldType, Get = () => field.GetValue(target), Set = v => field.SetValue(target, v) };
            }

            if (setter == null)
                throw new ArgumentException("Glide: " + target.GetType().Name + " has no writable field or property " + name);

            return new Member
            {
                Name = name,
                Type = setter.PropertyType,
                Get = getter != null ? () => getter.GetValue(target) : FindMember(target, name + "X").Get,
                Set = v => setter.SetValue(target, v)
            };
        }

        #endregion

        /// <summary>
        /// Holds and advances a set of tweens; see <see cref="Tweener"/>
        /// </summary>
        public class TweenerImpl
        {
            private readonly List<Tween> _Tweens = new List<Tween>();
            private bool _Paused;

            /// <summary>
            /// Tweens the fields or properties of the target named by the properties of dests
            /// (an anonymous object, e.g. new { Alpha = 1f, Position = p }) to their values.
            /// </summary>
            /// <param name="duration">seconds</param>
            /// <param name="delay">seconds before the tween starts</param>
            /// <param name="overwrite">stop the members of the target that other tweens of this tweener move</param>
            public Tween Tween(object target, object dests, float duration, float delay = 0, bool overwrite = true)
            {
                var members = new List<Member>();
                // FindMember throws before anything is added, so a bad name leaves the tweener
                // unchanged.
                foreach (var property in dests.GetType().GetProperties())
                {
                    var member = FindMember(target, property.Name);
                    // The destination is fixed now; the start is read when the delay ends.
                    member.To = Parts(property.GetValue(dests));
                    members.Add(member);
                }

                lock (_Tweens)
                {
                    if (overwrite)
                        foreach (var other in _Tweens.Where(t => ReferenceEquals(t._Target, target)).ToList())
                        {
                            // Overwriting matches members by name, within this tweener only. A
                            // tween left with no members is dropped without its OnComplete; one
                            // that still has members keeps running.
                            if (other._Members.RemoveAll(m => members.Any(n => n.Name == m.Name)) > 0 && other._Members.Count == 0)
                                Remove(other);
                        }

                    var tween = new Tween(target, members, duration, delay);
                    _Tweens.Add(tween);
                    return tween;
                }
            }

            /// <summary>
            /// A tween that moves nothing: use its OnComplete to act after the given seconds
            /// </summary>
            public Tween Timer(float duration, float delay = 0)
            {
                // A timer's target is null, so TargetCancel(null) also takes every timer.
                var tween = new Tween(null, new List<Member>(), duration, delay);
                lock (_Tweens)
                    _Tweens.Add(tween);
                return tween;
            }

            /// <summary>
            /// Stops every tween where it is
            /// </summary>
            public void Cancel()
            {
                // Take removes the tweens under the lock. The flag makes an Update already
                // iterating its copy skip them.
                foreach (var tween in Take(t => true))
                    tween._Removed = true;
            }

            /// <summary>
            /// Moves every tween to its end and calls its OnComplete
            /// </summary>
            public void CancelAndComplete()
            {
                // OnComplete runs after the tweens have left the list, so callbacks may start new
                // tweens.
                Complete(Take(t => true));
            }

            /// <summary>
            /// Stops the tweens of the target where they are
            /// </summary>
            public void TargetCancel(object target)
            {
                foreach (var tween in Take(t => ReferenceEquals(t._Target, target)))
                    tween._Removed = true;
            }

            /// <summary>
            /// Moves the tweens of the target to their end and calls their OnComplete
            /// </summary>
            public void TargetCancelAndComplete(object target)
            {
                Complete(Take(t => ReferenceEquals(t._Target, target)));
            }

            public void Pause()
            {
                _Paused = true;
            }

            public void Resume()
            {
                _Paused = false;
            }

            /// <summary>
            /// Advances every tween by the time passed
            /// </summary>
            public void Update(TimeSpan timeSinceUpdate)
            {
                // Time passed while paused is dropped, not saved for later.
                if (_Paused) return;
                List<Tween> tweens;
                // Iterates a copy so callbacks can add or cancel tweens. Tweens added here first
                // move on the next Update.
                lock (_Tweens)
                    tweens = new List<Tween>(_Tweens);

                var seconds = (float)timeSinceUpdate.TotalSeconds;
                foreach (var tween in tweens)
                {
                    // Catches tweens cancelled earlier in this same loop, for example by a
                    // callback.
                    if (tween._Removed || !tween.Step(seconds)) continue;
                    // Removed before OnComplete, so a callback that restarts the same members is
                    // not overwritten by this tween.
                    Remove(tween);
                    tween._OnComplete?.Invoke();
                }
            }

            private void Remove(Tween tween)
            {
                lock (_Tweens)
                    _Tweens.Remove(tween);
                tween._Removed = true;
            }

            private List<Tween> Take(Func<Tween, bool> match)
            {
                lock (_Tweens)
                {
                    var taken = _Tweens.Where(match).ToList();
                    _Tweens.RemoveAll(t => taken.Contains(t));
                    return taken;
                }
            }

            private static void Complete(List<Tween> tweens)
            {
                foreach (var tween in tweens)
                {
                    tween._Removed = true;
                    tween.Finish();
                    tween._OnComplete?.Invoke();
                }
            }
        }
    }
}
