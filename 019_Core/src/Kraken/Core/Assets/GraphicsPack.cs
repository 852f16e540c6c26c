/*
 * Models a texture atlas: a Pack owns one bitmap with four bytes per pixel, plus a list of
 * PackEntry rectangles, each named and given in pixels. A Pack and its entries turn into Packets
 * by writing fields in a fixed order, and their constructors read them back in that same order.
 * LoadPackIntoTextureManager takes a serialized or built Pack and registers the whole bitmap as
 * "<name>.png" in TextureManager. It then adds one sub-texture per entry, named relative to the
 * directory part of name. The result list starts with the full texture, followed by the entries in
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sbatman.Serialize;

namespace Kraken.Core.Assets
{
    #region Assumptions
    
    /*
    no pack entry is going to need a larger amount of space than the total amount of space available in the pack
    */

    #endregion

    public class GraphicsPack : Object
    {
        internal const ushort PACKETID_NORMAL = 1235;
        internal const ushort PACKETID_COMPRESSED = 1236;

        #region Classes

        #region PackEntry

        /// <summary>
        /// An immutable rectangle inside the parent pack's bitmap, identified by Name.
        /// </summary>
        public class PackEntry : Object
        {
            public readonly int Height;

            public readonly string Name;
            public readonly Pack ParentPack;
            public readonly int Width;
            public readonly int X;
            public readonly int Y;

            public PackEntry(string name, Pack parentPack, int x, int y, int width, int height)
            {
                Name = name;
                ParentPack = parentPack;
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            /// <summary>
            /// Reads X, Y, Width, Height, Name in the exact order ToPacket writes them, so the two
            /// must change together.
            /// </summary>
            public PackEntry(Packet packet, Pack parentPack)
            {
                ParentPack = parentPack;
                object[] objects = packet.GetObjects();
                X = (int) objects[0];
                Y = (int) objects[1];
                Width = (int) objects[2];
                Height = (int) objects[3];
                Name = (string) objects[4];
            }

            public Packet ToPacket()
            {
                Packet toReturn = new Packet(1234, 128);
                toReturn.Add(X);
                toReturn.Add(Y);
                toReturn.Add(Width);
                toReturn.Add(Height);
                toReturn.Add(Name);
                return toReturn;
            }

            public override void Dispose()
            {
            }
        }

        #endregion

        #region Pack

        /// <summary>
        /// An atlas under construction or loaded from a packet; _BitmapData and the pixel counters
        /// are kept separately from the entry list.
        /// </summary>
        public class Pack : Object
        {
            #region Instance Variables

            private readonly int _Height;
            private readonly int _ImageCount;
            private readonly List<PackEntry> _PackEntries;
            private readonly int _Width;
            private byte[] _BitmapData;

            /// <summary>
            /// Starts at Width*Height and shrinks by each added entry's area. For example, a
            /// 256x256 pack starts at 65536, and after a 32x16 entry it is 65024 with 512 used.
            /// </summary>
            private int _FreePixels;
            private int _UsedPixels;

            #endregion

            #region Getters/Setters

            public int Height
            {
                get { return _Height; }
            }

            public int Width
            {
                get { return _Width; }
            }

            public int FreePixels
            {
                get { return _FreePixels; }
            }

            public List<PackEntry> PackEntries
            {
                get { return _PackEntries; }
            }

            #endregion

            #region Constructors

            #region Cons via width and height

            public Pack(int width, int height)
            {
                _PackEntries = new List<PackEntry>();
                _Width = width;
                _Height = height;
                _FreePixels = _Width*_Height;
                // Four bytes per pixel, so a 256x256 pack allocates 262144 bytes.
                _BitmapData = new byte[width*height*4];
            }

            #endregion

            #region Cons Via Packet deserialize

            /// <summary>
            /// The field order is image count, free, used, width, height, bitmap, entry count, then
            /// one nested packet byte array per entry, matching ToPacket.
            /// </summary>
            public Pack(Packet p)
            {
                object[] dat = p.GetObjects();
                int c = 0;
                _ImageCount = (int) dat[c++];
                _FreePixels = (int) dat[c++];
                _UsedPixels = (int) dat[c++];
                _Width = (int) dat[c++];
                _Height = (int) dat[c++];
                _BitmapData = (byte[]) dat[c++];
                int dc = (int) dat[c++];
                _PackEntries = new List<PackEntry>();
                for (int i = 0; i < dc; i++)
                {
                    byte[] data = (byte[]) dat[c++];
                    // Each entry is stored as its own serialized packet; it is disposed once
                    // PackEntry has copied its values out.
                    Packet d = Packet.FromByteArray(ref data);
                    _PackEntries.Add(new PackEntry(d, this));
                    d.Dispose();
                }
            }

            #endregion

            #endregion

            #region Methods

            /// <summary>
            /// Afterwards the bitmap is null and the entry list is empty, so the pack can no longer
            /// be loaded into textures.
            /// </summary>
            public override void Dispose()
            {
                _PackEntries.Clear();
                _BitmapData = null;
            }

            #region Packet

            /// <summary>
            /// The bitmap is added with the compression flag, while the nested entry packets are
            /// always added uncompressed.
            /// </summary>
            public Packet ToPacket(bool compressed)
            {
                Packet toReturn = new Packet(compressed ? PACKETID_NORMAL : PACKETID_COMPRESSED, 128);
                toReturn.Add(_ImageCount);
                toReturn.Add(_FreePixels);
                toReturn.Add(_UsedPixels);
                toReturn.Add(_Width);
                toReturn.Add(_Height);
                toReturn.Add(_BitmapData, compressed);
                toReturn.Add(_PackEntries.Count);
                foreach (Packet p in _PackEntries.Select(t => t.ToPacket()))
                {
                    toReturn.Add(p.ToByteArray(), false);
                    p.Dispose();
                }
                return toReturn;
            }

            #endregion

            /// <summary>
            /// Only the pixel counters and the list change; the entry's pixels must be written into
            /// the bitmap separately through GetInternalBitmap or SetInternalBitmap.
            /// </summary>
            public void AddPackEntry(PackEntry p)
            {
                _FreePixels -= p.Width*p.Height;
                _UsedPixels += p.Width*p.Height;
                _PackEntries.Add(p);
            }

            /// <summary>
            /// Returns the live array rather than a copy, so writes to it change this pack.
            /// </summary>
            public byte[] GetInternalBitmap()
            {
                return _BitmapData;
            }

            public void SetInternalBitmap(byte[] data)
            {
                _BitmapData = data;
            }

            #endregion
        }

        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Reads "&lt;name&gt;.PackDat" through ContentManager, which tries each content directory
        /// in order.
        /// </summary>
        public static void LoadPackIntoTextureManager(string name, bool failSilently)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            LoadPackIntoTextureManager(ContentManager.GetAllData(name + ".PackDat"), name, false);
        }

        public static List<Texture> LoadPackIntoTextureManager( byte[] data, string name, bool dxtCompressed = false)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            Pack deserializedPack;
            using (Packet p = Packet.FromByteArray(ref data))
                deserializedPack = new Pack(p);
            List<Texture> toReturn = new List<Texture>();
            // The directory part of name prefixes entry names. For example, name "Fonts/Main" and
            // entry "a" give "Fonts/a", while a name with no slash keeps entry names unchanged.
            string loadLocation = name.Contains("/") ? name.Substring(0, name.LastIndexOf("/", StringComparison.Ordinal)) : "";
            // DXT data is passed through as stored; other data goes through ProcessPackDatTexture
            // before loading.
            byte[] bitmapData = dxtCompressed ? deserializedPack.GetInternalBitmap() : TextureManager.ProcessPackDatTexture(deserializedPack.GetInternalBitmap());
            Texture packTexture = TextureManager.LoadTexture(name + ".png", bitmapData, deserializedPack.Width, deserializedPack.Height, dxtCompressed);
            toReturn.Add(packTexture);
            toReturn.AddRange(
                    deserializedPack.PackEntries
                    .Select(pe => new { pe, loc = loadLocation.Length == 0 ? pe.Name : loadLocation + "/" + pe.Name})
                    .Select(a =>
                        TextureManager.CreateSubTexture(packTexture, a.pe.X, a.pe.X + a.pe.Width, a.pe.Y,
                            a.pe.Y + a.pe.Height, a.loc)));
            // The deserialized pack is only needed to build the textures, so it is released here.
            deserializedPack.Dispose();
            return toReturn;
        }


        /// <summary>
        /// For a Pack built in memory: the bitmap is always processed as non-DXT, and the pack is
        /// not disposed, so the caller keeps it.
        /// </summary>
        public static List<Texture> LoadPackIntoTextureManager(Pack deserializedPack, string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            List<Texture> toReturn = new List<Texture>();
            string loadLocation = name.Contains("/") ? name.Substring(0, name.LastIndexOf("/",StringComparison.Ordinal)) : "";
            byte[] bitmapData = TextureManager.ProcessPackDatTexture(deserializedPack.GetInternalBitmap());
            Texture packTexture = TextureManager.LoadTexture(name + ".png", bitmapData, deserializedPack.Width, deserializedPack.Height, false);
            toReturn.Add(packTexture);
            toReturn.AddRange(
                deserializedPack.PackEntries.Select(
                    pe =>
                        TextureManager.CreateSubTexture(packTexture, pe.X, pe.X + pe.Width, pe.Y, pe.Y + pe.Height,
                            loadLocation.Length == 0 ? pe.Name : loadLocation + "/" + pe.Name)));
            return toReturn;
        }

        /// <summary>
        /// File.Create replaces any existing file at name.
        /// </summary>
        public static void SavePack(string name, Pack p, bool compressed = false)
        {
            using (Stream s = File.Create(name))
            {
                Packet a = p.ToPacket(compressed);
                byte[] data = a.ToByteArray();
                s.Write(data, 0, data.Length);
                a.Dispose();
            }
        }

        /// <summary>
        /// The outer class holds no instance data, so only the disposed flag is set.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
        }

        #endregion
    }
}
