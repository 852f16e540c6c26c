/*
 * Groups the real reel bands, whose indexes are the reel numbers CalculateSpinTarget reads, with a
 * separate list of fake bands. Both lists are filled from XML or by the add methods. Bands are
 * held by reference, so a change made through a returned band also changes the set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Kraken.Core.GameLogic;

namespace Kraken.Core.GameModel
{
    public class ReelBandSet : ParsedObject
    {
        protected readonly List<ReelBand> _Bands = new List<ReelBand>();
        protected readonly List<ReelBand> _FakeBands = new List<ReelBand>();

        public ReelBandSet(string uniqueName = null) : base(uniqueName)
        {

        }

        internal ReelBandSet(XElement xmlNode) : base(xmlNode)
        {
            // Scans all descendants, so reelband elements are found at any depth in document
            // order; each element's text becomes a band with one character per symbol.
            foreach (XElement node in xmlNode.Descendants())
                switch (node.Name.ToString().ToLowerInvariant())
                {
                    case "reelband":
                        _Bands.Add(new ReelBand(node.Value.ToCharArray()));
                        break;
                    case "fakereelband":
                        _FakeBands.Add(new ReelBand(node.Value.ToCharArray()));
                        break;
                }
        }

        public ReelBand[] Bands => _Bands.ToArray();

        public ReelBand GetRealBand(int id)
        {
            if (id < 0 || id >= _Bands.Count)
                throw new ArgumentOutOfRangeException(nameof(id));

            return _Bands[id];
        }

        public ReelBand GetFakeBand(int id)
        {
            if (id < 0 || id >= _FakeBands.Count)
                throw new ArgumentOutOfRangeException(nameof(id));

            return _FakeBands[id];
        }

        public int AddRealReelBand(ReelBand band)
        {
            // Empty bands are rejected like null ones, both with ArgumentNullException, and the
            // return value is the new band's index.
            if (band == null || band.Length == 0)
                throw new ArgumentNullException(nameof(band));

            _Bands.Add(band);

            return _Bands.Count - 1;
        }

        public int AddFakeReelBand(ReelBand band)
        {
            if (band == null || band.Length == 0)
                throw new ArgumentNullException(nameof(band));

            _FakeBands.Add(band);

            return _FakeBands.Count - 1;
        }

        public List<ReelBand> GetBands()
        {
            return new List<ReelBand>(_Bands);
        }

        public List<ReelBand> GetFakeBands()
        {
            return new List<ReelBand>(_FakeBands);
        }

        public void SetReelband(int position, Boolean real, ReelBand newBand)
        {
            if (real)
                _Bands[position] = newBand;
            else
                _FakeBands[position] = newBand;
        }

        /// <summary>
        /// Removes the first occurrence from each list, so a band held in both lists leaves both.
        /// </summary>
        public void RemoveBand(ReelBand bandToRemove)
        {
            _Bands.Remove(bandToRemove);
            _FakeBands.Remove(bandToRemove);
        }

        /// <summary>
        /// returns a copy of the the reelbands.
        /// </summary>
        /// <returns></returns>
        public ReelBandSet Copy()
        {
            // Created through Activator with an empty name, so a subclass needs a constructor that
            // takes one string. Each band is copied rather than shared.
            ReelBandSet copy = (ReelBandSet) Activator.CreateInstance(GetType(), string.Empty);

            foreach (ReelBand band in _Bands)
                copy.AddRealReelBand(band.Copy());

            foreach (ReelBand band in _FakeBands)
                copy.AddFakeReelBand(band.Copy());

            return copy;
        }

    }
}
