/*
 * Loads layout XML documents and acts on their top-level elements: anchors and containers are
 * constructed, and scene, reel set, action, animation, animation sequence and ordered-list
 * elements are stored by name in a locked registry. File elements pull in further documents
 * synchronously. Loading by filename can also run on a background task, and the pending names are
 * kept in a locked list that IsLoadingXML polls. A second locked registry holds parsed packages by
 * name. StaticDispose empties the node registry, disposes anchors, containers and the root anchor,
 * and leaves RootAnchor null until StaticInit recreates it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Kraken.Core.Assets.PackageData;
using OpenTK;

namespace Kraken.Core.Layout
{
    /// <summary>
    /// Manages the loading and dissection of xml files used to tell the game how to render.
    /// </summary>
    public static class LayoutIo
    {
        /// <summary>
        /// Shared root anchor returned by GetRootAnchor; StaticDispose nulls it and StaticInit
        /// recreates it with the same arguments.
        /// </summary>
        internal static Anchor RootAnchor = new Anchor("_SUPERROOT", 0, 0, true);
        
        /// <summary>
        /// Keyed by the element's ReferenceName attribute with the default case-sensitive comparer,
        /// so lookups must match the attribute's exact case even though element names are matched
        /// ignoring case.
        /// </summary>
        private static readonly Dictionary<string, XElement> _LoadedNode = new Dictionary<string, XElement>();
        private static readonly Dictionary<string, ParsedPackage> _LoadedPackage = new Dictionary<string, ParsedPackage>();
        /// <summary>
        /// A name queued twice stays counted until both loads finish, because each completion
        /// removes only one occurrence.
        /// </summary>
        private static readonly List<string> _XMLInLoading = new List<string>();
        
        /// <summary>
        /// Returns null between StaticDispose and the next StaticInit.
        /// </summary>
        public static Anchor GetRootAnchor()
        {
            return RootAnchor;
        }
        
        /// <summary>
        /// Loads an xml file into the game for future rendering and use.
        /// </summary>
        /// <param name="filename">The filename (target) of the xml file to load.</param>
        public static void LoadXML(string filename, bool forceSynchronousLoad = false)
        {
            // When Open returns null, the synchronous path throws straight to the caller. Nested
            // File elements always take this path.
            if(forceSynchronousLoad)
            {
                using(var stream = SystemTypes.IOInstance.Open(filename))
                {
                    if(stream == null) 
                        throw new FileNotFoundException("XML File Not Found!! (" + filename + ")");
                    
                    LoadXML(stream);
                }
            }
            else
            {
                // The name is recorded before the task starts, so IsLoadingXML already reports
                // true when this call returns.
                lock(_XMLInLoading)
                    _XMLInLoading.Add(filename);
                
                // The task is never awaited, so an exception such as a missing file ends it
                // without reaching the caller. The finally block still removes the pending name so
                // IsLoadingXML can fall back to false.
                var task = new Task(() =>
                {
                    try
                    {
                        using(var stream = SystemTypes.IOInstance.Open(filename))
                        {
                            if(stream == null) 
                                throw new FileNotFoundException("XML File Not Found!! (" + filename + ")");
                        
                            LoadXML(stream);
                        }
                    }
                    finally
                    {
                        lock(_XMLInLoading)
                            _XMLInLoading.Remove(filename);
                    }
                });
                task.Start();
            }
        }
        public static void LoadXML(string[] filename, bool forceSynchronousLoad = false)
        {
            if(forceSynchronousLoad)
            {
                // Files load in order; a missing file throws and stops the loop, and files before
                // it stay loaded.
                foreach(var file in filename)
                {
                    using(var stream = SystemTypes.IOInstance.Open(file))
                    {
                        if(stream == null) 
                            throw new FileNotFoundException("XML File Not Found!! (" + file + ")");
                    
                        LoadXML(stream);
                    }
                }
            }
            else
            {
                // All names are queued at once, and a single task loads them one after another.
                lock(_XMLInLoading)
                    _XMLInLoading.AddRange(filename);
                
                var task = new Task(() =>
                {
                    try
                    {
                        foreach(var file in filename)
                        {
                            using(var stream = SystemTypes.IOInstance.Open(file))
                            {
                                if(stream == null) 
                                    throw new FileNotFoundException("XML File Not Found!! (" + file + ")");
                        
                                LoadXML(stream);
                            }
                        }
                    }
                    finally
                    {
                        // Every name is removed even if the loop stopped early on an exception, so
                        // files that were never loaded are not reported as still loading.
                        lock(_XMLInLoading)
                        {
                            foreach(var file in filename)
                                _XMLInLoading.Remove(file);
                        }
                    }
                });
                task.Start();
            }
        }

        /// <summary>
        /// True while any background load started by a filename overload is unfinished; synchronous
        /// loads are never listed.
        /// </summary>
        public static bool IsLoadingXML()
        {
            lock(_XMLInLoading)
                return _XMLInLoading.Count > 0;
        }
        
        /// <summary>
        /// You shouldn't call this, its for the initialisation of this class.
        /// </summary>
        internal static void StaticInit()
        {
            // Recreates the anchor only after StaticDispose has cleared it, so repeated calls keep
            // the existing instance.
            RootAnchor = RootAnchor ?? new Anchor("_SUPERROOT", 0, 0, true);
        }
        
        /// <summary>
        /// Loads an xml file into the game for future rendering and use.
        /// </summary>
        /// <param name="stream">The file to load.</param>
        public static void LoadXML(Stream stream)
        {
            // Walks the root element and its following siblings; a root named Layout is replaced
            // by its first child element, whose siblings are then walked. For example,
            // <Layout><Anchor/><File Path="a.xml"/><Scene ReferenceName="Main"/></Layout>
            // constructs the anchor, loads a.xml synchronously, registers the scene as "Main", and
            // stops when NextNode returns null.
            if(stream == null)
                throw new ArgumentNullException("stream");
            
            // get first child element
            var el = XDocument.Load(stream).Descendants().First();
            // loop on it and all nodes in future
            while(el != null)
            {
                // check the name is layout, and if so go to its child
                if("Layout".Equals(el.Name.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    // Descendants skips comments, so this lands on the first child element; a
                    // Layout with no child elements makes First throw.
                    el = (XElement) el.Descendants().First();
                    continue;
                }

                // check the name is XML, and if so go to the next node
                if(el.Name.ToString().Equals("xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    el = (XElement) el.NextNode;
                    continue;
                }
                
                //actually check if the element is known
                switch(el.Name.ToString().ToLower())
                {
                    // Names are compared lowercased, and elements with any other name are skipped.
                    // The new Anchor or Container is not stored by this method.
                    case "anchor":
                        new Anchor(el);
                        break;
                    case "container":
                        new Container(el);
                        break;
                    case "scene":
                    case "reelset":
                    case "action":
                    case "animation":
                    case "animationsequence":
                    case "orderedlist":
                        // A missing ReferenceName attribute throws on Value, and an already
                        // registered name makes Dictionary.Add throw, which stops the rest of this
                        // document.
                        RegisterLoadedNode(el.Attribute("ReferenceName").Value, el);
                        break;
                    case "file":
                        // The nested file loads on the current thread before the following
                        // siblings, even when the outer load runs in the background.
                        LoadXML(el.Attribute("Path").Value, true);
                        break;
                        
                }
                
                // get next element in stream
                var xn = el.NextNode;
                // while its a comment, skip it
                while(xn is XComment)
                    xn = xn.NextNode;
                // set the node for the next while loop
                el = (XElement) xn;
            }
        }

        /// <summary>
        /// Depth-first search below node, excluding node itself, for the first element whose
        /// ReferenceName equals refName ignoring case; each child is tested before its own subtree,
        /// and a subtree is searched fully before the next sibling.
        /// </summary>
        private static XElement FindNodeRecursive(XElement node, string refName)
        {
            foreach(var child in node.Elements())
            {
                if(child.Attributes().Any() && child.Attribute("ReferenceName") != null && child.Attribute("ReferenceName").Value.Equals(refName, StringComparison.CurrentCultureIgnoreCase))
                    return child;

                if(!child.Descendants().Any())
                    continue;
                var found = FindNodeRecursive(child, refName);
                if(found != null) return found;
            }

            return null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; IsXMLNodeRegistered can check first.
        /// </summary>
        public static XElement GetLoadedNode(string name)
        {
            lock(_LoadedNode)
                return _LoadedNode[name];
        }
        public static ParsedPackage GetLoadedPackage(string name)
        {
            lock(_LoadedPackage)
                return _LoadedPackage[name];
        }

        /// <summary>
        /// A duplicate name throws rather than replacing the earlier element; the same node is
        /// returned.
        /// </summary>
        internal static XElement RegisterLoadedNode(string name, XElement node)
        {
            lock(_LoadedNode)
                _LoadedNode.Add(name, node);
            return node;
        }
        internal static void UnRegisterLoadedNode(string name)
        {
            lock(_LoadedNode)
                _LoadedNode.Remove(name);
        }

        internal static void RegisterLoadedPackage(string name, ParsedPackage package)
        {
            lock(_LoadedPackage)
                _LoadedPackage.Add(name, package);
        }
        internal static void UnRegisterLoadedPackage(string name)
        {
            lock(_LoadedPackage)
                _LoadedPackage.Remove(name);
        }

        public static bool IsXMLNodeRegistered(string name)
        {
            lock(_LoadedNode)
                return _LoadedNode.ContainsKey(name);
        }
        /// <summary>
        /// Scans the values linearly. XElement keeps reference equality, so only the same instance
        /// matches, not an element with equal content.
        /// </summary>
        public static bool IsXMLNodeRegistered(XElement node)
        {
            lock(_LoadedNode)
                return _LoadedNode.ContainsValue(node);
        }

        /// <summary>
        /// The values are copied under the lock, so callers enumerate without holding it.
        /// </summary>
        public static XElement[] GetAllLoadedNodes()
        {
            lock(_LoadedNode)
                return _LoadedNode.Values.ToArray();
        }

        public static void StaticDispose()
        {
            // Only loaded nodes are cleared; the package registry keeps its entries.
            lock(_LoadedNode)
                _LoadedNode.Clear();

            foreach(var anchor in Anchor.GetAllKnownAnchors())
                anchor.Dispose();
            Anchor.KnownAnchorList.Clear();
            
            // ToList enumerates a copy, so changes that Dispose makes to the dictionary cannot
            // invalidate the loop.
            foreach(var container in Container.KnownContainerList.Values.ToList())
                container.Dispose();
            Container.KnownContainerList.Clear();

            RootAnchor.Dispose();
            // GetRootAnchor returns null from here until StaticInit runs.
            RootAnchor = null;
        }

        /// <summary>
        /// Extension form of FindNodeRecursive; returns null when no descendant matches.
        /// </summary>
        public static XElement Find(this XElement val, string refName)
        {
            return FindNodeRecursive(val, refName);
        }
        
        /// <summary>
        /// If possible attempts to create a 2D vector from this xml element.
        /// Needs X and Y properties on this xml object for this to work, otherwise returns default
        /// </summary>
        public static Vector2 ToVector2(this XElement node)
        {
            // Returns (0,0) when the node is null, has no attributes, or lacks X or Y. A component
            // that fails to parse under the current culture stays 0, so X="1.5" Y="abc" gives
            // (1.5, 0) where '.' is the decimal separator.
            var v = new Vector2();
            if(node == null || !node.Attributes().Any()) return v;
            
            if(node.Attribute("X") != null && node.Attribute("Y") != null)
            {
                float.TryParse(node.Attribute("X").Value, out v.X);
                float.TryParse(node.Attribute("Y").Value, out v.Y);
            }
            return v;
        }
    }
}
