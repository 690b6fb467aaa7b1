/*
 * Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
 * Transform, Renderer, Collider, Camera, ParticleSystem, AudioSource and the asset types. Only the
 * members that the game, the host and the other stand-ins call. A destroyed object compares equal
 * to null and tests false, as in Unity.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None, HideAndDontSave }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string objectName = string.Empty;
		public HideFlags hideFlags;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Compares references only, so Equals(null) on a destroyed object gives false here.
		/// Unity's Equals, like its ==, treats a destroyed object as null.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = Engine.Clone(go, position, rotation);
			return original is GameObject ? (Object)clone : clone.GetComponent(original.GetType());
		}

		/// <summary>
		/// Only a GameObject is handed on. A component passed here stays on its object, whereas
		/// Unity removes that component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) Engine.Destroy(go);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, prefab, awoken, kept;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			awoken = !Engine.building;
			Engine.objects.Add(this);
		}

		public bool active
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.active); }
			set { activeSelf = value; if (value) Engine.Awaken(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
			if (state) Engine.Awaken(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (awoken && active) Engine.Awake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			if (!active) return null;
			Component c = GetComponent(type);
			foreach (Transform child in transform.children) {
				if (c != null) break;
				c = child.gameObject.GetComponentInChildren(type);
			}
			return c;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			if (includeInactive || active) {
				foreach (Component c in components) if (c is T) found.Add((T)c);
				foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		/// <summary>
		/// options is never read here. Unity reads it to log an error under RequireReceiver when no
		/// component has the method.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Call(c, methodName);
		}

		/// <summary>
		/// A tag that no object carries gives null here, unlike Unity, which throws for a tag that
		/// is not defined. Inactive objects are skipped, as in Unity.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects) if (go.tag == tag && go.active) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool started;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set { localPosition = parent == null ? value : Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentTransform; }
			set {
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				localScale = value == null ? scale : Divide(scale, value.lossyScale);
			}
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0 ? a.x / b.x : a.x, b.y != 0 ? a.y / b.y : a.y, b.z != 0 ? a.z / b.z : a.z);
		}

		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Matches only a direct child's exact name, while Unity's FindChild also takes a path of
		/// names split by '/'.
		/// </summary>
		public Transform FindChild(string name)
		{
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}
	}

	public class Texture : Object
	{
		public int width = 64, height = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader = new Shader();
		public Texture mainTexture;
		public Color color = Color.white;
		public Dictionary<string, object> properties = new Dictionary<string, object>();

		/// <summary>
		/// The shader text is ignored here, while Unity builds the material's shader from it.
		/// </summary>
		public Material(string contents) { }
		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public bool SetPass(int pass) { return true; }
	}

	/// <summary>The box of its transform: a unit cube scaled.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Bounds bounds { get { return Engine.Box(transform); } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Bounds bounds { get { return Engine.Box(transform); } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		// A ray in the x-y plane against the enabled colliders' boxes; a box holding the origin is passed over.
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			Vector3 d = direction.normalized;
			foreach (Collider c in Engine.Colliders()) {
				Bounds b = c.bounds;
				if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y) continue;
				float near = 0, far = distance;
				if (Slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) && Slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far)) return true;
			}
			return false;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	/// <summary>Perspective, looking along +z from its position.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		float HalfHeight(float depth) { return depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			float h = HalfHeight(d.z);
			return new Vector3((d.x / (h * aspect) * 0.5f + 0.5f) * pixelWidth, (d.y / h * 0.5f + 0.5f) * pixelHeight, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			return transform.position + new Vector3((p.x / pixelWidth - 0.5f) * 2 * h * aspect, (p.y / pixelHeight - 0.5f) * 2 * h, p.z);
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing: each clip it plays is reported to the host.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		public void Play() { if (clip != null) Engine.Report("sound: " + clip.name); }
		public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) Engine.Report("sound: " + oneShot.name); }
	}
}
