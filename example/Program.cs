/*
 * Builds by hand the scene an editor would load and plays it with nothing drawn. Build empties the
 * engine's lists and then makes the player with its camera child, two rings of tagged waypoints,
 * and inactive person and cop templates. It also makes the Scripts object, whose PlayerParams,
 * PeopleSpawner and ScreenFade fields are pointed at the objects made here. Run then steps
 * 0.02-second frames. The tests call Build too and reach the scene through the Scripts object it
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

// The host's part: builds the scene and runs the engine loop for some seconds (10 unless given).
Scene.Build();
// The frame count is seconds / 0.02, rounded: the default 10 gives 500 frames, and 0.3 gives 15.
Engine.Run(args.Length > 0 ? float.Parse(args[0]) : 10.0f);

/// <summary>
/// The scene that the Unity editor would hold, wired as the scripts' fields need it.
/// </summary>
public static class Scene {

	/// <summary>
	/// Builds it anew and returns the Scripts object.
	/// </summary>
	public static GameObject Build()
	{
		// The engine's object, coroutine and destroy lists are static, so without this a second
		// Build would leave the first scene's objects findable by tag. It also reseeds Random with
		// 0, so each build draws the same numbers.
		Engine.Clear();

		GameObject player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<CharacterController>();
		player.AddComponent<FirstPersonController>();
		GameObject mainCamera = Child(player, "MainCamera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<BoxCollider>().isTrigger = true;
		mainCamera.AddComponent<Rigidbody>().isKinematic = true;

		// Two rings of waypoints round the player: 30 units out, and 75 where people spawn.
		for(int i = 0; i < 24; i++)
			new GameObject("PeopleNode") { tag = "PeopleNode" }.transform.position = Quaternion.Euler(0.0f, i * 15.0f, 0.0f) * new Vector3(0.0f, 0.0f, i % 2 == 0 ? 30.0f : 75.0f);

		GameObject blood = new GameObject("Blood");
		// Kept inactive, so the frame loop passes over it; both templates share it through their
		// blood field.
		blood.SetActive(false);

		GameObject scripts = new GameObject("Scripts") { tag = "Scripts" };
		PlayerParams playerParams = scripts.AddComponent<PlayerParams>();
		PeopleSpawner peopleSpawner = scripts.AddComponent<PeopleSpawner>();
		peopleSpawner.people = new GameObject[] { Person("Person", blood) };
		peopleSpawner.cop = Person("Cop", blood);
		scripts.AddComponent<ScreenFade>().fadeImage = new GameObject("Fade").AddComponent<Image>();

		GameObject healthLine = new GameObject("HealthLine");
		healthLine.AddComponent<RectTransform>();
		playerParams.healthLine = healthLine.AddComponent<Image>();
		playerParams.healthText = new GameObject("HealthText").AddComponent<Text>();
		playerParams.wantedText = new GameObject("WantedText").AddComponent<Text>();
		playerParams.moneyText = new GameObject("MoneyText").AddComponent<Text>();
		playerParams.prisonText = new GameObject("PrisonText").AddComponent<Text>();

		playerParams.firstSpawn = new GameObject("FirstSpawn").transform;
		playerParams.prisonSpawn = new GameObject("PrisonSpawn").transform;
		playerParams.prisonSpawn.position = new Vector3(0.0f, 0.0f, -40.0f);
		playerParams.prisonDoor = new GameObject("PrisonDoor");
		playerParams.prisonDoor.AddComponent<Door>();
		playerParams.prisonAudio = playerParams.prisonDoor.AddComponent<AudioSource>();
		playerParams.prisonOpen = new AudioClip { name = "prisonOpen" };
		return scripts;
	}

	// An inactive template, as a prefab: the spawner clones it.
	static GameObject Person(string name, GameObject blood)
	{
		GameObject person = new GameObject(name) { tag = "People" };
		// An inactive object gets no Start or Update; Instantiate switches the clone on.
		person.SetActive(false);
		person.AddComponent<Animator>();
		person.AddComponent<UnityEngine.AI.NavMeshAgent>();
		person.AddComponent<Rigidbody>();
		person.AddComponent<BoxCollider>();
		person.AddComponent<AudioSource>();
		person.AddComponent<RagdollHelper>();

		People people = person.AddComponent<People>();
		people.isWalking = true;
		people.blood = blood;
		// Body carries a second Rigidbody, so GetComponentsInChildren<Rigidbody> on a person gives
		// two, the root's first.
		people.peopleBody = Child(person, "Body");
		people.peopleBody.AddComponent<Rigidbody>();
		// The triggers sit under Body, so their transform.root is the person itself.
		people.legTriggerBox = Limb(people.peopleBody, "LegTrigger");
		people.handTriggerBox = Limb(people.peopleBody, "HandTrigger");
		people.punches = Clips("punch");
		people.screams = Clips("scream");
		people.policeScreams = Clips("policeScream");
		people.laughs = Clips("laugh");
		people.voices = Clips("voice");
		return person;
	}

	static GameObject Limb(GameObject body, string name)
	{
		GameObject limb = Child(body, name);
		limb.AddComponent<BoxCollider>().isTrigger = true;
		limb.AddComponent<TriggerBox>();
		return limb;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static AudioClip[] Clips(string name)
	{
		// Each group holds one clip, named after the group, so a check for a sound only has to
		// look for that clip.
		return new AudioClip[] { new AudioClip { name = name } };
	}
}
