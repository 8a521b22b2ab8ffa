// Stand-in for Unity's engine core, not Unity: objects, components, transforms and a frame loop that
// runs MonoBehaviours in Unity's order. Nothing is rendered, simulated or animated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object is false and equals null.
		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (!a && !b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones a whole GameObject hierarchy, active; references into the hierarchy point at the clone's parts.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
			// Unity also accepts a Component here and returns the clone's matching component, and
			// it names the clone with "(Clone)" appended; here the original must be a GameObject,
			// and MemberwiseClone keeps the name unchanged.
			GameObject copy = Copy(original as GameObject, clones);

			foreach(Object clone in clones.Values)
				for(Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
					foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						field.SetValue(clone, Remap(field.GetValue(clone), clones));

			copy.activeSelf = true;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> clones)
		{
			GameObject copy = (GameObject)original.MemberwiseClone();
			clones[original] = copy;

			foreach(Component component in original.components)
				clones[component] = (Component)component.MemberwiseClone();

			foreach(Transform child in original.transform.children)
				Copy(child.gameObject, clones);

			Engine.objects.Add(copy);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> clones)
		{
			if(value is Object obj && clones.TryGetValue(obj, out Object clone))
				return clone;

			if(value is IDictionary)
				return Activator.CreateInstance(value.GetType(), value);

			if(value is IList list && !(value is Array))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list)
					copy.Add(Remap(item, clones));
				return copy;
			}

			return value;
		}

		/// <summary>
		/// The object goes at the end of the frame, with its children and its coroutines.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.doomed.Add(obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal Transform ownTransform;
		internal bool activeSelf = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		// As in Unity, a destroyed object's transform can't be reached.
		public Transform transform
		{
			get { return destroyed ? throw new InvalidOperationException(name + " has been destroyed") : ownTransform; }
		}

		internal bool active
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.active); }
		}

		public void SetActive(bool value)
		{
			// Only the flag changes: unlike Unity, no OnEnable or OnDisable is sent.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity calls Awake and OnEnable on a new component right here; this stub never sends
			// either, since Step calls only Start, Update and FixedUpdate.
			T component = new T();
			component.gameObject = this;

			// A RectTransform takes the place of the plain Transform.
			if(component is Transform)
			{
				components.Remove(ownTransform);
				ownTransform = component as Transform;
			}

			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Unity throws for a tag that isn't defined in the project; here any string is
			// accepted and simply matches nothing.
			return Engine.objects.Where(obj => obj.active && obj.tag == tag).ToArray();
		}

		/// <summary>
		/// Calls the named method, private ones too, on every MonoBehaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A method that no behaviour has is silently skipped, where Unity by default logs an
			// error that the message had no receiver.
			foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
				Engine.Call(behaviour, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Engine.Call(this, methodName));
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;

				if(parentTransform != null)
					parentTransform.children.Remove(this);

				parentTransform = value;

				if(value != null)
					value.children.Add(this);

				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			// localScale plays no part here, unlike Unity, where a parent's scale also stretches
			// the child's offset.
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Transform root
		{
			get { return parent == null ? this : parent.root; }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0.0f, 0.0f, 1.0f); }
		}
	}

	public class RectTransform : Transform
	{
	}

	/// <summary>
	/// The frame loop, in Unity's order: Start of new behaviours, Update, agents move, coroutines,
	/// FixedUpdate, destroyed objects go, time moves on by a fixed deltaTime.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static int frame;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public float time;
		}

		public static void Clear()
		{
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			frame = 0;
			AudioListener.volume = 1.0f;
			Random.InitState(0);
		}

		public static void Run(float seconds)
		{
			for(int i = 0; i < Mathf.Round(seconds / Time.deltaTime); i++)
				Step();
		}

		public static void Step()
		{
			foreach(MonoBehaviour behaviour in Live<MonoBehaviour>().Where(behaviour => !behaviour.started))
			{
				behaviour.started = true;
				Run(() => Call(behaviour, "Start"));
			}

			foreach(MonoBehaviour behaviour in Live<MonoBehaviour>())
				Run(() => Call(behaviour, "Update"));

			foreach(AI.NavMeshAgent agent in Live<AI.NavMeshAgent>())
				agent.Move();

			foreach(Routine routine in routines.ToArray())
				if(!routine.owner)
					routines.Remove(routine);
				else if(frame >= routine.frame && Time.time >= routine.time)
					Run(() => { if(!Advance(routine)) routines.Remove(routine); });

			// Here FixedUpdate runs once a frame, after Update and coroutines, with the same 0.02
			// deltaTime; Unity runs it on its own fixed step, zero or more times a frame, before
			// Update.
			foreach(MonoBehaviour behaviour in Live<MonoBehaviour>())
				Run(() => Call(behaviour, "FixedUpdate"));

			foreach(Object obj in doomed.ToArray())
				Remove(obj);

			doomed.Clear();
			frame++;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine routine = new Routine { owner = owner, steps = steps };

			if(Advance(routine))
				routines.Add(routine);
		}

		// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its game time too.
		static bool Advance(Routine routine)
		{
			if(!routine.steps.MoveNext())
				return false;

			routine.frame = frame + 1;
			routine.time = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0.0f);
			return true;
		}

		internal static object Call(MonoBehaviour behaviour, string methodName, object value = null)
		{
			(Type, string) key = (behaviour.GetType(), methodName);

			if(!methods.TryGetValue(key, out MethodInfo method))
				methods[key] = method = key.Item1.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			try
			{
				return method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch(TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		// As in Unity, an exception in one script's call is printed and the loop goes on.
		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}

		static T[] Live<T>()
		{
			return objects.Where(obj => obj.active).SelectMany(obj => obj.components.OfType<T>()).Where(component => !(component is Behaviour behaviour) || behaviour.enabled).ToArray();
		}

		static void Remove(Object obj)
		{
			obj.destroyed = true;

			if(obj is Component component)
				component.gameObject.components.Remove(component);

			if(obj is GameObject gameObject)
			{
				objects.Remove(gameObject);

				foreach(Component part in gameObject.components)
					part.destroyed = true;

				foreach(Transform child in gameObject.ownTransform.children)
					Remove(child.gameObject);
			}
		}
	}
}
