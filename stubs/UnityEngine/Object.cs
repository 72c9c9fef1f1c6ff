// Stand-in for the Unity engine: UnityEngine.Object (the fake-null ==, Destroy at the end of the frame, Instantiate, FindObjectOfType) and ScriptableObject.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		internal bool destroyed;
		internal bool destroyPending;

		public virtual string name { get; set; }

		public int GetInstanceID() { return _id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return _id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyPending) return;
			obj.destroyPending = true;
			Player.QueueDestroy(obj);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Player.Clone(original, null, false, default, default); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Player.Clone(original, parent, false, default, default); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Player.Clone(original, null, true, position, rotation); }

		/// <summary>
		/// Where Unity gives null when no active object matches, this stub makes one: a new
		/// placeholder GameObject, holding a new component when a concrete component type exists.
		/// Other types still give null.
		/// </summary>
		public static Object FindObjectOfType(Type type) { return Player.FindOrMake(type); }

		public static T FindObjectOfType<T>() where T : Object { return (T)Player.FindOrMake(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return Player.Live(type, true).ToArray(); }
	}

	public class ScriptableObject : Object
	{
	}
}
