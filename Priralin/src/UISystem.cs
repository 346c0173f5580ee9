using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// The registry of control definitions, texture atlases and fonts, filled by Load from a
	/// layout XML: &lt;ui&gt; holding &lt;control id type base ...&gt; elements (attributes named as
	/// UIControlInfo's fields, nested &lt;control&gt; children, base naming another top-level control),
	/// &lt;atlas&gt; and &lt;font&gt; elements.
	/// </summary>
	public static class UISystem
	{
		static Dictionary<string, UIControlInfo> controls = new Dictionary<string, UIControlInfo>();
		static Dictionary<string, UITextureAtlas> atlases = new Dictionary<string, UITextureAtlas>();
		static Dictionary<string, UIFontInfo> fontInfos = new Dictionary<string, UIFontInfo>();
		static Dictionary<string, UIFont> fonts = new Dictionary<string, UIFont>();

		/// <summary>
		/// Replaces every definition with those of the XML text resource at resourcePath.
		/// </summary>
		public static void Load(string resourcePath)
		{
			TextAsset xml = Resources.Load(resourcePath) as TextAsset;
			if (xml == null)
			{
				Debug.LogError("Could not load UI definitions " + resourcePath);
				return;
			}
			controls.Clear();
			atlases.Clear();
			fontInfos.Clear();
			fonts.Clear();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml.text);
			List<KeyValuePair<UIControlInfo, string>> bases = new List<KeyValuePair<UIControlInfo, string>>();
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
			{
				XmlElement e = n as XmlElement;
				if (e == null)
					continue;
				string id = e.GetAttribute("id");
				if (e.Name == "control")
					controls[id] = ReadControl(e, bases);
				else if (e.Name == "atlas")
					atlases[id] = new UITextureAtlas(e);
				else if (e.Name == "font")
					fontInfos[id] = new UIFontInfo(e);
			}
			foreach (KeyValuePair<UIControlInfo, string> b in bases)
			{
				if (!controls.TryGetValue(b.Value, out b.Key.baseInfo))
					Debug.LogError("Base control " + b.Value + " not found");
			}
		}

		static UIControlInfo ReadControl(XmlElement e, List<KeyValuePair<UIControlInfo, string>> bases)
		{
			UIControlInfo info = new UIControlInfo();
			foreach (XmlAttribute a in e.Attributes)
			{
				if (a.Name == "base")
				{
					bases.Add(new KeyValuePair<UIControlInfo, string>(info, a.Value));
					continue;
				}
				PropertyInfo p = typeof(UIControlInfo).GetProperty(a.Name);
				if (p == null || !p.CanWrite)
				{
					Debug.LogWarning("Unknown control attribute " + a.Name);
					continue;
				}
				p.SetValue(info, System.Convert.ChangeType(a.Value, p.PropertyType, CultureInfo.InvariantCulture));
			}
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				if (c != null && c.Name == "control")
					info.children.Add(ReadControl(c, bases));
			}
			return info;
		}

		internal static float ReadFloat(XmlElement e, string attribute)
		{
			string s = e.GetAttribute(attribute);
			return (s.Length > 0) ? float.Parse(s, CultureInfo.InvariantCulture) : 0f;
		}

		/// <summary>
		/// Makes the top-level control of that id; null for a null id, and null with an error line
		/// for an unknown one.
		/// </summary>
		public static T CreateControl<T>(string id) where T : UIControl
		{
			if (id == null)
				return null;
			UIControlInfo info;
			if (!controls.TryGetValue(id, out info))
			{
				Debug.LogError("No control definition with id " + id);
				return null;
			}
			return CreateControl<T>(info);
		}

		/// <summary>
		/// Makes the class that info's type names (a container when it names none) and inits it
		/// with info.
		/// </summary>
		public static T CreateControl<T>(UIControlInfo info) where T : UIControl
		{
			string typeName = "Priralin.UIControl_" + ((info.type != null) ? info.type : "Container");
			System.Type t = System.Type.GetType(typeName);
			if (t == null || !typeof(UIControl).IsAssignableFrom(t))
			{
				Debug.LogError("Unknown control type " + info.type + " for " + info.id);
				return null;
			}
			UIControl c = (UIControl)System.Activator.CreateInstance(t);
			c.Init(info);
			T r = c as T;
			if (r == null)
				Debug.LogError("Control " + info.id + " is a " + t.Name + ", not a " + typeof(T).Name);
			return r;
		}

		public static UITextureAtlas GetTextureAtlas(string id)
		{
			UITextureAtlas a;
			if (!atlases.TryGetValue(id, out a))
				Debug.LogError("No texture atlas with id " + id);
			return a;
		}

		/// <summary>
		/// Made from its definition on first use, then shared.
		/// </summary>
		public static UIFont GetFont(string id)
		{
			UIFont f;
			if (!fonts.TryGetValue(id, out f))
			{
				UIFontInfo fi;
				fontInfos.TryGetValue(id, out fi);
				f = UIFont.FromInfo(fi);
				if (f != null)
					fonts[id] = f;
			}
			return f;
		}

		/// <summary>
		/// Rounds the rect to whole pixels.
		/// </summary>
		public static Rect MakePixelPerfect(Rect r)
		{
			return new Rect((float)System.Math.Round(r.x), (float)System.Math.Round(r.y),
				(float)System.Math.Round(r.width), (float)System.Math.Round(r.height));
		}
	}

	/// <summary>
	/// Put on the scene object under which the UI's top draw calls hang.
	/// </summary>
	public class UISystemRoot : MonoBehaviour
	{
		public static GameObject root;

		void Awake()
		{
			root = gameObject;
		}
	}
}
