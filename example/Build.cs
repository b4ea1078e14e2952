/*
 * Static helpers that create GameObjects and attach configured components. The scene and prefab
 * builders call them one after another, and each returns what it made so the caller can set more
 * fields.
 */
using UnityEngine;

/// <summary>Small helpers the scene builders share.</summary>
static class Build
{
	public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		var g = new GameObject(name);
		// The parent is set before localPosition, so the position given is relative to the parent;
		// with no parent it is a world position.
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}

	public static Texture2D Tex(string name) { return new Texture2D { name = name }; }
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	public static BoxCollider Box(GameObject g, Vector3 size, bool trigger, Vector3 center = default(Vector3))
	{
		var box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		box.isTrigger = trigger;
		return box;
	}

	public static Animation Clips(GameObject g, params string[] names)
	{
		var anim = g.AddComponent<Animation>();
		foreach (string name in names)
			anim.AddClip(new AnimationClip { name = name }, name);
		return anim;
	}

	public static MeshRenderer Renderer(GameObject g, string texture = null)
	{
		var r = g.AddComponent<MeshRenderer>();
		if (texture != null) r.material.mainTexture = Tex(texture);
		return r;
	}

	public static GameObject Camera(string name)
	{
		var cam = Obj(name);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<GUILayer>();
		cam.AddComponent<AudioSource>();
		return cam;
	}
}
