// Stand-in for Unity's object model (UnityEngine): objects with Unity's null semantics for destroyed
// objects, GameObjects with components, transforms with parents and rotation, and MonoBehaviour's
// invokes and coroutines. The frame loop that drives them is Engine (Engine.cs).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj) { Engine.DontDestroyOnLoad(obj); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeValue = true, keepOnLoad, isAsset;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.Attach(this, new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeValue; } }
		public bool activeInHierarchy { get { return activeValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) { Engine.SetActive(this, value); }
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		public T GetComponent<T>() where T : Component
		{
			foreach (var c in components)
				if (c is T t && !c.destroyed) return t;
			return null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

		public static GameObject Find(string name)
		{
			// Names are compared whole, so a name containing '/' is matched literally here. Unity
			// reads such a name as a path down the hierarchy.
			foreach (var go in Engine.Live())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub. Unity throws instead.
			foreach (var go in Engine.Live())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public Camera camera { get { return owner.camera; } }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled { get { return enabledValue; } set { Engine.SetEnabled(this, value); } }
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal string methodName;
		internal float resumeTime;
		internal int stepFrame;
		internal bool stopped;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		class Invocation
		{
			public string methodName;
			public float time, rate;
			public bool cancelled;
		}

		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		List<Invocation> invocations = new List<Invocation>();

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { methodName = methodName, time = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke()
		{
			foreach (var i in invocations) i.cancelled = true;
			invocations.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			foreach (var i in invocations)
				if (i.methodName == methodName) i.cancelled = true;
			invocations.RemoveAll(i => i.cancelled);
		}

		internal void RunInvocations()
		{
			foreach (var i in invocations.ToArray())
			{
				if (i.cancelled || Time.time < i.time) continue;
				if (i.rate > 0f) i.time += i.rate;
				else
				{
					i.cancelled = true;
					invocations.Remove(i);
				}
				Engine.Call(this, i.methodName, null, false);
				if (destroyed) return;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return Begin(Engine.Call(this, methodName, null, false) as IEnumerator, methodName); }

		public Coroutine StartCoroutine(string methodName, object value) { return Begin(Engine.Call(this, methodName, value, true) as IEnumerator, methodName); }

		public void StopCoroutine(string methodName)
		{
			foreach (var c in coroutines)
				if (c.methodName == methodName) c.stopped = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in coroutines) c.stopped = true;
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			var c = new Coroutine { routine = routine, methodName = methodName };
			if (routine == null) return c;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal void RunCoroutines()
		{
			foreach (var c in coroutines.ToArray())
			{
				if (!c.stopped && c.stepFrame < Engine.frameCount && Time.time >= c.resumeTime) Step(c);
				if (destroyed) return;
			}
			coroutines.RemoveAll(c => c.stopped);
		}

		void Step(Coroutine c)
		{
			c.stepFrame = Engine.frameCount;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (System.Exception e)
			{
				Engine.Report(e);
				more = false;
			}
			if (!more)
			{
				c.stopped = true;
				return;
			}
			// Only WaitForSeconds delays a step here; any other yielded value, including a
			// Coroutine from StartCoroutine, resumes on a later frame. Unity waits for a yielded
			// coroutine to finish.
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeTime = wait != null ? Time.time + wait.seconds : 0f;
		}
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 lossyScale { get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				localScaleValue = value == null ? s : Divide(s, value.lossyScale);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			// Only direct children are searched, by whole name. In Unity, a name containing '/'
			// walks a path of descendants.
			foreach (var child in children)
				if (child.name == name) return child;
			return null;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
		public Vector3 InverseTransformPoint(Vector3 point) { return Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale); }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulerAngles) { localRotationValue = localRotationValue * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void Rotate(Vector3 axis, float angle) { localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
		public void LookAt(Transform target) { LookAt(target.position); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
