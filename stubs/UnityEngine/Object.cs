// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with the messages and coroutines that Unity sends (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine{

	public class Object{
		private string nameValue;
		public virtual string name{get{return nameValue;}set{nameValue = value;}}
		internal bool destroyed;
		internal bool destroyQueued;

		public static bool operator ==(Object a, Object b){
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if(aNull || bNull){
				return aNull && bNull;
				}
			return ReferenceEquals(a, b);
			}
		public static bool operator !=(Object a, Object b){
			return !(a == b);
			}
		public static implicit operator bool(Object o){
			return o != null;
			}
		public override bool Equals(object o){
			return o is Object other ? this == other : o == null && destroyed;
			}
		public override int GetHashCode(){
			return base.GetHashCode();
			}
		public override string ToString(){
			return name + " (" + GetType().FullName + ")";
			}

		public static void Destroy(Object obj){
			if(obj != null){
				obj.destroyQueued = true;
				Engine.destroyQueue.Add(obj);
				}
			}
		/// <summary>
		/// The delay t is ignored and the object is queued exactly as by Destroy(obj), whereas
		/// Unity waits t seconds before destroying it.
		/// </summary>
		public static void Destroy(Object obj, float t){
			Destroy(obj);
			}
		public static void DestroyImmediate(Object obj){
			Engine.DestroyNow(obj);
			}
		/// <summary>
		/// allowDestroyingAssets is ignored here, whereas Unity refuses to destroy an asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets){
			Engine.DestroyNow(obj);
			}
		public static T Instantiate<T>(T original) where T : Object{
			return (T)Engine.Instantiate(original, null);
			}
		public static Object Instantiate(Object original){
			return Engine.Instantiate(original, null);
			}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			Object copy = Engine.Instantiate(original, null);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if(t != null){
				t.position = position;
				t.rotation = rotation;
				}
			return copy;
			}
		public static T FindObjectOfType<T>() where T : Object{
			foreach(GameObject go in Engine.AllObjects()){
				if(go.activeInHierarchy){
					T c = go.GetComponent<T>();
					if(c != null){
						return c;
						}
					}
				}
			return null;
			}
		}

	public class GameObject : Object{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object"){
			}
		public GameObject(string name){
			this.name = name;
			isAsset = Engine.buildingAssets;
			AddTransform(typeof(Transform));
			if(!isAsset){
				Engine.roots.Add(this);
				}
			}
		public GameObject(string name, params Type[] components) : this(name){
			foreach(Type t in components){
				AddComponent(t);
				}
			}
		internal GameObject(string name, bool rect){
			this.name = name;
			isAsset = Engine.buildingAssets;
			AddTransform(rect ? typeof(RectTransform) : typeof(Transform));
			if(!isAsset){
				Engine.roots.Add(this);
				}
			}
		private void AddTransform(Type type){
			Component t = (Component)Activator.CreateInstance(type);
			t.gameObject = this;
			components.Add(t);
			}

		public GameObject gameObject{get{return this;}}
		public Transform transform{get{return (Transform)components[0];}}
		public bool activeSelf{get{return activeSelfValue;}}
		public bool activeInHierarchy{get{
			for(Transform t = transform; t != null; t = t.parent){
				if(!t.gameObject.activeSelfValue){
					return false;
					}
				}
			return !destroyed;
			}}
		internal bool live{get{
			return !isAsset && !destroyed && activeInHierarchy && !transform.root.gameObject.isAsset;
			}}

		public void SetActive(bool value){
			if(activeSelfValue == value){
				return;
				}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if(wasActive && !activeInHierarchy){
				Engine.Deactivate(this);
				}
			else if(!wasActive && activeInHierarchy){
				Engine.Activate(this);
				}
			}

		public Component AddComponent(Type componentType){
			if(componentType == typeof(Transform) || componentType == typeof(RectTransform)){
				if(componentType == typeof(RectTransform) && !(components[0] is RectTransform)){
					Transform old = transform;
					RectTransform rt = new RectTransform();
					rt.gameObject = this;
					rt.CopyFrom(old);
					components[0] = rt;
					return rt;
					}
				return transform;
				}
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			foreach(RequireComponent r in componentType.GetCustomAttributes<RequireComponent>(true)){
				foreach(Type t in new[]{r.m_Type0, r.m_Type1}){
					if(t != null && GetComponent(t) == null){
						AddComponent(t);
						}
					}
				}
			Engine.Added(c);
			return c;
			}
		public T AddComponent<T>() where T : Component{
			return (T)AddComponent(typeof(T));
			}
		public Component GetComponent(Type type){
			foreach(Component c in components){
				if(type.IsInstanceOfType(c) && !c.destroyed){
					return c;
					}
				}
			return null;
			}
		public T GetComponent<T>(){
			return (T)(object)GetComponent(typeof(T));
			}
		public Component GetComponent(string type){
			foreach(Component c in components){
				if(c.GetType().Name == type && !c.destroyed){
					return c;
					}
				}
			return null;
			}
		public T[] GetComponents<T>(){
			List<T> result = new List<T>();
			foreach(Component c in components){
				if(c is T t && !c.destroyed){
					result.Add(t);
					}
				}
			return result.ToArray();
			}
		public T GetComponentInChildren<T>(){
			return transform.GetComponentInChildren<T>();
			}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false){
			return transform.GetComponentsInChildren<T>(includeInactive);
			}
		public void SendMessage(string methodName, object value){
			// Only MonoBehaviours are searched, and a message that no method receives is skipped
			// without a word, whereas Unity's SendMessage by default requires a receiver and logs
			// an error.
			foreach(Component c in components.ToArray()){
				if(c is MonoBehaviour){
					MethodInfo m = Engine.FindMethod(c.GetType(), methodName, 1);
					m?.Invoke(c, new[]{value});
					}
				}
			}

		public static GameObject Find(string name){
			bool path = name.Contains("/");
			foreach(GameObject go in Engine.AllObjects()){
				if(!go.activeInHierarchy){
					continue;
					}
				if(path ? Engine.PathEndsWith(go.transform, name.TrimStart('/'), name.StartsWith("/")) : go.name == name){
					return go;
					}
				}
			return null;
			}
		}

	public class Component : Object{
		internal GameObject go;
		public GameObject gameObject{get{return go;}internal set{go = value;}}
		public Transform transform{get{return go.transform;}}
		public override string name{get{return go.name;}set{go.name = value;}}
		public string tag{get{return go.tag;}set{go.tag = value;}}

		public Component GetComponent(Type type){
			return go.GetComponent(type);
			}
		public T GetComponent<T>(){
			return go.GetComponent<T>();
			}
		public Component GetComponent(string type){
			return go.GetComponent(type);
			}
		public T[] GetComponents<T>(){
			return go.GetComponents<T>();
			}
		public T GetComponentInChildren<T>(){
			foreach(T t in GetComponentsInChildren<T>(false)){
				return t;
				}
			return default(T);
			}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false){
			List<T> result = new List<T>();
			Collect(transform, result, includeInactive);
			return result.ToArray();
			}
		public T[] GetComponentsInChildren<T>(){
			return GetComponentsInChildren<T>(false);
			}
		private static void Collect<T>(Transform t, List<T> result, bool includeInactive){
			if(!includeInactive && !t.gameObject.activeInHierarchy){
				return;
				}
			result.AddRange(t.gameObject.GetComponents<T>());
			foreach(Transform child in t.children){
				Collect(child, result, includeInactive);
				}
			}
		public T GetComponentInParent<T>(){
			for(Transform t = transform; t != null; t = t.parent){
				T c = t.gameObject.GetComponent<T>();
				if(c != null){
					return c;
					}
				}
			return default(T);
			}
		public void SendMessage(string methodName, object value){
			go.SendMessage(methodName, value);
			}
		}

	public class Behaviour : Component{
		internal bool enabledValue = true;
		internal bool awoken, started, onEnableSent;
		public bool enabled{get{return enabledValue;}set{
			if(enabledValue == value){
				return;
				}
			enabledValue = value;
			if(go != null && go.live){
				if(value){
					Engine.Activate(go);
					}
				else if(onEnableSent){
					onEnableSent = false;
					Engine.Send(this, "OnDisable");
					}
				}
			}}
		public bool isActiveAndEnabled{get{return enabledValue && go != null && go.activeInHierarchy;}}
		}

	public class MonoBehaviour : Behaviour{
		public Coroutine StartCoroutine(IEnumerator routine){
			return Engine.StartCoroutine(this, routine);
			}
		public static void print(object message){
			Debug.Log(message);
			}
		}

	public class YieldInstruction{
		internal virtual bool keepWaiting{get{return false;}}
		}

	public sealed class Coroutine : YieldInstruction{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int yieldFrame;
		internal bool done;
		internal override bool keepWaiting{get{return !done;}}
		}

	public sealed class WaitForSeconds : YieldInstruction{
		private readonly float until;
		public WaitForSeconds(float seconds){
			// The wait is timed from construction, whereas Unity times it from when the
			// instruction is yielded, so a cached instance yielded again later waits its full
			// length in Unity and may not wait at all here.
			until = Time.time + seconds;
			}
		internal override bool keepWaiting{get{return Time.time < until;}}
		}

	public sealed class WaitForEndOfFrame : YieldInstruction{
		}

	public class Transform : Component, IEnumerable{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		internal void CopyFrom(Transform other){
			parentValue = other.parentValue;
			if(parentValue != null){
				parentValue.children[parentValue.children.IndexOf(other)] = this;
				}
			children.AddRange(other.children);
			localPositionValue = other.localPositionValue;
			localRotationValue = other.localRotationValue;
			localScale = other.localScale;
			}

		public virtual Vector3 localPosition{get{return localPositionValue;}set{localPositionValue = value;}}
		public virtual Vector3 localScale{get{return localScaleValue;}set{localScaleValue = value;}}
		public Quaternion localRotation{get{return localRotationValue;}set{localRotationValue = value;}}
		public Vector3 localEulerAngles{get{return localRotationValue.eulerAngles;}set{localRotationValue = Quaternion.Euler(value);}}
		public Quaternion rotation{
			get{return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;}
			set{localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;}
			}
		public Vector3 eulerAngles{get{return rotation.eulerAngles;}set{rotation = Quaternion.Euler(value);}}
		public Vector3 lossyScale{get{
			return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
			}}
		public Vector3 position{
			get{return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);}
			set{localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);}
			}
		public Vector3 forward{get{return rotation * Vector3.forward;}}
		public Vector3 right{get{return rotation * Vector3.right;}}
		public Vector3 up{get{return rotation * Vector3.up;}}

		public Vector3 TransformPoint(Vector3 p){
			return position + rotation * Vector3.Scale(lossyScale, p);
			}
		public Vector3 InverseTransformPoint(Vector3 p){
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
			}
		public Vector3 TransformDirection(Vector3 d){
			return rotation * d;
			}

		public Transform parent{get{return parentValue;}set{SetParent(value, true);}}
		public Transform root{get{
			Transform t = this;
			while(t.parentValue != null){
				t = t.parentValue;
				}
			return t;
			}}
		public int childCount{get{return children.Count;}}
		public Transform GetChild(int index){
			return children[index];
			}
		public IEnumerator GetEnumerator(){
			return children.ToArray().GetEnumerator();
			}
		public void SetParent(Transform newParent){
			SetParent(newParent, true);
			}
		public void SetParent(Transform newParent, bool worldPositionStays){
			if(newParent == parentValue){
				return;
				}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if(parentValue != null){
				parentValue.children.Remove(this);
				}
			else{
				Engine.roots.Remove(gameObject);
				}
			parentValue = newParent;
			if(newParent != null){
				newParent.children.Add(this);
				}
			else if(!gameObject.isAsset){
				Engine.roots.Add(gameObject);
				}
			if(worldPositionStays){
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
				}
			bool isActive = gameObject.activeInHierarchy;
			if(wasActive && !isActive){
				Engine.Deactivate(gameObject);
				}
			else if(!wasActive && isActive){
				Engine.Activate(gameObject);
				}
			}
		public void SetAsLastSibling(){
			SetSiblingIndex(int.MaxValue);
			}
		public void SetAsFirstSibling(){
			SetSiblingIndex(0);
			}
		public void SetSiblingIndex(int index){
			List<Transform> list = parentValue?.children;
			// An object with no parent stays where it is, whereas Unity reorders root objects
			// among the scene's roots.
			if(list == null){
				return;
				}
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
			}
		public Transform FindChild(string name){
			return Find(name);
			}
		public Transform Find(string name){
			Transform t = this;
			foreach(string part in name.Split('/')){
				t = t.children.Find(c => c.gameObject.name == part && !c.destroyed);
				if(t == null){
					return null;
					}
				}
			return t;
			}
		}
	}
