/*
 * Keeps the streets populated: every half second Update counts People-tagged objects and, while
 * under maxPeople, asks SpawnPeople for one civilian. SpawnPeople walks the PeopleNode list round
 * robin and spawns at the first node between 50 and 100 units from the player; it is also called
 * with type 3 for cops.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PeopleSpawner : MonoBehaviour {

	public GameObject[] people;
	public GameObject cop;
	public int maxPeople = 10;
	private GameObject[] nodes;
	private GameObject player;
	private int nodeIndex;
	private bool isSpawnTimer;
	

	void Start ()
	{
		nodes = GameObject.FindGameObjectsWithTag("PeopleNode");
		player = GameObject.FindGameObjectWithTag("Player");
	}

	void Update ()
	{
		if(!isSpawnTimer)
		{
			isSpawnTimer = true;
			GameObject[] peopleObj = GameObject.FindGameObjectsWithTag("People");
			// Every People-tagged object counts toward maxPeople; Random.Range(1, 3) yields only
			// type 1 or 2.
			if(peopleObj.Length < maxPeople)	
				SpawnPeople(Random.Range(1, 3), 50.0f);

			StartCoroutine(SpawnTimer());
			Debug.Log(peopleObj.Length);
		}
	}

	public void SpawnPeople(int type, float distance)
	{
		// nodeIndex is kept between calls, so each search continues from the next node in a round
		// robin; one call spawns at most one person.
		while(nodeIndex < nodes.Length)
		{
			if(Vector3.Distance(nodes[nodeIndex].transform.position, player.transform.position) > distance && Vector3.Distance(nodes[nodeIndex].transform.position, player.transform.position) < 100.0f)
			{
				if(type == 1 || type == 2)
				{
					GameObject newPeople = Instantiate(people[Random.Range(0, people.Length)], nodes[nodeIndex].transform.position, this.transform.rotation);
					newPeople.GetComponent<People>().peopleType = type;
				}

				if(type == 3)
				{
					GameObject newCop = Instantiate(cop, nodes[nodeIndex].transform.position, this.transform.rotation);
					newCop.GetComponent<People>().peopleType = type;
				}

				nodeIndex++;
				break;
			}

			nodeIndex++;
		}

		// A scan that reaches the end without a qualifying node wraps to 0 and spawns nothing:
		// with 8 nodes and nodeIndex 6, if nodes 6 and 7 are both too near or too far, this call
		// ends empty.
		if(nodeIndex == nodes.Length)
			nodeIndex = 0;
	}

	private void MixArray(GameObject[] array)
	{
		for(int i = 0; i < array.Length; i++)
		{
			int randomNum = Random.Range(0, array.Length);
			GameObject nodeObj = array[i];
			array[i] = array[randomNum];
			array[randomNum] = nodeObj;
		}
	}

	IEnumerator SpawnTimer()
	{
		yield return new WaitForSeconds(0.5f);
		isSpawnTimer = false;
	}

	/// <summary>
	/// Spawns without checking maxPeople, so replacements are made even at the cap.
	/// </summary>
	public void NewPeople()
	{
		SpawnPeople(Random.Range(1, 3), 50.0f);
	}
}
