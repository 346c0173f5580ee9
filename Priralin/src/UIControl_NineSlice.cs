/*
 * Draws a sprite as a 3x3 grid of quads so that the corners keep their proportions while the edges
 * and centre stretch to fill the control. Draw reads the sprite's border widths from the texture
 * atlas and converts them to UV fractions of the texture. It can then rescale the on-screen border
 * sizes from a dimension measured against the parent. Finally it emits the nine pieces through the
 * static UIControl_Sprite.Draw, which appends to the caller's vertex, UV, index and colour lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Priralin {
	[System.Serializable]
	public class UIControl_NineSlice : UIControl_Sprite
	{
		public UIControl_NineSlice ()
		{
		}
		
		/// <summary>
		/// Returns the atlas borders for info.spriteId, or null after logging an error when there
		/// is no atlas or no sprite id.
		/// </summary>
		private UISprite.UITextureBorders GetBordersFromAtlas ()
		{
			UISprite.UITextureBorders borders = null;
			UITextureAtlas atlas = GetTextureAtlas ();
			if (atlas != null) {
				if (info.spriteId != null) {
					atlas.GetBorders (info.spriteId, ref borders);
				} else {
					Debug.LogError ("NineSlice controls need to have a sprite property.");	
				}
			} else {
				Debug.LogError ("Could not find texture atlas. Is this control under a draw call?");	
			}
			return borders;
		}
		
		/// <summary>
		/// Uniform factor for all four borders: the desired border size in pixels divided by the
		/// sprite's top border. It stays 1 when info.borderSize is unset, there is no parent, the
		/// top border is zero (which also avoids a division by zero), or the encoded value cannot
		/// be read. For example, a borderSize that decodes to 16 pixels with an 8-pixel top border
		/// gives 2.
		/// </summary>
		private float GetBorderScale (float topBorder)
		{
			float scale = 1f;
			if (info.borderSize != null && parent != null && topBorder != 0f) {
				Rect r = parent.dimensions;
				float borderSizePixels = 0f;
				if (UIControl.ReadEncodedDimension (info.borderSize, r, false, 
					ref borderSizePixels)) {
					scale = borderSizePixels / topBorder;	
				}
			}
			return scale;
		}
		
		public override void Draw (Texture2D texture, 
			List<Vector3> vertices, 
			List<Vector2> uvlist, 
			List<int> indices, 
			List<Color> colors)
		{
			// Divide the sprite into a 3x3 matrix of rectangles
			Rect r = UISystem.MakePixelPerfect (ComputeRenderRect ());
			UISprite.UITextureBorders borders = GetBordersFromAtlas ();
			// With no borders, nothing is emitted and the control adds no geometry.
			if (borders == null) {
				Debug.LogError ("borders is null");	
				return;
			}
			// convert border sizes to UV space
			UISprite.UITextureBorders borderUVs = new UISprite.UITextureBorders 
				(borders.left / texture.width, 
				borders.right / texture.width, 
				borders.top / texture.height, 
				borders.bottom / texture.height);
				
			// Scaling comes after the UV conversion so that the UVs keep the sprite's real pixel
			// borders and only the screen sizes change. For example, a left border of 8 on a
			// 256-wide texture stays 0.03125 in UV but becomes 16 pixels on screen at scale 2.
			float borderScale = GetBorderScale (borders.top);
			borders.left *= borderScale;
			borders.right *= borderScale;
			borders.top *= borderScale;
			borders.bottom *= borderScale;
			Color c = info.GetColor (Color.white);
			// All nine pieces share this colour and z offset.
			float z = CalcZOffset ();
			
			Rect parentRect; 
			Rect uvRect;
			
			 // top left
			parentRect = new Rect (r.x, 
				r.y, 
				borders.left, 
				borders.top);
			// The top row samples the band ending at uvs.yMax and the bottom row samples the band
			// starting at uvs.y. The middle row spans the UV height between them.
			uvRect = new Rect (uvs.x, 
				(uvs.yMax - borderUVs.bottom), 
				borderUVs.left, 
				borderUVs.bottom);
			// Pieces are drawn unflipped, so info's flip settings do not apply here. Each call
			// appends 4 vertices and 6 indices, 36 and 54 in total.
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
		
	    	// top center
			parentRect = new Rect (r.x+borders.left, 
				r.y, 
				r.width - borders.left - borders.right, 
				borders.top);
			// The middle column is the control width minus both scaled side borders, so it is the
			// only column that stretches horizontally.
			uvRect = new Rect (uvs.x+borderUVs.left, 
				(uvs.yMax - borderUVs.bottom), 
				uvs.width - borderUVs.left - borderUVs.right, 
				borderUVs.bottom);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
				
		
			// top right
			parentRect = new Rect (r.x+r.width-borders.right, 
				r.y, 
				borders.right, 
				borders.top);
			// Right-hand pieces are placed from the right edge and sample inward from uvs.xMax, so
			// they stay flush with the control's right side at any width.
			uvRect = new Rect (uvs.xMax-borderUVs.right, 
				(uvs.yMax - borderUVs.bottom), 
				borderUVs.right, 
				borderUVs.bottom);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
			
			// side left
			parentRect = new Rect (r.x, 
				r.y+borders.top, 
				borders.left, 
				r.height - borders.top - borders.bottom);
			uvRect = new Rect (uvs.x, 
				uvs.y+borderUVs.top, 
				borderUVs.left, 
				uvs.height - borderUVs.top - borderUVs.bottom);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
			
			
			// center
			parentRect = new Rect (r.x+borders.left, 
				r.y+borders.top, 
				r.width - borders.left - borders.right, 
				r.height - borders.top - borders.bottom);
			uvRect = new Rect (uvs.x+borderUVs.left, 
				uvs.y+borderUVs.top, 
				uvs.width - borderUVs.left - borderUVs.right, 
				uvs.height - borderUVs.top - borderUVs.bottom);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
		
			// right
			parentRect = new Rect (r.x+r.width-borders.right, 
				r.y+borders.top, 
				borders.right, 
				r.height - borders.top - borders.bottom);
			uvRect = new Rect (uvs.xMax-borderUVs.right, 
				uvs.y+borderUVs.top, 
				borderUVs.right, 
				uvs.height - borderUVs.top - borderUVs.bottom);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
		
			// bottom left
			parentRect = new Rect (r.x, 
				r.y+r.height-borders.bottom, 
				borders.left, 
				borders.bottom);
			uvRect = new Rect (uvs.x, 
				uvs.y, 
				borderUVs.left, 
				borderUVs.top);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
			
			// bottom center
			parentRect = new Rect (r.x+borders.left, 
				r.y+r.height-borders.bottom, 
				r.width - borders.left - borders.right, 
				borders.bottom);
			uvRect = new Rect (uvs.x+borderUVs.left, 
				uvs.y, 
				uvs.width - borderUVs.left - borderUVs.right, 
				borderUVs.top);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
	
		
			// bottom right
			parentRect = new Rect (r.x+r.width-borders.right, 
				r.y+r.height-borders.bottom, 
				borders.right, 
				borders.bottom);
			uvRect = new Rect (uvs.xMax-borderUVs.right, 
				uvs.y, 
				borderUVs.right, 
				borderUVs.top);
			UIControl_Sprite.Draw (parentRect, 
				z, 
				c, 
				vertices, 
				uvlist, 
				indices, 
				colors, 
				uvRect, 
				false, 
				false);
		}
	}
}
