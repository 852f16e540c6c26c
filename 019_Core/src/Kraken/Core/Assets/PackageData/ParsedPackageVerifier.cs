/*
 * Normalises Scene and CustomObject packages by merging child object packets that share a
 * reference name. Verify copies the top-level data, then MoveSubPackages groups child packets by
 * their ReferenceName or N value. Unnamed children are copied as they are, while each named group
 * is folded into its first member and then verified recursively. MoveData keeps whatever value the
 * target already holds for a key, so the first occurrence of a key wins over later ones.
 */
using System;
using System.Linq;
using Sbatman.Serialize;

namespace Kraken.Core.Assets.PackageData {
    public class ParsedPackageVerifier {
        public ParsedPackage Verify(ParsedPackage package) {
            // Other package types are returned as the same instance, not a copy.
            if (package.Type != "CustomObject" && package.Type != "Scene") {
                return package;
            }
            ParsedPackage returnPackage = new ParsedPackage(package.Type);
            MoveData(returnPackage,package);
            MoveSubPackages(returnPackage,package);
            return returnPackage;
        }

        private void MoveSubPackages(ParsedPackage targetPackage, ParsedPackage sourcePackage) {
            Packet[] subPacks = sourcePackage.GetPackets().Select(sub => sub.Item2).ToArray();
            
            foreach (IGrouping<string,Packet> objectReferences in subPacks.GroupBy(delegate(Packet package) {
                object obj = package.ToParsedPackage().GetData().FirstOrDefault(a =>
                        a.Item1.Equals("ReferenceName") || a.Item1.Equals("N"))
                    ?.Item2;
                // A child whose name entry is missing, or is not a string, goes into the NoName
                // group.
                return obj as string ?? "NoName";
            }).ToArray()) {
                if (objectReferences.Key == "NoName") {
                    foreach (Packet objectReference in objectReferences) {
                        ParsedPackage objData = objectReference.ToParsedPackage();
                        targetPackage.Add(objData.Type,objData.ToPacket());
                    }
                    continue;
                }

                // The first packet of a named group becomes the base. Later packets only add keys
                // the base lacks, plus their own children.
                ParsedPackage baseObject = objectReferences.ElementAt(0).ToParsedPackage();
                bool first = true;
                foreach (Packet objectReference in objectReferences) {
                    if (first) {
                        first = false;
                        continue;
                    }
                    // object already exisits so we just need to combine the data
                    ParsedPackage objData = objectReference.ToParsedPackage();
                    
                    // The later packet's children are grouped among themselves and appended to the
                    // base. They are merged with the base's existing children only if the Verify
                    // call below reprocesses the base.
                    MoveData(baseObject,objData);
                    MoveSubPackages(baseObject,objData);
                    

                }
                
                // finally write the base to the target
                
                baseObject = Verify(baseObject);
                // The merged object is added once, keyed by its Type, in place of the whole group.
                // For example, three children named Door become a single entry.
                targetPackage.Add(baseObject.Type,baseObject.ToPacket());
                
                



            }
        }

        private void MoveData(ParsedPackage targetPackage, ParsedPackage sourcePackage) {
            foreach (Tuple<string, object> packageTuple in sourcePackage.GetData()) {
                // A key is copied only when the target has no data entry with that name, and
                // packet entries are not considered. Example: target {A=1} and source {A=2, B=3}
                // give {A=1, B=3}.
                if (!targetPackage.GetData().Any(s => s.Item1.Equals(packageTuple.Item1))) {
                    targetPackage.Add(packageTuple.Item1,packageTuple.Item2);
                }
            }
        }
        
        
    }
}
