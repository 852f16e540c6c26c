#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Sbatman.Serialize;

#endregion

namespace Kraken.Core.Assets
{
///<summary>
///     This is a collection of <see cref="GraphicsPack.Pack"/> all bundled into one managable unit.
///     It is also a manager for all currently loaded asset packs.
///     It is the one stop shop for loading ,unloading and preloading asset packs without ending up with a huge mess.
///     It used dedicated threads For asset pack loading and purposers so as not to disturb the main thread.
/// </summary>
public class AssetPack : Object
{
        /// <summary>
        /// One named XML node kept only for Save; loading registers nodes with LayoutIo and keeps
        /// just their names.
        /// </summary>
        private class RefrencedNode
        {
                private string _Name;
                private string _Xml;

                public string Name
                {
                        get { return _Name; }
                        set { _Name = value; }
                }

                public string Xml
                {
                        get { return _Xml; }
                        set { _Xml = value; }
                }
        }

        ///<summary>The extension for asset packs (ASSPACK)</summary>
        public const string EXTENSION = "ASSPACK";

        /// <summary>
        /// The loader sets Compressed when the packet type equals DXTPACKETID; any other type loads
        /// as uncompressed.
        /// </summary>
        public const ushort PACKETID = 1454;

        public const ushort DXTPACKETID = 1455;
        private static readonly Dictionary<string, AssetPack> _LoadedAssetPacks = new Dictionary<string, AssetPack>();

        private static readonly List<string> _PreloadingPacks = new List<string>();

        private static readonly object _StaticLock = new object();
        private readonly List<GraphicsPack.Pack> _GraphicsPacks = new List<GraphicsPack.Pack>();
        private readonly List<Texture> _LoadedTextures = new List<Texture>();
        private readonly List<ParsedPackage> _ParsedPackages = new List<ParsedPackage>();
        private readonly List<RefrencedNode> _RefrencedNodes = new List<RefrencedNode>();
        private readonly List<string> _LoadedNodes = new List<string>();
        private readonly List<string> _SoundRoot = new List<string>();
        private readonly List<byte[]> _SoundData = new List<byte[]>();

        ///<summary>
        ///     List of parsed packages in this conductor.
        ///     Contains all elements to be generated when preloaded.
        /// </summary>
        public List<ParsedPackage> ParsedPackages
        {
                get { return _ParsedPackages; }
        }

        ///<summary>Whether the pack was compressed or not (for future dispose purposes only)</summary>
        public bool Compressed { get; set; }

        ///<summary>
        ///     This is used when parsing package data of an asset conductor to a
        ///     binary serialized pack (In Asset Conductor Builder Its self)
        /// </summary>
        public void AddParsedPackage( ParsedPackage pp )
        {
                _ParsedPackages.Add( pp );
        }

        ///<summary>
        ///     This is used when parsing package data of an asset conductor to a
        ///     binary serialized pack(In Asset Conductor Builder Its self)
        /// </summary>
        public void AddRefrencedNode( string name, string node )
        {
                _RefrencedNodes.Add( new RefrencedNode { Name = name, Xml = node } );
        }

        ///<summary>
        ///     This is how an ASSPACK is saved to disk.
        ///     It is used in the asset conductor builder.
        /// </summary>
        public void Save(string fileName, bool compressed = true)
        {
            // Header order is graphics packs, parsed packages, nodes, sound roots, sound data; the
            // loader reads the first four and skips the fifth, so the body must follow this order
            // exactly.
            var p = new Packet(Compressed ? DXTPACKETID : PACKETID, 128);
            p.Add(_GraphicsPacks.Count);
            p.Add(_ParsedPackages.Count);
            p.Add(_RefrencedNodes.Count);
            p.Add(_SoundRoot.Count);
            p.Add(_SoundData.Count);
            foreach (var sp in _GraphicsPacks.Select(gPack => gPack.ToPacket(false)))
            {
                p.Add(sp.ToByteArray(), compressed);
                // Each graphics pack packet is disposed once its bytes are copied into the pack.
                sp.Dispose();
            }
            foreach (var pepack in _ParsedPackages.Select(package => package.ToPacket()))
                p.Add(pepack);
            // Name then XML for each node; the loader reads them back as pairs in this order.
            foreach (var srn in _RefrencedNodes)
            {
                p.Add(srn.Name);
                p.Add(srn.Xml);
            }
            // Roots are indexed by the data index, so AddSoundData must keep both lists the same
            // length and paired.
            for (var i = 0; i < _SoundData.Count; i++)
            {
                p.Add(_SoundRoot[i]);
                p.Add(_SoundData[i], false);
            }

            using (var s = File.Create(fileName))
            {
                var convert = p.ToByteArray();
                s.Write(convert, 0, convert.Length);
            }
            p.Dispose();
        }

