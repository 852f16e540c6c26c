/*
 * Base for named objects that can be built from layout XML or from a parsed package of key/value
 * tuples, and that carry a string-keyed set of extra data. Each constructor leaves a non-blank
 * name, falling back to the type name, an underscore and a new GUID. Static helpers read
 * attributes in any letter case, save one or more elements to a stream or file as an XML document,
 * and copy elements through a new XDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;

namespace Kraken.Core
{
    public abstract class ParsedObject : Object, INameable, Interfaces.IDisposable, System.IDisposable
    {
        public enum ParsedType
        {
            LAYOUT,
            GAMEMODEL,
            CUSTOM
        }

        /// <summary>
        /// Guarded by a lock in the get and set methods, and filled from the additionaldata element
        /// during XML construction.
        /// </summary>
        private readonly Dictionary<string, object> _AdditionalData = new Dictionary<string, object>();
        private string _UniqueName;

        public ParsedObject(XElement node)
        {
            if (node == null)
                throw new ArgumentNullException("node", "node is null, building from xml failed");

            // Any failure while reading attributes or additional data, including a repeated data
            // key, is rethrown as BadLayoutXML with the original as its inner exception.
            try
            {
                if (node.Attributes().Any())
                {
                    foreach (var attrib in node.Attributes())
                    {
                        switch (attrib.Name.ToString().ToLowerInvariant())
                        {
                            case "referencename":
                                // Name is virtual, so an override such as GameObject's runs here
                                // before the derived constructor body has set its own fields.
                                Name = attrib.Value;
                                break;
                        }
                    }
                }

                //check to see if has sub elements and parse when needed
                foreach (var element in node.Elements())
                {
                    switch (element.Name.ToString().ToLowerInvariant())
                    {
                        case "additionaldata":
                            AdditionalDataFromXML(element);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BadLayoutXML("Failed to build reelset from XML ", ex);
            }
            // IsNullOrWhiteSpace alone already covers the empty case; a blank or absent
            // referencename gets the generated name.
            if (string.IsNullOrEmpty(Name) || string.IsNullOrWhiteSpace(Name))
                Name = GetType().Name + "_" + Guid.NewGuid().ToString() ;
        }

        /// <summary>
        /// Keeps only the referencename attribute, in any letter case, under key N; derived
        /// versions add their own entries to this package.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            var vals = new List<Tuple<string, object>>();
            if (node.Attributes().Any())
            {
                foreach (var attrib in node.Attributes())
                {
                    switch (attrib.Name.ToString().ToLowerInvariant())
                    {
                        case "referencename":
                            vals.Add(new Tuple<string, object>("N", attrib.Value));
                            break;
                    }
                }
            }
            return new ParsedPackage("XMLObject") { Values = vals };
        }

        public ParsedObject(ParsedPackage package)
        {
            foreach (var val in package.Values)
                switch (val.Item1)
                {
                    case "N":
                        // A later N entry overwrites an earlier one.
                        Name = (string)val.Item2;
                        break;
                }
            if (string.IsNullOrEmpty(Name) || string.IsNullOrWhiteSpace(Name))
                Name = GetType().Name + "_" + Guid.NewGuid().ToString();
        }

        protected ParsedObject(string name)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
                name = GetType().Name + "_" + Guid.NewGuid().ToString();
            Name = name;
        }

        #region Interfaces

        #region INameable

        /// <summary>
        /// The Name of this object instance it does not have to be unique however if it being added to a collection of objects it needs a unique name to avoid clashes
        /// </summary>
        public virtual string Name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        #endregion INameable

        #region IDisposable

        public override void Dispose()
        {
            _Disposed = true;
            _AdditionalData.Clear();
        }

        #endregion IDisposable

        #endregion Interfaces

        public static string GetAttribute(string name, XElement element, string type)
        {
            // Both checks throw BadLayoutXML naming the caller-supplied type, so the lookup below
            // finds a match; for example name "width" matches an attribute called Width or WIDTH.
            if (!element.HasAttributes)
                throw new BadLayoutXML($"{type} does not have any attributes defined for {element.Name}");
            if (!AttributeExists(element, name))
                throw new BadLayoutXML($"{type} does not have the attribute {name} defined for element {element.Name}");
            return
                (from attrib in element.Attributes()
                 where attrib.Name.ToString().ToLowerInvariant().Equals(name.ToLowerInvariant())
                 select attrib.Value).FirstOrDefault();
        }

        public static bool AttributeExists(XElement element, string name)
        {
            // The null-conditional operator and == true turn a null result into false.
            return element.Attributes()?.Any(attrib => attrib.Name.ToString().ToLowerInvariant().Equals(name.ToLowerInvariant())) == true;
        }

        public void SetAdditionalProperty(string name, object value)
        {
            lock (_AdditionalData)
            {
                // Adds or replaces the entry, so the last value written for a name wins.
                if (_AdditionalData.ContainsKey(name))
                    _AdditionalData[name] = value;
                else
                    _AdditionalData.Add(name, value);
            }
        }

        public object GetAdditionalProperty(string name)
        {
            lock (_AdditionalData)
            {
                // A missing name and a stored null both come back as null.
                return _AdditionalData.ContainsKey(name) ? _AdditionalData[name] : null;
            }
        }

        private void AdditionalDataFromXML(XElement node)
        {
            // Acts only on an element named additionaldata in any letter case, and each child
            // becomes a key from its element name with its text as a string value. Dictionary.Add
            // throws on a repeated child name, and no lock is taken here; the only call shown is
            // from the constructor.
            if (!node.Name.ToString().Equals("additionaldata", StringComparison.CurrentCultureIgnoreCase))
                return;
            foreach (var element in node.Elements())
                _AdditionalData.Add(element.Name.ToString(), element.Value);
        }

        private XElement AdditionalDataToXml()
        {
            // Writes each pair back as a child element named by its key, with the value as its
            // content.
            var element = new XElement("AdditionalData");
            foreach (var kvp in _AdditionalData)
            {
                element.Add(new XElement(kvp.Key, kvp.Value));
            }
            return element;
        }

        private string GetName()
        {
            return _UniqueName;
        }

        private void SetName(string name)
        {
            _UniqueName = name;
        }

        public static void SaveXML(string filename, XElement element, ParsedType type)
        {
            // File.Create creates the file or empties an existing one, and the stream is closed
            // whether saving finishes or throws.
            using (var outputStream = File.Create(filename))
                SaveXML(outputStream, element, type);
        }

        public static void SaveXML(Stream outputStream, XElement element, ParsedType type)
        {
            SaveXML(outputStream, new List<XElement> { element }, type);
        }

        public static void SaveXML(Stream outputStream, IEnumerable<XElement> elements, ParsedType type)
        {
            var reelsetDocument = new XDocument();
            XElement root;
            var ns = XNamespace.Get("xsi");
            switch (type)
            {
                // LAYOUT puts every non-null element under a Layout root that carries the xsi
                // namespace declaration and a schemaLocation attribute.
                case ParsedType.LAYOUT:
                    root = new XElement("Layout");
                    root.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
                    root.Add(new XAttribute(ns + "schemaLocation", "Layout.xsd"));
                    foreach (var element in elements.Where(element => element != null))
                        root.Add(element);
                    break;

                // GAMEMODEL and CUSTOM use only the first element as the document root, so further
                // elements are ignored, and an empty sequence makes First throw
                // InvalidOperationException.
                case ParsedType.GAMEMODEL:
                    root = elements.First();
                    break;

                case ParsedType.CUSTOM:
                    root = elements.First();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
            // A null first element leaves the document empty before it is saved.
            if (root != null)
                reelsetDocument.Add(root);
            reelsetDocument.Save(outputStream);
        }

        /// <summary>
        /// Returns a copy of node as the root of a new document, apart from node's own tree.
        /// </summary>
        public static XElement GetXElement(XElement node)
        {
            XDocument document = new XDocument();
            using (XmlWriter writer = document.CreateWriter())
            {
                node.WriteTo(writer);
            }
            return document.Root;
        }

        public static XElement GetXmlNode(XElement element)
        {
            using (XmlReader reader = element.CreateReader())
            {
                // Passes the element through a reader into a new document and returns that
                // document's first node as the copy.
                return (XElement)XDocument.Load(reader).FirstNode;
            }
        }
    }
}
