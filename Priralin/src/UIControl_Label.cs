using System.Collections.Generic;
using UnityEngine;

namespace Priralin
{
    /// <summary>
    /// Bitmap-font text control. Its size comes from the measured text, or with fitToParentWidth
    /// from the parent width and the wrapped text height.
    /// </summary>
    public class UIControl_Label : UIControl_Drawable
    {
        public UIFont font;
        private string _text = string.Empty;
        public float fontSize = 20f;

        public UIControl_Label()
        {
        }

        public string text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text == value)
                    return;

                string newText = value;
                if (newText == null)
                    newText = string.Empty;

                this._text = newText;

                // Need to recalculate the size of the text if it's gotten bigger
                if(parent != null)
                {
                    // A detached label only stores the text; the draw call rebuild and realign
                    // happen once it has a parent.
                    DrawCallChanged();
                    Realign();
                }
            }
        }

        private UIBitmapFont GetBitmapFont(float size)
        {
            UIBitmapFont bm = null;
            if (font != null)
            {
                // The size argument goes unused; fontSize is always passed.
                bm = font.GetBestSize(fontSize);
            }
            return bm;
        }

        public override void Draw(Texture2D texture, List<Vector3> vertices, List<Vector2> uvs, List<int> indices, List<Color> colors)
        {
            Rect rect = UISystem.MakePixelPerfect(this.ComputeRenderRect());

            UIBitmapFont bm = GetBitmapFont(fontSize);
            if (bm != null)
            {
                Color tc = info.GetColor(Color.white);

                UIAlignment align = UIAlignment.none;
                string printed = text;
                if (info.fitToParentWidth)
                {
                    // Wrap the text for printing only, it's already been formatted with layout so there's no need for "precise" wordwrap
                    printed = bm.WordWrapText(text, fontSize, dimensions.width);
                    align = UIAlignment.FromString(info.textAlign);
                }
                

                // Render the text
                bm.Print(rect, printed, vertices, uvs, colors, indices, tc, fontSize, CalcZOffset(), align);
            }
        }

        public override void Redimension()
        {
            UIBitmapFont bm = GetBitmapFont(fontSize);
            if (bm != null)
            {
                bm.ReadTextureRect(GetTextureAtlas());

                // use the fontSize values in info if they're specified
                if (info.fontSize != null && info.fontSize.Length > 0 && parent != null)
                {
                    Rect parentDim = parent.dimensions;
                    if(! UIControl.ReadEncodedDimension(info.fontSize, parentDim, false, ref fontSize))
                        Debug.LogError("Failed to set encoded font dimensions for control " + (id != null ? id : string.Empty));
                }
                else if (font != null)
                {
                    // If the font has no font size passed to it, use a font size specific to the font.
                    fontSize = bm.charSize;
                }

                if (!info.fitToParentWidth)
                {
                    // Size of text is determined by how big the text itself is
                    Vector2 s = bm.CalcTextSize(text, fontSize);
                    Rect dim = dimensions;

                    dim.width = s.x;
                    dim.height = s.y;

                    dimensions = dim;
                }
                else
                {
                    // Size of the text is determined byh now big the parent (container) is
                    base.Redimension();

                    // Word-wrap the text to fit in the parent's dimensions
                    string wrappedText = bm.WordWrapText(text, fontSize, dimensions.width);
                    Vector2 s = bm.CalcTextSize(wrappedText, fontSize);

                    Rect dim = dimensions;
                    dim.height = s.y;

                    dimensions = dim;

                    Reposition();
                }
            }
        }

        public override void Init(UIControlInfo info)
        {
            base.Init(info);

            if (info.fontId != null)
            {
                this.font = UISystem.GetFont(info.fontId);
                if (font == null)
                {
                    Debug.LogError("Couldn't locate font id " + info.fontId);
                }
            }
            else
            {
                Debug.LogError("Label control without font: " + info.id);
            }

            // Empty text in info leaves any text already set untouched.
            if (info.text != null && info.text.Length > 0)
            {
                this.text = info.text;
            }
        }
    }
}
