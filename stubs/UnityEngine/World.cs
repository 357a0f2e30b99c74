// Stand-in for the Unity 4 engine: the scene and player loop behind the public types (lifecycle messages,
// coroutines, Invoke timers, Destroy, Instantiate, level loading, the frame order of Host.Step).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Keeps one static scene: lists of live objects, behaviours, ticking components, coroutines,
	/// Invoke timers, pending destroys and queued level loads, plus a per-type cache of message
	/// methods found by reflection. Step runs a frame in a fixed order: tick audio and animation,
	/// send Start to newly live behaviours, then Update, coroutines, Invokes, LateUpdate and OnGUI,
	/// then deferred destroys, queued loads, destroys again, and finally compact the lists. Changes
	/// to components or activation go through Reconcile, which sends Awake and then OnEnable or
	/// OnDisable. While m_BuildDepth is above zero, as inside Build, that work waits until the
	/// outermost Build ends and reconciles every root. Reset empties all of it and marks what it
	/// held as destroyed.
	/// </summary>
	internal static class World
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public double m_Time;
			public float m_Rate;
			public bool m_Cancelled;
		}

		sealed class PendingLoad
		{
			public string m_Name;
			public bool m_Additive;
			public AsyncOperation m_Operation;
		}

		const BindingFlags c_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const BindingFlags c_Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static List<GameObject> m_Objects = new List<GameObject>();
		static List<MonoBehaviour> m_Behaviours = new List<MonoBehaviour>();
		static List<Component> m_Tickers = new List<Component>();
		static List<Coroutine> m_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> m_Invokes = new List<InvokeEntry>();
		static List<Object> m_PendingDestroy = new List<Object>();
		static List<PendingLoad> m_PendingLoads = new List<PendingLoad>();
		static Dictionary<string, Action> m_Levels = new Dictionary<string, Action>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> m_MethodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static int m_BuildDepth;
		internal static int m_Frame;
		internal static bool m_InOnGUI;

		// ---- registration ----

		internal static void RegisterObject(GameObject go) { m_Objects.Add(go); }

		internal static void AttachComponent(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour) m_Behaviours.Add((MonoBehaviour)c);
			if (c is AudioSource || c is Animation) m_Tickers.Add(c);
		}

		internal static Component CreateComponent(Type type)
		{
			return (Component)Activator.CreateInstance(type, true);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
				return null;
			}
			if (!Object.IsAlive(go)) return null;
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// the second and third types that a RequireComponent can name.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type req = rc.m_Type0;
				if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
			}
			Component c = CreateComponent(type);
			AttachComponent(go, c);
			ComponentChanged(c);
			return c;
		}

		internal static void MarkPrefab(GameObject go)
		{
			go.m_IsPrefab = true;
			m_Objects.Remove(go);
			foreach (Component c in go.m_Components)
			{
				c.m_Live = false;
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
			}
			foreach (Transform child in go.m_Transform.m_Children) MarkPrefab(child.m_GameObject);
		}

		internal static void DefineLevel(string name, Action build) { m_Levels[name] = build; }

		// ---- lifecycle ----

		static void CollectTree(GameObject go, List<GameObject> gos)
		{
			gos.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, gos);
		}

		static List<Component> TreeComponents(GameObject go)
		{
			List<GameObject> gos = new List<GameObject>();
			CollectTree(go, gos);
			List<Component> comps = new List<Component>();
			foreach (GameObject g in gos) comps.AddRange(g.m_Components);
			return comps;
		}

		internal static void ComponentChanged(Component c)
		{
			if (m_BuildDepth > 0) return;
			Reconcile(new List<Component> { c });
		}

		internal static void ActivationChanged(GameObject go)
		{
			if (go == null || go.m_IsPrefab) return;
			List<Component> comps = TreeComponents(go);
			HashSet<MonoBehaviour> stopped = new HashSet<MonoBehaviour>();
			foreach (Component c in comps)
			{
				if (c is MonoBehaviour && !c.m_GameObject.activeInHierarchy) stopped.Add((MonoBehaviour)c);
			}
			if (stopped.Count > 0)
			{
				foreach (Coroutine co in m_Coroutines)
				{
					if (stopped.Contains(co.m_Owner)) co.m_Done = true;
				}
			}
			if (m_BuildDepth > 0) return;
			Reconcile(comps);
		}

		// Brings every component to the state its object and enabled flag ask for:
		// Awake once when first active in hierarchy (all first), then OnEnable / OnDisable.
		static void Reconcile(List<Component> comps)
		{
			foreach (Component c in comps)
			{
				if (c.m_Destroyed || c.m_Awoken || !c.m_GameObject.activeInHierarchy) continue;
				c.m_Awoken = true;
				c.EngineAwake();
			}
			foreach (Component c in comps)
			{
				if (c.m_Destroyed) continue;
				bool live = c.m_Awoken && c.m_GameObject.activeInHierarchy && c.WantsLive;
				if (live && !c.m_Live)
				{
					c.m_Live = true;
					c.EngineEnable();
				}
				else if (!live && c.m_Live)
				{
					c.m_Live = false;
					c.EngineDisable();
				}
			}
		}

		static void ReconcileAll()
		{
			List<Component> comps = new List<Component>();
			foreach (GameObject go in m_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) comps.AddRange(TreeComponents(go));
			}
			Reconcile(comps);
		}

		internal static void Build(Action build)
		{
			m_BuildDepth++;
			try
			{
				build();
			}
			finally
			{
				m_BuildDepth--;
				if (m_BuildDepth == 0) ReconcileAll();
			}
		}

		// ---- messages ----

		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!m_MethodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				m_MethodCache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(c_Methods))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static bool Accepts(Type paramType, object value)
		{
			if (value == null) return true;
			return paramType.IsInstanceOfType(value);
		}

		// Calls a message on one behaviour the way Unity does (public or private, anywhere in the class chain).
		// Returns false when the behaviour has no such method.
		internal static bool CallMessage(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo[] methods = FindMethods(mb.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo chosen = null;
			if (hasValue)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && Accepts(ps[0].ParameterType, value)) { chosen = m; break; }
				}
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
				{
					if (m.GetParameters().Length == 0) { chosen = m; break; }
				}
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
				{
					if (Accepts(m.GetParameters()[0].ParameterType, value)) { chosen = m; break; }
				}
			}
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": the parameter does not match");
				return true;
			}
			object[] args = null;
			ParameterInfo[] pars = chosen.GetParameters();
			if (pars.Length == 1)
			{
				object v = value;
				if (v == null && pars[0].ParameterType.IsValueType) v = Activator.CreateInstance(pars[0].ParameterType);
				args = new object[] { v };
			}
			try
			{
				object result = chosen.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException != null ? e.InnerException : e);
			}
			return true;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool found = false;
			if (Object.IsAlive(go) && go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (CallMessage(mb, name, value, hasValue)) found = true;
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		internal static void Broadcast(string name, object value, bool hasValue)
		{
			foreach (MonoBehaviour mb in m_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy) CallMessage(mb, name, value, hasValue);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine routine is null");
				return null;
			}
			if (!Object.IsAlive(owner)) return null;
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			m_Coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in m_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
			}
		}

		static void Resume(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.m_Done) return;
			if (!more)
			{
				co.m_Done = true;
				foreach (Coroutine waiter in co.m_Waiters.ToArray())
				{
					if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, co)) Resume(waiter);
				}
				return;
			}
			object y = co.m_Routine.Current;
			co.m_Wait = y;
			co.m_ResumeFrame = m_Frame + 1;
			if (y is WaitForSeconds)
			{
				co.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is IEnumerator)
			{
				Coroutine child = StartCoroutine(co.m_Owner, (IEnumerator)y);
				co.m_Wait = child;
				if (child != null && !child.m_Done) child.m_Waiters.Add(co);
			}
			else if (y is Coroutine)
			{
				Coroutine child = (Coroutine)y;
				if (!child.m_Done) child.m_Waiters.Add(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			object y = co.m_Wait;
			if (y is Coroutine) return ((Coroutine)y).m_Done;
			if (m_Frame < co.m_ResumeFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.m_WaitUntil - 1e-5f;
			if (y is WWW) return ((WWW)y).isDone;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!Object.IsAlive(co.m_Owner)) { co.m_Done = true; continue; }
				if (Ready(co)) Resume(co);
			}
			m_Coroutines.RemoveAll(delegate(Coroutine c) { return c.m_Done; });
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.m_Owner = owner;
			e.m_Method = method;
			e.m_Time = Time.m_Time + delay;
			e.m_Rate = rate;
			m_Invokes.Add(e);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in m_Invokes.ToArray())
			{
				if (e.m_Cancelled) continue;
				if (!Object.IsAlive(e.m_Owner)) { e.m_Cancelled = true; continue; }
				if (e.m_Time > Time.m_Time + 1e-5) continue;
				if (e.m_Rate < 0f) e.m_Cancelled = true;
				else e.m_Time += e.m_Rate > 0f ? e.m_Rate : Time.deltaTime;
				bool found = false;
				foreach (MethodInfo m in FindMethods(e.m_Owner.GetType(), e.m_Method))
				{
					if (m.GetParameters().Length == 0) { found = true; break; }
				}
				if (found) CallMessage(e.m_Owner, e.m_Method, null, false);
				else Debug.LogError("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_Method + " couldn't be called.");
			}
			m_Invokes.RemoveAll(delegate(InvokeEntry x) { return x.m_Cancelled; });
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			m_PendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> gos = new List<GameObject>();
				CollectTree(go, gos);
				List<Component> comps = new List<Component>();
				foreach (GameObject g in gos) comps.AddRange(g.m_Components);
				foreach (Component c in comps)
				{
					if (c.m_Live && !c.m_Destroyed) { c.m_Live = false; c.EngineDisable(); }
				}
				foreach (Component c in comps)
				{
					if (c.m_Awoken && !c.m_Destroyed) c.EngineDestroy();
				}
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				foreach (GameObject g in gos)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (comp.m_Live) { comp.m_Live = false; comp.EngineDisable(); }
				if (comp.m_Awoken) comp.EngineDestroy();
				comp.m_GameObject.m_Components.Remove(comp);
				comp.m_Destroyed = true;
				return;
			}
			obj.m_Destroyed = true;
		}

		static void RunPendingDestroys()
		{
			while (m_PendingDestroy.Count > 0)
			{
				Object[] due = m_PendingDestroy.ToArray();
				m_PendingDestroy.Clear();
				foreach (Object o in due) DestroyNow(o);
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).m_GameObject;
			if (go != null) go.m_Transform.root.m_GameObject.m_DontDestroyOnLoad = true;
		}

		// ---- levels ----

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			PendingLoad p = new PendingLoad();
			p.m_Name = name;
			p.m_Additive = additive;
			p.m_Operation = new AsyncOperation(false);
			m_PendingLoads.Add(p);
			return p.m_Operation;
		}

		static void RunPendingLoads()
		{
			if (m_PendingLoads.Count == 0) return;
			PendingLoad[] loads = m_PendingLoads.ToArray();
			m_PendingLoads.Clear();
			foreach (PendingLoad p in loads)
			{
				Action build;
				if (p.m_Name == null || !m_Levels.TryGetValue(p.m_Name, out build))
				{
					Debug.LogError("Level '" + p.m_Name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
					p.m_Operation.m_Done = true;
					continue;
				}
				if (!p.m_Additive)
				{
					foreach (GameObject go in m_Objects.ToArray())
					{
						if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
					}
					Application.m_LoadedLevelName = p.m_Name;
				}
				try
				{
					Build(build);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				p.m_Operation.m_Done = true;
			}
		}

		// ---- queries ----

		internal static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in m_Objects)
				{
					if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			bool rooted = name.StartsWith("/");
			List<string> parts = new List<string>();
			foreach (string s in name.Split('/')) { if (s.Length > 0) parts.Add(s); }
			if (parts.Count == 0) return null;
			foreach (GameObject go in m_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy || go.name != parts[parts.Count - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Count - 1; i >= 0; i--)
				{
					if (t == null || t.name != parts[i]) { ok = false; break; }
					t = t.m_Parent;
				}
				if (ok && (!rooted || t == null)) return go;
			}
			return null;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in m_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c)) list.Add(c);
				}
			}
			// Typed like Unity's, so that a cast to T[] works.
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
			list.CopyTo(result);
			return result;
		}

		internal static IEnumerable<Camera> Cameras()
		{
			foreach (GameObject go in m_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (c is Camera && ((Camera)c).m_Enabled) yield return (Camera)c;
				}
			}
		}

		internal static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in m_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (c is Collider && ((Collider)c).m_Enabled) yield return (Collider)c;
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			Component srcComp = original as Component;
			GameObject srcGo = srcComp != null ? srcComp.m_GameObject : original as GameObject;
			if (srcGo == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(srcGo, null, map, sources);
			foreach (Component src in sources)
			{
				Component dst = (Component)map[src];
				if (src is MonoBehaviour)
				{
					((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
					CopySerialized(src, dst, src.GetType(), typeof(MonoBehaviour), map, 0);
				}
				else
				{
					for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(c_Fields))
						{
							object v = f.GetValue(src);
							object m;
							if (v is Object && map.TryGetValue(v, out m)) v = m;
							f.SetValue(dst, v);
						}
					}
					dst.AfterClone(src);
				}
			}
			clone.name = srcGo.name + "(Clone)";
			Transform ct = clone.m_Transform;
			ct.m_LocalPosition = place ? position : srcGo.m_Transform.position;
			ct.m_LocalRotation = place ? rotation : srcGo.m_Transform.rotation;
			if (m_BuildDepth == 0) Reconcile(TreeComponents(clone));
			return srcComp != null ? (Object)map[srcComp] : clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_Transform.CopyFrom(src.m_Transform);
			if (parent != null) go.m_Transform.SetParentRaw(parent);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component n = CreateComponent(c.GetType());
				AttachComponent(go, n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in src.m_Transform.m_Children.ToArray()) CloneTree(child.m_GameObject, go.m_Transform, map, sources);
			return go;
		}

		// Copies the fields Unity serializes: public or [SerializeField], not static/readonly/const/[NonSerialized].
		static void CopySerialized(object src, object dst, Type type, Type stop, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(c_Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType, true)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			// Reference types from the engine assembly other than AnimationCurve are skipped, so
			// Instantiate does not copy such fields into the clone; Unity also serializes some of
			// them, such as GUIStyle fields.
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || t == typeof(AnimationCurve);
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType)
			{
				return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
			}
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object)
			{
				object m;
				return map.TryGetValue(v, out m) ? m : v;
			}
			Type vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
			if (v is AnimationCurve) return new AnimationCurve(((AnimationCurve)v).keys);
			if (vt.IsValueType && vt.Assembly == typeof(Object).Assembly) return v;
			Array array = v as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (depth >= 7) return vt.IsValueType ? v : null;
			object obj;
			if (vt.IsValueType) obj = Activator.CreateInstance(vt);
			else if (vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) obj = Activator.CreateInstance(vt, true);
			else obj = RuntimeHelpers.GetUninitializedObject(vt);
			CopySerialized(v, obj, vt, null, map, depth + 1);
			return obj;
		}

		// ---- the frame ----

		internal static void Step(float dt)
		{
			m_Frame++;
			Time.m_DeltaTime = dt;
			Time.m_Time += dt;
			Input.BeginFrame();
			GUI.BeginFrame();

			foreach (Component c in m_Tickers.ToArray())
			{
				if (c.m_Live && !c.m_Destroyed) c.Tick(dt);
			}

			bool started = true;
			while (started)
			{
				started = false;
				foreach (MonoBehaviour mb in m_Behaviours.ToArray())
				{
					if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
					{
						mb.m_Started = true;
						started = true;
						CallMessage(mb, "Start", null, false);
					}
				}
			}

			// Behaviours get only Update, LateUpdate and OnGUI in this frame; Unity also sends
			// FixedUpdate on its fixed timestep.
			CallLive("Update");
			RunCoroutines();
			RunInvokes();
			CallLive("LateUpdate");
			m_InOnGUI = true;
			try
			{
				// OnGUI is called once per frame here, whereas Unity calls it once per GUI event,
				// with at least a Layout and a Repaint pass each frame.
				CallLive("OnGUI");
			}
			finally
			{
				m_InOnGUI = false;
			}
			GUI.EndFrame();

			RunPendingDestroys();
			RunPendingLoads();
			RunPendingDestroys();
			Compact();
		}

		// Behaviours enabled during the pass get the message from the next frame on.
		static void CallLive(string message)
		{
			List<MonoBehaviour> live = m_Behaviours.FindAll(delegate(MonoBehaviour mb) { return mb.m_Live && mb.m_Started && !mb.m_Destroyed; });
			foreach (MonoBehaviour mb in live)
			{
				if (mb.m_Live && !mb.m_Destroyed) CallMessage(mb, message, null, false);
			}
		}

		static void Compact()
		{
			m_Objects.RemoveAll(delegate(GameObject go) { return go.m_Destroyed; });
			m_Behaviours.RemoveAll(delegate(MonoBehaviour mb) { return mb.m_Destroyed || (mb.m_GameObject != null && mb.m_GameObject.m_IsPrefab); });
			m_Tickers.RemoveAll(delegate(Component c) { return c.m_Destroyed || (c.m_GameObject != null && c.m_GameObject.m_IsPrefab); });
		}

		internal static void Reset()
		{
			foreach (GameObject go in m_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			foreach (MonoBehaviour mb in m_Behaviours) mb.m_Destroyed = true;
			foreach (Component c in m_Tickers) c.m_Destroyed = true;
			m_Objects.Clear();
			m_Behaviours.Clear();
			m_Tickers.Clear();
			foreach (Coroutine co in m_Coroutines) co.m_Done = true;
			m_Coroutines.Clear();
			m_Invokes.Clear();
			m_PendingDestroy.Clear();
			m_PendingLoads.Clear();
			m_Levels.Clear();
			m_BuildDepth = 0;
			m_Frame = 0;
			m_InOnGUI = false;
		}
	}
}
