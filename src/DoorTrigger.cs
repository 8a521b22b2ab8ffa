using UnityEngine;

/// <summary>
/// The trigger at a car's door, where the player gets in and out.
/// </summary>
public class DoorTrigger : MonoBehaviour {

	public void PlayerFromCar()
	{
		GameObject.FindGameObjectWithTag("Player").transform.position = this.transform.position;
		GameObject.FindGameObjectWithTag("Scripts").GetComponent<PlayerParams>().SetInCar(false, null);
	}
}
