// Stand-in for the Unity engine's own part (UnityEngine): the frame loop, message sending, object
// creation, waking and destruction, Instantiate, level loading and the input the host feeds a frame
// at a time. The host (example/, tests) registers levels and templates and calls Frame.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const float fixedStep = 0.02f;

		static List<GameObject> objects = new List<GameObject>();
		static List<GameObject> built;
		static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static List<System.Action> later = new List<System.Action>();
		internal static string pendingLevel;
		internal static int frameCount;
		static float fixedTime;

		internal static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
		internal static List<KeyCode> keys = new List<KeyCode>(), nextKeys = new List<KeyCode>();
		internal static bool mouseDown, nextMouseDown;
		internal static Vector3 mousePosition;
		static Vector3 nextMousePosition;

		public static bool hasQuit;

		#region Host

		public static void RegisterLevel(string name, System.Action build) { levels[name] = build; }
		public static void RegisterResource(string name, Object template) { resources[name] = template; }
		public static void MakeAsset(GameObject root) { root.isAsset = true; }
		public static void Later(System.Action action) { later.Add(action); }
		public static void AddTouch(TouchPhase phase, Vector2 position) { nextTouches.Add(new Touch { phase = phase, position = position }); }
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }

		public static void PressMouse(Vector2 position)
		{
			nextMouseDown = true;
			nextMousePosition = position;
		}

		public static void Frame(float deltaTime)
		{
			frameCount++;
			touches = nextTouches;
			nextTouches = new List<Touch>();
			keys = nextKeys;
			nextKeys = new List<KeyCode>();
			mouseDown = nextMouseDown;
			nextMouseDown = false;
			if (mouseDown) mousePosition = nextMousePosition;

			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			var actions = later.ToArray();
			later.Clear();
			foreach (var action in actions) Guard(action);

			StartNew();

			float frameDelta = Time.deltaTime;
			fixedTime += frameDelta;
			// At most 10 fixed steps of 0.02 run per frame, and the rest carries over: a 0.25
			// frame runs 10 steps and leaves 0.05. Unity instead bounds this catch-up with
			// Time.maximumDeltaTime.
			for (int steps = 0; fixedTime >= fixedStep - 0.0001f && steps < 10; steps++)
			{
				fixedTime -= fixedStep;
				Time.deltaTime = fixedStep;
				Broadcast("FixedUpdate");
				Physics.Step(fixedStep);
			}
			Time.deltaTime = frameDelta;

			Broadcast("Update");
			foreach (var b in Behaviours())
			{
				if (b.destroyed) continue;
				b.RunInvocations();
				if (!b.destroyed && b.gameObject.activeInHierarchy) b.RunCoroutines();
			}
			Broadcast("LateUpdate");
			Renderer.CheckVisibility();

			foreach (var d in destroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}

			if (pendingLevel != null) LoadLevel();
		}

		static void StartNew()
		{
			foreach (var b in Behaviours())
			{
				if (!b.started && b.awoken && b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null, false);
				}
			}
		}

		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			levels.Clear();
			resources.Clear();
			destroys.Clear();
			later.Clear();
			touches.Clear();
			nextTouches.Clear();
			keys.Clear();
			nextKeys.Clear();
			mouseDown = nextMouseDown = false;
			pendingLevel = null;
			hasQuit = false;
			fixedTime = 0f;
			Time.time = 0f;
			Time.timeScale = 1f;
			Application.platform = RuntimePlatform.Android;
			Application.loadedLevelName = string.Empty;
			RenderSettings.skybox = null;
			Physics.contacts.Clear();
		}

		#endregion

		#region Objects

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (built != null) built.Add(go);
		}

		internal static bool IsAsset(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parentTransform)
				if (t.gameObject.isAsset) return true;
			return false;
		}

		internal static IEnumerable<GameObject> Live()
		{
			foreach (var go in objects.ToArray())
				if (!go.destroyed && !IsAsset(go)) yield return go;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (var go in Live())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour b) yield return b;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
		}

		internal static Component AddComponent(GameObject go, System.Type type)
		{
			var c = (Component)System.Activator.CreateInstance(type, true);
			Attach(go, c);
			if (built == null && !IsAsset(go) && go.activeInHierarchy) Wake(c);
			return c;
		}

		static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabledValue && !b.destroyed) Call(b, "OnEnable", null, false);
		}

		static void WakeTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) Wake(c);
			foreach (var child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeValue == value) return;
			var changed = new List<GameObject>();
			if (go.transform.parent == null || go.transform.parent.gameObject.activeInHierarchy) Collect(go, changed);
			go.activeValue = value;
			if (built != null || IsAsset(go)) return;
			foreach (var g in changed)
			{
				if (g.destroyed) continue;
				foreach (var c in g.components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null) continue;
					if (value) Wake(b);
					else
					{
						if (b.awoken && b.enabledValue) Call(b, "OnDisable", null, false);
						b.StopAllCoroutines();
					}
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (var child in go.transform.children)
				if (child.gameObject.activeValue) Collect(child.gameObject, list);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledValue == value) return;
			b.enabledValue = value;
			var m = b as MonoBehaviour;
			if (m != null && m.awoken && built == null && b.gameObject.activeInHierarchy)
				Call(m, value ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.keepOnLoad = true;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
				go.destroyed = true;
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			var component = obj as Component;
			if (component != null && !(component is Transform))
			{
				DestroyComponent(component, component.gameObject.activeInHierarchy);
				component.gameObject.components.Remove(component);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			var b = c as MonoBehaviour;
			if (b != null && b.awoken && !IsAsset(b.gameObject))
			{
				if (active && b.enabledValue) Call(b, "OnDisable", null, false);
				Call(b, "OnDestroy", null, false);
				b.StopAllCoroutines();
				b.CancelInvoke();
			}
			c.destroyed = true;
		}

		static void LoadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (var go in Live())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			destroys.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevelName = name;
			built = new List<GameObject>();
			try
			{
				levels[name]();
			}
			finally
			{
				var list = built;
				built = null;
				foreach (var go in list)
					if (!go.destroyed && !IsAsset(go) && go.activeInHierarchy)
						foreach (var c in go.components.ToArray()) Wake(c);
			}
			// A loaded level starts before any input reaches it, as in Unity's first frame after the load.
			StartNew();
		}

		#endregion

		#region Instantiate

		internal static Object Instantiate(Object original)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = Copy(source, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.transform.localPositionValue = source.transform.position;
			copy.transform.localRotationValue = source.transform.rotation;
			copy.transform.localScaleValue = source.transform.lossyScale;
			if (built == null) WakeTree(copy);
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeValue = source.activeValue;
			map[source] = copy;
			var t = copy.transform;
			map[source.transform] = t;
			t.localPositionValue = source.transform.localPositionValue;
			t.localRotationValue = source.transform.localRotationValue;
			t.localScaleValue = source.transform.localScaleValue;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)System.Activator.CreateInstance(c.GetType(), true);
				Attach(copy, cc);
				map[c] = cc;
			}
			foreach (var child in source.transform.children) Copy(child.gameObject, t, map);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour)) continue;
				// Every instance field is copied, private and unserialized ones too, whereas
				// Unity's Instantiate copies only serialized fields and leaves the others at their
				// initial values.
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, Remap(f.GetValue(source), map));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object o && map.TryGetValue(o, out mapped)) return mapped;
			// Only Object arrays are remapped, so references held in a List still point into the
			// source hierarchy; Unity remaps serialized lists as well.
			if (value is Object[] array)
			{
				var result = (System.Array)array.Clone();
				for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array[i], map), i);
				return result;
			}
			return value;
		}

		#endregion

		#region Messages

		static void Broadcast(string methodName)
		{
			foreach (var b in Behaviours())
				if (b.started && b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy)
					Call(b, methodName, null, false);
		}

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
		{
			if (!go.activeInHierarchy) return;
			// A method found on no component passes silently here, whereas Unity's SendMessage by
			// default logs that the message has no receiver.
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Call(b, methodName, value, hasValue);
		}

		internal static object Call(MonoBehaviour target, string methodName, object value, bool hasValue)
		{
			var m = Find(target.GetType(), methodName);
			if (m == null) return null;
			var parameters = m.GetParameters();
			object[] args = null;
			if (parameters.Length > 0)
			{
				args = new object[parameters.Length];
				for (int i = 0; i < args.Length; i++) args[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
				if (hasValue) args[0] = value;
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		static MethodInfo Find(System.Type type, string methodName)
		{
			string key = type.FullName + ":" + methodName;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.GetParameters().Length <= 1) found = m;
			methods[key] = found;
			return found;
		}

		internal static void Report(System.Exception e)
		{
			System.Console.Error.WriteLine("Exception: " + e);
		}

		static void Guard(System.Action action)
		{
			try
			{
				action();
			}
			catch (System.Exception e)
			{
				Report(e);
			}
		}

		#endregion
	}
}
