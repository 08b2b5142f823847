// A stand-in for Unity's engine (namespace UnityEngine): objects, game objects, components and
// transforms, with Unity's null semantics, cloning and serializer defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object counts as null, as in Unity.
		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull(o); }
		public override bool Equals (object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy (Object obj) { if (!IsNull(obj)) Host.ToDestroy.Add(obj); }
		public static void DestroyObject (Object obj) { Destroy(obj); }
		public static Object Instantiate (Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			activeSelf = true;
			transform = (Transform)Attach(new Transform());
			Host.Objects.Add(this);
		}
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value)
		{
			activeSelf = value;
			if (activeInHierarchy) Host.Wake(this);
		}
		internal Component Attach (Component c) { c.owner = this; components.Add(c); return c; }
		public Component AddComponent (Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			Serializer.Fill(c);
			if (activeInHierarchy) Host.Wake(this);
			return c;
		}
		public Component GetComponent (Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }
		internal IEnumerable<GameObject> Hierarchy () { return new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Hierarchy())); }
		public Component[] GetComponentsInChildren (Type type)
		{
			return Hierarchy().Where(g => g == this || g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Component GetComponent (Type type) { return owner.GetComponent(type); }
		public T GetComponent<T> () where T : Component { return owner.GetComponent<T>(); }
		public Component[] GetComponentsInChildren (Type type) { return owner.GetComponentsInChildren(type); }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Animation animation { get { return owner.animation; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void Invoke (string methodName, float time) { Host.Invokes.Add(new Host.Invoked { Target = this, Method = methodName, Due = Time.time + time }); }
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 localPos, localSc = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.IsZero ? Quaternion.identity : value; } }
		public Vector3 localScale { get { return localSc; } set { localSc = value; } }
		public Vector3 lossyScale { get { return parent == null ? localSc : Vector3.Scale(parent.lossyScale, localSc); } }
		public Transform root { get { return parent == null ? this : parent.root; } }
		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		internal void SetParentLocal (Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}
		public Vector3 position
		{
			get { return parent == null ? localPos : parent.TransformPoint(localPos); }
			set { localPos = parent == null ? value : parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent == null ? localRot : parent.rotation * localRot; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value.IsZero ? Quaternion.identity : value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localSc, p);
			return parent == null ? local : parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(localRot) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPos);
			return new Vector3(local.x / localSc.x, local.y / localSc.y, local.z / localSc.z);
		}
		// Rotates in local space.
		public void Rotate (Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }
		public void Rotate (float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt (Transform target)
		{
			Vector3 d = target.position - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
		public void DetachChildren () { foreach (Transform c in children.ToArray()) c.parent = null; }
	}

	// Unity's serializer leaves no serialized class, array or list null.
	static class Serializer
	{
		internal static bool IsSerializableClass (Type t)
		{
			return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false);
		}
		internal static void Fill (object o)
		{
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null && (IsSerializableClass(t) || t.IsArray || IsList(t)))
				{
					v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
					f.SetValue(o, v);
					if (IsSerializableClass(t)) Fill(v);
				}
				if (v is Array && IsSerializableClass(t.GetElementType()))
				{
					Array a = (Array)v;
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null) { object e = Activator.CreateInstance(t.GetElementType()); Fill(e); a.SetValue(e, i); }
				}
			}
		}
		internal static bool IsList (Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
	}

	// Instantiate: clones a whole hierarchy, pointing references inside it at the clones and
	// copying lists, arrays and serializable class values.
	static class Cloner
	{
		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneObject(root, map);
			copy.name = root.name + "(Clone)";
			copy.transform.localScale = root.transform.localScale;
			copy.transform.position = position ?? root.transform.position;
			copy.transform.rotation = rotation ?? root.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (copy.activeInHierarchy) Host.Wake(copy);
			return map[original];
		}
		static GameObject CloneObject (GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform.children)
			{
				Transform t = CloneObject(child.gameObject, map).transform;
				t.SetParentLocal(copy.transform);
				t.localPosition = child.localPosition;
				t.localRotation = child.localRotation;
				t.localScale = child.localScale;
			}
			return copy;
		}
		// Scripts' public fields are copied, as Unity serializes them; the engine's own components
		// are copied whole.
		static void CopyFields (object source, object target, Dictionary<Object, Object> map)
		{
			if (source is Behaviour) ((Behaviour)target).enabled = ((Behaviour)source).enabled;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || t.Assembly == typeof(Object).Assembly) f.SetValue(target, Copy(f.GetValue(source), map));
		}
		static object Copy (object value, Dictionary<Object, Object> map)
		{
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
				return a;
			}
			if (value != null && Serializer.IsList(value.GetType()))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in (IList)value) list.Add(Copy(e, map));
				return list;
			}
			if (value != null && Serializer.IsSerializableClass(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
