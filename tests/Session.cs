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
		while (!Directory.Exists(Path.Combine(root, "Viewer")))
			root = Path.GetDirectoryName(root);
		player = new Player(Path.Combine(root, resources), start);
	}

	/// <summary>The library's example, after its first frames.</summary>
	public static Session Example()
	{
		Session s = new Session("Priralin/example/Resources", "ExampleStart");
		s.started = s.Do("wait 0.1");
		return s;
	}

	/// <summary>The viewer on a portrait phone screen, by default once the camera has glided in.</summary>
	public static Session Viewer(string wait = "wait 3")
	{
		Session s = new Session("Viewer/Resources", "game");
		s.started = s.Do("screen 720 1280", wait);
		return s;
	}

	public string Do(params string[] lines)
	{
		return Printed(() =>
		{
			foreach (string l in lines)
				player.Command(l);
		});
	}

	/// <summary>What a runs prints; it must throw nothing.</summary>
	public static string Printed(Action a)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try
		{
			a();
		}
		finally
		{
			Console.SetOut(old);
		}
		Assert.DoesNotContain("exception:", w.ToString());
		return w.ToString();
	}

	/// <summary>How many times the pattern occurs in text.</summary>
	public static int Count(string text, string pattern)
	{
		return System.Text.RegularExpressions.Regex.Matches(text, pattern).Count;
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
