/*
 * Plays the built scene for 300 frames, six seconds of game time. It checks that the spawner
 * places ten people of type 1 or 2 at distinct points 50 to 100 units from the player, and that
 * its last printed line is the count 10. A second test checks that the post-processing attributes
 * hand back the values given to them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class CrowdTests : Game
{
	[Fact]
	public void SpawnerTopsTheCrowdUpAtNodesFiftyToAHundredAway()
	{
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		// Output is captured so the spawner's printed lines can be checked, and it is restored
		// before the asserts so a failure still prints.
		System.Console.SetOut(log);
		Dictionary<GameObject, Vector3> spawnedAt = new Dictionary<GameObject, Vector3>();

		for(int i = 0; i < 300; i++)
		{
			Engine.Step();
			foreach(GameObject person in people.Where(person => !spawnedAt.ContainsKey(person)))
				spawnedAt[person] = person.transform.position;
		}

		System.Console.SetOut(console);
		Assert.Equal(10, spawnedAt.Count);
		Assert.Equal(10, spawnedAt.Values.Distinct().Count());
		Assert.All(spawnedAt.Values, position => Assert.InRange(Vector3.Distance(position, player.transform.position), 50.0f, 100.0f));
		Assert.All(spawnedAt.Keys, person => Assert.InRange(person.GetComponent<People>().peopleType, 1, 2));
		// Split leaves an empty last piece after the final newline, so Skip(1) passes over it to
		// reach the last line printed.
		Assert.Equal("10", log.ToString().Split('\n').Reverse().Skip(1).First().Trim());
	}

	class Settings
	{
		[GetSet("intensity"), Min(0.5f)]
		public float intensity = 1.0f;

		[Trackball("GetLiftValue"), TrackballGroup]
		public Vector3 lift = new Vector3(1.0f, 1.0f, 1.0f);
	}

	[Fact]
	public void AttributesCarryWhatADrawerReads()
	{
		System.Reflection.FieldInfo intensity = typeof(Settings).GetField("intensity");
		System.Reflection.FieldInfo lift = typeof(Settings).GetField("lift");

		Assert.Equal("intensity", ((GetSetAttribute)intensity.GetCustomAttributes(typeof(GetSetAttribute), false)[0]).name);
		Assert.Equal(0.5f, ((MinAttribute)intensity.GetCustomAttributes(typeof(MinAttribute), false)[0]).min);
		Assert.Equal("GetLiftValue", ((TrackballAttribute)lift.GetCustomAttributes(typeof(TrackballAttribute), false)[0]).method);
		Assert.True(lift.IsDefined(typeof(TrackballGroupAttribute), false));
	}
}
