/*
 * Holds one font's bitmap variants sorted by character size and picks the variant whose size range
 * covers a requested size.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Priralin {
    // It is assumed that the Xml file has <range> tags.
    public class UIFont
    {
        public string id;
        List<UIBitmapFont> fontSizes = new List<UIBitmapFont>();
    
        public UIFont()
        {
        }
    
        public void AddBitmapFont( UIBitmapFont bitmapFont )
        {
            // Inserts before the first variant with a larger charSize, so the list stays ascending
            // and equal sizes keep their order of addition; null is ignored.
            if (bitmapFont != null) {
                for (int i=0; i<fontSizes.Count; ++i) {
                    if (bitmapFont.charSize < fontSizes[i].charSize) {
                        fontSizes.Insert( i, bitmapFont );
                        return;
                    }
                }
                fontSizes.Add( bitmapFont );
            }
        }
   
        public UIBitmapFont GetBestSize( float desiredSize )
        {
            // Takes the first variant whose half-open range [rangeMin, rangeMax) holds
            // desiredSize, otherwise the largest. At least one variant must exist, since an empty
            // list leaves index at -1.
            int index = fontSizes.Count-1; // default to largest
            for (int j=0; j<fontSizes.Count; ++j) {
                if ( fontSizes[j].info.rangeMin <= desiredSize && 
                     desiredSize < fontSizes[j].info.rangeMax ) {
                     
                    index = j;
                    break;   
                }
            }
            return fontSizes[index];                   
        }
        
        public static UIFont FromInfo( UIFontInfo fontInfo )
        {
            // Returns null with an error when there is no info or no size entry.
            if (fontInfo == null || 
                    fontInfo.sizes == null || 
                    fontInfo.sizes.Length == 0) {
                Debug.LogError("fontInfo is null or doesn't contain any <fontsize /> elements");
                return null;
            }
            
            UIFont uiFont = new UIFont();
            uiFont.id = fontInfo.id;
            for (int i=0; i<fontInfo.sizes.Length; ++i) {
                uiFont.AddBitmapFont( UIBitmapFont.FromInfo( fontInfo.sizes[i] ));
            }
            
            return uiFont;
        }
    }
}
