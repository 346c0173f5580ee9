// Stand-in for the Unity player: makes what a scene would hold, adds the start script and runs
// frames of 1/60 s as the engine does, turning typed commands into mouse, touch and screen state.
// Commands take screen pixels from the top-left:
//   screen W H | move X Y | down [B] | up [B] | click X Y [B] | drag X1 Y1 X2 Y2 [B] | wheel D
//   touch X Y [X Y] | untouch | wait S | show | scene | # comment
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Priralin;
using UnityEngine;

namespace UnityPlayer
{
	/// <summary>The frame loop: one instance runs one start script in a fresh scene.</summary>
	public class Player
	{
		public const float FRAME = 1f / 60f;
		const int DRAG_STEPS = 10;
		List<string> lastDraws = new List<string>();

		/// <summary>Empties the scene, points Resources at the folder and adds the start script.</summary>
		public Player(string resourcesFolder, string startType)
		{
			if (!Directory.Exists(resourcesFolder))
				throw new ArgumentException("no Resources folder " + resourcesFolder);
			System.Type start = FindType(startType);
			if (start == null || !typeof(MonoBehaviour).IsAssignableFrom(start))
				throw new ArgumentException("no start script type " + startType);

			foreach (GameObject g in GameObject.all.ToArray())
				UnityEngine.Object.Destroy(g);
			Screen.width = 1280;
			Screen.height = 720;
			Time.time = 0f;
			Time.deltaTime = Time.fixedDeltaTime = FRAME;
			Input.mouse = Vector3.zero;
			Input.touches = new Touch[0];
			Array.Clear(Input.held, 0, Input.held.Length);
			Resources.folder = resourcesFolder;

			new GameObject("Main Camera").AddComponent<Camera>();
			new GameObject("Point light");
			MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(start);
			Run(() => add.Invoke(new GameObject(startType), null));
		}

