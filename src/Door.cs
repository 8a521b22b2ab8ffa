using UnityEngine;

/// <summary>
/// A door that swings open about its hinge; a locked door is held shut.
/// </summary>
public class Door : MonoBehaviour {

	public float openAngle = 90.0f;
	public bool isLocked, isOpen;
	private Quaternion shutRotation;

	void Start ()
	{
		shutRotation = this.transform.localRotation;
	}

	void Update ()
	{
		Quaternion targetRotation = shutRotation;

		if(isOpen && !isLocked)
			targetRotation = shutRotation * Quaternion.Euler(0.0f, openAngle, 0.0f);

		this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, targetRotation, 4.0f * Time.deltaTime);
	}

	public void LockDoor()
	{
		isLocked = true;
		isOpen = false;
	}

	public void UnlockDoor()
	{
		isLocked = false;
		isOpen = true;
	}
}
