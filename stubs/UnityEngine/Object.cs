// Stand-in for the Unity 4 engine (UnityEngine), which is not here: its objects, game objects,
// components and transforms, as the game's scripts call them. The frame loop that drives them is
// in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Root of every engine object. Once destroyed it compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		string pName = string.Empty;
		internal bool pDestroyed;

		/// <summary>
		/// A component's name is its game object's name.
		/// </summary>
		public string name
		{
			get { Component tComponent = this as Component; return tComponent != null && tComponent.pGameObject != null ? tComponent.pGameObject.name : pName; }
			set { Component tComponent = this as Component; if (tComponent != null && tComponent.pGameObject != null) { tComponent.pGameObject.name = value; } else { pName = value; } }
		}

		static bool IsNull(Object anObject) { return (object)anObject == null || anObject.pDestroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool tXNull = IsNull(x);
			bool tYNull = IsNull(y);
			if (tXNull || tYNull) { return tXNull && tYNull; }
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// The type part is the short class name, such as "Cube (GameObject)", unlike Unity, which
		/// writes the namespace-qualified name, such as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>
		/// Takes effect at the end of the frame, or once t seconds of game time have passed.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) { return; }
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) { return; }
			obj.DestroyNow();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject tObject = target as GameObject;
			if (target is Component) { tObject = ((Component)target).gameObject; }
			if (tObject == null) { return; }
			tObject.transform.root.gameObject.pKeep = true;
		}

		public static Object Instantiate(Object original)
		{
			GameObject tObject = original as GameObject;
			if (original is Component) { tObject = ((Component)original).gameObject; }
			// A null original fails here with a NullReferenceException on this line, unlike Unity,
			// which throws an ArgumentException saying the thing to instantiate is null.
			Transform tSource = tObject.transform;
			return Instantiate(original, tSource.position, tSource.rotation);
		}

		/// <summary>
		/// Copies the whole hierarchy with its components, named with "(Clone)"; references inside
		/// the copied hierarchy point at the copies.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Component tComponent = original as Component;
			GameObject tSource = tComponent != null ? tComponent.gameObject : (GameObject)original;
			GameObject tCopy = Engine.Clone(tSource, position, rotation);
			if (tComponent == null) { return tCopy; }
			return tCopy.GetComponents(tComponent.GetType())[Array.IndexOf(tSource.GetComponents(tComponent.GetType()), tComponent)];
		}

		/// <summary>
		/// Every live object of the type on an active game object, as an array of that type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> tFound = new List<Object>();
			foreach (GameObject tObject in Engine.Objects())
			{
				if (!tObject.activeInHierarchy) { continue; }
				if (type.IsInstanceOfType(tObject)) { tFound.Add(tObject); }
				foreach (Component tComponent in tObject.pComponents)
				{
					if (type.IsInstanceOfType(tComponent)) { tFound.Add(tComponent); }
				}
			}
			Array tArray = Array.CreateInstance(type, tFound.Count);
			for (int i = 0; i < tFound.Count; i++) { tArray.SetValue(tFound[i], i); }
			return (Object[])tArray;
		}

		internal virtual void DestroyNow() { pDestroyed = true; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal List<Component> pComponents = new List<Component>();
		internal Transform pTransform;
		internal bool pActiveSelf = true;
		internal bool pPrefab;
		internal bool pKeep;
		/// <summary>
		/// Any int is accepted as the layer in this stub, unlike Unity, which only takes layers 0
		/// to 31 and logs an error for any other value.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be assigned as a tag in this stub, unlike Unity, which throws when the
		/// tag is not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string aName, bool aPrefab)
		{
			this.name = aName;
			pPrefab = aPrefab;
			pTransform = new Transform();
			pTransform.pGameObject = this;
			pComponents.Add(pTransform);
			if (!aPrefab) { Engine.AddObject(this); }
		}

		public Transform transform { get { return pTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return pActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (pPrefab || pDestroyed || !pActiveSelf) { return false; }
				Transform tParent = pTransform.parent;
				return tParent == null || tParent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (pActiveSelf == value) { return; }
			bool tWasActive = activeInHierarchy;
			pActiveSelf = value;
			Engine.HierarchyChanged(this, tWasActive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type tType = Engine.FindComponentType(className);
			if (tType == null)
			{
				Debug.LogError("AddComponent: no script called " + className);
				return null;
			}
			return AddComponent(tType);
		}

		/// <summary>
		/// Adds what [RequireComponent] asks for first. A second Rigidbody is refused, as in Unity.
		/// </summary>
		public Component AddComponent(Type aType)
		{
			if (aType == typeof(Transform) || (aType == typeof(Rigidbody) && GetComponent(aType) != null))
			{
				Debug.LogError("Can't add component '" + aType.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent tRequire in aType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(tRequire.pType) == null) { AddComponent(tRequire.pType); }
			}
			Component tComponent = (Component)Activator.CreateInstance(aType, true);
			tComponent.pGameObject = this;
			pComponents.Add(tComponent);
			if (!pPrefab)
			{
				tComponent.OnAdded();
				Engine.ComponentAdded(tComponent);
			}
			return tComponent;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type aType)
		{
			foreach (Component tComponent in pComponents)
			{
				if (aType.IsInstanceOfType(tComponent) && !tComponent.pDestroyed) { return tComponent; }
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component tComponent in pComponents)
			{
				if (tComponent.GetType().Name == type && !tComponent.pDestroyed) { return tComponent; }
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }

		public Component[] GetComponents(Type aType)
		{
			List<Component> tFound = new List<Component>();
			foreach (Component tComponent in pComponents)
			{
				if (aType.IsInstanceOfType(tComponent) && !tComponent.pDestroyed) { tFound.Add(tComponent); }
			}
			Array tArray = Array.CreateInstance(aType, tFound.Count);
			for (int i = 0; i < tFound.Count; i++) { tArray.SetValue(tFound[i], i); }
			return (Component[])tArray;
		}

		/// <summary>
		/// This object's and its descendants' components of the type, on active objects only.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> tFound = new List<T>();
			CollectInChildren(this, tFound);
			return tFound.ToArray();
		}

		static void CollectInChildren<T>(GameObject anObject, List<T> aFound) where T : Component
		{
			if (!anObject.activeInHierarchy) { return; }
			aFound.AddRange(anObject.GetComponents<T>());
			foreach (Transform tChild in anObject.pTransform.pChildren.ToArray()) { CollectInChildren(tChild.gameObject, aFound); }
		}

		/// <summary>
		/// Calls the method of that name on every script of this object, with the value when the
		/// method takes one.
		/// </summary>
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) { return; }
			bool tReceived = false;
			foreach (Component tComponent in pComponents.ToArray())
			{
				MonoBehaviour tScript = tComponent as MonoBehaviour;
				if (tScript == null || tScript.pDestroyed) { continue; }
				MethodInfo tMethod = Engine.FindMessageMethod(tScript.GetType(), methodName, value);
				if (tMethod == null) { continue; }
				tReceived = true;
				Engine.Call(tScript, tMethod, tMethod.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!tReceived && options == SendMessageOptions.RequireReceiver) { Debug.LogWarning("SendMessage " + methodName + " has no receiver!"); }
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// <summary>
		/// The first active object of that name; a name with '/' is a path from a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] tParts = name.Trim('/').Split(new char[] { '/' }, 2);
				foreach (GameObject tObject in Engine.Objects())
				{
					if (tObject.pTransform.parent != null || tObject.name != tParts[0]) { continue; }
					Transform tFound = tObject.pTransform.Find(tParts[1]);
					if (tFound != null && tFound.gameObject.activeInHierarchy) { return tFound.gameObject; }
				}
				return null;
			}
			foreach (GameObject tObject in Engine.Objects())
			{
				if (tObject.name == name && tObject.activeInHierarchy) { return tObject; }
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> tFound = new List<GameObject>();
			foreach (GameObject tObject in Engine.Objects())
			{
				// A tag that is not defined gives an empty array in this stub, unlike Unity, which
				// throws for such a tag.
				if (tObject.tag == tag && tObject.activeInHierarchy) { tFound.Add(tObject); }
			}
			return tFound.ToArray();
		}

		/// <summary>
		/// A primitive with a box collider, a mesh and a renderer.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject tObject = new GameObject(type.ToString());
			tObject.AddComponent<MeshFilter>();
			tObject.AddComponent<MeshRenderer>();
			// Every primitive type gets a BoxCollider in this stub, unlike Unity, which gives a
			// sphere a SphereCollider, a capsule a CapsuleCollider and a plane or quad a
			// MeshCollider; only the cube matches.
			tObject.AddComponent<BoxCollider>();
			return tObject;
		}

		internal override void DestroyNow() { Engine.DestroyObject(this); }
	}

	public class Component : Object
	{
		internal GameObject pGameObject;
		internal bool pAwoken;

		public GameObject gameObject { get { return pGameObject; } }
		public Transform transform { get { return pGameObject.pTransform; } }
		public string tag { get { return pGameObject.tag; } set { pGameObject.tag = value; } }

		public Rigidbody rigidbody { get { return pGameObject.rigidbody; } }
		public Camera camera { get { return pGameObject.camera; } }
		public Renderer renderer { get { return pGameObject.renderer; } }
		public Collider collider { get { return pGameObject.collider; } }
		public Animation animation { get { return pGameObject.animation; } }
		public ParticleSystem particleSystem { get { return pGameObject.particleSystem; } }

		public T GetComponent<T>() where T : Component { return pGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return pGameObject.GetComponent(type); }
		public Component GetComponent(string type) { return pGameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return pGameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return pGameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { pGameObject.SendMessage(methodName, value); }

		/// <summary>
		/// Called once the component sits on its game object, before Awake.
		/// </summary>
		internal virtual void OnAdded() { }

		/// <summary>
		/// Called once the component or its game object is gone.
		/// </summary>
		internal virtual void OnRemoved() { }

		internal override void DestroyNow() { Engine.DestroyComponent(this); }
	}

	public class Behaviour : Component
	{
		bool pEnabled = true;

		public bool enabled
		{
			get { return pEnabled; }
			set
			{
				if (pEnabled == value) { return; }
				pEnabled = value;
				Engine.EnabledChanged(this);
			}
		}

		internal void SetEnabledQuietly(bool aValue) { pEnabled = aValue; }
	}

	public class Coroutine
	{
		internal MonoBehaviour pOwner;
		internal string pMethodName;
		internal Stack<IEnumerator> pStack = new Stack<IEnumerator>();
		internal object pWait;
		internal int pWaitFrame;
		internal float pWaitUntil;
		internal bool pDone;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool pStarted;
		internal bool pEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo tMethod = Engine.FindMessageMethod(GetType(), methodName, null);
			// A name with no matching method gives a NullReferenceException in this stub, unlike
			// Unity, which logs an error that the coroutine couldn't be started.
			return Engine.StartCoroutine(this, (IEnumerator)tMethod.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type pType;

		public RequireComponent(Type requiredComponent) { pType = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 pLocalPosition;
		Quaternion pLocalRotation = Quaternion.identity;
		Vector3 pLocalScale = Vector3.one;
		Transform pParent;
		internal List<Transform> pChildren = new List<Transform>();

		public Vector3 localPosition { get { return pLocalPosition; } set { pLocalPosition = value; } }
		public Quaternion localRotation { get { return pLocalRotation; } set { pLocalRotation = value.Normalized(); } }
		public Vector3 localScale { get { return pLocalScale; } set { pLocalScale = value; } }
		public Vector3 localEulerAngles { get { return pLocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return pParent == null ? pLocalPosition : pParent.TransformPoint(pLocalPosition); }
			set { pLocalPosition = pParent == null ? value : pParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return pParent == null ? pLocalRotation : pParent.rotation * pLocalRotation; }
			set { localRotation = pParent == null ? value : Quaternion.Inverse(pParent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return pParent == null ? pLocalScale : Vector3.Scale(pParent.lossyScale, pLocalScale); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Transform root { get { return pParent == null ? this : pParent.root; } }
		public int childCount { get { return pChildren.Count; } }
		public Transform GetChild(int index) { return pChildren[index]; }

		/// <summary>
		/// Setting it keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return pParent; }
			set
			{
				if (value == pParent) { return; }
				Vector3 tPosition = position;
				Quaternion tRotation = rotation;
				Vector3 tScale = lossyScale;
				bool tWasActive = gameObject.activeInHierarchy;
				if (pParent != null) { pParent.pChildren.Remove(this); }
				pParent = value;
				if (pParent != null) { pParent.pChildren.Add(this); }
				position = tPosition;
				rotation = tRotation;
				Vector3 tParentScale = pParent == null ? Vector3.one : pParent.lossyScale;
				pLocalScale = new Vector3(Divide(tScale.x, tParentScale.x), Divide(tScale.y, tParentScale.y), Divide(tScale.z, tParentScale.z));
				Engine.HierarchyChanged(gameObject, tWasActive);
			}
		}

		static float Divide(float a, float b) { return Math.Abs(b) < 1e-6f ? a : a / b; }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 tPoint = pLocalPosition + pLocalRotation * Vector3.Scale(pLocalScale, position);
			return pParent == null ? tPoint : pParent.TransformPoint(tPoint);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 tPoint = pParent == null ? position : pParent.InverseTransformPoint(position);
			tPoint = Quaternion.Inverse(pLocalRotation) * (tPoint - pLocalPosition);
			return new Vector3(Divide(tPoint.x, pLocalScale.x), Divide(tPoint.y, pLocalScale.y), Divide(tPoint.z, pLocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Rotate(Vector3 eulerAngles) { localRotation = pLocalRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		/// <summary>
		/// Looking at its own position leaves the rotation as it is.
		/// </summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 tDirection = worldPosition - position;
			if (tDirection.sqrMagnitude < 1e-12f) { return; }
			rotation = Quaternion.LookRotation(tDirection, worldUp);
		}

		/// <summary>
		/// A direct child by name, or a path of names separated by '/'; inactive children count.
		/// </summary>
		public Transform Find(string name)
		{
			Transform tCurrent = this;
			foreach (string tPart in name.Split('/'))
			{
				Transform tNext = null;
				foreach (Transform tChild in tCurrent.pChildren)
				{
					if (tChild.name == tPart && !tChild.pDestroyed) { tNext = tChild; break; }
				}
				if (tNext == null) { return null; }
				tCurrent = tNext;
			}
			return tCurrent;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return pChildren.ToArray().GetEnumerator(); }

		internal void Detach()
		{
			if (pParent != null) { pParent.pChildren.Remove(this); }
			pParent = null;
		}

		internal void AttachRaw(Transform aParent)
		{
			pParent = aParent;
			aParent.pChildren.Add(this);
		}
	}
}
