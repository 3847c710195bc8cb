// Stands in for the engine's sound types (UnityEngine.AudioClip, AudioSource). No sound is played and nothing is printed.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
