// Stand-in for the Unity engine: Resources.Load reads the Resources folder that the player
// names, picking the kind of object from the file's extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static string _folder;
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The Resources folder; setting it forgets what was loaded before.</summary>
		internal static string folder
		{
			get { return _folder; }
			set { _folder = value; loaded.Clear(); }
		}

		/// <summary>The object in the file path.ext under the folder, the same one each time; null when there is none.</summary>
		public static Object Load(string path)
		{
			Object o;
			if (loaded.TryGetValue(path, out o)) return o;
			string dir = Path.Combine(_folder, Path.GetDirectoryName(path));
			string file = null;
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
					if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) file = f;
			if (file == null) return null;
			o = Read(file, path);
			o.name = Path.GetFileName(path);
			loaded[path] = o;
			return o;
		}

		static Object Read(string file, string path)
		{
			byte[] data = File.ReadAllBytes(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
			case ".png":
				return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
			case ".mat":
				Material m = new Material((Shader)null);
				foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
				{
					string[] kv = line.Trim().Split(new char[] { '=' }, 2);
					if (kv.Length < 2) continue;
					if (kv[0] == "texture") m.mainTexture = Load(kv[1]) as Texture;
					else if (kv[0] == "shader") m.shader = Load(kv[1]) as Shader;
				}
				return m;
			case ".shader":
				return new Shader();
			case ".prefab":
				GameObject g = new GameObject(Path.GetFileName(path), false);
				g.AddComponent<MeshFilter>();
				g.AddComponent<MeshRenderer>();
				return g;
			case ".wav":
				return new AudioClip { length = WavLength(data) };
			case ".anim":
				return new AnimationClip();
			default:
				return new TextAsset { text = Encoding.UTF8.GetString(data) };
			}
		}

		static int BigEndian(byte[] d, int at)
		{
			return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
		}

		/// <summary>Seconds of sound: the data chunk's size over the format's bytes per second.</summary>
		static float WavLength(byte[] d)
		{
			int byteRate = BitConverter.ToInt32(d, 28);
			for (int at = 12; at + 8 <= d.Length; at += 8 + BitConverter.ToInt32(d, at + 4))
				if (Encoding.ASCII.GetString(d, at, 4) == "data")
					return BitConverter.ToInt32(d, at + 4) / (float)byteRate;
			return 0f;
		}
	}
}
