// Stand-in for the Unity 4 engine (UnityEngine), which is not here: renderers, materials, meshes,
// cameras, lights, animation, particles and audio. There is no renderer and no sound device: these
// keep the state that the game's scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture() { }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored in this stub, unlike Unity, which sizes the new texture by
		/// them.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public void SetGlobalShaderProperty(string propertyName) { }
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> pOffsets = new Dictionary<string, Vector2>();

		internal Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			pOffsets = new Dictionary<string, Vector2>(source.pOffsets);
		}

		public Texture mainTexture { get; set; }
		/// <summary>
		/// One pass and a SetPass that always succeeds in this stub, unlike Unity, where both
		/// depend on the material's shader.
		/// </summary>
		public int passCount { get { return 1; } }
		public bool SetPass(int pass) { return true; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { pOffsets[propertyName] = offset; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 tOffset;
			pOffsets.TryGetValue(propertyName, out tOffset);
			return tOffset;
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}
	}

	/// <summary>
	/// A blank mesh: one submesh holding the twelve triangles of a unit cube.
	/// </summary>
	public sealed class Mesh : Object
	{
		List<int[]> pTriangles = new List<int[]> { new int[36] };

		public int subMeshCount
		{
			get { return pTriangles.Count; }
			set
			{
				while (pTriangles.Count < value) { pTriangles.Add(new int[0]); }
				while (pTriangles.Count > value) { pTriangles.RemoveAt(pTriangles.Count - 1); }
			}
		}

		public int[] GetTriangles(int submesh) { return pTriangles[submesh]; }
		public void SetTriangles(int[] triangles, int submesh) { pTriangles[submesh] = triangles; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh pMesh = new Mesh();

		public Mesh mesh { get { return pMesh; } set { pMesh = value; } }
	}

	public class Renderer : Component
	{
		bool pEnabled = true;
		Material[] pMaterials;
		bool[] pInstanced;

		public Renderer()
		{
			Material tDefault = new Material();
			tDefault.name = "Default-Material";
			sharedMaterials = new Material[] { tDefault };
		}

		public bool enabled { get { return pEnabled; } set { pEnabled = value; } }

		public Material[] sharedMaterials
		{
			get { return (Material[])pMaterials.Clone(); }
			set
			{
				pMaterials = (Material[])value.Clone();
				pInstanced = new bool[pMaterials.Length];
			}
		}

		public Material sharedMaterial
		{
			get { return pMaterials.Length > 0 ? pMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		/// <summary>
		/// This renderer's own copy of its first material, named with " (Instance)".
		/// </summary>
		public Material material
		{
			get { return Instance(0); }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < pMaterials.Length; i++) { Instance(i); }
				return (Material[])pMaterials.Clone();
			}
		}

		Material Instance(int anIndex)
		{
			if (anIndex >= pMaterials.Length || pMaterials[anIndex] == null) { return null; }
			if (!pInstanced[anIndex])
			{
				Material tCopy = new Material(pMaterials[anIndex]);
				tCopy.name = pMaterials[anIndex].name + " (Instance)";
				pMaterials[anIndex] = tCopy;
				pInstanced[anIndex] = true;
			}
			return pMaterials[anIndex];
		}

		/// <summary>
		/// Bounds are centred on the transform and sized by its world scale in this stub, unlike
		/// Unity, which encloses the rendered mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer
	{
		public bool castShadows { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float shadowBias;
	}

	public sealed class RenderSettings : Object
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static Color ambientLight { get; set; }
	}

	public sealed class GL
	{
		public const int QUADS = 7;

		/// <summary>
		/// Every GL call does nothing in this stub, unlike Unity, which draws the immediate-mode
		/// geometry between Begin and End.
		/// </summary>
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
	}

	public sealed class AnimationState
	{
		internal AnimationClip pClip;

		public string name { get; internal set; }
		public float length { get { return pClip.length; } }
	}

	/// <summary>
	/// Holds its clips by name and which one plays; nothing moves.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> pStates = new Dictionary<string, AnimationState>();

		public string playing { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState tState;
				pStates.TryGetValue(name, out tState);
				return tState;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState tState = new AnimationState();
			tState.pClip = clip;
			tState.name = newName;
			pStates[newName] = tState;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		/// <summary>
		/// The fade length is ignored and the named clip counts as playing at once in this stub,
		/// unlike Unity, which blends over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			if (!pStates.ContainsKey(animation))
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			playing = animation;
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }

		/// <summary>
		/// Every clip lasts one second in this stub, unlike Unity, which gives the clip's real
		/// length; isPlaying counts a clip that does not loop as done after this.
		/// </summary>
		public float length { get { return 1f; } }
	}

	/// <summary>
	/// Plays nothing: a clip counts as playing for its length, or until stopped when it loops.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		bool pPlaying;
		float pStarted;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;

		public bool isPlaying { get { return pPlaying && clip != null && (loop || Time.realtimeSinceStartup - pStarted < clip.length); } }

		public void Play()
		{
			pPlaying = true;
			pStarted = Time.realtimeSinceStartup;
		}

		public void Stop() { pPlaying = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
