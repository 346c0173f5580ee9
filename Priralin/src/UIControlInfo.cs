/*
 * Each UIControlInfo keeps its set fields in one dictionary keyed by property name, and reading a
 * field walks the baseInfo chain until some info has it set. UISystem.ReadControl sets the
 * properties by reflection from XML attributes, and UISystem.Load links baseInfo only after every
 * top-level control is read, so bases may appear later in the file. Children and handler names
 * combine along the same chain, with the base's coming first. GetColor turns the inherited color
 * string into a Unity Color.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// One control's definition from the layout XML. A field not set on this info reads from
	/// baseInfo, so a wrapper made by MakeInfoUnique shows its base until the field is set on it.
	/// Unset everywhere, updateChildren is true, other flags false, numbers 0 and strings null.
	/// </summary>
	public class UIControlInfo
	{
		public UIControlInfo baseInfo;
		public List<UIControlInfo> children = new List<UIControlInfo>();
		/// <summary>
		/// Holds only fields set on this info; a missing key means "ask the base".
		/// </summary>
		Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// The compiler fills field with the calling property's name, so every property shares one
		/// lookup. The recursive call passes field explicitly, so the base is searched under the
		/// same key. The cast needs the stored value to be the property's type, which holds because
		/// only that property's setter writes its key.
		/// </summary>
		T Get<T>(T unset, [CallerMemberName] string field = null)
		{
			object v;
			if (values.TryGetValue(field, out v))
				return (T)v;
			return (baseInfo != null) ? baseInfo.Get<T>(unset, field) : unset;
		}

		/// <summary>
		/// A key stored with null still counts as set, so setting a string to null on a wrapper
		/// hides the base's value rather than falling through to it.
		/// </summary>
		void Set(object value, [CallerMemberName] string field = null)
		{
			values[field] = value;
		}

		public string id { get { return Get<string>(null); } set { Set(value); } }
		/// <summary>The control's class without the "UIControl_" prefix; none makes a container.</summary>
		public string type { get { return Get<string>(null); } set { Set(value); } }
		/// <summary>Handler type names, comma-separated; these are not inherited, see allHandlers.</summary>
		public string handlers { get; set; }

		public string width { get { return Get<string>(null); } set { Set(value); } }
		public string height { get { return Get<string>(null); } set { Set(value); } }
		public string widthDeduction { get { return Get<string>(null); } set { Set(value); } }
		public string heightDeduction { get { return Get<string>(null); } set { Set(value); } }
		public string minWidth { get { return Get<string>(null); } set { Set(value); } }
		public string minHeight { get { return Get<string>(null); } set { Set(value); } }
		public string maxWidth { get { return Get<string>(null); } set { Set(value); } }
		public string maxHeight { get { return Get<string>(null); } set { Set(value); } }
		public bool preserveAspect { get { return Get(false); } set { Set(value); } }
		public bool preserveSpriteDimensions { get { return Get(false); } set { Set(value); } }
		public bool fitChildren { get { return Get(false); } set { Set(value); } }
		public bool fitToParentWidth { get { return Get(false); } set { Set(value); } }
		public string align { get { return Get<string>(null); } set { Set(value); } }
		public string offset { get { return Get<string>(null); } set { Set(value); } }
		public float zOffset { get { return Get(0f); } set { Set(value); } }
		public bool inheritZOffset { get { return Get(false); } set { Set(value); } }
		/// <summary>
		/// Unset anywhere in the chain, this reads true, unlike the other flags.
		/// </summary>
		public bool updateChildren { get { return Get(true); } set { Set(value); } }
		public bool sortChildren { get { return Get(false); } set { Set(value); } }
		public float sortOrder { get { return Get(0f); } set { Set(value); } }

		public string text { get { return Get<string>(null); } set { Set(value); } }
		public string textAlign { get { return Get<string>(null); } set { Set(value); } }
		public string fontId { get { return Get<string>(null); } set { Set(value); } }
		public string fontSize { get { return Get<string>(null); } set { Set(value); } }
		public string color { get { return Get<string>(null); } set { Set(value); } }

		public string materialPath { get { return Get<string>(null); } set { Set(value); } }
		public string customTexture { get { return Get<string>(null); } set { Set(value); } }
		public string atlasId { get { return Get<string>(null); } set { Set(value); } }
		public bool enableClipping { get { return Get(false); } set { Set(value); } }
		public string onBecomeVisibleAnim { get { return Get<string>(null); } set { Set(value); } }

		public string spriteId { get { return Get<string>(null); } set { Set(value); } }
		public bool useWholeTexture { get { return Get(false); } set { Set(value); } }
		public bool flipUVsHorizontally { get { return Get(false); } set { Set(value); } }
		public bool flipUVsVertically { get { return Get(false); } set { Set(value); } }
		public string borderSize { get { return Get<string>(null); } set { Set(value); } }

		public string normalControlId { get { return Get<string>(null); } set { Set(value); } }
		public string downControlId { get { return Get<string>(null); } set { Set(value); } }
		public string disabledControlId { get { return Get<string>(null); } set { Set(value); } }
		public bool scrollSensitive { get { return Get(false); } set { Set(value); } }
		public bool autoRepeat { get { return Get(false); } set { Set(value); } }

		public string axis { get { return Get<string>(null); } set { Set(value); } }
		public float momentumFactor { get { return Get(0f); } set { Set(value); } }
		public int rows { get { return Get(0); } set { Set(value); } }
		public int columns { get { return Get(0); } set { Set(value); } }
		public string spacing { get { return Get<string>(null); } set { Set(value); } }
		public string resourcePath { get { return Get<string>(null); } set { Set(value); } }

		/// <summary>The base's children first, then this info's own.</summary>
		public int combinedChildrenCount
		{
			// Counts the whole base chain recursively, so a wrapper of a wrapper includes both
			// bases' children.
			get { return ((baseInfo != null) ? baseInfo.combinedChildrenCount : 0) + children.Count; }
		}

		public UIControlInfo GetCombinedChild(int i)
		{
			int inBase = (baseInfo != null) ? baseInfo.combinedChildrenCount : 0;
			// With a base holding 2 combined children and 3 children of its own, i of 0 or 1 goes
			// to the base and i of 2 maps to children[0]; i must be below combinedChildrenCount.
			return (i < inBase) ? baseInfo.GetCombinedChild(i) : children[i - inBase];
		}

		/// <summary>The base's handler names, then this info's own, comma-separated.</summary>
		public string allHandlers
		{
			get
			{
				// The base's own allHandlers already holds its chain, so names accumulate
				// root-first: a base with "A" and this info with "B" give "A,B".
				string b = (baseInfo != null) ? baseInfo.allHandlers : null;
				if (string.IsNullOrEmpty(b)) return handlers;
				if (string.IsNullOrEmpty(handlers)) return b;
				return b + "," + handlers;
			}
		}

		/// <summary>Reads color as "r,g,b" or "r,g,b,a" in 0-255; def when unset.</summary>
		public Color GetColor(Color def)
		{
			string c = color;
			if (string.IsNullOrEmpty(c))
				return def;
			string[] p = c.Split(',');
			// Starting at 255 makes a three-part "r,g,b" fully opaque; for example "255,128,0"
			// gives (1, about 0.502, 0, 1). Parts past the fourth are ignored.
			float[] v = { 255f, 255f, 255f, 255f };
			for (int i = 0; i < p.Length && i < 4; ++i)
				v[i] = float.Parse(p[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			return new Color(v[0] / 255f, v[1] / 255f, v[2] / 255f, v[3] / 255f);
		}
	}
}
