// Stand-in for the Unity engine's player loop: the scene, messages as Unity sends them
// (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines,
// Instantiate as a deep copy, Destroy at the end of the frame, scenes and prefabs that the
// player registers. Internal: only the player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine{

	/// <summary>
	/// Drives a scene as Unity's player loop does: roots holds the top-level GameObjects, a
	/// behaviour gets Awake and then OnEnable once its object is live and active, and each Frame
	/// sends Start, Update, LateUpdate and OnGUI to the behaviours gathered at its start, steps
	/// coroutines after Update and after OnGUI, then runs queued destroys and any pending level
	/// load. Messages are looked up by reflection and cached, and an exception thrown inside one is
	/// logged, not passed on. Instantiate first builds the copied hierarchy, then copies fields
	/// through a map from originals to copies, so references inside the hierarchy point at the new
	/// objects while other Objects stay shared. While a scene builds, loading holds back activation
	/// until building ends.
	/// </summary>
	internal static class Engine{
		internal const float frameTime = 1f / 30f;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static bool buildingAssets;
		internal static bool loading;
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		internal static Action quit;

		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int parameters){
			if(!methods.TryGetValue((type, name, parameters), out MethodInfo found)){
				for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType){
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						if(m.Name == name && m.GetParameters().Length == parameters){
							found = m;
							break;
							}
						}
					}
				methods[(type, name, parameters)] = found;
				}
			return found;
			}

		internal static void Send(Behaviour b, string message){
			if(!(b is MonoBehaviour)){
				return;
				}
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if(m == null){
				return;
				}
			try{
				object result = m.Invoke(b, null);
				if(result is IEnumerator routine){
					StartCoroutine((MonoBehaviour)b, routine);
					}
				}
			catch(TargetInvocationException e){
				Debug.LogException(e.InnerException);
				}
			}

		internal static IEnumerable<GameObject> AllObjects(){
			List<GameObject> result = new List<GameObject>();
			foreach(GameObject root in roots.ToArray()){
				Collect(root.transform, result);
				}
			return result;
			}
		private static void Collect(Transform t, List<GameObject> result){
			result.Add(t.gameObject);
			foreach(Transform child in t.children.ToArray()){
				Collect(child, result);
				}
			}

		internal static bool PathEndsWith(Transform t, string path, bool absolute){
			string[] parts = path.Split('/');
			for(int i = parts.Length - 1; i >= 0; i--){
				if(t == null || t.gameObject.name != parts[i]){
					return false;
					}
				t = t.parent;
				}
			return !absolute || t == null;
			}

		// ---- activation ----

		internal static void Added(Component c){
			if(c is Behaviour b && !loading && c.gameObject.live){
				Enable(b);
				}
			}
		private static void Enable(Behaviour b){
			if(!b.awoken){
				b.awoken = true;
				Send(b, "Awake");
				}
			if(b.enabledValue && !b.onEnableSent && !b.destroyed && b.gameObject.activeInHierarchy){
				b.onEnableSent = true;
				Send(b, "OnEnable");
				}
			}
		internal static void Activate(GameObject go){
			if(loading || !go.live){
				return;
				}
			foreach(Component c in go.components.ToArray()){
				if(c is Behaviour b && !b.destroyed && go.activeInHierarchy){
					Enable(b);
					}
				}
			foreach(Transform child in go.transform.children.ToArray()){
				Activate(child.gameObject);
				}
			}
		internal static void Deactivate(GameObject go){
			foreach(Component c in go.components.ToArray()){
				if(c is Behaviour b && b.onEnableSent){
					b.onEnableSent = false;
					coroutines.RemoveAll(r => r.owner == b);
					Send(b, "OnDisable");
					}
				}
			foreach(Transform child in go.transform.children.ToArray()){
				if(child.gameObject.activeSelf){
					Deactivate(child.gameObject);
					}
				}
			}

		// ---- destruction ----

		internal static void DestroyNow(Object obj){
			if((object)obj == null || obj.destroyed){
				return;
				}
			if(obj is GameObject go){
				if(go.activeInHierarchy && !go.isAsset){
					Deactivate(go);
					}
				DestroyHierarchy(go);
				Transform t = go.transform;
				if(t.parentValue != null){
					t.parentValue.children.Remove(t);
					}
				roots.Remove(go);
				}
			else if(obj is Component c && !(c is Transform)){
				if(c is Behaviour b){
					if(b.onEnableSent){
						b.onEnableSent = false;
						Send(b, "OnDisable");
						}
					if(b.awoken){
						Send(b, "OnDestroy");
						}
					coroutines.RemoveAll(r => r.owner == b);
					}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				}
			else if(!(obj is Component)){
				obj.destroyed = true;
				}
			}
		private static void DestroyHierarchy(GameObject go){
			foreach(Component c in go.components.ToArray()){
				if(c is Behaviour b && b.awoken){
					Send(b, "OnDestroy");
					coroutines.RemoveAll(r => r.owner == b);
					}
				}
			foreach(Transform child in go.transform.children.ToArray()){
				DestroyHierarchy(child.gameObject);
				}
			go.destroyed = true;
			foreach(Component c in go.components){
				c.destroyed = true;
				}
			}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine){
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
			}
		private static void Advance(Coroutine c){
			try{
				while(c.stack.Count > 0){
					IEnumerator top = c.stack.Peek();
					if(top.MoveNext()){
						if(top.Current is IEnumerator nested){
							c.stack.Push(nested);
							continue;
							}
						c.waitingFor = top.Current;
						c.yieldFrame = Time.frameCount;
						return;
						}
					c.stack.Pop();
					}
				}
			catch(Exception e){
				Debug.LogException(e);
				}
			c.done = true;
			coroutines.Remove(c);
			}
		private static void StepCoroutines(bool endOfFrame){
			foreach(Coroutine c in coroutines.ToArray()){
				if(c.done || !coroutines.Contains(c)){
					continue;
					}
				if(c.owner.destroyed || !c.owner.gameObject.activeInHierarchy){
					coroutines.Remove(c);
					continue;
					}
				bool atEnd = c.waitingFor is WaitForEndOfFrame;
				if(atEnd != endOfFrame || (!atEnd && c.yieldFrame >= Time.frameCount)){
					continue;
					}
				if(c.waitingFor is YieldInstruction y && y.keepWaiting){
					continue;
					}
				Advance(c);
				}
			}

		// ---- instantiate ----

		private static readonly HashSet<string> bookkeeping = new HashSet<string>{
			"go", "parentValue", "children", "awoken", "started", "onEnableSent", "destroyed", "destroyQueued", "components", "isAsset", "nameValue"
			};

		internal static Object Instantiate(Object original, Transform parent){
			if(original == null){
				throw new ArgumentException("The Object you want to instantiate is null.");
				}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if(source == null){
				return CloneAsset(original);
				}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool wasBuilding = buildingAssets;
			buildingAssets = true;
			GameObject copy = CloneObjects(source, map);
			buildingAssets = wasBuilding;
			foreach(KeyValuePair<object, object> pair in map){
				if(pair.Key is Component from){
					CopyFields(from, pair.Value, map, 0);
					}
				}
			foreach(object o in map.Values){
				((o as GameObject) ?? ((Component)o).gameObject).isAsset = false;
				}
			copy.name = source.name + "(Clone)";
			roots.Add(copy);
			if(parent != null){
				copy.transform.SetParent(parent, false);
				}
			Activate(copy);
			return (Object)map[original];
			}
		private static GameObject CloneObjects(GameObject source, Dictionary<object, object> map){
			GameObject copy = new GameObject(source.name, source.transform is RectTransform);
			copy.activeSelfValue = source.activeSelfValue;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach(Component c in source.components){
				if(c is Transform){
					continue;
					}
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
				}
			foreach(Transform child in source.transform.children){
				GameObject childCopy = CloneObjects(child.gameObject, map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
				}
			return copy;
			}
		private static Object CloneAsset(Object original){
			Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			copy.name = original.name + "(Clone)";
			return copy;
			}
		private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth){
			for(Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType){
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					if(engineType ? bookkeeping.Contains(f.Name) && f.DeclaringType.Namespace == "UnityEngine" && IsCore(f.DeclaringType) : !Serialized(f)){
						continue;
						}
					f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
					}
				}
			}
		private static bool IsCore(Type t){
			return t == typeof(Object) || t == typeof(GameObject) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(Transform);
			}
		private static bool Serialized(FieldInfo f){
			if(f.IsNotSerialized || f.IsInitOnly || f.IsLiteral){
				return false;
				}
			if(!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null){
				return false;
				}
			return SerializableType(f.FieldType);
			}
		private static bool SerializableType(Type t){
			if(t.IsArray){
				return SerializableType(t.GetElementType());
				}
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)){
				return SerializableType(t.GetGenericArguments()[0]);
				}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
				|| (t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (t.IsSerializable || t.Assembly == typeof(Engine).Assembly));
			}
		private static object CloneValue(object value, Dictionary<object, object> map, int depth){
			if(value == null || value is string || value.GetType().IsValueType){
				return value;
				}
			if(value is Object o){
				return map.TryGetValue(o, out object mapped) ? mapped : o;
				}
			if(depth > 8){
				return value;
				}
			if(value is Array array){
				Array copy = (Array)array.Clone();
				for(int i = 0; i < copy.Length; i++){
					copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
					}
				return copy;
				}
			if(value is Delegate d){
				if(d.Target != null && map.TryGetValue(d.Target, out object target)){
					return Delegate.CreateDelegate(d.GetType(), target, d.Method);
					}
				return d;
				}
			if(value is IList list && value.GetType().IsGenericType){
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list){
					copy.Add(CloneValue(item, map, depth + 1));
					}
				return copy;
				}
			Type type = value.GetType();
			if(type.IsSerializable || type.Assembly == typeof(Engine).Assembly){
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyAll(value, copy, map, depth + 1);
				return copy;
				}
			return value;
			}
		private static void CopyAll(object from, object to, Dictionary<object, object> map, int depth){
			for(Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType){
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
					}
				}
			}

		// ---- frames and scenes ----

		internal static void LoadScene(string name){
			if(!scenes.TryGetValue(name, out Action build)){
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
				}
			foreach(GameObject root in roots.ToArray()){
				DestroyNow(root);
				}
			Application.loadedLevelNameValue = name;
			List<GameObject> before = new List<GameObject>(roots);
			loading = true;
			try{
				build();
				}
			finally{
				loading = false;
				}
			foreach(GameObject root in roots.ToArray()){
				if(!before.Contains(root)){
					Activate(root);
					}
				}
			}

		private static List<Behaviour> LiveBehaviours(){
			List<Behaviour> result = new List<Behaviour>();
			foreach(GameObject go in AllObjects()){
				if(go.live){
					foreach(Component c in go.components){
						if(c is MonoBehaviour b){
							result.Add(b);
							}
						}
					}
				}
			return result;
			}
		private static bool Runs(Behaviour b){
			return !b.destroyed && b.enabledValue && b.gameObject.live;
			}

		/// <summary>
		/// A frame here has no fixed-time step and sends no FixedUpdate, unlike Unity, which runs
		/// FixedUpdate on its fixed timestep, zero or more times a frame, before Update.
		/// </summary>
		internal static void Frame(){
			Time.Advance();
			List<Behaviour> live = LiveBehaviours();
			foreach(Behaviour b in live){
				if(!b.started && b.awoken && Runs(b)){
					b.started = true;
					Send(b, "Start");
					}
				}
			foreach(Behaviour b in live){
				if(b.started && Runs(b)){
					Send(b, "Update");
					}
				}
			StepCoroutines(false);
			foreach(Behaviour b in live){
				if(b.started && Runs(b)){
					Send(b, "LateUpdate");
					}
				}
			// OnGUI is sent once a frame here, while Unity calls it at least twice a frame, for
			// its Layout and Repaint events, and again for each input event.
			foreach(Behaviour b in live){
				if(b.started && Runs(b)){
					Send(b, "OnGUI");
					}
				}
			StepCoroutines(true);
			foreach(Object o in destroyQueue.ToArray()){
				DestroyNow(o);
				}
			destroyQueue.Clear();
			Input.EndFrame();
			if(pendingLevel != null){
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
				if(pendingOperation != null){
					pendingOperation.isDoneValue = true;
					pendingOperation = null;
					}
				}
			}
		}
	}
