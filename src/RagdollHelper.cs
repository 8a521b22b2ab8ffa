using UnityEngine;

/// <summary>
/// While ragdolled the body belongs to physics: the person's Animator is off, as after a death.
/// Clearing it hands the body back to the Animator.
/// </summary>
public class RagdollHelper : MonoBehaviour {

	public bool ragdolled
	{
		get
		{
			return !GetComponent<Animator>().enabled;
		}
		set
		{
			GetComponent<Animator>().enabled = !value;
		}
	}
}
