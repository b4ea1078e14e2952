// Stand-in for the Unity engine's rendering, animation and audio components (Camera, Renderer,
// Material, Texture2D, Mesh, Light, ParticleSystem, LineRenderer, GUITexture, Animation, AudioSource,
// AudioClip ...). No renderer and no sound: they keep the state the game's scripts set and read.
// Animations and sounds play for a fixed placeholder length, so isPlaying ends as the game expects;
// a sound played once is logged.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float depth;
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.FindAll(o => o.tag == "MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float nx = (p.x / Screen.width * 2f - 1f) * tan * aspect;
			float ny = (p.y / Screen.height * 2f - 1f) * tan;
			return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1f));
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			if (Math.Abs(v.z) < 1e-5f) v.z = 1e-5f;
			return new Vector3((v.x / (v.z * tan * aspect) + 1f) / 2f * Screen.width, (v.y / (v.z * tan) + 1f) / 2f * Screen.height, v.z);
		}
		/// <summary>World to camera space; the camera looks down its -z axis.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Quaternion inv = Quaternion.Inverse(transform.rotation);
				Vector3 t = inv * -transform.position;
				Matrix4x4 m = Matrix4x4.TRS(t, inv, Vector3.one);
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}
	}

	public sealed class AudioListener : Behaviour { }
	public sealed class GUILayer : Behaviour { }

	public class Texture : Object
	{
		public const int PlaceholderSize = 512;
		public int width = PlaceholderSize, height = PlaceholderSize;
		public TextureWrapMode wrapMode;
	}

	public enum TextureFormat { ARGB32, RGB24, DXT5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipmap arguments are ignored here, unlike Unity, which uses them to
		/// choose the texture's pixel format and whether it gets mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>A blank placeholder is clear everywhere.</summary>
		public Color GetPixelBilinear(float u, float v) { return Color.clear; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, which returns null when no shader of
		/// that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;
		public Vector2 mainTextureOffset;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; } set { colors["_Color"] = value; } }
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public Texture GetTexture(string property) { Texture t; return textures.TryGetValue(property, out t) ? t : null; }
		public void SetColor(string property, Color c) { colors[property] = c; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public int lightmapIndex = -1;
		/// <summary>
		/// The first read creates a blank Material named after the object, unlike Unity, which
		/// hands out a copy of the renderer's shared material.
		/// </summary>
		public Material material { get { return mat ?? (mat = new Material { name = name }); } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) return;
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
				for (int i = 0; i < 3; i++) { min[i] = Math.Min(min[i], v[i]); max[i] = Math.Max(max[i], v[i]); }
			bounds = new Bounds((min + max) / 2f, max - min);
		}
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
	}
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1f, range = 10f;
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public static class Graphics
	{
		/// <summary>
		/// The body is empty, so nothing is drawn, unlike Unity, which renders the mesh with the
		/// material for one frame.
		/// </summary>
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// These Gizmos calls do nothing here, unlike Unity, which draws the shapes in the editor's
		/// scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// The body is empty, so nothing is merged, unlike Unity, which combines the static meshes
		/// under root into batches.
		/// </summary>
		public static void Combine(GameObject root) { }
	}

	// ---------------------------------------------------------------- animation

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum PlayMode { StopSameLayer, StopAll }

	public sealed class AnimationClip : Object
	{
		public const float PlaceholderLength = 1f;
		public float length = PlaceholderLength;
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		bool on;
		public string name;
		public float speed = 1f, weight, time;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public bool enabled
		{
			get { return on; }
			set { on = value; }
		}
		internal bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
	}

	public sealed class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<string> queued = new List<string>();
		public bool playAutomatically = true;
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		/// <summary>How a scene builder gives the object its clips; a script adds a second state of one.</summary>
		public void AddClip(AnimationClip clip, string name)
		{
			states.Add(new AnimationState { clip = clip, name = name });
		}
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Stop(o);
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		/// <summary>No blending here: the state takes over its layer at once.</summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void CrossFadeQueued(string name, float fadeLength)
		{
			AnimationState s = this[name];
			if (s != null && states.Any(o => o.enabled && o.layer == s.layer)) queued.Add(name);
			else Play(name);
		}
		public void Stop()
		{
			foreach (AnimationState s in states) Stop(s);
			queued.Clear();
		}
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) Stop(s);
		}
		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		internal static void Advance(float dt)
		{
			foreach (GameObject g in Engine.Objects.ToList())
			{
				Animation a = g.GetComponent<Animation>();
				if (a == null || !a.enabled || !g.activeInHierarchy) continue;
				foreach (AnimationState s in a.states.Where(s => s.enabled))
				{
					s.time += dt * s.speed;
					if (!s.Loops && s.time >= s.length)
						Stop(s);
					else if (s.wrapMode == WrapMode.ClampForever && s.time > s.length)
						s.time = s.length;
				}
				foreach (string name in a.queued.ToList())
				{
					AnimationState q = a[name];
					if (!a.states.Any(o => o.enabled && o.layer == q.layer))
					{
						a.queued.Remove(name);
						a.Play(name);
					}
				}
			}
		}
	}

	// ---------------------------------------------------------------- audio

	public sealed class AudioClip : Object
	{
		public const float PlaceholderLength = 3f;
		public float length = PlaceholderLength;
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.time; } }
	}

	public sealed class AudioSource : Behaviour
	{
		double startedAt = double.MaxValue;
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;
		public bool isPlaying
		{
			get
			{
				double now = AudioSettings.dspTime;
				return clip != null && now >= startedAt && (loop || now < startedAt + clip.length);
			}
		}
		public void Play() { startedAt = AudioSettings.dspTime; }
		public void PlayScheduled(double t) { startedAt = t; }
		public void Stop() { startedAt = double.MaxValue; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		/// <summary>
		/// Here volumeScale is ignored and the clip is only logged: no sound plays and isPlaying is
		/// unchanged. Unity plays the clip at the scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { Debug.Log("AudioSource.PlayOneShot " + c.name); }
	}
}
