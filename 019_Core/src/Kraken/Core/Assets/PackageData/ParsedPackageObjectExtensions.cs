/*
 * Turns the entries of a ParsedPackage into live GameObject instances. Built-in engine types are
 * created by matching each entry's key against a fixed set of constructors. Entries keyed
 * "CustomObject" are resolved to a registered type through the ObjectType value inside their own
 * packet, and are then created by reflection. GetAllObjects runs both passes and returns the
 * built-in objects first, followed by the custom ones. Each pass ignores keys it does not
 * recognise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Kraken.Core.Input;
using Sbatman.Serialize;

namespace Kraken.Core.Assets.PackageData {
    public static class ParsedPackageObjectExtensions {
        public static List<GameObject> GetAllObjects(this ParsedPackage package) {
            List<GameObject> objs = GetKrakenObjects(package);
            List<GameObject> cust = GetCustomObjects(package);
            objs.AddRange(cust);
            return objs;
        }
        public static List<GameObject> GetCustomObjects(this ParsedPackage package) {
            List<GameObject> foundObjects = new List<GameObject>();
            foreach (Tuple<string, object> pack in package.Values) {
                switch (pack.Item1) {
                    case "CustomObject":
                        // The value is cast to Packet without a check, so a CustomObject entry
                        // that holds plain data throws InvalidCastException here.
                        ParsedPackage childPackage = ((Packet)pack.Item2).ToParsedPackage();
                        string objTypeName = childPackage.GetValue<string>("ObjectType");
                        System.Type objType = CustomObjectStorage.GetCustomObjectType(objTypeName);
                        // A name with no registered type is skipped without an error.
                        if (objType != null) {
                            // Reflection looks for a constructor that takes the child
                            // ParsedPackage. A type without such a constructor throws at this
                            // point.
                            GameObject obj = (GameObject) System.Activator.CreateInstance(objType, childPackage);
                            foundObjects.Add(obj);
                        }
                        break;
                }
            }

            return foundObjects;
        }
        public static List<GameObject> GetKrakenObjects(this ParsedPackage package) {
            List<GameObject> foundObjects = new List<GameObject>();
            // Sorting in descending order on a bool puts Container and Anchor entries (true) ahead
            // of all others. OrderByDescending is stable, so order within each group is kept. For
            // example, keys Sprite, Container, Button become Container, Sprite, Button.
            List<Tuple<string, object>> containerFirstPacks = package.Values.OrderByDescending(s => s.Item1.Equals("Container")||s.Item1.Equals("Anchor")).ToList();
            foreach (Tuple<string, object> pack in containerFirstPacks) {
                GameObject newObj = null;
                switch (pack.Item1) {
                    case "Anchor":
                        newObj = new Anchor(((Packet)pack.Item2).ToParsedPackage());

                        break;
                    case "Container":
                        newObj = new Container(((Packet)pack.Item2).ToParsedPackage());


                        break;
                    case "AnimSprite":
                        newObj = new AnimSprite(((Packet)pack.Item2).ToParsedPackage());

                        break;
                    case "TextPrinter":
                        // Unlike most cases here, TextPrinter and Sprite are constructed with a
                        // second argument of false.
                        newObj = new TextPrinter(((Packet)pack.Item2).ToParsedPackage(),false);


                        break;
                    case "Sprite":
                        newObj = new Sprite(((Packet)pack.Item2).ToParsedPackage(),false);


                        break;
                    case "Button":
                        newObj = new Button(((Packet)pack.Item2).ToParsedPackage());


                        break;
                    case "NinePatchSprite":
                        newObj = new NinePatchSprite(((Packet)pack.Item2).ToParsedPackage());


                        break;
                    // Both spellings create the same type, so either key in the data produces a
                    // CpuParticleSystem.
                    case "CpuParticleSystem":
                    case "CPUParticleSystem":
                        newObj = new CpuParticleSystem(((Packet)pack.Item2).ToParsedPackage());


                        break;
                }

                // A key that matches no case leaves newObj null, and that entry is dropped.
                if (newObj != null) {
                        foundObjects.Add(newObj);
                    }
            }

            return foundObjects;
        }
    }
}