        ///<summary>
        ///     Sets to load an asset pack in a background thread.
        ///     This can be only done while you are in an active state.
        /// </summary>
        ///<param name="filename">The file path to the pack</param>
        ///<param name="referenceName">A reference name for it that other classes can use when refrencing the asset conductor</param>
        public static void PreLoadAssetPack( string filename, string referenceName )
        {
            lock (_StaticLock)
            {
                if (_LoadedAssetPacks.ContainsKey( referenceName ))
                    return;
            }
            lock (_StaticLock)
            {
                if (_PreloadingPacks.Contains( referenceName ))
                    return;
            }
            lock (_StaticLock)
            {
                // Added before the task starts so LoadAssetPack sees the name and waits for it.
                _PreloadingPacks.Add( referenceName );
            }
            var t = new Task( () =>
            {
                try
                {
                    InternalLoadAssetPack( filename, referenceName );
                }
                finally
                {
                    // Removed in finally so waiters in LoadAssetPack are released even when the
                    // load throws.
                    lock (_StaticLock)
                    {
                        _PreloadingPacks.Remove( referenceName );
                    }
                }
            } );
            t.Start();
        }

        /// <summary>
        /// Returns null when the name is already loaded or the file cannot be parsed; parse
        /// exceptions are logged and swallowed.
        /// </summary>
        private static AssetPack InternalLoadAssetPack( string filename, string category )
        {
            lock (_StaticLock)
            {
                if (_LoadedAssetPacks.ContainsKey( category ))
                    return null;
            }
            Logger.LogDebug( "Loading Pack " + filename );
            var conductor = new AssetPack();
            var a = SystemTypes.IOInstance.ReadAllBytes(filename);
            if (a == null)
                Logger.Log(Logger.LogType.WARNING, "Internal load asset pack failing as data null for " + filename);
            object[] d = null;
            try
            {
                using (var p = Packet.FromByteArray(ref a))
                {
                    if (p == null)
                        Logger.Log(Logger.LogType.WARNING, "Internal load asset pack failing as p null for " + filename);
                    conductor.Compressed = p.Type == DXTPACKETID;
                    d = p.GetObjects();
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug(e);
            }
            if (d == null)
                return null;
            // Layout after the five header values: pack byte arrays, parsed package packets,
            // name/XML pairs, root/data pairs. For 2 packs, 1 package, 1 node and 1 sound, indices
            // 0-4 are the header, 5-6 packs, 7 the package, 8-9 the node and 10-11 the sound.
            var c = 0;
            var packs = (int)d[c++];
            var parsedPackages = (int)d[c++];
            var packedNodes = (int)d[c++];
            var soundCount = (int)d[c++];
            // Skips the sound data count; sound entries are read by the root count alone.
            c++;
            var nameCounter = 0;
            for (var i = 0; i < packs; i++)
            {
                conductor._LoadedTextures.AddRange(
                    GraphicsPack.LoadPackIntoTextureManager( (byte[])d[c], category + nameCounter + ".ASSPACK", conductor.Compressed ) );
                // Slots are nulled after use so large arrays are not held by the object array for
                // the rest of the load.
                d[c] = null;
                c++;
                nameCounter++;
            }
            for (var i = 0; i < parsedPackages; i++)
            {
                var parsedPackage = ((Packet)d[c]).ToParsedPackage();
                d[c] = null;
                c++;
                // Loading a package registers it as a side effect by type; other types are only
                // stored. DisposeParsedPackages undoes the same four types.
                if (parsedPackage.Type.Equals("Container"))
                    new Container(parsedPackage);
                else if (parsedPackage.Type.Equals("Anchor"))
                    new Anchor(parsedPackage);
                else if (parsedPackage.Type.Equals("Scene"))
                    LayoutIo.RegisterLoadedPackage(
                        parsedPackage.Values.FirstOrDefault(value => value.Item1.Equals("N"))
                            .Item2 as string, parsedPackage);
                else if (parsedPackage.Type.Equals( "Language" ))
                    LanguageManager.LoadLanguage( parsedPackage );
                conductor._ParsedPackages.Add(parsedPackage);
            }
            for (var i = 0; i < packedNodes; i++)
            {
                var name = (string)d[c];
                d[c] = null;
                c++;
                var xml = (string)d[c];
                d[c] = null;
                c++;
                LayoutIo.RegisterLoadedNode( name, XElement.Parse( xml ) );
                // Names are kept so Dispose can unregister these nodes.
                conductor._LoadedNodes.Add( name );
            }
            for (var i = 0; i < soundCount; i++)
            {
                var root = (string)d[c];
                d[c] = null;
                c++;
                var data = (byte[])d[c];
                d[c] = null;
                c++;
                    (AudioService.Instance as IAudioManagerInternal).LoadPack(data, root);
                // Only the root is kept; Dispose releases the audio data by root, and the byte
                // data is not held here.
                conductor._SoundRoot.Add(root);
            }
            // A loaded pack holds textures, not GraphicsPack.Pack objects.
            conductor._GraphicsPacks.Clear();
            lock (_StaticLock)
            {
                // Dictionary.Add throws if this name is already registered.
                _LoadedAssetPacks.Add( category, conductor );
            }
            return conductor;
        }

        /// <summary>
        /// Same layout as the file overload, but this one does not check whether the name is
        /// already loaded; LoadAssetPack does that.
        /// </summary>
        private static AssetPack InternalLoadAssetPack( byte[] data, string category )
        {
            var conductor = new AssetPack();
            if (data == null)
                Logger.Log(Logger.LogType.WARNING,
                    "Internal load asset pack failing as data null for " + category);
            object[] d = null;
            try
            {
                using (var p = Packet.FromByteArray(ref data))
                {
                    if (p == null)
                        Logger.Log(Logger.LogType.WARNING,
                            "Internal load asset pack failing as p null for " + category);
                    conductor.Compressed = p.Type == DXTPACKETID;
                    d = p.GetObjects();
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug(e);
            }
            if (d == null)
                return null;

            var c = 0;
            var packs = (int)d[c++];
            var parsedPackages = (int)d[c++];
            var packedNodes = (int)d[c++];
            var soundCount = (int)d[c++];
            c++;
            var nameCounter = 0;
            for (var i = 0; i < packs; i++)
            {
                conductor._LoadedTextures.AddRange(
                    GraphicsPack.LoadPackIntoTextureManager((byte[])d[c], category + nameCounter + ".ASSPACK", conductor.Compressed));
                d[c] = null;
                c++;
                nameCounter++;
            }
            for (var i = 0; i < parsedPackages; i++)
            {
                var parsedPackage = ((Packet)d[c]).ToParsedPackage();
                d[c] = null;
                c++;
                if (parsedPackage.Type.Equals("Container"))
                    new Container(parsedPackage);
                else if (parsedPackage.Type.Equals("Anchor"))
                    new Anchor(parsedPackage);
                else if (parsedPackage.Type.Equals("Scene"))
                    LayoutIo.RegisterLoadedPackage(
                        parsedPackage.Values.FirstOrDefault(a => a.Item1.Equals("N"))
                            .Item2 as string, parsedPackage);
                else if (parsedPackage.Type.Equals("Language"))
                    LanguageManager.LoadLanguage(parsedPackage);
                conductor._ParsedPackages.Add(parsedPackage);
            }
            for (var i = 0; i < packedNodes; i++)
            {
                var name = (string)d[c];
                d[c] = null;
                c++;
                var xml = (string)d[c];
                d[c] = null;
                c++;
                LayoutIo.RegisterLoadedNode(name, XElement.Parse(xml));
                conductor._LoadedNodes.Add(name);
            }
            for (var i = 0; i < soundCount; i++)
            {
                var root = (string)d[c];
                d[c] = null;
                c++;
                var data2 = (byte[])d[c];
                d[c] = null;
                c++;
                    (AudioService.Instance as IAudioManagerInternal).LoadPack(data2, root);
                conductor._SoundRoot.Add(root);
            }
            conductor._GraphicsPacks.Clear();
            lock (_StaticLock)
            {
                _LoadedAssetPacks.Add(category, conductor);
            }
            return conductor;
        }

        ///<summary>
        ///     Loads an asset pack on the main thread.
        ///     If the asset pack is preloading it will wait for it to be completed.
        ///</summary>
        ///<param name="filename">The file path to the asset conductor.</param>
        ///<param name="referenceName">The name to refrence the asset conductor by.</param>
        ///<returns>The Asset Conductor if it wasn't already loaded.</returns>
        public static AssetPack LoadAssetPack( string filename, string referenceName )
        {
            // Waits while a preload of this name runs. The lock is released on every pass so the
            // preload's finally block can remove the name.
            while (true)
            {
                lock (_StaticLock)
                {
                    if (_PreloadingPacks.Contains( referenceName ))
                        Thread.Sleep( 0 );
                    else
                        break;
                }
            }
            // Returns null when the name is already loaded, including when a preload just finished
            // it; callers get null, not the existing pack.
            if (!_LoadedAssetPacks.ContainsKey( referenceName ))
                return InternalLoadAssetPack( filename, referenceName );
            return null;
        }

        ///<summary>
        ///     Checks if an asset pack is loaded or not.
        ///</summary>
        ///<returns>Returns true if it is or false if it isnt.</returns>
        public static bool IsAssetPackLoaded( string referenceName )
        {
            lock (_StaticLock)
            {
                return _LoadedAssetPacks.ContainsKey( referenceName );
            }
        }

        ///<summary>
        ///     Loads an asset pack on the main thread.
        ///     If the asset pack is preloading it will wait for it to be completed.
        ///     The data is a byte array of an ASSPACK.
        ///</summary>
        ///<returns>The Asset Conductor if it wasn't already loaded.</returns>
        public static AssetPack LoadAssetPack( byte[] data, string referenceName )
        {
            while (true)
            {
                lock (_StaticLock)
                {
                    if (_PreloadingPacks.Contains( referenceName ))
                        Thread.Sleep( 0 );
                    else
                        break;
                }
            }
            if (!_LoadedAssetPacks.ContainsKey( referenceName ))
                return InternalLoadAssetPack( data, referenceName );
            return null;
        }

        ///<summary>
        ///     Disposes of a given asset pack.
        ///</summary>
        ///<param name="referenceName">The name it was loaded under.</param>
        public static void UnloadAssetPack( string referenceName )
        {
            // In VIDEOBET mode packs are never unloaded.
            if (GameCore.CurrentGameMode == GameCore.GameMode.VIDEOBET)
                return;
            lock (_StaticLock)
            {
                if (!_LoadedAssetPacks.ContainsKey( referenceName ))
                    return;
                var conductor = _LoadedAssetPacks[referenceName];
                _LoadedAssetPacks.Remove( referenceName );
                // Disposal and source texture collection run under the static lock, so no load can
                // register under this name meanwhile.
                conductor.Dispose();
                TextureManager.GcSourceTextures();
            }
        }

        ///<summary>
        ///     A method used to add a pack to an asset conductor
        ///</summary>
        ///<param name="pack">The pack to add</param>
        public void AddGraphicsPack( GraphicsPack.Pack pack )
        {
            _GraphicsPacks.Add( pack );
        }

        ///<summary>
        ///     A method used to add a pack to an asset conductor
        ///</summary>
        ///<param name="data">The data to deserialize as the pack</param>
        public void AddGraphicsPack( byte[] data )
        {
            var p = Packet.FromByteArray(ref data);
            _GraphicsPacks.Add( new GraphicsPack.Pack(p) );
            p.Dispose();
        }

        public void AddSoundData( byte[] data, string root )
        {
            _SoundRoot.Add( root );
            _SoundData.Add( data );
        }

        ///<summary>
        ///     Method to properly dispose of an <see cref="AssetPack"/> and release all resources it used to prevent memory leaks.
        ///     The garbage collector (C# Auto memory management system) isnt always effiect so this should clear everything.
        ///</summary>
        public override void Dispose()
        {
            _Disposed = true;
            foreach (var t in _LoadedTextures)
            {
                t.Dispose();
            }
            _LoadedTextures.Clear();
            _GraphicsPacks.Clear();
            foreach (var soundTree in _SoundRoot)
            {
                    (AudioService.Instance as IAudioManagerInternal).DisposeAudioData(soundTree);
            }
            _SoundData.Clear();
            _SoundRoot.Clear();
            // Must run before the list is cleared, since it walks the list to find what to
            // unregister.
            DisposeParsedPackages();
            _ParsedPackages.Clear();
            foreach (var nodeName in _LoadedNodes)
            {
                LayoutIo.UnRegisterLoadedNode( nodeName );
            }
            _LoadedNodes.Clear();
            _RefrencedNodes.Clear();
            // Every unload ends with a blocking, compacting full collection including the large
            // object heap.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect( 2, GCCollectionMode.Forced, true, true );
        }

        /// <summary>
        /// Undoes the registration made at load. Containers, anchors and scenes are found by their
        /// "N" value, languages by "LanguageCode".
        /// </summary>
        private void DisposeParsedPackages()
        {
            foreach (var parsedPackage in _ParsedPackages)
            {
                if (parsedPackage.Type.Equals("Container"))
                {
                    Container.GetContainerByName( parsedPackage.Values
                        .FirstOrDefault(a => a.Item1.Equals("N"))
                        .Item2 as string ).DisposeIfNotNull();
                }
                else if (parsedPackage.Type.Equals("Anchor"))
                {
                    Anchor.GetAnchorByName(parsedPackage.Values.FirstOrDefault(a => a.Item1.Equals("N")).Item2 as string, true).DisposeIfNotNull();
                }
                else if (parsedPackage.Type.Equals("Scene"))
                {
                    LayoutIo.UnRegisterLoadedPackage(parsedPackage.Values.FirstOrDefault(a => a.Item1.Equals("N")).Item2 as string);
                }
                else if (parsedPackage.Type.Equals("Language"))
                {
                    LanguageManager.RemoveLanguage(parsedPackage.Values.FirstOrDefault(a => a.Item1.Equals("LanguageCode")).Item2 as string);

                }
            }
        }
}
}
