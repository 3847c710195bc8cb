// Stands in for the engine's UnityEngine.Collider (no physics: only the enabled switch).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
