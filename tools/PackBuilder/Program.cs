using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Layout;
using Language = Kraken.Core.Language.Language;

namespace PackBuilder
{
	/// <summary>
	/// Builds the asset packs named in Packs.txt of a sources folder into an assets folder, in the format the engine's
	/// AssetPack reads: <c>PackBuilder sourcesFolder assetsFolder</c>. A pack's sources are the folder of its name, if any:
	/// layout files (*.xml, root Layout) whose Scene, Anchor, Container and Language elements become the pack's packages
	/// through the engine's own converters, and Textures.txt, its placeholder art as blank images. Any fault ends the
	/// build with an error, since the game waits forever for a pack that does not load.
	/// </summary>
	public static class Program
	{
		#region Members

		private const string PACK_LIST = "Packs.txt";
		private const string TEXTURE_LIST = "Textures.txt";
		private const int ATLAS_WIDTH = 2048;

		#endregion

		#region Build

		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: PackBuilder <sources folder> <assets folder>");
				return 2;
			}

			string packPath = PACK_LIST;
			try
			{
				foreach (string line in ReadLines(Path.Combine(args[0], PACK_LIST)))
				{
					packPath = line;
					BuildPack(Path.Combine(args[0], Path.GetFileNameWithoutExtension(packPath)), Path.Combine(args[1], packPath));
				}
				return 0;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine($"PackBuilder : error PB0001: {packPath}: {e.Message}");
				return 1;
			}
		}

		private static void BuildPack(string sourceFolder, string packFile)
		{
			var pack = new AssetPack();
			if (Directory.Exists(sourceFolder))
			{
				foreach (string layout in Directory.GetFiles(sourceFolder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
					foreach (ParsedPackage package in ReadLayout(layout))
						pack.AddParsedPackage(package);

				string textures = Path.Combine(sourceFolder, TEXTURE_LIST);
				if (File.Exists(textures))
					pack.AddGraphicsPack(BlankAtlas(textures));
			}

			Directory.CreateDirectory(Path.GetDirectoryName(packFile));
			pack.Save(packFile);
		}

		#endregion

		#region Layout

		/// <summary>
		/// The packages of a layout file's elements, in the file's order (an anchor or container must come before what it parents)
		/// </summary>
		private static IEnumerable<ParsedPackage> ReadLayout(string file)
		{
			XElement root = XDocument.Load(file, LoadOptions.SetLineInfo).Root;
			if (root.Name != "Layout")
				throw new InvalidDataException($"{Path.GetFileName(file)}: the root element is not Layout");

			foreach (XElement element in root.Elements())
			{
				ParsedPackage package;
				try
				{
					package = ToParsedPackage(element);
				}
				catch (Exception e)
				{
					throw new InvalidDataException($"{Path.GetFileName(file)}({((IXmlLineInfo)element).LineNumber}): {element.Name} {element.Attribute("ReferenceName")?.Value}: {e.Message}", e);
				}
				yield return package;
			}
		}

		private static ParsedPackage ToParsedPackage(XElement element)
		{
			switch (element.Name.LocalName)
			{
				case "Scene":
					return Scene.XMLToParsedPackage(element);
				case "Anchor":
					return Anchor.XMLToParsedPackage(element);
				case "Container":
					return Container.XMLToParsedPackage(element);
				case "Language":
					return Language.XMLToParsedPackage(element);
				default:
					throw new InvalidDataException("a pack holds Scene, Anchor, Container and Language elements only");
			}
		}

		#endregion

		#region Textures

		/// <summary>
		/// One blank (transparent) image holding all of a texture list's images side by side in rows. A line is
		/// "name width height", or "font name width height" for a glyph of that size per character the engine's
		/// text printers draw (their textures are named "name/glyph.png")
		/// </summary>
		private static GraphicsPack.Pack BlankAtlas(string file)
		{
			var textures = new List<(string Name, int Width, int Height)>();
			foreach (string line in ReadLines(file))
			{
				string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 4 && parts[0] == "font")
					textures.AddRange(Glyphs().Select(glyph => ($"{parts[1]}/{glyph}.png", int.Parse(parts[2]), int.Parse(parts[3]))));
				else if (parts.Length == 3)
					textures.Add((parts[0], int.Parse(parts[1]), int.Parse(parts[2])));
				else
					throw new InvalidDataException($"{TEXTURE_LIST}: \"{line}\" is neither \"name width height\" nor \"font name width height\"");
			}

			int width = Math.Max(ATLAS_WIDTH, textures.Max(t => t.Width)), x = 0, y = 0, rowHeight = 0;
			var places = new List<(int X, int Y)>();
			foreach (var texture in textures)
			{
				if (x + texture.Width > width)
				{
					x = 0;
					y += rowHeight;
					rowHeight = 0;
				}
				places.Add((x, y));
				x += texture.Width;
				rowHeight = Math.Max(rowHeight, texture.Height);
			}

			var atlas = new GraphicsPack.Pack(width, y + rowHeight);
			for (int i = 0; i < textures.Count; i++)
				atlas.AddPackEntry(new GraphicsPack.PackEntry(textures[i].Name, atlas, places[i].X, places[i].Y, textures[i].Width, textures[i].Height));
			return atlas;
		}

		private static IEnumerable<string> Glyphs()
		{
			return Enumerable.Range(0, char.MaxValue + 1).Select(c => Settings.Graphics.TextPrinterCharToString((char)c)).Where(glyph => glyph.Length > 0);
		}

		#endregion

		/// <summary>
		/// The lines of a list file, without blank lines and # comments
		/// </summary>
		private static IEnumerable<string> ReadLines(string file)
		{
			return File.ReadAllLines(file).Select(line => line.Trim()).Where(line => line.Length > 0 && !line.StartsWith("#"));
		}
	}
}
