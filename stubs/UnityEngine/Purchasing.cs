// Stand-in for the Unity engine: UnityEngine.Purchasing's Product and ProductDefinition, and UnityEngine.Events' UnityAction delegates.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public ProductDefinition(string id) { this.id = id; }

		public string id { get; private set; }
	}

	public class Product
	{
		public Product(string id) { definition = new ProductDefinition(id); }

		public ProductDefinition definition { get; private set; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
