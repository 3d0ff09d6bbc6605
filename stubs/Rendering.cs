// Stand-in for the Unity engine's rendering parts: renderers, materials, textures, lightmaps, lights, cameras (perspective projection), text meshes, particle systems. Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int lightmapIndex = 255;
		[SerializeField] Material _material;
		bool _own;
		// The first read gives this renderer its own copy of a shared material, as in the engine.
		public Material material
		{
			get { if (!_own) { _material = new Material(_material); _own = true; } return _material; }
			set { _material = value; _own = true; }
		}
		// A unit cube under the transform; a text mesh's box comes from its text.
		public Bounds bounds
		{
			get
			{
				TextMesh t = GetComponent<TextMesh>();
				return t is null ? Collider.Box(transform, Vector3.zero, Vector3.one) : Collider.Box(transform, Vector3.zero, t.Size());
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Material(Shader shader) { name = shader is null ? "Default" : shader.name; }
		public Material(Material source)
		{
			if (source is null) { name = "Default"; return; }
			name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
		// Coordinates outside the texture are clamped to its edge.
		public Color GetPixel(int x, int y) { return _pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { _pixels[Index(x, y)] = color; }
		public void Apply() { }
		int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// The first enabled camera on an object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.sceneObjects)
					if (g.tag == "MainCamera") { Camera c = g.GetComponent<Camera>(); if (c is not null && c.enabled) return c; }
				return null;
			}
		}

		float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		// Pixels from the bottom left; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalf;
			return new Vector3((l.x / (l.z * t * Aspect) + 1) * 0.5f * Screen.width, (l.y / (l.z * t) + 1) * 0.5f * Screen.height, l.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			float t = TanHalf;
			Vector3 d = new Vector3((position.x / Screen.width * 2 - 1) * t * Aspect, (position.y / Screen.height * 2 - 1) * t, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		// Local size of the text: 0.1 wide per character of the longest line, 0.2 high per line.
		internal Vector3 Size()
		{
			string[] lines = (text ?? "").Split('\n');
			int n = 0;
			foreach (string l in lines) n = Math.Max(n, l.Length);
			return new Vector3(n * 0.1f, lines.Length * 0.2f, 0);
		}
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 5;
	}
}
