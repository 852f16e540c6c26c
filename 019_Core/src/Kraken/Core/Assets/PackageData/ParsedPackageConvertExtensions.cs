/*
 * Converts a ParsedPackage to a Packet and back. ToPacket writes the package type, the pair count,
 * then each name and value in turn. ToParsedPackage reads the objects back in that exact order, so
 * the two methods must change together.
 */
using Sbatman.Serialize;

namespace Kraken.Core.Assets.PackageData
{
	public static class ParsedPackageConvertExtensions
	{
		public static Packet ToPacket(this ParsedPackage package){
			const int startsize = 128;
			var packet = new Packet((ushort) NetworkPacketTypes.PalToGameObject, startsize);
			packet.Add(package.Type);
			packet.Add(package.Values.Count);
			foreach (var pair in package.Values){
				packet.Add(pair.Item1);
				packet.AddObject(pair.Item2);
			}
			return packet;
		}

		public static ParsedPackage ToParsedPackage(this Packet packet){
			var i = 0;
			var objects = packet.GetObjects();
			
			// The reading order mirrors ToPacket: type first, then count, then alternating names
			// and values.
			var type = (string) objects[i++];
			var count = (int) objects[i++];
			var package = new ParsedPackage(type);
			for (var j = 0; j < count; j++){
				package.Values.Add(new System.Tuple<string, object>((string) objects[i++], objects[i++]));
			}
			return package;
		}
	}
}
