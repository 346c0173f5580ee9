/*
 * Base for controls that append their own geometry to the enclosing draw call's mesh through Draw.
 * Setting dimensions, or removing the control while visible, calls DrawCallChanged, and the
 * texture atlas comes from the draw call FindDrawCall returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Priralin
{
    public abstract class UIControl_Drawable : UIControl_Container
    {
        public override Rect dimensions
        {
            set
            {
                _dimensions = value;
                DrawCallChanged();
            }
        }

        public abstract void Draw(Texture2D texture, List<Vector3> vertices, List<Vector2> uvs, List<int> indices, List<Color> colors);

        protected UIControl_Drawable()
        {
        }

        public override void OnRemove()
        {
            if (this.visible)
            {
                DrawCallChanged();
            }
        }

        public UITextureAtlas GetTextureAtlas()
        {
            UIControl_DrawCall dc = FindDrawCall();
            if(dc != null)
            {
                return dc.atlas;
            }

            return null;
        }
    }
}
