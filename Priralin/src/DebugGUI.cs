using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// Immediate-mode drawing for debug views; call from OnGUI.
	/// </summary>
	public static class DebugGUI
	{
		static Texture2D fill;

		/// <summary>
		/// A faint fill over the rect.
		/// </summary>
		public static void DebugRenderRect(Rect rect)
		{
			if (fill == null)
			{
				fill = new Texture2D(1, 1);
				fill.name = "debugRect";
			}
			Color old = GUI.color;
			GUI.color = new Color(1f, 0f, 1f, 0.25f);
			GUI.DrawTexture(rect, fill);
			GUI.color = old;
		}

		/// <summary>
		/// Text over a one-pixel drop shadow.
		/// </summary>
		public static void Label(Rect rect, string text, Color colour, Color shadowColour)
		{
			Color old = GUI.color;
			GUI.color = shadowColour;
			GUI.Label(new Rect(rect.x + 1f, rect.y + 1f, rect.width, rect.height), text);
			GUI.color = colour;
			GUI.Label(rect, text);
			GUI.color = old;
		}
	}
}
