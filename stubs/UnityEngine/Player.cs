// Stand-in for the Unity engine: the player loop itself (objects, messages, coroutines, Invoke, destroys, scenes and the
// filling of serialized fields that scene data does in Unity). Player is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Player
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour target, string method, double at)> _invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<Action> _later = new List<Action>();
		static readonly List<Component> _pendingAwake = new List<Component>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, Type> _concrete = new Dictionary<Type, Type>();
		static readonly HashSet<Type> _filling = new HashSet<Type>();
		static readonly List<Component> _fillStack = new List<Component>();
		static int _suppress, _fillDepth, _frame, _sceneHandle;
		static double _fixedAccumulated;
		internal static string pendingScene;

		// Asked when fill makes a component of this type: true = its placeholder GameObject starts inactive.
		public static Func<Type, bool> StartsInactive;

		// Asked when fill makes a list field: the names of the items that the scene holds in it, one child each; default none.
		public static Func<FieldInfo, IEnumerable<string>> ListItems;

		// Asked by Resources.LoadAll: the names of the assets that a Resources folder holds; default none.
		public static Func<string, IEnumerable<string>> ResourceItems;
		// Asked when fill makes a component of this type: the name of an empty child that its GameObject holds first
		// (a prefab's content wrapper); default none.
		public static Func<Type, string> FirstChild;

		// Whether this is a development build (Debug.isDebugBuild); the host's own setting, off by default.
		public static bool DebugBuild;

		// Every Debug line; each is also written to Console.Out.
		public static event Action<string> Logged;

		public static bool HasQuit { get { return Application.quitting; } }

		public static void Reset()
		{
			foreach (GameObject go in _objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			_objects.Clear();
			_behaviours = null;
			_destroyQueue.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_later.Clear();
			_pendingAwake.Clear();
			_scenes.Clear();
			_filling.Clear();
			_fillStack.Clear();
			_suppress = _fillDepth = _frame = 0;
			_fixedAccumulated = 0;
			pendingScene = null;
			Time.scaledNow = Time.unscaledNow = 0;
			Time.delta = Time.unscaledDelta = 0f;
			Time.timeScale = 1f;
			Application.quitting = false;
			// Random restarts from seed 0 on every Reset, so each run draws the same numbers,
			// whereas Unity seeds its generator differently at each start.
			Random.source = new System.Random(0);
			SceneManager.active = default;
			SceneManager.ClearEvents();
			EventSystems.EventSystem.current = null;
			PlayerPrefs.Load();
		}

		public static void SetDataPaths(string persistentDataPath, string streamingAssetsPath)
		{
			Application.dataPath = persistentDataPath;
			Application.assetsPath = streamingAssetsPath;
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		public static void LoadScene(string name)
		{
			if (!_scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Scene old = SceneManager.active;
			foreach (GameObject go in _objects.ToList())
				if (!go.destroyed && !go.asset && go.transform.parent == null) DestroyNow(go);
			_objects.RemoveAll(go => go.destroyed);
			SceneManager.RaiseUnloaded(old);
			SceneManager.active = new Scene { handle = ++_sceneHandle, sceneName = name, index = _scenes.Keys.ToList().IndexOf(name) };
			_suppress++;
			try
			{
				int before = _objects.Count;
				Call(build);
				foreach (GameObject go in _objects.Skip(before).ToList())
					foreach (Component c in go.components.ToList()) Fill(c);
			}
			finally { _suppress--; }
			FlushAwake();
			SceneManager.RaiseLoaded(old, SceneManager.active);
		}

		public static void Frame()
		{
			_frame++;
			Time.unscaledDelta = Time.Step;
			Time.delta = Time.Step * Time.timeScale;
			// Each frame moves both clocks by a fixed 0.02 seconds, with the scaled clock also
			// multiplied by Time.timeScale, whereas Unity measures the real time a frame took. As
			// a result, RunSeconds(1) runs exactly 50 frames.
			Time.unscaledNow += 0.02;
			Time.scaledNow += 0.02 * Time.timeScale;

			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started || !mb.awoken || !Runs(mb)) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			_fixedAccumulated += 0.02 * Time.timeScale;
			// FixedUpdate runs once for every 0.02 of scaled time. At timeScale 1 that is once a
			// frame. At 0.5 it runs every second frame: 0.01 is left after the first frame and
			// 0.02 is reached on the next. At timeScale 0 it never runs.
			while (_fixedAccumulated >= 0.02 - 1e-6)
			{
				_fixedAccumulated -= 0.02;
				foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Runs(mb)) Send(mb, "FixedUpdate");
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Runs(mb)) Send(mb, "Update");

			List<Action> later = _later.ToList();
			_later.Clear();
			foreach (Action a in later) Call(a);

			foreach (var inv in _invokes.ToList())
			{
				if (inv.at > Time.scaledNow + 1e-6) continue;
				_invokes.Remove(inv);
				if (inv.target.destroyed) continue;
				MethodInfo m = FindMethod(inv.target.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(() => m.Invoke(inv.target, null));
			}

			RunCoroutines(false);
			RunCoroutines(true);

			List<Object> doomed = _destroyQueue.ToList();
			_destroyQueue.Clear();
			foreach (Object o in doomed) DestroyNow(o);
			_objects.RemoveAll(go => go.destroyed);

			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		// A tap on a world object (its collider): one frame with the pointer pressed and released over it.
		public static void Tap(GameObject target)
		{
			Input.tapped = target;
			try { Frame(); }
			finally { Input.tapped = null; }
		}

		public static void RunSeconds(float seconds)
		{
			double until = Time.unscaledNow + seconds;
			while (Time.unscaledNow < until - 1e-6 && !HasQuit) Frame();
		}

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", new object[] { paused }); }

		public static IEnumerable<T> FindAll<T>() where T : Object { return Live(typeof(T), false).Cast<T>().ToList(); }

		// ---- inside the engine ----

		internal static void Log(string line)
		{
			Console.Out.WriteLine(line);
			Logged?.Invoke(line);
		}

		internal static void Call(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Later(Action action) { _later.Add(action); }

		internal static void Register(GameObject go)
		{
			_objects.Add(go);
			_behaviours = null;
		}

		internal static void QueueDestroy(Object o) { _destroyQueue.Add(o); }

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		internal static IEnumerable<Object> Live(Type type, bool activeOnly)
		{
			IEnumerable<GameObject> gos = _objects.Where(go => !go.destroyed && !go.asset && (!activeOnly || go.activeInHierarchy)).ToList();
			if (type == typeof(GameObject)) return gos;
			return gos.SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToList();
		}

		static List<MonoBehaviour> _behaviours;

		static List<MonoBehaviour> Behaviours()
		{
			if (_behaviours == null) _behaviours = _objects.Where(go => !go.destroyed).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
			return _behaviours.ToList();
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy; }

		// Unity's lookup: the most derived class first, any access level.
		static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (_methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			_methods[(type, name, args)] = found;
			return found;
		}

		static void Send(MonoBehaviour mb, string message, object[] args = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args == null ? 0 : args.Length);
			if (m != null) Call(() => m.Invoke(mb, args));
		}

		internal static void Broadcast(string message, object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.awoken && Runs(mb)) Send(mb, message, args);
		}

		// ---- components, activation ----

		internal static Component AddComponent(GameObject go, Type type, bool fill)
		{
			Component c;
			_suppress++;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
				c.go = go;
				go.components.Add(c);
				_behaviours = null;
				_pendingAwake.Add(c);
				foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
					if (!go.components.Any(x => req.m_Type0.IsInstanceOfType(x))) AddComponent(go, req.m_Type0, fill);
				if (fill && go.transform.childCount == 0 && FirstChild?.Invoke(type) is string first) Child(go, first);
				if (fill) Fill(c);
			}
			finally { _suppress--; }
			FlushAwake();
			return c;
		}

		internal static Component GetComponent(GameObject go, Type type)
		{
			// Unity's GetComponent gives null when no component of the type is present. On a
			// placeholder GameObject this stub instead adds a new component of a concrete matching
			// type and returns it.
			return go.components.FirstOrDefault(c => type.IsInstanceOfType(c)) ?? AddIfPlaceholder(go, type);
		}

		// A placeholder stands for prefab or scene data: it holds whatever component it is asked for.
		internal static Component AddIfPlaceholder(GameObject go, Type type)
		{
			if (!go.placeholder || go.destroyed || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)
				|| type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)) return null;
			Type concrete = Concrete(type);
			return concrete == null ? null : AddComponent(go, concrete, true);
		}

		static void FlushAwake()
		{
			while (_suppress == 0 && _pendingAwake.Count > 0)
			{
				List<Component> list = _pendingAwake.ToList();
				_pendingAwake.Clear();
				foreach (Component c in list)
					if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Awaken(mb);
			}
		}

		static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, "Awake");
			if (Runs(mb)) Send(mb, "OnEnable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.destroyed) return;
			bool was = go.activeInHierarchy;
			go.activeFlag = value;
			ActiveChanged(go, was);
		}

		static IEnumerable<GameObject> Reached(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeFlag)
					foreach (GameObject g in Reached(child.gameObject)) yield return g;
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (GameObject g in Reached(go).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.destroyed) continue;
					if (now)
					{
						if (!mb.awoken)
						{
							if (_suppress > 0) _pendingAwake.Add(mb);
							else Awaken(mb);
						}
						else if (Runs(mb)) Send(mb, "OnEnable");
					}
					else
					{
						if (mb.awoken && mb.enabledFlag) Send(mb, "OnDisable");
						StopCoroutines(mb);
					}
				}
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledFlag == value) return;
			b.enabledFlag = value;
			if (b is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, value ? "OnEnable" : "OnDisable");
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			_behaviours = null;
			if (o is GameObject go)
			{
				List<GameObject> all = Subtree(go).ToList();
				foreach (GameObject g in all)
					if (g.activeInHierarchy)
						foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
							if (mb.awoken && mb.enabledFlag) Send(mb, "OnDisable");
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					{
						StopCoroutines(mb);
						if (mb.awoken) Send(mb, "OnDestroy");
					}
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				// Unity refuses to destroy a Transform and logs an error, but here the call just
				// returns with no message.
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken && Runs(mb)) Send(mb, "OnDisable");
					StopCoroutines(mb);
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = mb };
			if (mb.destroyed || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in _coroutines) if (co.owner == mb) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingOn = y;
				co.waitFrame = _frame;
				if (y is WaitForSeconds ws) co.resumeAt = Time.scaledNow + ws.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.waitingOn;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.waitFrame == _frame && !(y is Coroutine)) return false;
			if (y is WaitForSeconds) return Time.scaledNow >= co.resumeAt - 1e-6;
			if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (y is Coroutine other) return other.done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				bool ready;
				try { ready = Ready(co, endOfFrame); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					continue;
				}
				if (!ready) continue;
				co.waitingOn = null;
				Advance(co);
			}
			_coroutines.RemoveAll(co => co.done);
		}

		internal static void Invoke(MonoBehaviour mb, string method, float delay) { _invokes.Add((mb, method, Time.scaledNow + delay)); }

		// ---- lookups that make what the scene would have held ----

		internal static Object FindOrMake(Type type)
		{
			Object found = Live(type, true).FirstOrDefault();
			if (found != null) return found;
			if (type == typeof(GameObject)) return new GameObject("GameObject") { placeholder = true };
			if (!typeof(Component).IsAssignableFrom(type) || Concrete(type) == null) return null;
			GameObject go = new GameObject(type.Name) { placeholder = true };
			return AddIfPlaceholder(go, type);
		}

		static Type Concrete(Type type)
		{
			if (_concrete.TryGetValue(type, out Type c)) return c;
			if (!type.IsAbstract && !type.ContainsGenericParameters) c = type;
			else
			{
				IEnumerable<Type> candidates = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
				{
					try { return a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
				});
				c = candidates.Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).OrderBy(t => t.FullName).FirstOrDefault();
			}
			_concrete[type] = c;
			return c;
		}

		internal static Object Asset(Type type)
		{
			Type concrete = Concrete(type);
			if (concrete == null) return null;
			Object asset = (Object)Activator.CreateInstance(concrete, true);
			asset.name = concrete.Name;
			return asset;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static bool IsEngineType(Type t) { return t.Assembly == EngineAssembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static Type ObjectListItem(Type t)
		{
			if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>)) return null;
			Type item = t.GetGenericArguments()[0];
			return typeof(Object).IsAssignableFrom(item) ? item : null;
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name) { placeholder = true };
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// Gives every serialized reference field still null what the scene or prefab would have held.
		internal static void Fill(Component c)
		{
			Type ct = c.GetType();
			// Unity leaves a serialized reference with nothing assigned as null, but this stub
			// fills it. The exceptions are fills nested more than 12 deep and a type already being
			// filled further up the chain; their fields stay null.
			if (_fillDepth >= 12 || !_filling.Add(ct)) return;
			_fillDepth++;
			_suppress++;
			_fillStack.Add(c);
			try
			{
				for (Type t = ct; t != null && !IsEngineType(t); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Declared))
						if (IsSerialized(f) && f.GetValue(c) == null) Call(() => FillField(c, f));
			}
			finally
			{
				_fillStack.Remove(c);
				_suppress--;
				_fillDepth--;
				_filling.Remove(ct);
			}
		}

		static void FillField(Component c, FieldInfo f)
		{
			Type ft = f.FieldType;
			Type item = ObjectListItem(ft);
			if (item == null)
			{
				Make(c, f, ft, f.Name);
				return;
			}
			IList list = (IList)Activator.CreateInstance(ft);
			f.SetValue(c, list);
			foreach (string name in ListItems?.Invoke(f) ?? Enumerable.Empty<string>())
			{
				object made = Make(c, null, item, name);
				// A transform in a list is one of the scene's spots: an empty object, with no other component.
				if (made is Transform spot) spot.gameObject.placeholder = false;
				list.Add(made);
			}
		}

		// What the scene holds for a reference of type ft named name, set on f where there is one.
		static object Make(Component c, FieldInfo f, Type ft, string name)
		{
			object value = null;
			if (ft == typeof(GameObject)) value = Child(c.go, name);
			else if (typeof(Transform).IsAssignableFrom(ft)) value = Child(c.go, name).transform;
			else if (typeof(Component).IsAssignableFrom(ft))
			{
				// A reference back to an object that holds this one is that object, as in the scene.
				value = f == null ? null : _fillStack.LastOrDefault(a => a != c && ft.IsInstanceOfType(a));
				Type concrete = Concrete(ft);
				if (value != null || concrete == null)
				{
					if (value != null) f.SetValue(c, value);
					return value;
				}
				GameObject child = Child(c.go, name);
				if (StartsInactive != null && StartsInactive(concrete)) child.activeFlag = false;
				value = AddComponent(child, concrete, true);
			}
			else if (typeof(Object).IsAssignableFrom(ft) && (value = Asset(ft)) != null) ((Object)value).name = name;
			if (value != null && f != null) f.SetValue(c, value);
			return value;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject result;
			_suppress++;
			try
			{
				result = CloneTree(root, map);
				result.name = root.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component src)
					{
						CopyFields(src, pair.Value, src.GetType(), map, false);
						if (src is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
					}
				if (parent != null) result.transform.SetParent(parent, false);
				if (placed)
				{
					result.transform.position = position;
					result.transform.rotation = rotation;
				}
				foreach (GameObject go in Subtree(result).ToList())
					foreach (Component c in go.components.ToList()) Fill(c);
			}
			finally { _suppress--; }
			FlushAwake();
			return original is GameObject ? result : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, placeholder = src.placeholder, activeFlag = src.activeFlag };
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				_behaviours = null;
				_pendingAwake.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentT = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		// Unity copies what it serializes: every field of an engine type, the serialized fields of a script (or of
		// another library's stand-in).
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, bool all)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = all || IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || !engine && !IsSerialized(f) || t == typeof(Transform) && f.Name == "parentT") continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is IList list && ObjectListItem(value.GetType()) != null)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
