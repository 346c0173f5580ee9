/*
 * Draws one textured quad for a sprite taken from the draw call's atlas or, with useWholeTexture,
 * from the entire texture. It also sizes the control from the sprite's original pixel dimensions.
 * The static Draw is reused for each nine-slice piece.
 */
using UnityEngine;

namespace Priralin {
	[System.Serializable]
	public class UIControl_Sprite : UIControl_Drawable
	{
		public Rect uvs = new Rect ();
	
		public UISprite customSprite;
	
		public UIControl_Sprite ()
		{
		}

		public override void Draw (Texture2D texture, 
				System.Collections.Generic.List<Vector3> vertices, 
				System.Collections.Generic.List<Vector2> uvs, 
				System.Collections.Generic.List<int> indices, 
				System.Collections.Generic.List<Color> colors)
		{
			Color c = info.GetColor (Color.white);
			// The uvs parameter is the output UV list, while this.uvs is the sprite's UV rectangle
			// filled by SetDimensionsFromSprite.
			UIControl_Sprite.Draw (ComputeRenderRect (), 
				CalcZOffset (),
				c, 
				vertices, 
				uvs, 
				indices, 
				colors, 
				this.uvs, 
				info.flipUVsHorizontally,
				info.flipUVsVertically);
		}
		
		protected internal static void Draw (Rect dimensions, 
				float zOffset, 
				Color color, 
				System.Collections.Generic.List<Vector3> vertices, 
				System.Collections.Generic.List<Vector2> uvs, 
				System.Collections.Generic.List<int> indices, 
				System.Collections.Generic.List<Color> colors,
				Rect tcs,
				bool flipUVsHorizontally,
				bool flipUVsVertically)
		{
				dimensions = UISystem.MakePixelPerfect(dimensions);
				// Indices are offset by the vertex count before this quad, so the vertex, colour
				// and UV lists must grow in step. For example, with 8 existing vertices the
				// triangles are 8,10,9 and 9,10,11.
				int index = vertices.Count;
				Vector3 v1 = new Vector3 (dimensions.x, dimensions.y, zOffset);
				Vector3 v2 = new Vector3 (dimensions.x + dimensions.width, dimensions.y, zOffset);
				Vector3 v3 = new Vector3 (dimensions.x, dimensions.y + dimensions.height, zOffset);
				Vector3 v4 = new Vector3 (dimensions.x + dimensions.width, dimensions.y + dimensions.height, zOffset);
				vertices.Add (v1);
				vertices.Add (v2);
				vertices.Add (v3);
				vertices.Add (v4);
			
				colors.Add (color);
				colors.Add (color);
				colors.Add (color);
				colors.Add (color);
			
				indices.Add (index + 0);
				indices.Add (index + 2);
				indices.Add (index + 1);
				indices.Add (index + 1);
				indices.Add (index + 2);
				indices.Add (index + 3);
			
				float tx=tcs.x,
					tx2=tcs.xMax, 
					ty=tcs.y, 
					ty2=tcs.yMax;
			
				if (flipUVsHorizontally) {
					tx=tcs.xMax;
					tx2=tcs.x;
				}
			
				if (flipUVsVertically) {
					ty=tcs.yMax;
					ty2=tcs.y;
				}
			
				// The vertices at dimensions.y get ty2 (tcs.yMax unless flipped) and those at
				// dimensions.y plus the height get ty; each flip swaps its pair.
				uvs.Add (new Vector2 (tx, ty2));
				uvs.Add (new Vector2 (tx2, ty2));
				uvs.Add (new Vector2 (tx, ty));
				uvs.Add (new Vector2 (tx2, ty));
		}
	
		public UISprite GetSprite ()
		{
					
			// The whole-texture sprite spans UVs 0 to 1 at the texture's size. It is built once
			// and cached in customSprite, which is then returned ahead of any atlas lookup.
			if (info.useWholeTexture && customSprite==null) {
				UIControl_DrawCall drawCall = FindDrawCall();	
				if (drawCall != null) {
					Texture2D texture = drawCall.texture;
					if (texture != null) {
						customSprite = new UISprite ();
						customSprite.minx = 0;
						customSprite.miny = 0;
						customSprite.maxx = 1;
						customSprite.maxy = 1;
						customSprite.originalWidth = texture.width;
						customSprite.originalHeight = texture.height;
					}
				}
			}
		
			if(customSprite!=null)
				return customSprite;
				
			UITextureAtlas atlas = GetTextureAtlas ();
			if (atlas != null)
				return atlas.FindSprite (info.spriteId);
			else
				return null;
		}

		private void SetDimensionsFromSprite ()
		{ 
			UISprite sprite = GetSprite ();
			if (sprite != null) {
				uvs = sprite.GetUVs ();
				height = sprite.originalHeight;
				width = sprite.originalWidth;
			}
		}
		
		public override void Redimension ()
		{
			// The sprite size is applied before base.Redimension and, with
			// preserveSpriteDimensions, again after it, so the sprite's pixel size overrides what
			// the base sets.
			SetDimensionsFromSprite ();
			base.Redimension ();
			if (info.preserveSpriteDimensions) {
				SetDimensionsFromSprite ();	
			}
			
		}
		
		public override void DoPreserveAspect ()
		{ 
			UISprite sprite = GetSprite ();
			if (sprite != null) {
				if (info.height != null) {
					Rect r = dimensions;
					float heightRatio = r.height / sprite.originalHeight;
					r.width = sprite.originalWidth * heightRatio;
					dimensions = r;
				}
				
				// When both info.height and info.width are set, this block runs last, so the
				// width-derived height wins. For example, a 200x100 sprite at width 300 gets
				// height 150.
				if (info.width != null) {
					Rect r = dimensions;
					float widthRatio = r.width / sprite.originalWidth;
					r.height = sprite.originalHeight * widthRatio;
					dimensions = r;
				}
			} else {
				Debug.LogError ("Could not find sprite: " + info.spriteId);
			}
		}
	}
}
