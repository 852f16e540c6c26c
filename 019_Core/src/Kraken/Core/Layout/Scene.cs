using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Graphics.Sprites.Primitives;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Sbatman.Serialize;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kraken.Core.Layout
{
    /// <summary>
    ///     Depicts an in game "scene". A Scene is made up of multiple GameObjects, where a GameObject could itself be another
    ///     <see cref="Scene" />.
    ///     <para />
    ///     A Scene is created from a prepared XML file which defines all of the GameObjects related to that Scene, and how those GameObjects should be
    ///     rendered.
    /// </summary>
    public abstract class Scene : GameObject, IAlphable, IColourable, IRotatable, IScalable
    {
        /// <summary>
        /// Holds every live scene by Name. Constructors add to it and Dispose removes from it.
        /// Because it uses Dictionary.Add, a second scene with the same name throws
        /// ArgumentException.
        /// </summary>
        internal static Dictionary<string, Scene> KnownSceneList = new Dictionary<string, Scene>();
        //Mapping of a name from XML to a specific type for user generated custom objects
        private static readonly Dictionary<string, Type> _CustomObjectsTypeMapping = new Dictionary<string, Type>();

        /// <summary>
        ///     The constructor for an empty scene which is not loaded from XML
        /// </summary>
        /// <param name="name">The name of the scene</param>
        /// <param name="visible">Weather the scene should be visible from initialisation</param>
        protected Scene(string name, bool visible)
            : base(name, true, false)
        {
            // Setting Visible runs the virtual show/hide hooks, so a subclass override runs before
            // the subclass constructor body.
            Visible = visible;
            lock (KnownSceneList)
            {
                KnownSceneList.Add(Name, this);
            }
        }

        /// <summary>
        ///     The constructor for a scene used with the XML scene IO system
        ///     <para />
        ///     <see cref="XmlReferenceName"/>
        /// </summary>
        /// <param name="xmlReferenceName">
        ///     The reference location for referencing the scene from the <see cref="Package" /> it exists in
        ///     <para />
        ///     <see cref="LayoutIo.LoadLayout(string)" />
        /// </param>
        /// <param name="visible">Weather the scene should be visible from initialisation, default is true</param>
        /// <param name="verify">Should the scene XML data be verified on initialization - default is false, use with care!</param>
        protected Scene(string xmlReferenceName, bool visible = true, bool verify = false)
            : this(LayoutIo.GetLoadedPackage(xmlReferenceName), visible, verify)
        {
        }

        /// <summary>
        ///     The constructor for a scene used when passing a resolved scene
        /// </summary>
        /// <param name="package">The scene which has been loaded from a <see cref="Package" /></param>
        /// <param name="visible">Weather the scene should be visible from initialisation, default is true</param>
        /// <param name="verify">Should the scene XML data be verified on initialization - default is false, use with care!</param>
        protected Scene(ParsedPackage package, bool visible = true, bool verify = false)
            : base(package, true, false)
        {
            // Holds the requested visibility during loading, because
            // LoadSceneElementsFromParsedPackage assigns Visible from the package's Vis entry.
            _DrawHidden = !visible;

            if (verify)
            {
                // Verification replaces the package before any child object is created.
                var verifier = new ParsedPackageVerifier();
                package = verifier.Verify(package);
            }

            LoadSceneElementsFromParsedPackage(package);

            Visible = !_DrawHidden; //gets baked in later so we need to set it back
            // Only the flag is set; each button's own InputEnabled stays as loaded.
            ButtonsEnabled = true;
            // Added only after loading succeeded, so a constructor that throws leaves no entry.
            lock (KnownSceneList)
            {
                KnownSceneList.Add(Name, this);
            }
        }
        /// <summary>
        /// Gets or sets the name of the GameObject
        /// <para />
        /// If the name conflicts with an already known scene, a <see cref="DuplicateRefrenceNameException"/> will be thrown
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set
            {
                string oldName = Name;
                base.Name = value;
                // An empty old name means the first assignment during construction; the
                // constructors register the scene themselves. On rename the old key is removed
                // before the new one is added. Dictionary.Add throws ArgumentException if another
                // scene already has the new name.
                if (string.IsNullOrEmpty(oldName)) return;
                lock (KnownSceneList)
                {
                    KnownSceneList.Remove(oldName);
                    KnownSceneList.Add(value, this);
                }
            }
        }


        /// <summary>
        ///     Does this scene have buttons enabled
        /// </summary>
        public virtual bool ButtonsEnabled { get; private set; }

        /// <summary>
        ///     Gets or sets whether the <see cref="Scene" /> is visible
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The hooks bracket the change. Pre* runs while the children keep their old
                // override and the base visibility is unchanged. Post* runs after both are
                // updated.
                if (value) PreShowLogic();
                else PreHideLogic();
                foreach (var go in _SceneDescriptorGameObjectReference.Values)
                {
                    // Only objects already in the reference map get the override here; objects
                    // added later take it in AddObjectToScene.
                    go.SetInvisibleOverride(!value);
                }
                base.Visible = value;
                if (value) PostShowLogic();
                else PostHideLogic();
            }
        }


        /// <summary>
        ///     Provides access to the objects which are within the <see cref="Scene" />
        /// </summary>
        protected readonly Dictionary<string, GameObject> _SceneDescriptorGameObjectReference =
            new Dictionary<string, GameObject>();


        /// <summary>
        ///     Disposes the scene and every object within it
        /// </summary>
        public override void Dispose()
        {
            // Repeat calls return here. The scene leaves KnownSceneList first, then disposes every
            // child, and only then does base cleanup run.
            if (_Disposed) return;
            lock (this)
            {
                lock (KnownSceneList)
                {
                    KnownSceneList.Remove(Name);
                }
                foreach (var gameObject in _SceneDescriptorGameObjectReference.Values)
                {
                    gameObject.Dispose();
                }
                _SceneDescriptorGameObjectReference.Clear();
            }
            base.Dispose();
        }


        /// <summary>
        ///     Get all of the values from the dictionary
        /// </summary>
        protected virtual List<GameObject> Objects
        {
            get { return _SceneDescriptorGameObjectReference.Values.ToList(); }
            // Adds to the map rather than replacing it. An object whose Name is already a key
            // makes Dictionary.Add throw ArgumentException.
            set
            {
                foreach (var gameObject in value)
                {
                    _SceneDescriptorGameObjectReference.Add(gameObject.Name, gameObject);
                }
            }
        }


        /// <summary>
        ///     Convert the given XElement into a ParsedPackage
        ///     Preforms the conversion on all child objects
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            // The scene's own GameObject fields come first, followed by one (type, packet) entry
            // per recognised child. Type is overwritten to "Scene" after the base parse.
            var parsedPackage = GameObject.XMLToParsedPackage(node);

            List<Tuple<string, object>> parsedObjects = GetObjectsFromXML(node);

            parsedPackage.Type = "Scene";
            parsedPackage.Values.AddRange(parsedObjects);
            return parsedPackage;
        }

        /// <summary>
        ///     Get all the objects which exist in the xml input to a list
        /// </summary>
        public static List<Tuple<string, object>> GetObjectsFromXML(XElement node)
        {
            var parsedObjects = new List<Tuple<string, object>>();

            foreach (XElement childNode in node.Elements())
            {
                // Null for element names ConvertXMLToParsedPackage does not know, so such children
                // are dropped.
                ParsedPackage childGameObject = ConvertXMLToParsedPackage(childNode);
                if (childGameObject != null)
                {
                    // Each child is kept as its serialized packet, and the package is disposed at
                    // once. LoadSceneElementsFromParsedPackage rebuilds a package from the packet.
                    parsedObjects.Add(new Tuple<string, object>(childGameObject.Type, childGameObject.ToPacket()));
                    childGameObject.Dispose();
                }
            }
            return parsedObjects;
        }

        /// <summary>
        /// Add a type to the dictionary of known types for when loading a scene from XML
        /// </summary>
        /// <param name="typeName">The type name in the XML element name</param>
        /// <param name="type">The type object to be used when making it from XML - typeof(Something)</param>
        /// <exception cref="ArgumentNullException">If the typeName or type are not set</exception>
        /// <exception cref="DuplicateRefrenceNameException">If the type name already exists in the type map</exception>
        public static void AddTypeToDictionary(string typeName, Type type)
        {
            // Keys are matched case-sensitively against the Type attribute of CustomObject
            // elements, as written. The map is static and shared by every scene. A type registered
            // under an empty name serves as the fallback in CreateCustomObject.
            if (typeName == null)
                throw new ArgumentNullException("typeName",
                    "The name for the type given to dictionary cannot null");
            if (type == null)
                throw new ArgumentNullException("type",
                    "The type for the dictionary " + typeName + " can not be null");
            // Checked explicitly so a duplicate raises DuplicateRefrenceNameException rather than
            // the ArgumentException from Dictionary.Add.
            if (_CustomObjectsTypeMapping.ContainsKey(typeName))
                throw new DuplicateRefrenceNameException("The given type name " + typeName +
                                                         " already exists in the scene's type map");
            _CustomObjectsTypeMapping.Add(typeName, type);
        }

        #region Actions

        /// <summary>
        ///     Performed before the <see cref="Scene" /> is shown
        /// </summary>
        protected virtual void PreShowLogic()
        {
        }

        /// <summary>
        ///     Performed after the <see cref="Scene" /> is shown
        /// </summary>
        protected virtual void PostShowLogic()
        {
        }

        /// <summary>
        ///     Performed before the <see cref="Scene" /> is hidden
        /// </summary>
        protected virtual void PreHideLogic()
        {
        }

        /// <summary>
        ///     Performed after the <see cref="Scene" /> is hidden
        /// </summary>
        protected virtual void PostHideLogic()
        {
        }

        #endregion

        #region Translate

        /// <summary>
        ///     Enable or disable the buttons, if conflicts with the accessibility of an individual
        ///     <see cref="Button" /> it will
        ///     default to that buttons value
        /// </summary>
        /// <param name="toEnable">To enable buttons, parameter name kinda gives it away</param>
        public virtual void EnableButtons(bool toEnable)
        {
            // Every Button in the map receives this value, replacing its own InputEnabled. Other
            // objects are untouched.
            ButtonsEnabled = toEnable;
            foreach (Button button in _SceneDescriptorGameObjectReference.Values.OfType<Button>())
            {
                button.InputEnabled = toEnable;
            }
        }

        #endregion

        #region GetObject

        /// <summary>
        ///     Gets an object from the scene as the stated refrence name, if it exists
        /// </summary>
        /// <typeparam name="T">The type of the object the user wants returned</typeparam>
        /// <param name="referenceName">The name of the object in the xml file</param>
        /// <returns>The object if it is of the stated type, otherwise null</returns>
        public T GetObjectFromScene<T>(string referenceName) where T : GameObject
        {
            GameObject gameObject;
            // Null both when the key is absent and when the object is not a T. The key is the
            // reference name the object was added under, which may differ from its Name.
            _SceneDescriptorGameObjectReference.TryGetValue(referenceName, out gameObject);
            return gameObject as T;
        }

        /// <summary>
        ///     Gets all the objects from a scene which are of a given type
        /// </summary>
        /// <typeparam name="T">The type of object the caller want objects returned of</typeparam>
        /// <returns>A list containing all the objects of a type from the scene</returns>
        public List<T> GetObjectsFromScene<T>() where T : GameObject
        {
            var returnedObjects = new List<T>();
            foreach (GameObject gameObject in _SceneDescriptorGameObjectReference.Values)
            {
                var go = gameObject as T;
                if (go != null) returnedObjects.Add(go);
            }
            return returnedObjects;
        }

        /// <summary>
        ///     Gets an object from the scene as the stated refrence name, if it exists
        /// </summary>
        /// <param name="referenceName">The name of the object in the xml file</param>
        /// <returns>the object as <see cref="GameObject" />, or null</returns>
        public GameObject GetObjectFromScene(string referenceName)
        {
            return GetObjectFromScene<GameObject>(referenceName);
        }

        #endregion

        #region Add/Remove Object / Sprite

        /// <summary>
        ///     Adds the given object to the scene, with the given refrence name, which can be accessed using
        ///     <see cref="GetObjectFromScene" />
        ///     <para />
        ///     If a refrence name is not given, the name given in the xml file for the object will be used
        ///     <para />
        ///     If that is not given, or the name already exists in the objects dictionary, an exception is thrown
        /// </summary>
        /// <param name="gameObject">The object to be added to the scene</param>
        /// <param name="refrenceName">The refrence name the object can be accessed from using <see cref="GetObjectFromScene" /></param>
        public virtual void AddObjectToScene(GameObject gameObject, string refrenceName = null)
        {
            lock (this)
            {
                // Duplicates are checked by object, not by key. The same object added twice throws
                // DuplicateRefrenceNameException. A new object under an existing key makes
                // Dictionary.Add throw ArgumentException.
                if (refrenceName == null)
                    refrenceName = gameObject.Name;

                if (_SceneDescriptorGameObjectReference.ContainsValue(gameObject))
                    throw new DuplicateRefrenceNameException();

                _SceneDescriptorGameObjectReference.Add(refrenceName, gameObject);
                // The new object takes on the scene's current hidden state.
                gameObject.SetInvisibleOverride(IsHidden());
            }
        }

        /// <summary>
        ///     Remove a given object from the <see cref="Scene" />
        /// </summary>
        /// <param name="objectToRemove">The object to be removed</param>
        /// <exception cref="ArgumentException">Object does not exist in the current scene</exception>
        public virtual void RemoveObjectFromScene(GameObject objectToRemove)
        {
            lock (this)
            {
                // Removes every key that maps to this object. The pairs are copied first because
                // the dictionary cannot change while it is enumerated. The object itself is not
                // disposed.
                if (_SceneDescriptorGameObjectReference.All(t => t.Value != objectToRemove))
                    throw new ArgumentException("The given object is not in the list!");

                foreach (var o in _SceneDescriptorGameObjectReference.Where(t => t.Value == objectToRemove)
                    .ToList())
                {
                    _SceneDescriptorGameObjectReference.Remove(o.Key);
                }
            }
        }
        /// <summary>
        /// Adds a sprite to the scene, the sprite name will be its key within the object map
        /// </summary>
        public override void AddSprite(Sprite s)
        {
            // Keyed by the sprite's Name, so two sprites with the same name cannot both be added.
            AddObjectToScene(s);
        }

        #endregion

        #region XML To  Scene

        private void LoadSceneElementsFromParsedPackage(ParsedPackage package)
        {
            bool vis = false;
            // Anchor entries are moved to the front along with containers. The sort is stable, so
            // entries keep their package order within each group. The sorted list is copied before
            // iterating.
            foreach (var tuple in package.Values.OrderByDescending(tuple => tuple.Item1.Equals("Container") || tuple.Item1.Equals("Anchor")).ToList()) //Make sure that containers are created BEFORE other children objects
            {
                GameObject myGameObject = null;
                // Null for the Vis entry, whose value is a bool; that case reads Item2 directly.
                Packet packet = tuple.Item2 as Packet;
                switch (tuple.Item1)
                {
                    case "Sprite":
                        myGameObject = new Sprite(packet.ToParsedPackage(), false);
                        break;
                    case "Container":
                        myGameObject = new Container(packet.ToParsedPackage());
                        break;
                    case "Anchor":
                        myGameObject = new Anchor(packet.ToParsedPackage());
                        break;
                    case "CpuParticleSystem":
                        myGameObject = new CpuParticleSystem(packet.ToParsedPackage());
                        break;
                    case "TextPrinter":
                        myGameObject = new TextPrinter(packet.ToParsedPackage(), false);
                        break;
                    case "AnimSprite":
                        myGameObject = new AnimSprite(packet.ToParsedPackage());
                        break;
                    case "TextArea":
                        myGameObject = new TextArea(packet.ToParsedPackage());
                        break;
                    case "Button":
                        myGameObject = new Button(packet.ToParsedPackage());
                        break;
                    case "TextButton":
                        myGameObject = new TextButton(packet.ToParsedPackage());
                        break;
                    case "VolumeControl":
                        myGameObject = new VolumeControl(packet.ToParsedPackage());
                        break;
                    case "NinePatchSprite":
                        myGameObject = new NinePatchSprite(packet.ToParsedPackage());
                        break;
                    case "Line":
                        myGameObject = new Line(packet.ToParsedPackage());
                        break;
                    case "Circle":
                        myGameObject = new Circle(packet.ToParsedPackage());
                        break;
                    case "Pie":
                        myGameObject = new Pie(packet.ToParsedPackage());
                        break;
                    case "BatchLine":
                        myGameObject = new BatchLine(packet.ToParsedPackage());
                        break;
                    case "CustomObject":
                        myGameObject = CreateCustomObject(packet.ToParsedPackage());
                        break;
                    case "Vis":
                        vis = (bool)tuple.Item2;
                        break;
                }
                // Entries with unlisted type names produce no object and are skipped. Objects are
                // keyed by Name, so two children with the same name make Add throw
                // ArgumentException.
                if (myGameObject != null)
                {
                    _SceneDescriptorGameObjectReference.Add(myGameObject.Name, myGameObject);
                }
            }
            // Runs the show/hide hooks once for the loaded state. Without a Vis entry this hides
            // the scene; the constructor reapplies the requested visibility afterwards.
            Visible = vis;
        }

        private GameObject CreateCustomObject(ParsedPackage parsedPackage)
        {
            // ObjectType comes from the element's Type attribute, stored by
            // CustomObjectXmlToParsedPackage. An unmapped name falls back to a type registered
            // under an empty name. If there is none, KeyNotFoundException is thrown.
            var type = parsedPackage.GetValue<string>("ObjectType");
            if (!_CustomObjectsTypeMapping.ContainsKey(type))
            {
                if (!_CustomObjectsTypeMapping.TryGetValue("", out var fallbackType))
                    throw new KeyNotFoundException("Given key " + type +
                                                   " has not been added to the Type map - call static method AddTypeToDictionary with the name and type");
                type = "";
            }

            // The mapped type needs a public constructor taking a ParsedPackage; otherwise
            // Activator throws MissingMethodException.
            return (GameObject)Activator.CreateInstance(_CustomObjectsTypeMapping[type], parsedPackage);
        }

        #endregion
        #region Parse XML

        private static ParsedPackage ConvertXMLToParsedPackage(XElement childNode)
        {
            ParsedPackage parsedPackage = null;
            // Element names match case-insensitively via ToLowerInvariant. Unknown names return
            // null, which callers treat as "not a game object".
            switch (childNode.Name.ToString().ToLowerInvariant())
            {
                case "sprite":
                    parsedPackage = Sprite.XMLToParsedPackage(childNode);
                    break;
                case "container":
                    parsedPackage = Container.XMLToParsedPackage(childNode);
                    break;
                case "anchor":
                    parsedPackage = Anchor.XMLToParsedPackage(childNode);
                    break;
                case "cpuparticlesystem":
                    parsedPackage = CpuParticleSystem.XMLToParsedPackage(childNode);
                    break;
                case "textprinter":
                    parsedPackage = TextPrinter.XMLToParsedPackage(childNode);
                    break;
                case "animsprite":
                    parsedPackage = AnimSprite.XMLToParsedPackage(childNode);
                    break;
                case "textarea":
                    parsedPackage = TextArea.XMLToParsedPackage(childNode);
                    break;
                case "button":
                    parsedPackage = Button.XMLToParsedPackage(childNode);
                    break;
                case "textbutton":
                    parsedPackage = TextButton.XMLToParsedPackage(childNode);
                    break;
                case "volumecontrol":
                    parsedPackage = VolumeControl.XMLToParsedPackage(childNode);
                    break;
                case "ninepatchsprite":
                    parsedPackage = NinePatchSprite.XMLToParsedPackage(childNode);
                    break;
                case "line":
                    parsedPackage = Line.XMLToParsedPackage(childNode);
                    break;
                case "circle":
                    parsedPackage = Circle.XMLToParsedPackage(childNode);
                    break;
                case "pie":
                    parsedPackage = Pie.XMLToParsedPackage(childNode);
                    break;
                case "batchline":
                    parsedPackage = BatchLine.XMLToParsedPackage(childNode);
                    break;
                case "customobject":
                    parsedPackage = CustomObjectXmlToParsedPackage(childNode);
                    break;
            }
            return parsedPackage;
        }

        private static ParsedPackage CustomObjectXmlToParsedPackage(XElement childNode)
        {
            ParsedPackage parsedGameObject = GameObject.XMLToParsedPackage(childNode);
            var type = childNode.Attribute("Type");
            // The Type attribute is mandatory; without it the layout is rejected with
            // BadLayoutXML.
            if (type == null)
                throw new BadLayoutXML("The given CustomObject " + childNode.Name + " need to have the Type attribute defined");
            parsedGameObject.Values.Add(new Tuple<string, object>("ObjectType", type.Value));

            // Custom data is appended after the base fields and ObjectType. Type is set to
            // CustomObject so the scene loader routes the entry to CreateCustomObject.
            var parsedCustomData = CreateCustomObjectData(childNode);
            parsedGameObject.Type = "CustomObject";
            parsedGameObject.Values.AddRange(parsedCustomData);
            return parsedGameObject;
        }

        /// <summary>
        /// Flattens a custom object's child elements into key/value entries. Known object elements
        /// become packets under their element name. For any other element, each attribute is stored
        /// under name-attribute, child elements are handled by recursing with the element name as
        /// prefix, and non-empty text is stored under the name. For example, &lt;Stats&gt;&lt;Hp
        /// Max="5"/&gt;&lt;/Stats&gt; gives ("StatsHp-Max", "5"), because the prefix is joined with
        /// no separator.
        /// </summary>
        private static List<Tuple<string, object>> CreateCustomObjectData(XElement childNode,
            string prefix = "")
        {
            List<Tuple<string, object>> returnData = new List<Tuple<string, object>>();

            foreach (var customObjectVariable in childNode.Elements())
            {
                string variableName = customObjectVariable.Name.ToString();
                var newGameObject = ConvertXMLToParsedPackage(customObjectVariable);
                if (newGameObject != null)
                    returnData.Add(new Tuple<string, object>(prefix + variableName, newGameObject.ToPacket()));
                else
                {
                    //copy data from node attributes
                    if (customObjectVariable.HasAttributes)
                    {
                        foreach (var attribute in customObjectVariable.Attributes())
                        {
                            returnData.Add(new Tuple<string, object>(
                                $"{prefix}{variableName}-{attribute.Name}",
                                attribute.Value));
                        }
                    }
                    // An element with child elements records no text of its own; only its children
                    // are recorded.
                    if (customObjectVariable.HasElements)
                    {
                        returnData.AddRange(CreateCustomObjectData(customObjectVariable,
                            $"{customObjectVariable.Name}"));
                    }
                    else if (!string.IsNullOrEmpty(customObjectVariable.Value))
                    {
                        returnData.Add(new Tuple<string, object>(prefix + variableName, customObjectVariable.Value));
                    }
                }
            }
            return returnData;
        }

        #endregion

        #region Alpha / Colour Vector / Color Hex
        /// <summary>
        ///     Sets the alpha of every object in the <see cref="Scene" />
        /// </summary>
        public virtual float Alpha
        {
            // The setter broadcasts to every child implementing IAlphable and skips the rest. The
            // getter always throws.
            get { throw new NotSupportedException("Getting the alpha of a scene not supported"); }
            set
            {
                foreach (var a in _SceneDescriptorGameObjectReference.Values.OfType<IAlphable>())
                {
                    a.Alpha = value;
                }
            }
        }

        /// <summary>
        ///     Sets the Colour of every object in the <see cref="Scene" />
        /// </summary>
        public virtual Colour Colour
        {
            // The setter broadcasts to every IColourable child. The getter always throws.
            get { throw new NotSupportedException("GetColour not supported on a scene!"); }
            set
            {
                foreach (var c in _SceneDescriptorGameObjectReference.Values.OfType<IColourable>())
                {
                    c.Colour = value;
                }
            }
        }

        #endregion

        #region Rotation Functions

        /// <summary>
        ///     Gets or sets the rotation of the <see cref="Scene" />
        /// </summary>
        public virtual float Rotation
        {
            // The setter broadcasts to every IRotatable child. The getter always throws.
            get { throw new NotSupportedException(); }
            set
            {
                foreach (var r in _SceneDescriptorGameObjectReference.Values.OfType<IRotatable>())
                {
                    r.Rotation = value;
                }
            }
        }

        /// <summary>
        ///     Rotates the scene by the given rotation
        /// </summary>
        /// <param name="rotation">The amount to rotate the scene by</param>
        public virtual void Rotate(float rotation)
        {
            // Each IRotatable child receives the same amount; other children are unaffected.
            foreach (var r in _SceneDescriptorGameObjectReference.Values.OfType<IRotatable>())
            {
                r.Rotate(rotation);
            }
        }

        #endregion
        #region Scale Functions
        /// <summary>
        ///     Sets the scale of the entire Scene
        /// </summary>
        public virtual float Scale
        {
            // Write-only, with no getter. The same value goes to every IScalable child.
            set
            {
                foreach (var s in _SceneDescriptorGameObjectReference.Values.OfType<IScalable>())
                {
                    s.Scale = value;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the scale on the X axis for the entire Scene
        /// </summary>
        public virtual float ScaleX
        {
            // The getter always throws; the setter reaches IScalable children only.
            get { throw new NotSupportedException("Getting ScaleX not supported for a scene"); }
            set
            {
                foreach (var s in _SceneDescriptorGameObjectReference.Values.OfType<IScalable>())
                {
                    s.ScaleX = value;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the scale on the Y axis for the entire Scene
        /// </summary>
        public virtual float ScaleY
        {
            get { throw new NotSupportedException("Getting ScaleY not supported for a scene"); }
            set
            {
                foreach (var s in _SceneDescriptorGameObjectReference.Values.OfType<IScalable>())
                {
                    s.ScaleY = value;
                }
            }
        }
        #endregion
    }
}
