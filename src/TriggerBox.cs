using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A leg or hand trigger: keeps what is inside it and hurts it when the owner's kick or hook lands.
/// </summary>
public class TriggerBox : MonoBehaviour {

	private List<GameObject> inside = new List<GameObject>();

	void OnTriggerEnter(Collider other)
	{
		if(!inside.Contains(other.gameObject))
			inside.Add(other.gameObject);
	}

	void OnTriggerExit(Collider other)
	{
		inside.Remove(other.gameObject);
	}

	/// <summary>
	/// Hurts the player and every living person inside, the owner aside, as PlayerDamage does.
	/// </summary>
	public void EnemyDamage(Vector3 direction)
	{
		GameObject owner = this.transform.root.gameObject;

		foreach(GameObject obj in inside)
		{
			if(obj == null || obj.transform.root.gameObject == owner)
				continue;

			if(obj.GetComponent<CharacterController>())
				GameObject.FindGameObjectWithTag("Scripts").GetComponent<PlayerParams>().Damage(20.0f, direction);

			if(obj.GetComponent<People>() && !obj.GetComponent<People>().isDead)
				obj.GetComponent<People>().HitMe(20.0f, false, false, owner);
		}
	}
}
