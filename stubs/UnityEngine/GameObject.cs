// Stand-in for the Unity engine: UnityEngine.GameObject (components, active flags, tag, lookups by name and tag).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool placeholder;
		internal bool asset;
		internal bool activeFlag = true;
		readonly RectTransform _transform;

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			// Each object gets a RectTransform here, where Unity gives a plain Transform.
			_transform = new RectTransform();
			_transform.gameObject = this;
			components.Add(_transform);
			Player.Register(this);
		}

		public GameObject() : this("New Game Object") { }

		public string tag { get; set; }

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform t = _transform;
				for (; t.parent != null; t = t.parent)
					if (!t.gameObject.activeFlag) return false;
				return t.gameObject.activeFlag && !t.gameObject.asset;
			}
		}

		public void SetActive(bool value) { Player.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return Player.AddComponent(this, componentType, false); }

		public T GetComponent<T>() { return (T)(object)Player.GetComponent(this, typeof(T)); }

		public T GetComponentInChildren<T>()
		{
			List<Component> found = Player.Subtree(this).SelectMany(go => go.components).Where(x => x is T).ToList();
			// An inactive one is taken only where Unity would find none: a placeholder holds it rather than get a second.
			Component c = found.FirstOrDefault(x => x.go.activeInHierarchy) ?? (placeholder ? found.FirstOrDefault() : null);
			return (T)(object)(c ?? Player.AddIfPlaceholder(this, typeof(T)));
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Player.Subtree(this).Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			List<Component> found = new List<Component>();
			for (Transform t = _transform; t != null; t = t.parent) found.AddRange(t.gameObject.components.Where(x => x is T));
			Component c = found.FirstOrDefault(x => x.go.activeInHierarchy) ?? (placeholder ? found.FirstOrDefault() : null);
			return (T)(object)(c ?? Player.AddIfPlaceholder(this, typeof(T)));
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public static GameObject Find(string name)
		{
			// Unity gives null when no active object has the name; this makes and returns a
			// placeholder of that name.
			GameObject found = Player.Live(typeof(GameObject), true).Cast<GameObject>().FirstOrDefault(go => go.name == name);
			if (found != null) return found;
			found = new GameObject(name);
			found.placeholder = true;
			return found;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A miss likewise gives a new placeholder, named and tagged with the tag, where Unity
			// gives null.
			GameObject found = Player.Live(typeof(GameObject), true).Cast<GameObject>().FirstOrDefault(go => go.tag == tag);
			if (found != null) return found;
			found = new GameObject(tag);
			found.tag = tag;
			found.placeholder = true;
			return found;
		}
	}
}
