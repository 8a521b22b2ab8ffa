/*
 * Tests for the player's state component. Each test changes state through playerParams, then moves
 * simulated time forward with Engine.Step or Engine.Run. It then checks the effects: wanted level,
 * cop spawning, health display, death and respawn, the prison countdown, saved money, and the car
 * and house flags.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class PlayerTests : Game
{
	[Fact]
	public void WantedLevelComesFromPoints()
	{
		// These are running point totals, each paired with the level expected at that total, so
		// the level rises just past 10, 30, 80 and 200.
		int[] points = { 10, 11, 30, 31, 80, 81, 200, 201, 0 };
		int[] levels = { 1, 2, 2, 3, 3, 4, 4, 5, 0 };

		// total holds the previous running total, so WantedUp gets only the difference. For
		// example, at i=1 it adds 11-10=1, and at the last entry it adds 0-201, which brings
		// points back to zero.
		for(int i = 0, total = 0; i < points.Length; total = points[i], i++)
		{
			playerParams.WantedUp(points[i] - total);
			Assert.Equal(levels[i], playerParams.GetWantedLevel());
		}
	}

	[Fact]
	public void MissingCopsComeEveryFiveSecondsAndChaseThePlayer()
	{
		// With maxPeople at zero, the only people that appear are the cops the wanted level brings
		// in.
		scripts.GetComponent<PeopleSpawner>().maxPeople = 0;
		Engine.Step();
		playerParams.WantedUp(10);
		// 5.1 seconds covers exactly one five-second spawn tick.
		Engine.Run(5.1f);

		People cop = Assert.Single(people).GetComponent<People>();
		Assert.True(cop.peopleType == 3 && cop.peopleMode == 3 && cop.destObj == player);
		Assert.True(Played(cop, cop.policeScreams));
		// This brings the total to 201, which is level 5.
		playerParams.WantedUp(191);
		Engine.Run(5.0f);
		Assert.Equal(52, people.Length);
	}

	[Fact]
	public void DamageShowsTheHealthLeftUntilDead()
	{
		Engine.Step();
		playerParams.Damage(20.0f, new Vector3());
		float health = playerParams.playerHealth;

		// The range shows that 20 damage is not taken off health exactly.
		Assert.InRange(health, 76.0f, 85.0f);
		Assert.Equal(health + "%", playerParams.healthText.text);
		// The health bar scale is checked only after a further step.
		Engine.Step();
		Assert.Equal(health / 100.0f, playerParams.healthLine.GetComponent<RectTransform>().localScale.x);
		Assert.False(playerParams.IsDead());
		playerParams.Damage(100.0f, new Vector3());
		Assert.True(playerParams.IsDead());
		Assert.Equal("0%", playerParams.healthText.text);
	}

	[Fact]
	public void DeadPlayerFadesOutOfTheCarAndRespawnsWithTheCopsCleared()
	{
		GameObject carDoor = new GameObject("CarDoor");
		carDoor.AddComponent<DoorTrigger>();
		People cop = Spawn(3, new Vector3(0.0f, 0.0f, 10.0f));
		GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		UnityEngine.UI.Image fade = scripts.GetComponent<ScreenFade>().fadeImage;
		Engine.Step();
		player.transform.position = new Vector3(20.0f, 0.0f, 0.0f);
		playerParams.SetInCar(true, carDoor);
		// The hit direction along z shows up as the camera's z velocity.
		playerParams.Damage(200.0f, new Vector3(0.0f, 0.0f, 1.0f));

		Assert.False(player.GetComponent<FirstPersonController>().enabled || mainCamera.GetComponent<Rigidbody>().isKinematic);
		Assert.Null(mainCamera.transform.parent);
		Assert.Equal(500.0f, mainCamera.GetComponent<Rigidbody>().velocity.z);
		// By 5.1 seconds the screen has fully faded and the sound is muted. Respawn is checked at
		// 8.3 seconds in total.
		Engine.Run(5.1f);
		Assert.Equal(1.0f, fade.color.a);
		Assert.InRange(AudioListener.volume, -0.01f, 0.01f);

		Engine.Run(3.2f);
		Assert.False(playerParams.GetInCar());
		Assert.Equal(playerParams.firstSpawn.position, player.transform.position);
		Assert.Equal(100.0f, playerParams.playerHealth);
		// A destroyed Unity object compares equal to null, so this checks that the cop was
		// removed.
		Assert.True(cop == null && player.GetComponent<FirstPersonController>().enabled);
		Assert.Equal(player.transform, mainCamera.transform.parent);
		Assert.True(mainCamera.GetComponent<Rigidbody>().isKinematic);
		Engine.Run(1.1f);
		Assert.Equal(0.0f, fade.color.a);
		Assert.Equal(1.0f, AudioListener.volume);
	}

	[Fact]
	public void WantedDeadPlayerServesDaysInPrisonThenTheDoorOpens()
	{
		Door door = playerParams.prisonDoor.GetComponent<Door>();
		Engine.Step();
		playerParams.WantedUp(10);
		playerParams.Damage(200.0f, new Vector3());
		Engine.Run(8.3f);

		Assert.Equal(playerParams.prisonSpawn.position, player.transform.position);
		Assert.Equal(0, playerParams.GetWantedLevel());
		Assert.True(door.isLocked);
		int days = int.Parse(playerParams.prisonText.text.Replace(" Days", ""));
		Assert.InRange(days, 72, 119);
		// One day is taken off in about a quarter second, so 33 seconds covers the largest count
		// of 119.
		Engine.Run(0.26f);
		Assert.Equal(days - 1 + " Days", playerParams.prisonText.text);

		Engine.Run(33.0f);
		Assert.Equal("0 Days", playerParams.prisonText.text);
		Assert.Contains(playerParams.prisonOpen, playerParams.prisonAudio.played);
		Assert.False(door.isLocked);
		// A quaternion y of about 0.707 is a turn of roughly 90 degrees about the y axis.
		Assert.InRange(door.transform.localRotation.y, 0.7f, 0.71f);
	}

	[Fact]
	public void ChosenLevelsMoneyIsReadAndGetMoneyAdds()
	{
		// Money is stored per level under a key prefixed with the level number. curLevel is reset
		// after the step, which shows the value is read at start-up.
		PlayerPrefs.SetInt("3_PlayerMoney", 250);
		Global.curLevel = 3;
		Engine.Step();
		Global.curLevel = 0;
		playerParams.GetMoney(50);
		Assert.Equal(300, playerParams.playerMoney);
	}

	[Fact]
	public void CarStateAndNestedHouseTriggers()
	{
		playerParams.SetInCar(true, new GameObject("CarDoor"));
		Assert.True(playerParams.GetInCar());
		playerParams.SetInCar(false, null);
		Assert.False(playerParams.GetInCar());

		// House triggers are counted, so the player stays inside until every entry has a matching
		// exit.
		playerParams.UpdateHouseTriggers(true);
		playerParams.UpdateHouseTriggers(true);
		playerParams.UpdateHouseTriggers(false);
		Assert.True(playerParams.GetInHouse());
		playerParams.UpdateHouseTriggers(false);
		Assert.False(playerParams.GetInHouse());
	}
}
