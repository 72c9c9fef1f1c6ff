// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines and Invoke by name).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }

		public Transform transform { get { return go.transform; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled { get { return enabledFlag; } set { Player.SetEnabled(this, value); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine) { Player.StopCoroutine(routine); }

		public void StopAllCoroutines() { Player.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Player.Invoke(this, methodName, time); }
	}
}
