using System.Collections.Generic;
using System.Diagnostics;

namespace Priralin
{
	/// <summary>
	/// Nested timed sections: each EndSection closes the newest open section and adds its time to
	/// that name's total.
	/// </summary>
	public static class Profiler
	{
		static Stack<KeyValuePair<string, Stopwatch>> open = new Stack<KeyValuePair<string, Stopwatch>>();
		static Dictionary<string, double> totalSeconds = new Dictionary<string, double>();

		public static void StartSection(string name)
		{
			open.Push(new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew()));
		}

		public static void EndSection()
		{
			if (open.Count == 0)
				return;
			KeyValuePair<string, Stopwatch> s = open.Pop();
			double t;
			totalSeconds.TryGetValue(s.Key, out t);
			totalSeconds[s.Key] = t + s.Value.Elapsed.TotalSeconds;
		}
	}
}