		static System.Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				System.Type t = a.GetType(name);
				if (t != null) return t;
			}
			foreach (string f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				try
				{
					System.Type t = Assembly.LoadFrom(f).GetType(name);
					if (t != null) return t;
				}
				catch (BadImageFormatException)
				{
				}
			}
			return null;
		}

		/// <summary>Runs engine-called code; an exception is printed, as the engine logs it, and the frame goes on.</summary>
		static void Run(Action a)
		{
			try
			{
				a();
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("exception: " + e.InnerException);
			}
		}

		/// <summary>One frame: Start where due, then Update, FixedUpdate and OnGUI on every active script.</summary>
		public void Frame()
		{
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour b in scripts)
				if (!b.started)
				{
					b.started = true;
					Run(() => b.Call("Start"));
				}
			foreach (string m in new string[] { "Update", "FixedUpdate", "OnGUI" })
			{
				if (m == "OnGUI") GUI.draws.Clear();
				foreach (MonoBehaviour b in Scripts())
					if (b.started) Run(() => b.Call(m));
			}
			lastDraws = new List<string>(GUI.draws);

			Time.time += FRAME;
			Array.Clear(Input.pressed, 0, Input.pressed.Length);
			Input.axes.Clear();
			List<Touch> held = new List<Touch>();
			foreach (Touch t in Input.touches)
				if (t.phase != TouchPhase.Ended)
					held.Add(new Touch { position = t.position, phase = TouchPhase.Stationary });
			Input.touches = held.ToArray();
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.all.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.Components)
						if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			return l;
		}

		void Frames(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FRAME); n > 0; --n)
				Frame();
		}

		static void Move(float x, float y)
		{
			Input.mouse = new Vector3(x, Screen.height - y, 0);
		}

		static void Press(int button, bool down)
		{
			Input.held[button] = down;
			Input.pressed[button] = down;
		}

		/// <summary>Runs one command line; a mistyped one is reported and skipped.</summary>
		public void Command(string line)
		{
			string[] w = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				return;
			float[] n = new float[w.Length - 1];
			for (int i = 1; i < w.Length; ++i)
				if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]))
				{
					Console.WriteLine("error: not a number: " + w[i] + " in: " + line.Trim());
					return;
				}
			if (!Run(w[0], n))
				Console.WriteLine("error: unknown command or wrong arguments: " + line.Trim());
		}

		bool Run(string command, float[] n)
		{
			bool buttoned = command == "down" || command == "up" || command == "click" || command == "drag";
			int button = (buttoned && n.Length % 2 == 1) ? (int)n[n.Length - 1] : 0;
			if (button < 0 || button >= Input.held.Length)
				return false;
			switch (command)
			{
			case "screen":
				if (n.Length != 2) return false;
				Screen.width = (int)n[0];
				Screen.height = (int)n[1];
				return true;
			case "move":
				if (n.Length != 2) return false;
				Move(n[0], n[1]);
				Frame();
				return true;
			case "down":
			case "up":
				if (n.Length > 1) return false;
				Press(button, command == "down");
				Frame();
				return true;
			case "click":
				if (n.Length != 2 && n.Length != 3) return false;
				Move(n[0], n[1]);
				Press(button, true);
				Frame();
				Press(button, false);
				Frame();
				return true;
			case "drag":
				if (n.Length != 4 && n.Length != 5) return false;
				Move(n[0], n[1]);
				Press(button, true);
				Frame();
				for (int i = 1; i <= DRAG_STEPS; ++i)
				{
					Move(n[0] + (n[2] - n[0]) * i / DRAG_STEPS, n[1] + (n[3] - n[1]) * i / DRAG_STEPS);
					Frame();
				}
				Press(button, false);
				Frame();
				return true;
			case "wheel":
				if (n.Length != 1) return false;
				Input.axes["Mouse ScrollWheel"] = n[0];
				Frame();
				return true;
			case "touch":
				if (n.Length != 2 && n.Length != 4) return false;
				Touch[] t = new Touch[n.Length / 2];
				for (int i = 0; i < t.Length; ++i)
				{
					t[i].position = new Vector2(n[2 * i], Screen.height - n[2 * i + 1]);
					if (i >= Input.touches.Length) t[i].phase = TouchPhase.Began;
					else t[i].phase = (Input.touches[i].position == t[i].position) ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				Input.touches = t;
				Frame();
				return true;
			case "untouch":
				if (n.Length != 0) return false;
				for (int i = 0; i < Input.touches.Length; ++i)
					Input.touches[i].phase = TouchPhase.Ended;
				Frame();
				return true;
			case "wait":
				if (n.Length != 1 || n[0] < 0) return false;
				Frames(n[0]);
				return true;
			case "show":
				if (n.Length != 0) return false;
				Show();
				return true;
			case "scene":
				if (n.Length != 0) return false;
				PrintScene();
				return true;
			}
			return false;
		}

		class LabelPrinter : UIControlVisitor
		{
			public VisitResult Visit(UIControl c, int depth)
			{
				if (!c.visible)
					return VisitResult.SkipBranch;
				UIControl_Label l = c as UIControl_Label;
				if (l != null && l.text.Length > 0)
					Console.WriteLine("label {0} {1} \"{2}\"", l.id, l.ComputeScreenRect(), l.text.Replace("\n", "\\n"));
				return VisitResult.Continue;
			}
		}

		/// <summary>The visible labels under the UI root, the main camera, and the last frame's GUI draws.</summary>
		void Show()
		{
			if (UISpriteHelper.uiRoot != null)
				UISpriteHelper.uiRoot.Accept(new LabelPrinter());
			Camera cam = Camera.main;
			if (cam != null)
				Console.WriteLine("camera position {0} forward {1}", cam.transform.position, cam.transform.forward);
			foreach (string d in lastDraws)
				Console.WriteLine("gui " + d);
		}

		/// <summary>Each active GameObject with its world position, and its material's alpha where it has one.</summary>
		static void PrintScene()
		{
			foreach (GameObject g in GameObject.all)
			{
				if (!g.activeInHierarchy) continue;
				Renderer r = g.renderer;
				string alpha = (r != null && r.shared != null) ? string.Format(" alpha {0:0.00}", r.shared.color.a) : "";
				Console.WriteLine("object {0} {1}{2}", g.name, g.transform.position, alpha);
			}
		}
	}
}
