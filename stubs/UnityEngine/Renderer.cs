// Stand-in for the Unity engine: Renderer, SpriteRenderer, ParticleSystem (nothing is drawn or simulated), Collider2D and BoxCollider2D.
namespace UnityEngine
{
	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }

		public void Stop() { }

		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}
}
