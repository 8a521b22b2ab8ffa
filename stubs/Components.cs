// Stand-in for Unity's built-in components and Standard Assets' FirstPersonController, not Unity:
// they keep what the scripts set; no clip plays, no body is simulated, no path is searched.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private Dictionary<string, float> parameters = new Dictionary<string, float>();

		public void SetBool(string name, bool value)
		{
			parameters[name] = value ? 1.0f : 0.0f;
		}

		public void SetFloat(string name, float value)
		{
			parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			return GetFloat(name) != 0.0f;
		}

		public float GetFloat(string name)
		{
			return parameters.TryGetValue(name, out float value) ? value : 0.0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}
	}

	// No clips play, so no state is ever current.
	public struct AnimatorStateInfo
	{
		public bool IsName(string name)
		{
			return false;
		}
	}

	public enum ForceMode
	{
		Impulse
	}

	// Forces are kept as velocities of a unit mass; nothing moves the body.
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;

		public void AddForce(Vector3 force)
		{
			velocity = velocity + force;
		}

		public void AddTorque(float x, float y, float z, ForceMode mode)
		{
			angularVelocity = angularVelocity + new Vector3(x, y, z);
		}
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			played.Add(clip);
		}
	}
}

namespace UnityEngine.AI
{
	// Moves its object straight toward the destination at speed each frame, unless stopped.
	public class NavMeshAgent : Behaviour
	{
		public float speed;
		public Vector3 destination;
		public bool isStopped, hasPath;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		public void Stop()
		{
			isStopped = true;
		}

		public void Resume()
		{
			isStopped = false;
		}

		internal void Move()
		{
			if(hasPath && !isStopped)
				transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color;
	}

	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	// The scripts name this namespace and call nothing in it.
	public static class SceneManager
	{
	}
}

namespace UnityStandardAssets.Characters.FirstPerson
{
	public class FirstPersonController : UnityEngine.MonoBehaviour
	{
	}
}
