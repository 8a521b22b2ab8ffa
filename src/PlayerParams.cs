/*
 * Holds the player's health, money and wanted level and runs death and respawn. Every 5 seconds
 * Update tops living cops up to the count NeedCops gives for the wanted level, through the
 * PeopleSpawner on the same object. When Damage drops health to 0, CameraFade throws the camera
 * off as a physics body, fades out, sends the player to prison if wanted or to the first spawn
 * otherwise, and resets health, wanted state and cops.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;

public class PlayerParams : MonoBehaviour {
	
	public float playerHealth;
	private GameObject player, mainCamera;
	private float wantedTimer;
	public GameObject prisonDoor;
	public Transform firstSpawn;
	public Transform prisonSpawn;
	public AudioSource prisonAudio;
	public AudioClip prisonOpen;
	private int prisonTime;
	public Image healthLine;
	public Text healthText, wantedText, moneyText, prisonText;
	public int playerMoney;
	private int wantedLevel, wantedPoints, maxCops, houseTriggers;
	private bool isCopsTimer;
	public bool isInCar;
	private GameObject carDoor;
	private bool isInHouse;
	private bool isPanic;

	void Start ()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		
		playerHealth = 100.0f;
		wantedTimer = 0.0f;
		playerMoney = 100;
		wantedLevel = 0;
		wantedPoints = 0;
		prisonTime = 0;
		maxCops = 0;

		// Levels 1 to 3 load saved money, where PlayerPrefs.GetInt gives 0 for a missing key;
		// other levels keep 100.
		switch(Global.curLevel)
		{
			case 1:
				playerMoney = PlayerPrefs.GetInt("1_PlayerMoney");
			break;

			case 2:
				playerMoney = PlayerPrefs.GetInt("2_PlayerMoney");
			break;

			case 3:
				playerMoney = PlayerPrefs.GetInt("3_PlayerMoney");
			break;
		}
	}

	void Update ()
	{
		if(!isCopsTimer)
		{
			isCopsTimer = true;
			// Example: wanted level 3 needs 7 cops; with 4 alive, 3 SpawnPeople calls are made,
			// each spawning at most one, and a negative difference spawns none.
			maxCops = NeedCops() - CopsCount();

			for(int i=0; i<maxCops; i++)
			{
				GetComponent<PeopleSpawner>().SpawnPeople(3, 50.0f);
			}

			StartCoroutine(CopsSpawnTimer());
		}
	}

	void FixedUpdate ()
	{
		// Health 57.4 rounds to 57 and scales the bar to 0.57 width.
		healthLine.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Round(playerHealth)/100.0f, 1.0f, 1.0f);
	}

	public void Damage(float damage, Vector3 hitForce)
	{
		if(playerHealth > 0)
		{
			// Random.Range(-5, 5) gives -5 to 4, so a punch of 20 removes 15 to 24.
			playerHealth -= damage + Random.Range(-5, 5);

			if(playerHealth <= 0)
			{
				playerHealth = 0;
				player.GetComponent<FirstPersonController>().enabled = false;

				mainCamera.transform.parent = null;
				mainCamera.GetComponent<BoxCollider>().isTrigger = false;
				mainCamera.GetComponent<Rigidbody>().isKinematic = false;
				mainCamera.GetComponent<Rigidbody>().AddForce(hitForce * 500);
				mainCamera.GetComponent<Rigidbody>().AddTorque(Random.Range(2.0f, 5.0f), Random.Range(2.0f, 5.0f), Random.Range(2.0f, 5.0f), ForceMode.Impulse);
				StartCoroutine(CameraFade());
			}
		}

		healthText.text = Mathf.Round(playerHealth) + "%";
	}

	IEnumerator CameraFade()
	{
		GetComponent<ScreenFade>().FadeIn();

		// 20 steps of 0.05 every 0.25 seconds lower the listener volume by 1.0 in total over 5
		// seconds.
		for(int i=20; i>0; i--)
		{
			AudioListener.volume -= 0.05f;
			yield return new WaitForSeconds(0.25f);
		}

		yield return new WaitForSeconds(3.0f);

		// The player leaves any car before being placed; any wanted level above 0 means prison.
		if(isInCar && carDoor != null)
			carDoor.GetComponent<DoorTrigger>().PlayerFromCar();

		if(wantedLevel > 0)
		{
			player.transform.position = prisonSpawn.position;
			StartCoroutine(PrisonTimer());
		}
		else
		{
			player.transform.position = firstSpawn.position;
		}

		AudioListener.volume = 1.0f;
		playerHealth = 100.0f;
		healthText.text = Mathf.Round(playerHealth) + "%";
		wantedLevel = 0;
		wantedPoints = 0;
		wantedTimer = 0.0f;
		ClearAllCops();
		player.GetComponent<FirstPersonController>().enabled = true;

		mainCamera.transform.parent = player.transform;
		mainCamera.transform.localPosition = new Vector3(0,0,0);
		mainCamera.GetComponent<BoxCollider>().isTrigger = true;
		mainCamera.GetComponent<Rigidbody>().isKinematic = true;

		GetComponent<ScreenFade>().FadeOut();
	}

	public void GetMoney(int money)
	{
		playerMoney += money;
	}

	public void WantedUp(int points)
	{
		// Example: 25 points plus a kill's 10 makes 35, which gives level 3.
		wantedPoints += points;
		wantedTimer = 50.0f;

		// Level ranges: 1-10 gives 1, 11-30 gives 2, 31-80 gives 3, 81-200 gives 4, above 200
		// gives 5.
		if(wantedPoints <= 0)
			wantedLevel = 0;

		if(wantedPoints > 0 && wantedPoints <= 10)
			wantedLevel = 1;

		if(wantedPoints > 10 && wantedPoints <= 30)
			wantedLevel = 2;

		if(wantedPoints > 30 && wantedPoints <= 80)
			wantedLevel = 3;

		if(wantedPoints > 80 && wantedPoints <= 200)
			wantedLevel = 4;

		if(wantedPoints > 200)
			wantedLevel = 5;
	}

	private int NeedCops()
	{
		int cops = 0;

		switch(wantedLevel)
		{
			case 1:
				cops = 1;
			break;

			case 2:
				cops = 3;
			break;

			case 3:
				cops = 7;
			break;

			case 4:
				cops = 12;
			break;

			case 5:
				cops = 52;
			break;
		}

		return cops;
	}

	/// <summary>
	/// Only living cops are destroyed; dead ones are left to their own PeopleDeath.
	/// </summary>
	private void ClearAllCops()
	{
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		for(int i=0; i<people.Length; i++)
		{
			if(people[i].GetComponent<People>().peopleType == 3 && !people[i].GetComponent<People>().GetIsDead())
				Destroy(people[i]);
		}
	}

	private int CopsCount()
	{
		int cops = 0;
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");

		for(int i=0; i<people.Length; i++)
		{
			if(people[i].GetComponent<People>().peopleType == 3 && !people[i].GetComponent<People>().GetIsDead())
				cops ++;
		}

		return cops;
	}

	IEnumerator AllCopsToMe()
	{
		yield return null;
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		for(int i=0; i<people.Length; i++)
		{
			if(people[i].GetComponent<People>().peopleType == 3)
				people[i].GetComponent<People>().CopToMe();
		}
	}

	public int GetWantedLevel()
	{
		return wantedLevel;
	}

	IEnumerator CopsSpawnTimer()
	{
		yield return new WaitForSeconds(5.0f);
		isCopsTimer = false;
	}

	/// <summary>
	/// maxCops is recomputed in Update before each use, so changes made here last only until the
	/// next 5-second cycle.
	/// </summary>
	public void NewCop()
	{
		maxCops ++;
	}

	public void SpawnedCop()
	{
		maxCops --;
	}

	IEnumerator PrisonTimer()
	{
		prisonDoor.GetComponent<Door>().LockDoor();
		// 72 to 119 days; counting down to 0 inclusive shows prisonTime + 1 values, so 72 gives 73
		// ticks of 0.25 seconds, about 18 seconds.
		prisonTime = Random.Range(72, 120);

		for(int i=prisonTime; i>=0; i--)
		{
			prisonText.text = i + " Days";
			yield return new WaitForSeconds(0.25f);
		}

		prisonAudio.PlayOneShot(prisonOpen, 1.0f);
		prisonDoor.GetComponent<Door>().UnlockDoor();
	}

	public void SetInCar(bool isCar, GameObject doorObj)
	{
		isInCar = isCar;
		carDoor = doorObj;

		if(isCar == false)
			carDoor = null;
	}

	public bool GetInCar()
	{
		return isInCar;
	}

	public bool IsDead()
	{
		if(playerHealth > 0)
			return false;
		
		return true;
	}

	public void SetInHouse(bool isHouse)
	{
		isInHouse = isHouse;
	}

	/// <summary>
	/// Counts overlapping house triggers, so leaving one of two still reports inside; the isInHouse
	/// flag from SetInHouse is not read here.
	/// </summary>
	public bool GetInHouse()
	{
		if(houseTriggers > 0)
			return true;

		return false;
	}

	public void UpdateHouseTriggers(bool isHouse)
	{
		if(isHouse)
			houseTriggers ++;
		else
			houseTriggers --;
	}

	public void PanicPeople()
	{
		// isPanic is set and never cleared in this class, so the panic broadcast runs at most
		// once.
		if(!isPanic)
		{
			isPanic = true;
			GameObject[] people = GameObject.FindGameObjectsWithTag("People");
			for(int i=0; i<people.Length; i++)
			{
				people[i].GetComponent<People>().PanicMe();
			}
		}
	}
}
