namespace Priralin
{
	/// <summary>
	/// Where a control sits in its parent, or how text sits in its rect. Each value is one shared
	/// instance, so values compare with ==.
	/// </summary>
	public class UIAlignment
	{
		public static readonly UIAlignment none = new UIAlignment("none");
		public static readonly UIAlignment topLeft = new UIAlignment("topLeft");
		public static readonly UIAlignment top = new UIAlignment("top");
		public static readonly UIAlignment topRight = new UIAlignment("topRight");
		public static readonly UIAlignment centerLeft = new UIAlignment("centerLeft");
		public static readonly UIAlignment center = new UIAlignment("center");
		public static readonly UIAlignment centerRight = new UIAlignment("centerRight");
		public static readonly UIAlignment bottomLeft = new UIAlignment("bottomLeft");
		public static readonly UIAlignment bottom = new UIAlignment("bottom");
		public static readonly UIAlignment bottomRight = new UIAlignment("bottomRight");

		static readonly UIAlignment[] all = { none, topLeft, top, topRight, centerLeft, center, centerRight, bottomLeft, bottom, bottomRight };

		readonly string name;

		UIAlignment(string name)
		{
			this.name = name;
		}

		/// <summary>The value of that name, in any case; none for anything else.</summary>
		public static UIAlignment FromString(string s)
		{
			foreach (UIAlignment a in all)
			{
				if (string.Equals(a.name, s, System.StringComparison.OrdinalIgnoreCase))
					return a;
			}
			return none;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>The axes a scroll pane may move along.</summary>
	public class UIAxis
	{
		public static readonly UIAxis X = new UIAxis("X");
		public static readonly UIAxis Y = new UIAxis("Y");
		public static readonly UIAxis XY = new UIAxis("XY");
		public static readonly UIAxis invalid = new UIAxis("invalid");

		readonly string name;

		UIAxis(string name)
		{
			this.name = name;
		}

		/// <summary>X, Y or XY in any case; invalid for anything else.</summary>
		public static UIAxis FromString(string s)
		{
			foreach (UIAxis a in new UIAxis[] { X, Y, XY })
			{
				if (string.Equals(a.name, s, System.StringComparison.OrdinalIgnoreCase))
					return a;
			}
			return invalid;
		}
	}
}
