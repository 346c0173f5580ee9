// Stand-in for the Unity engine: meshes, renderers, materials, textures, animations and the
// immediate-mode GUI. Nothing is drawn: these hold the data the project sets, and the GUI
// records what was drawn in the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			colors = new Color[0];
		}

		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh mesh
		{
			get
			{
				if (_mesh == null) _mesh = new Mesh();
				return _mesh;
			}
		}
	}

	public class Renderer : Component
	{
		internal Material shared;
		bool instanced;
		public bool castShadows = true;
		public bool receiveShadows = true;

		/// <summary>
		/// The renderer's own copy of its material, made on the first read after the material was
		/// set, as the engine hands it out.
		/// </summary>
		public Material material
		{
			get
			{
				if (!instanced && shared != null)
				{
					shared = new Material(shared);
					instanced = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				instanced = false;
			}
		}

		internal override Object Copy()
		{
			Renderer r = (Renderer)base.Copy();
			r.instanced = false;
			return r;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset = Vector2.zero;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class AnimationClip : Object
	{
	}

	public enum PlayMode
	{
		StopSameLayer,
		StopAll
	}

	public class AnimationState
	{
		public int layer;
	}

	public class Animation : Component
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState();
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return states.TryGetValue(name, out s) ? s : null;
			}
		}

		/// <summary>False when no clip has that name.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			return states.ContainsKey(animation);
		}
	}

	public static class GUI
	{
		public static Color color = Color.white;

		/// <summary>What was drawn since the player began the frame's OnGUI calls.</summary>
		internal static List<string> draws = new List<string>();

		public static void DrawTexture(Rect position, Texture image)
		{
			draws.Add(string.Format("texture {0} {1} alpha {2:0.00}", position, image != null ? image.name : "none", color.a));
		}

		public static void Label(Rect position, string text)
		{
			draws.Add(string.Format("label {0} \"{1}\" alpha {2:0.00}", position, text, color.a));
		}
	}
}
