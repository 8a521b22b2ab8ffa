using System.Linq;
using UnityEngine;
using Xunit;

// The scene is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the host on a new scene: it runs frames and sends what clips and physics would.
/// </summary>
public abstract class Game
{
	protected GameObject scripts = Scene.Build();

	protected PlayerParams playerParams
	{
		get { return scripts.GetComponent<PlayerParams>(); }
	}

	protected GameObject player
	{
		get { return GameObject.FindGameObjectWithTag("Player"); }
	}

	protected static GameObject[] people
	{
		get { return GameObject.FindGameObjectsWithTag("People"); }
	}

	// A person of this type placed by hand; the spawner's own crowd is turned off.
	protected People Spawn(int type, Vector3 position)
	{
		scripts.GetComponent<PeopleSpawner>().maxPeople = 0;
		People person = Object.Instantiate(scripts.GetComponent<PeopleSpawner>().people[0], position, Quaternion.identity).GetComponent<People>();
		person.peopleType = type;
		return person;
	}

	protected static bool RunUntil(System.Func<bool> done, float seconds = 60.0f)
	{
		for(float time = 0.0f; time < seconds && !done(); time += Time.deltaTime)
			Engine.Step();

		return done();
	}

	protected static bool Played(People person, AudioClip[] clips)
	{
		return person.GetComponent<AudioSource>().played.Contains(clips[0]);
	}
}
