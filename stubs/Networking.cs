// Stands in for the engine's networking base types (UnityEngine.Networking): plain types, no networking.
namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
	}

	public class NetworkReader
	{
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			return false;
		}

		public virtual void OnDeserialize(NetworkReader reader, bool initialState)
		{
		}
	}
}
