/*
 * Base for game objects built from a package. The constructor keeps the package, adopts the
 * package's objects as children, then fills members marked PackageData by reflection. Name lookup
 * for a member tries the attribute's name, then the member name, then the member name without
 * leading underscores, then the aliases. Get and GetAll search the children breadth first, through
 * nested custom objects. Show, Hide and Dispose act on the direct children, and Dispose clears the
 * list before base disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// A game's own object built from its package: the package's child objects become its children,
    /// and its [PackageData] fields and properties are filled from the package's values
    /// </summary>
    public abstract class CustomObject : GameObject
    {
        #region Members

        /// <summary>
        /// Holds direct children only; nested ones are reached through Descendants. It stays empty
        /// for objects made by the name or parameterless constructors.
        /// </summary>
        protected readonly List<GameObject> _GameObjects = new List<GameObject>();

        /// <summary>
        /// Null unless the package constructor was used, so FillPackageData and the package helpers
        /// below need a package-built object.
        /// </summary>
        private readonly ParsedPackage _Package;

        #endregion

        #region Constructors

        protected CustomObject(ParsedPackage package, bool register = true, bool pausedUpdate = false)
            : base(package, register, pausedUpdate)
        {
            _Package = package;
            _GameObjects.AddRange(package.GetAllObjects());
            // This runs inside the base constructor, after the subclass's field initialisers but
            // before its constructor body. A package value therefore overrides an initialiser, but
            // an assignment in the subclass body overrides the package value.
            FillPackageData();
        }

        protected CustomObject(string name, bool register = true, bool pausedUpdate = false)
            : base(name, register, pausedUpdate)
        {
        }

        protected CustomObject(bool register = true, bool pausedUpdate = false)
            : base(register, pausedUpdate)
        {
        }

        #endregion

        #region Package Data

        private void FillPackageData()
        {
            // DeclaredOnly combined with the walk up BaseType reaches the private members of each
            // class in the chain, which a single GetFields on the concrete type would miss. The
            // walk stops before CustomObject, so its own members are never filled.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = GetType(); type != null && type != typeof(CustomObject); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                    if (TryGetPackageValue(field, field.FieldType, out object value)) field.SetValue(this, value);
                foreach (PropertyInfo property in type.GetProperties(flags))
                    if (property.CanWrite && TryGetPackageValue(property, property.PropertyType, out object value)) property.SetValue(this, value);
            }
        }

        private bool TryGetPackageValue(MemberInfo member, Type type, out object value)
        {
            value = null;
            PackageDataAttribute attribute = member.GetCustomAttribute<PackageDataAttribute>();
            if (attribute == null) return false;
            // Example: a field _Speed marked with no name and Alias {"Velocity"} gives the
            // candidates null, "_Speed", "Speed" and "Velocity". Null, empty and repeated names
            // are filtered out, and the first name that matches wins.
            IEnumerable<string> names = new[] { attribute.Name, member.Name, member.Name.TrimStart('_') }.Concat(attribute.Alias ?? new string[0]);
            foreach (string name in names.Where(n => !string.IsNullOrEmpty(n)).Distinct())
            {
                // For an array, the generic GetArray extension taking a ParsedPackage is found by
                // reflection and closed over the element type. It is called as soon as any value
                // has that name.
                if (type.IsArray)
                {
                    if (!_Package.Values.Any(v => v.Item1 == name)) continue;
                    MethodInfo getArray = typeof(ParsedPackageValueExtensions).GetMethods()
                        .First(m => m.Name == nameof(ParsedPackageValueExtensions.GetArray) && m.GetParameters()[0].ParameterType == typeof(ParsedPackage));
                    value = getArray.MakeGenericMethod(type.GetElementType()).Invoke(null, new object[] { _Package, name });
                    return true;
                }
                // A null value counts as missing, so the next candidate name is tried.
                if (_Package.Values.TryGetValue(name, type, out value) && value != null) return true;
            }
            return false;
        }

        protected T GetValue<T>(string name)
        {
            return _Package.GetValue<T>(name);
        }

        protected T[] GetArray<T>(string name)
        {
            return _Package.GetArray<T>(name);
        }

        protected bool TryGetValue<T>(string name, out T value)
        {
            return _Package.TryGetValue(name, out value);
        }

        #endregion

        #region Children

        /// <summary>
        /// All children and their children, nearest first
        /// </summary>
        internal IEnumerable<GameObject> Descendants()
        {
            // The queue yields every direct child before any grandchild, so Get returns the
            // nearest match.
            var queue = new Queue<GameObject>(_GameObjects);
            while (queue.Count > 0)
            {
                GameObject gameObject = queue.Dequeue();
                yield return gameObject;
                if (gameObject is CustomObject custom)
                    foreach (GameObject child in custom._GameObjects) queue.Enqueue(child);
            }
        }

        /// <summary>
        /// The first child of the type with the name (any name where none is given)
        /// </summary>
        /// <param name="ignoreNull">False to throw where no such child exists</param>
        public T Get<T>(string name = null, bool ignoreNull = true)
        {
            // Name matching casts each candidate to INameable, so objects of type T must implement
            // it whenever a name is given.
            T found = Descendants().OfType<T>().FirstOrDefault(o => name == null || ((INameable)o).Name == name);
            if (found == null && !ignoreNull)
                throw new KeyNotFoundException(Name + " has no " + typeof(T).Name + " named " + name);
            return found;
        }

        protected T Get<T>(Func<T, bool> predicate)
        {
            // A null predicate accepts the first descendant of type T.
            return Descendants().OfType<T>().FirstOrDefault(o => predicate == null || predicate(o));
        }

        protected List<T> GetAll<T>(Func<T, bool> predicate = null)
        {
            return Descendants().OfType<T>().Where(o => predicate == null || predicate(o)).ToList();
        }

        protected void Add(GameObject gameObject)
        {
            // Adding after disposal throws; a null object is ignored.
            if (_Disposed) throw new IsDisposedException();
            if (gameObject != null) _GameObjects.Add(gameObject);
        }

        #endregion

        #region Visibility and Disposal

        public override void Show()
        {
            base.Show();
            foreach (GameObject gameObject in _GameObjects) gameObject.Visible = true;
        }

        public override void Hide()
        {
            base.Hide();
            foreach (GameObject gameObject in _GameObjects) gameObject.Visible = false;
        }

        public override void Dispose()
        {
            // A second Dispose call returns at once.
            if (_Disposed) return;
            // Iterates a copy, so a child whose disposal changes this list does not break the
            // loop.
            foreach (GameObject gameObject in _GameObjects.ToList()) gameObject.Dispose();
            _GameObjects.Clear();
            base.Dispose();
        }

        #endregion
    }
}
