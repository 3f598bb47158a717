// Stand-in for the Unity 4 engine (UnityEngine), which is not here: the frame loop that runs the
// scripts (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy,
// coroutines, Invoke, end-of-frame destroys and scene loads). Unity drives this itself; here the
// host (the Player or a test) registers the scene builders and runs the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives every script through a frame loop that the host calls: Frame runs due Start calls, as
	/// many fixed steps as the banked time allows, Update, Invoke calls, coroutines and LateUpdate,
	/// then the queued destroys and any requested scene load. Awake and OnEnable run as a component
	/// is added to an active object. During a Clone or a scene build, pDefer is above zero and they
	/// wait in pWakeQueue until the outermost one ends. Lifecycle methods are found by reflection
	/// and cached per type in pMethods, and Time advances by the fixed step each frame.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// The fixed step of the Player and the tests: one frame and one FixedUpdate each 0.02 s.
		/// </summary>
		public const float step = 0.02f;

		/// <summary>
		/// Every Debug line, in order; a test reads and clears it.
		/// </summary>
		public static List<string> log = new List<string>();

		/// <summary>
		/// Whether Debug lines are also written to the console as they happen.
		/// </summary>
		public static bool echo = true;

		/// <summary>
		/// Where Resources.Load looks: the Resources folder next to the built program.
		/// </summary>
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// What Application.platform reports: this machine, or the phone a run plays.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		static List<GameObject> pObjects = new List<GameObject>();
		static List<MonoBehaviour> pScripts = new List<MonoBehaviour>();
		static int pDefer;
		static List<Component> pWakeQueue = new List<Component>();
		static List<KeyValuePair<Object, float>> pDestroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> pCoroutines = new List<Coroutine>();
		static List<Invocation> pInvocations = new List<Invocation>();
		static Dictionary<string, Action<string>> pScenes = new Dictionary<string, Action<string>>();
		static string pPendingLevel;
		static bool pPendingAdditive;
		static float pFixedTime;
		static Dictionary<string, Type> pComponentTypes;
		static Dictionary<Type, Dictionary<string, MethodInfo>> pMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
		}

		/// <summary>
		/// Registers the builder of a scene; the name "*" builds any scene that has no builder of its
		/// own. The builder gets the scene's name and makes its objects; their Awake runs after it.
		/// </summary>
		public static void RegisterScene(string aName, Action<string> aBuilder) { pScenes[aName] = aBuilder; }

		internal static bool HasScene(string aName) { return pScenes.ContainsKey(aName) || pScenes.ContainsKey("*"); }

		public static void Frames(int aCount)
		{
			for (int i = 0; i < aCount; i++) { Frame(); }
		}

		/// <summary>
		/// Runs frames at the fixed step for so many seconds of real time.
		/// </summary>
		public static void Run(float aSeconds)
		{
			int tFrames = (int)Math.Round(aSeconds / step);
			Frames(Math.Max(1, tFrames));
		}

		/// <summary>
		/// One frame: Start where due, the fixed steps with physics, Update, coroutines and Invoke,
		/// LateUpdate, then the end-of-frame destroys and scene load.
		/// </summary>
		public static void Frame()
		{
			Time.BeginFrame(step);
			Input.BeginFrame();
			pFixedTime += Time.deltaTime;
			while (pFixedTime >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0f)
			{
				pFixedTime -= Time.fixedDeltaTime;
				RunStarts();
				Time.inFixedStep = true;
				CallAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			CallAll("Update");
			RunInvocations();
			RunCoroutines();
			CallAll("LateUpdate");
			EndOfFrame();
		}

		/// <summary>
		/// Ends every object, kept or not, and clears the loop's state, so a test starts afresh.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject tObject in pObjects.ToArray())
			{
				if (!tObject.pDestroyed && tObject.transform.parent == null) { tObject.DestroyNow(); }
			}
			pObjects.Clear();
			pScripts.Clear();
			pWakeQueue.Clear();
			pDestroyQueue.Clear();
			pCoroutines.Clear();
			pInvocations.Clear();
			pPendingLevel = null;
			pFixedTime = 0f;
			Time.Reset();
			Input.Reset();
			Application.loadedLevelName = string.Empty;
		}

		/// <summary>
		/// Tells the scripts of every object that the application was paused or resumed.
		/// </summary>
		public static void ApplicationPause(bool aPaused)
		{
			foreach (MonoBehaviour tScript in pScripts.ToArray())
			{
				if (tScript.pDestroyed || !tScript.pAwoken) { continue; }
				MethodInfo tMethod = Lifecycle(tScript.GetType(), "OnApplicationPause");
				if (tMethod != null) { Call(tScript, tMethod, new object[] { aPaused }); }
			}
		}

		internal static List<GameObject> Objects() { return pObjects; }

		internal static void AddObject(GameObject anObject) { pObjects.Add(anObject); }

		internal static void ComponentAdded(Component aComponent)
		{
			MonoBehaviour tScript = aComponent as MonoBehaviour;
			if (tScript != null) { pScripts.Add(tScript); }
			if (aComponent.gameObject.activeInHierarchy) { Wake(aComponent); }
		}

		static void Wake(Component aComponent)
		{
			if (pDefer > 0) { pWakeQueue.Add(aComponent); }
			else { DoWake(aComponent); }
		}

		static void DoWake(Component aComponent)
		{
			if (aComponent.pDestroyed || !aComponent.gameObject.activeInHierarchy) { return; }
			MonoBehaviour tScript = aComponent as MonoBehaviour;
			if (!aComponent.pAwoken)
			{
				aComponent.pAwoken = true;
				if (tScript != null) { CallLifecycle(tScript, "Awake"); }
				// As in Unity, a script hears OnApplicationPause(false) as it starts, after Awake.
				MethodInfo tPause = tScript == null || tScript.pDestroyed ? null : Lifecycle(tScript.GetType(), "OnApplicationPause");
				if (tPause != null) { Call(tScript, tPause, new object[] { false }); }
			}
			if (tScript != null && tScript.enabled && !tScript.pEnableCalled && !tScript.pDestroyed && tScript.gameObject.activeInHierarchy)
			{
				tScript.pEnableCalled = true;
				CallLifecycle(tScript, "OnEnable");
			}
		}

		static void FlushWakes()
		{
			while (pWakeQueue.Count > 0)
			{
				Component[] tQueue = pWakeQueue.ToArray();
				pWakeQueue.Clear();
				foreach (Component tComponent in tQueue) { DoWake(tComponent); }
			}
		}

		/// <summary>
		/// Runs Awake and OnEnable, or OnDisable, where an object's active state in the hierarchy
		/// changed.
		/// </summary>
		internal static void HierarchyChanged(GameObject anObject, bool aWasActive)
		{
			if (anObject.pPrefab) { return; }
			bool tIsActive = anObject.activeInHierarchy;
			if (tIsActive == aWasActive) { return; }
			if (tIsActive) { Activate(anObject); }
			else { Deactivate(anObject); }
		}

		static void Activate(GameObject anObject)
		{
			foreach (Component tComponent in anObject.pComponents.ToArray())
			{
				if (!anObject.activeInHierarchy) { return; }
				Wake(tComponent);
			}
			foreach (Transform tChild in anObject.transform.pChildren.ToArray())
			{
				if (tChild.gameObject.pActiveSelf && anObject.activeInHierarchy) { Activate(tChild.gameObject); }
			}
		}

		static void Deactivate(GameObject anObject)
		{
			foreach (Component tComponent in anObject.pComponents.ToArray())
			{
				MonoBehaviour tScript = tComponent as MonoBehaviour;
				if (tScript == null) { continue; }
				StopCoroutines(tScript, null);
				if (tScript.pEnableCalled)
				{
					tScript.pEnableCalled = false;
					CallLifecycle(tScript, "OnDisable");
				}
			}
			foreach (Transform tChild in anObject.transform.pChildren.ToArray())
			{
				if (tChild.gameObject.pActiveSelf) { Deactivate(tChild.gameObject); }
			}
		}

		internal static void EnabledChanged(Behaviour aBehaviour)
		{
			MonoBehaviour tScript = aBehaviour as MonoBehaviour;
			if (tScript == null || !tScript.pAwoken || tScript.pDestroyed || !tScript.gameObject.activeInHierarchy) { return; }
			if (tScript.enabled && !tScript.pEnableCalled)
			{
				tScript.pEnableCalled = true;
				CallLifecycle(tScript, "OnEnable");
			}
			else if (!tScript.enabled && tScript.pEnableCalled)
			{
				tScript.pEnableCalled = false;
				CallLifecycle(tScript, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object anObject, float aDelay)
		{
			pDestroyQueue.Add(new KeyValuePair<Object, float>(anObject, Time.time + Math.Max(0f, aDelay)));
		}

		/// <summary>
		/// OnDisable, then OnDestroy, for the object and its descendants; then they are gone.
		/// </summary>
		internal static void DestroyObject(GameObject anObject)
		{
			if (anObject.pDestroyed) { return; }
			List<GameObject> tTree = new List<GameObject>();
			CollectTree(anObject, tTree);
			if (anObject.activeInHierarchy) { Deactivate(anObject); }
			foreach (GameObject tObject in tTree)
			{
				foreach (Component tComponent in tObject.pComponents.ToArray())
				{
					MonoBehaviour tScript = tComponent as MonoBehaviour;
					if (tScript != null)
					{
						StopCoroutines(tScript, null);
						if (tScript.pAwoken) { CallLifecycle(tScript, "OnDestroy"); }
					}
				}
			}
			anObject.transform.Detach();
			foreach (GameObject tObject in tTree)
			{
				foreach (Component tComponent in tObject.pComponents)
				{
					tComponent.pDestroyed = true;
					tComponent.OnRemoved();
				}
				tObject.pDestroyed = true;
				pObjects.Remove(tObject);
			}
		}

		static void CollectTree(GameObject anObject, List<GameObject> aTree)
		{
			aTree.Add(anObject);
			foreach (Transform tChild in anObject.transform.pChildren) { CollectTree(tChild.gameObject, aTree); }
		}

		internal static void DestroyComponent(Component aComponent)
		{
			if (aComponent.pDestroyed) { return; }
			if (aComponent is Transform) { DestroyObject(aComponent.gameObject); return; }
			MonoBehaviour tScript = aComponent as MonoBehaviour;
			if (tScript != null)
			{
				StopCoroutines(tScript, null);
				if (tScript.pEnableCalled)
				{
					tScript.pEnableCalled = false;
					CallLifecycle(tScript, "OnDisable");
				}
				if (tScript.pAwoken) { CallLifecycle(tScript, "OnDestroy"); }
			}
			aComponent.pDestroyed = true;
			aComponent.gameObject.pComponents.Remove(aComponent);
			aComponent.OnRemoved();
		}

		/// <summary>
		/// Copies a hierarchy into the scene; Awake runs on the copies once the whole copy is made.
		/// </summary>
		internal static GameObject Clone(GameObject aSource, Vector3 aPosition, Quaternion aRotation)
		{
			pDefer++;
			GameObject tCopy;
			try
			{
				Dictionary<Object, Object> tMap = new Dictionary<Object, Object>();
				List<Component> tAdded = new List<Component>();
				tCopy = CloneTree(aSource, null, tMap, tAdded);
				tCopy.name = aSource.name + "(Clone)";
				tCopy.transform.position = aPosition;
				tCopy.transform.rotation = aRotation;
				foreach (KeyValuePair<Object, Object> tPair in tMap)
				{
					if (tPair.Key is Component && !(tPair.Key is Transform)) { CopyFields(tPair.Key, tPair.Value, tMap); }
				}
				foreach (Component tComponent in tAdded)
				{
					tComponent.OnAdded();
					ComponentAdded(tComponent);
				}
			}
			finally
			{
				pDefer--;
			}
			if (pDefer == 0) { FlushWakes(); }
			return tCopy;
		}

		static GameObject CloneTree(GameObject aSource, Transform aParent, Dictionary<Object, Object> aMap, List<Component> anAdded)
		{
			GameObject tCopy = new GameObject(aSource.name);
			tCopy.pActiveSelf = aSource.pActiveSelf;
			tCopy.layer = aSource.layer;
			tCopy.tag = aSource.tag;
			aMap[aSource] = tCopy;
			aMap[aSource.transform] = tCopy.transform;
			if (aParent != null) { tCopy.transform.AttachRaw(aParent); }
			tCopy.transform.localPosition = aSource.transform.localPosition;
			tCopy.transform.localRotation = aSource.transform.localRotation;
			tCopy.transform.localScale = aSource.transform.localScale;
			foreach (Component tComponent in aSource.pComponents)
			{
				if (tComponent is Transform || tComponent.pDestroyed) { continue; }
				Component tNew = (Component)Activator.CreateInstance(tComponent.GetType(), true);
				tNew.pGameObject = tCopy;
				tCopy.pComponents.Add(tNew);
				aMap[tComponent] = tNew;
				anAdded.Add(tNew);
			}
			foreach (Transform tChild in aSource.transform.pChildren)
			{
				CloneTree(tChild.gameObject, tCopy.transform, aMap, anAdded);
			}
			return tCopy;
		}

		static void CopyFields(Object aSource, Object aCopy, Dictionary<Object, Object> aMap)
		{
			for (Type tType = aSource.GetType(); tType != typeof(MonoBehaviour) && tType != typeof(Behaviour) && tType != typeof(Component); tType = tType.BaseType)
			{
				foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity's Instantiate copies only serialized fields (public or marked
					// SerializeField, of serializable types). This stub copies every field not
					// marked NonSerialized, private ones and Dictionary values included, so state
					// that a script set while running carries into the copy.
					if (!tField.IsNotSerialized) { tField.SetValue(aCopy, Remap(tField.GetValue(aSource), aMap)); }
				}
			}
			Behaviour tBehaviour = aSource as Behaviour;
			if (tBehaviour != null && !tBehaviour.enabled) { ((Behaviour)aCopy).SetEnabledQuietly(false); }
		}

		static object Remap(object aValue, Dictionary<Object, Object> aMap)
		{
			Object tObject = aValue as Object;
			if (tObject != null) { return aMap.ContainsKey(tObject) ? aMap[tObject] : tObject; }
			Array tArray = aValue as Array;
			if (tArray != null)
			{
				Array tCopy = (Array)tArray.Clone();
				if (!typeof(Object).IsAssignableFrom(tArray.GetType().GetElementType())) { return tCopy; }
				for (int i = 0; i < tCopy.Length; i++) { tCopy.SetValue(Remap(tCopy.GetValue(i), aMap), i); }
				return tCopy;
			}
			if (aValue != null && aValue.GetType().IsGenericType)
			{
				Type tGeneric = aValue.GetType().GetGenericTypeDefinition();
				if (tGeneric == typeof(List<>) || tGeneric == typeof(Dictionary<,>))
				{
					object tCopy = Activator.CreateInstance(aValue.GetType(), aValue);
					IList tList = tCopy as IList;
					if (tList != null)
					{
						for (int i = 0; i < tList.Count; i++) { tList[i] = Remap(tList[i], aMap); }
					}
					return tCopy;
				}
			}
			return aValue;
		}

		internal static Type FindComponentType(string aName)
		{
			if (pComponentTypes == null || !pComponentTypes.ContainsKey(aName))
			{
				pComponentTypes = new Dictionary<string, Type>();
				foreach (Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] tTypes;
					try { tTypes = tAssembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { tTypes = Array.FindAll(e.Types, t => t != null); }
					foreach (Type tType in tTypes)
					{
						if (typeof(Component).IsAssignableFrom(tType) && !tType.IsAbstract && !pComponentTypes.ContainsKey(tType.Name)) { pComponentTypes[tType.Name] = tType; }
					}
				}
			}
			Type tFound;
			pComponentTypes.TryGetValue(aName, out tFound);
			return tFound;
		}

		/// <summary>
		/// A script method of that name, the most derived one, taking the value when it can, else
		/// nothing.
		/// </summary>
		internal static MethodInfo FindMessageMethod(Type aType, string aName, object aValue)
		{
			MethodInfo tNoArgument = null;
			for (Type tType = aType; tType != null && tType != typeof(MonoBehaviour); tType = tType.BaseType)
			{
				foreach (MethodInfo tMethod in tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (tMethod.Name != aName) { continue; }
					ParameterInfo[] tParameters = tMethod.GetParameters();
					if (tParameters.Length == 1 && aValue != null && tParameters[0].ParameterType.IsInstanceOfType(aValue)) { return tMethod; }
					if (tParameters.Length == 0 && tNoArgument == null) { tNoArgument = tMethod; }
				}
			}
			return tNoArgument;
		}

		static MethodInfo Lifecycle(Type aType, string aName)
		{
			Dictionary<string, MethodInfo> tMethods;
			if (!pMethods.TryGetValue(aType, out tMethods))
			{
				tMethods = new Dictionary<string, MethodInfo>();
				pMethods[aType] = tMethods;
			}
			MethodInfo tFound;
			if (!tMethods.TryGetValue(aName, out tFound))
			{
				for (Type tType = aType; tType != null && tType != typeof(MonoBehaviour) && tFound == null; tType = tType.BaseType)
				{
					foreach (MethodInfo tMethod in tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (tMethod.Name == aName && tMethod.GetParameters().Length <= 1) { tFound = tMethod; break; }
					}
				}
				tMethods[aName] = tFound;
			}
			return tFound;
		}

		static void CallLifecycle(MonoBehaviour aScript, string aName)
		{
			MethodInfo tMethod = Lifecycle(aScript.GetType(), aName);
			if (tMethod == null) { return; }
			object tResult = Call(aScript, tMethod, null);
			IEnumerator tRoutine = tResult as IEnumerator;
			if (tRoutine != null) { StartCoroutine(aScript, tRoutine, null); }
		}

		/// <summary>
		/// An exception in a script is printed and the loop goes on, as in Unity.
		/// </summary>
		internal static object Call(object aTarget, MethodInfo aMethod, object[] anArguments)
		{
			try
			{
				return aMethod.Invoke(aTarget, anArguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour tScript in pScripts.ToArray())
			{
				if (tScript.pStarted || !tScript.pAwoken || tScript.pDestroyed || !tScript.enabled || !tScript.gameObject.activeInHierarchy) { continue; }
				tScript.pStarted = true;
				CallLifecycle(tScript, "Start");
			}
		}

		static void CallAll(string aName)
		{
			foreach (MonoBehaviour tScript in pScripts.ToArray())
			{
				if (!tScript.pStarted || tScript.pDestroyed || !tScript.enabled || !tScript.gameObject.activeInHierarchy) { continue; }
				MethodInfo tMethod = Lifecycle(tScript.GetType(), aName);
				if (tMethod != null) { Call(tScript, tMethod, null); }
			}
		}

		/// <summary>
		/// Sends OnCollisionEnter, OnCollisionStay or OnCollisionExit to the scripts of an object.
		/// </summary>
		internal static void SendCollision(GameObject anObject, string aName, Collision aCollision)
		{
			if (anObject.pDestroyed || !anObject.activeInHierarchy) { return; }
			foreach (Component tComponent in anObject.pComponents.ToArray())
			{
				MonoBehaviour tScript = tComponent as MonoBehaviour;
				// Unity sends collision messages to disabled scripts too, so that a script can
				// enable itself on a hit. This stub skips a disabled script.
				if (tScript == null || tScript.pDestroyed || !tScript.enabled || !tScript.pAwoken) { continue; }
				MethodInfo tMethod = Lifecycle(tScript.GetType(), aName);
				if (tMethod != null) { Call(tScript, tMethod, tMethod.GetParameters().Length == 1 ? new object[] { aCollision } : null); }
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour anOwner, IEnumerator aRoutine, string aMethodName)
		{
			Coroutine tCoroutine = new Coroutine();
			tCoroutine.pOwner = anOwner;
			tCoroutine.pMethodName = aMethodName;
			tCoroutine.pStack.Push(aRoutine);
			pCoroutines.Add(tCoroutine);
			Step(tCoroutine);
			return tCoroutine;
		}

		static void Step(Coroutine aCoroutine)
		{
			while (true)
			{
				IEnumerator tTop = aCoroutine.pStack.Peek();
				bool tMoved;
				try
				{
					tMoved = tTop.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					aCoroutine.pDone = true;
					return;
				}
				if (aCoroutine.pDone) { return; }
				if (!tMoved)
				{
					aCoroutine.pStack.Pop();
					if (aCoroutine.pStack.Count == 0)
					{
						aCoroutine.pDone = true;
						return;
					}
					continue;
				}
				object tYield = tTop.Current;
				IEnumerator tNested = tYield as IEnumerator;
				if (tNested != null)
				{
					aCoroutine.pStack.Push(tNested);
					continue;
				}
				aCoroutine.pWait = tYield;
				aCoroutine.pWaitFrame = Time.frameCount;
				WaitForSeconds tSeconds = tYield as WaitForSeconds;
				if (tSeconds != null) { aCoroutine.pWaitUntil = Time.time + tSeconds.pSeconds; }
				return;
			}
		}

		static bool Ready(Coroutine aCoroutine)
		{
			object tWait = aCoroutine.pWait;
			if (tWait is WaitForSeconds) { return Time.time >= aCoroutine.pWaitUntil - 1e-5f; }
			Coroutine tOther = tWait as Coroutine;
			if (tOther != null) { return tOther.pDone && Time.frameCount > aCoroutine.pWaitFrame; }
			WWW tRequest = tWait as WWW;
			if (tRequest != null) { return tRequest.isDone; }
			return Time.frameCount > aCoroutine.pWaitFrame;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine tCoroutine in pCoroutines.ToArray())
			{
				if (tCoroutine.pDone) { continue; }
				if (tCoroutine.pOwner.pDestroyed)
				{
					tCoroutine.pDone = true;
					continue;
				}
				if (Ready(tCoroutine)) { Step(tCoroutine); }
			}
			pCoroutines.RemoveAll(c => c.pDone);
		}

		internal static void StopCoroutines(MonoBehaviour anOwner, string aMethodName)
		{
			foreach (Coroutine tCoroutine in pCoroutines)
			{
				if (tCoroutine.pOwner == (object)anOwner && (aMethodName == null || tCoroutine.pMethodName == aMethodName)) { tCoroutine.pDone = true; }
			}
		}

		internal static void Invoke(MonoBehaviour anOwner, string aMethodName, float aTime)
		{
			Invocation tInvocation = new Invocation();
			tInvocation.owner = anOwner;
			tInvocation.methodName = aMethodName;
			tInvocation.time = Time.time + aTime;
			pInvocations.Add(tInvocation);
		}

		static void RunInvocations()
		{
			foreach (Invocation tInvocation in pInvocations.ToArray())
			{
				if (tInvocation.owner.pDestroyed)
				{
					pInvocations.Remove(tInvocation);
					continue;
				}
				if (Time.time < tInvocation.time - 1e-5f) { continue; }
				pInvocations.Remove(tInvocation);
				MethodInfo tMethod = FindMessageMethod(tInvocation.owner.GetType(), tInvocation.methodName, null);
				if (tMethod == null) { Debug.LogError("Trying to Invoke method: " + tInvocation.owner.GetType().Name + "." + tInvocation.methodName + " couldn't be called."); }
				else { Call(tInvocation.owner, tMethod, null); }
			}
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> tEntry in pDestroyQueue.ToArray())
			{
				if (Time.time < tEntry.Value - 1e-5f) { continue; }
				pDestroyQueue.Remove(tEntry);
				if (!tEntry.Key.pDestroyed) { tEntry.Key.DestroyNow(); }
			}
			pScripts.RemoveAll(s => s.pDestroyed);
			if (pPendingLevel != null)
			{
				string tLevel = pPendingLevel;
				pPendingLevel = null;
				LoadLevelNow(tLevel, pPendingAdditive);
			}
		}

		internal static void RequestLevel(string aName, bool anAdditive)
		{
			pPendingLevel = aName;
			pPendingAdditive = anAdditive;
		}

		/// <summary>
		/// Ends every object not kept by DontDestroyOnLoad (unless additive), then builds the scene.
		/// </summary>
		static void LoadLevelNow(string aName, bool anAdditive)
		{
			if (!HasScene(aName))
			{
				Debug.LogError("Level '" + aName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!anAdditive)
			{
				foreach (GameObject tObject in pObjects.ToArray())
				{
					if (!tObject.pDestroyed && tObject.transform.parent == null && !tObject.pKeep) { tObject.DestroyNow(); }
				}
				pScripts.RemoveAll(s => s.pDestroyed);
				Application.loadedLevelName = aName;
			}
			Action<string> tBuilder;
			if (!pScenes.TryGetValue(aName, out tBuilder)) { tBuilder = pScenes["*"]; }
			pDefer++;
			try
			{
				tBuilder(aName);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				pDefer--;
			}
			if (pDefer == 0) { FlushWakes(); }
		}
	}

	public static class Time
	{
		static float pDeltaTime;
		static float pTime;
		static float pRealtime;
		static float pTimeScale = 1f;
		static int pFrameCount;
		internal static bool inFixedStep;

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : pDeltaTime; } }
		/// <summary>
		/// Here this is the same unsmoothed, scaled frame delta that deltaTime gives outside a
		/// fixed step, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return pDeltaTime; } }
		public static float time { get { return pTime; } }
		/// <summary>
		/// This grows by the fixed step each frame, not by wall-clock time as in Unity, and it
		/// ignores timeScale, so it stays in step with the simulated frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return pRealtime; } }
		public static int frameCount { get { return pFrameCount; } }
		public static float fixedDeltaTime = 0.02f;

		public static float timeScale
		{
			get { return pTimeScale; }
			set { pTimeScale = Math.Max(0f, value); }
		}

		internal static void BeginFrame(float aRealDelta)
		{
			pFrameCount++;
			pRealtime += aRealDelta;
			pDeltaTime = aRealDelta * pTimeScale;
			pTime += pDeltaTime;
		}

		internal static void Reset()
		{
			pDeltaTime = 0f;
			pTime = 0f;
			pRealtime = 0f;
			pTimeScale = 1f;
			pFrameCount = 0;
			inFixedStep = false;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float pSeconds;

		public WaitForSeconds(float seconds) { pSeconds = seconds; }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Unity marks warnings and errors by their log type, not in the text. Here the type is
		/// written as a prefix on the line stored in Engine.log, where a test can match it.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace); }

		/// <summary>
		/// These draw nothing here, unlike Unity, which shows the lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		static void Write(string aLine)
		{
			Engine.log.Add(aLine);
			if (Engine.echo) { Console.WriteLine(aLine); }
		}
	}
}
