// Stand-in for the Unity engine: sound sources and clips, and the engine's log and URL calls.
// No sound is made: a source prints a line when it plays and stops once its clip has run out.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
			Console.WriteLine("audio: play {0} volume {1:0.00}{2}", clip != null ? clip.name : "none", volume, loop ? " loop" : "");
		}

		public void Stop() { playing = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}
}
