using System;
using System.IO;
using Priralin;
using UnityEngine;
using UnityPlayer;
using Xunit;

// The player's frame loop and the engine stand-in hold static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a start script in the player's frame loop and runs typed commands, returning what they
/// printed.
/// </summary>
public class Session
{
	public readonly Player player;
	/// <summary>What the first frames printed.</summary>
	public string started;

	Session(string resources, string start)
	{
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "002_part")))
			root = Path.GetDirectoryName(root);
		player = new Player(Path.Combine(root, resources), start);
	}

	/// <summary>The library's example, after its first frames.</summary>
	public static Session Example()
	{
		Session s = new Session("001_Priralin/example/Resources", "ExampleStart");
		s.started = s.Do("wait 0.1");
		return s;
	}

	/// <summary>The viewer on a portrait phone screen, once the camera has glided in.</summary>
	public static Session Viewer()
	{
		Session s = new Session("002_part/Resources", "game");
		s.started = s.Do("screen 720 1280", "wait 3");
		return s;
	}

	public string Do(params string[] lines)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try
		{
			foreach (string l in lines)
				player.Command(l);
		}
		finally
		{
			Console.SetOut(old);
		}
		Assert.DoesNotContain("exception:", w.ToString());
		return w.ToString();
	}

	public static T Find<T>(string id) where T : UIControl
	{
		return UISpriteHelper.uiRoot.FindControl<T>(id);
	}

	public static GameObject Object(string name)
	{
		return GameObject.Find(name);
	}
}
