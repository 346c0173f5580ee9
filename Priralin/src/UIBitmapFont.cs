using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// A font's definition: &lt;font id&gt; holding one &lt;fontsize&gt; element per bitmap size.
	/// </summary>
	public class UIFontInfo
	{
		public string id;
		public UIBitmapFontInfo[] sizes;

		public UIFontInfo(XmlElement e)
		{
			id = e.GetAttribute("id");
			XmlNodeList l = e.GetElementsByTagName("fontsize");
			sizes = new UIBitmapFontInfo[l.Count];
			for (int i = 0; i < l.Count; ++i)
				sizes[i] = new UIBitmapFontInfo((XmlElement)l[i]);
		}
	}

	/// <summary>
	/// One bitmap size: &lt;fontsize charSize sprite firstChar columns cellWidth cellHeight&gt; with a
	/// &lt;range min max/&gt; of the sizes it serves. The glyphs are a grid of equal cells in the atlas
	/// sprite, in character order from firstChar, row by row from the sprite's top-left.
	/// </summary>
	public class UIBitmapFontInfo
	{
		public float rangeMin, rangeMax;
		public float charSize;
		public string spriteId;
		public int firstChar, columns;
		public float cellWidth, cellHeight;

		public UIBitmapFontInfo(XmlElement e)
		{
			charSize = UISystem.ReadFloat(e, "charSize");
			spriteId = e.GetAttribute("sprite");
			firstChar = (int)UISystem.ReadFloat(e, "firstChar");
			columns = (int)UISystem.ReadFloat(e, "columns");
			cellWidth = UISystem.ReadFloat(e, "cellWidth");
			cellHeight = UISystem.ReadFloat(e, "cellHeight");
			XmlElement range = e["range"];
			if (range != null)
			{
				rangeMin = UISystem.ReadFloat(range, "min");
				rangeMax = UISystem.ReadFloat(range, "max");
			}
		}
	}

	/// <summary>
	/// A fixed-width bitmap font: measures, wraps and lays out text as one quad a glyph, scaled by
	/// size / charSize.
	/// </summary>
	public class UIBitmapFont
	{
		public UIBitmapFontInfo info;
		Rect glyphUVs;
		float uPerPixel, vPerPixel;

		public static UIBitmapFont FromInfo(UIBitmapFontInfo info)
		{
			UIBitmapFont f = new UIBitmapFont();
			f.info = info;
			return f;
		}

		public float charSize
		{
			get { return info.charSize; }
		}

		/// <summary>
		/// Finds the glyph sprite in the atlas, for Print's texture coordinates.
		/// </summary>
		public void ReadTextureRect(UITextureAtlas atlas)
		{
			UISprite s = (atlas != null) ? atlas.FindSprite(info.spriteId) : null;
			if (s != null)
			{
				glyphUVs = s.GetUVs();
				uPerPixel = glyphUVs.width / s.originalWidth;
				vPerPixel = glyphUVs.height / s.originalHeight;
			}
		}

		float Advance(float size)
		{
			return info.cellWidth * size / info.charSize;
		}

		float LineHeight(float size)
		{
			return info.cellHeight * size / info.charSize;
		}

		/// <summary>
		/// The longest line's width by the number of lines' height.
		/// </summary>
		public Vector2 CalcTextSize(string text, float size)
		{
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * Advance(size), lines.Length * LineHeight(size));
		}

		/// <summary>
		/// Breaks lines between words so that each fits in width; a word longer than a line keeps a
		/// line to itself. Existing line breaks stay.
		/// </summary>
		public string WordWrapText(string text, float size, float width)
		{
			int perLine = Mathf.Max(1, (int)(width / Advance(size)));
			StringBuilder sb = new StringBuilder();
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; ++i)
			{
				if (i > 0)
					sb.Append('\n');
				string line = string.Empty;
				foreach (string word in lines[i].Split(' '))
				{
					if (line.Length == 0)
						line = word;
					else if (line.Length + 1 + word.Length <= perLine)
						line += " " + word;
					else
					{
						sb.Append(line).Append('\n');
						line = word;
					}
				}
				sb.Append(line);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Adds a quad for each glyph of text, line by line, placed in rect by align: none puts the
		/// text at the top-left. Spaces and characters outside the font take room but no quad. The quads
		/// go through UIControl_Sprite.Draw, so they land on whole pixels as the sprites do.
		/// </summary>
		public void Print(Rect rect, string text, List<Vector3> vertices, List<Vector2> uvs, List<Color> colors, List<int> indices, Color color, float size, float z, UIAlignment align)
		{
			float adv = Advance(size), lh = LineHeight(size);
			string[] lines = text.Split('\n');
			float y = rect.y;
			if (align == UIAlignment.centerLeft || align == UIAlignment.center || align == UIAlignment.centerRight)
				y += (rect.height - lines.Length * lh) / 2f;
			else if (align == UIAlignment.bottomLeft || align == UIAlignment.bottom || align == UIAlignment.bottomRight)
				y += rect.height - lines.Length * lh;

			foreach (string line in lines)
			{
				float x = rect.x;
				if (align == UIAlignment.top || align == UIAlignment.center || align == UIAlignment.bottom)
					x += (rect.width - line.Length * adv) / 2f;
				else if (align == UIAlignment.topRight || align == UIAlignment.centerRight || align == UIAlignment.bottomRight)
					x += rect.width - line.Length * adv;

				foreach (char c in line)
				{
					int g = c - info.firstChar;
					if (c != ' ' && g >= 0 && info.columns > 0)
					{
						float w = info.cellWidth * uPerPixel, h = info.cellHeight * vPerPixel;
						Rect cell = new Rect(glyphUVs.x + (g % info.columns) * w, glyphUVs.yMax - (g / info.columns + 1) * h, w, h);
						UIControl_Sprite.Draw(new Rect(x, y, adv, lh), z, color, vertices, uvs, indices, colors, cell, false, false);
					}
					x += adv;
				}
				y += lh;
			}
		}
	}
}
