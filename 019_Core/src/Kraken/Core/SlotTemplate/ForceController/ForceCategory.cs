/*
 * A category tag whose name may hold several words separated by spaces. A static table gives each
 * distinct name an ID the first time it is constructed, starting with None's empty name at 0. The
 * == and != operators compare those IDs, while Equals and GetHashCode use the name itself. Adding
 * joins names, so "A" + "B" becomes "A B" with a new ID. Contains is true when the two names share
 * any word, so "A B" contains "B C".
 */
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.SlotTemplate.ForceController
{
    public struct ForceCategory
    {
        private readonly string _Name;
        private static readonly Dictionary<string, int> _IDs = new Dictionary<string, int>();

        public static readonly ForceCategory None = new ForceCategory("");

        public ForceCategory(string name)
        {
            _Name = name;
            if(_IDs.ContainsKey(name)) return;
            _IDs.Add(name, _IDs.Count);
        }

        public static ForceCategory operator +(ForceCategory a, ForceCategory b)
        {
            return new ForceCategory(string.Concat(a._Name, " ", b._Name));
        }

        public static bool operator ==(ForceCategory a, ForceCategory b)
        {
            return _IDs[a._Name].Equals(_IDs[b._Name]);
        }

        public static bool operator !=(ForceCategory a, ForceCategory b)
        {
            return !_IDs[a._Name].Equals(_IDs[b._Name]);
        }

        public bool Contains(ForceCategory forcerCategory)
        {
            var myCats = _Name.Split(' ');
            var otherNames = forcerCategory._Name.Split(' ');
            return myCats.Any(name => otherNames.Any (name.Equals));
        }

        public override string ToString()
        {
            return _Name;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ForceCategory)) return false;
            var b = (ForceCategory) obj;
            return _Name == b._Name;
        }

        public override int GetHashCode()
        {
            return unchecked(1174484903 * -1521134295) + EqualityComparer<string>.Default.GetHashCode(_Name);
        }
    }
}
