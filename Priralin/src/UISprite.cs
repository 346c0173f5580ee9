using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// A region of a texture: its corners in UV space (y up) and its size in pixels.
	/// </summary>
	public class UISprite
	{
		public float minx, miny, maxx, maxy;
		public float originalWidth, originalHeight;

		public Rect GetUVs()
		{
			return new Rect(minx, miny, maxx - minx, maxy - miny);
		}

		/// <summary>
		/// A nine-slice sprite's edge widths, in pixels.
		/// </summary>
		public class UITextureBorders
		{
			public float left, right, top, bottom;

			public UITextureBorders(float left, float right, float top, float bottom)
			{
				this.left = left;
				this.right = right;
				this.top = top;
				this.bottom = bottom;
			}
		}
	}

	/// <summary>
	/// The sprites of one texture, read from an &lt;atlas id texture [width height]&gt; element whose
	/// &lt;sprite id x y width height [left right top bottom]/&gt; children give pixel rects from the
	/// texture's top-left. The texture's size is used where width and height are not given.
	/// </summary>
	public class UITextureAtlas
	{
		Dictionary<string, UISprite> sprites = new Dictionary<string, UISprite>();
		Dictionary<string, UISprite.UITextureBorders> borders = new Dictionary<string, UISprite.UITextureBorders>();

		public UITextureAtlas(XmlElement e)
		{
			float w = UISystem.ReadFloat(e, "width");
			float h = UISystem.ReadFloat(e, "height");
			if (w == 0f || h == 0f)
			{
				Texture2D tex = Resources.Load(e.GetAttribute("texture")) as Texture2D;
				if (tex == null)
				{
					Debug.LogError("Atlas " + e.GetAttribute("id") + " has no size and no texture");
					return;
				}
				w = tex.width;
				h = tex.height;
			}
			foreach (XmlElement s in e.GetElementsByTagName("sprite"))
			{
				float x = UISystem.ReadFloat(s, "x"), y = UISystem.ReadFloat(s, "y");
				UISprite sprite = new UISprite();
				sprite.originalWidth = UISystem.ReadFloat(s, "width");
				sprite.originalHeight = UISystem.ReadFloat(s, "height");
				sprite.minx = x / w;
				sprite.maxx = (x + sprite.originalWidth) / w;
				sprite.maxy = 1f - y / h;
				sprite.miny = 1f - (y + sprite.originalHeight) / h;
				string id = s.GetAttribute("id");
				sprites[id] = sprite;
				borders[id] = new UISprite.UITextureBorders(UISystem.ReadFloat(s, "left"), UISystem.ReadFloat(s, "right"),
					UISystem.ReadFloat(s, "top"), UISystem.ReadFloat(s, "bottom"));
			}
		}

		/// <summary>
		/// Null, with an error line, for an unknown id.
		/// </summary>
		public UISprite FindSprite(string id)
		{
			UISprite s;
			if (id != null && sprites.TryGetValue(id, out s))
				return s;
			Debug.LogError("Sprite " + id + " is not in the atlas");
			return null;
		}

		/// <summary>
		/// Hands out a new copy of the sprite's borders each call, so callers may scale it; leaves
		/// borders untouched for an unknown id.
		/// </summary>
		public void GetBorders(string id, ref UISprite.UITextureBorders borders)
		{
			UISprite.UITextureBorders b;
			if (this.borders.TryGetValue(id, out b))
				borders = new UISprite.UITextureBorders(b.left, b.right, b.top, b.bottom);
		}
	}
}
