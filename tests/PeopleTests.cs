/*
 * Puts hand-spawned people through their behaviour, standing in for physics and animation events
 * by calling HitMe and sending messages directly, and then checks targets, agent speed and
 * stopping, animator flags, clips, health, wanted level and removal. The tests read peopleMode as
 * a number: 0 idle, 1 walking between nodes, 2 fleeing, 3 chasing, 4 striking, 5 waiting by the
 * player, 6 after the player moves off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PeopleTests : Game
{
	static NavMeshAgent Agent(People person)
	{
		return person.GetComponent<NavMeshAgent>();
	}

	[Fact]
	public void WalkerPicksAnotherNodeWithinTwoUnits()
	{
		People person = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		// The first node is set only once this frame has run Start.
		Engine.Step();
		GameObject node = person.destObj;

		Assert.Equal("PeopleNode", node.tag);
		Assert.True(RunUntil(() => person.destObj != node, 120.0f));
		Assert.InRange(Vector3.Distance(person.transform.position, node.transform.position), 0.0f, 2.1f);
		Assert.Equal(person.destObj.transform.position, Agent(person).destination);
	}

	[Fact]
	public void HitCivilianFleesFastScreamsAndWalksAgainAtItsNode()
	{
		// The test that skips this call sees the first hit send bystanders into mode 3.
		playerParams.PanicPeople();
		People person = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		Engine.Step();
		float walkSpeed = Agent(person).speed;
		person.HitMe(20.0f, false, false, player);
		GameObject node = person.destObj;

		Assert.Equal(2, person.peopleMode);
		// Fleeing runs at 2.5 times walking speed: a walker at 2 would flee at 5.
		Assert.Equal(walkSpeed * 2.5f, Agent(person).speed);
		Engine.Step();
		Assert.True(Played(person, person.screams));
		Assert.True(RunUntil(() => person.peopleMode == 1));
		Assert.InRange(Vector3.Distance(person.transform.position, node.transform.position), 0.0f, 2.1f);
		Assert.Equal(walkSpeed, Agent(person).speed);
	}

	[Fact]
	public void HitFighterChasesTheHittersRootStrikesAndChasesAgain()
	{
		playerParams.PanicPeople();
		People person = Spawn(2, new Vector3(0.0f, 0.0f, 10.0f));
		Animator anim = person.GetComponent<Animator>();
		Engine.Run(0.3f);
		// The hitter is the camera, a child of Player, and the fighter's target becomes its root,
		// the player.
		person.HitMe(20.0f, false, false, GameObject.FindGameObjectWithTag("MainCamera"));

		Assert.Equal(player, person.destObj);
		Assert.True(RunUntil(() => person.peopleMode == 4));
		Assert.InRange(Vector3.Distance(person.transform.position, player.transform.position), 0.0f, 2.5f);
		Assert.True(Agent(person).isStopped && anim.GetBool("isHit"));
		person.gameObject.SendMessage("PlayerDamage");
		Assert.InRange(playerParams.playerHealth, 76.0f, 85.0f);
		Assert.True(Played(person, person.punches));

		// No new strike until EndAttack.
		Engine.Step();
		// After one frame isHit is clear, and no new strike starts in the next 50 frames while the
		// last one hasn't ended.
		Assert.False(RunUntil(() => anim.GetBool("isHit"), 1.0f));
		person.gameObject.SendMessage("EndAttack");
		Assert.True(RunUntil(() => anim.GetBool("isHit"), 1.0f));

		// With the player moved 5 units behind the origin, the fighter goes back to chasing.
		player.transform.position = new Vector3(0.0f, 0.0f, -5.0f);
		Engine.Step();
		Assert.Equal(3, person.peopleMode);

		// A person as the target takes 20 a strike: its 500 health lasts 25.
		People victim = Spawn(1, person.transform.position);
		Engine.Step();
		person.destObj = victim.gameObject;
		for(int i = 0; i < 24; i++)
			person.gameObject.SendMessage("PlayerDamage");
		Assert.False(victim.isDead);
		person.gameObject.SendMessage("PlayerDamage");
		Assert.True(victim.isDead);
	}

	[Fact]
	public void CarKnocksDownAndThePersonStandsUpOnceStill()
	{
		People person = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		Rigidbody[] bodies = person.gameObject.GetComponentsInChildren<Rigidbody>();
		RagdollHelper ragdoll = person.GetComponent<RagdollHelper>();
		Engine.Step();

		Assert.All(bodies, body => Assert.True(body.isKinematic));
		GameObject car = new GameObject("Car") { tag = "Car" };
		// The car's collider is sent as physics would send it; at once the person is a ragdoll,
		// its agent stopped and every body non-kinematic.
		person.gameObject.SendMessage("OnTriggerEnter", car.AddComponent<BoxCollider>());
		Assert.True(ragdoll.ragdolled && Agent(person).isStopped);
		Assert.All(bodies, body => Assert.False(body.isKinematic));

		// Only the test changes a body's velocity. While it is moving the person stays down for 2
		// seconds; once it is still, the person is up within 1.2 seconds (60 frames).
		bodies[0].velocity = new Vector3(1.0f, 0.0f, 0.0f);
		Engine.Run(2.0f);
		Assert.True(ragdoll.ragdolled);
		bodies[0].velocity = new Vector3();
		Engine.Run(1.2f);
		Assert.False(ragdoll.ragdolled);
		Assert.All(bodies, body => Assert.True(body.isKinematic));
		Assert.True(Agent(person).isStopped);

		// Getting up leaves the agent stopped; only after ToLive is the person walking again.
		person.gameObject.SendMessage("ToLive");
		Assert.Equal(1, person.peopleMode);
		Assert.False(Agent(person).isStopped);
	}

	[Fact]
	public void DeadPersonGoesLimpGivesWantedPointsOnceAndIsReplacedTenSecondsLater()
	{
		People walker = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		People victim = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		People chaser = Spawn(2, new Vector3(0.0f, 0.0f, 10.0f));
		Engine.Step();

		// A kill with true as the third argument and no hitter gives no wanted level. The player's
		// kill gives 1, and a second hit on the dead victim adds nothing. Killing the chaser that
		// had the player as its target brings the level to 2.
		walker.HitMe(500.0f, false, true, null);
		Assert.Equal(0, playerParams.GetWantedLevel());
		victim.HitMe(500.0f, false, false, player);
		victim.HitMe(500.0f, false, false, player);
		Assert.Equal(1, playerParams.GetWantedLevel());
		chaser.destObj = player;
		chaser.HitMe(500.0f, false, true, null);
		Assert.Equal(2, playerParams.GetWantedLevel());

		Assert.True(walker.isDead);
		Assert.False(walker.GetComponent<Animator>().enabled || walker.GetComponent<Collider>().enabled);
		Assert.All(walker.gameObject.GetComponentsInChildren<Rigidbody>(), body => Assert.False(body.isKinematic));
		// The three bodies stay in the count until 10 seconds pass, then three newcomers join: 3
		// at 9.9 s, 6 at 10.1 s. By 35 s the bodies are gone and their People compare equal to
		// null.
		Engine.Run(9.9f);
		Assert.Equal(3, people.Count(person => person.GetComponent<People>().peopleType != 3));
		Engine.Run(0.2f);
		Assert.Equal(6, people.Count(person => person.GetComponent<People>().peopleType != 3));
		Engine.Run(25.0f);
		Assert.True(walker == null && victim == null && chaser == null);
	}

	[Fact]
	public void FarAwayPersonIsRemovedAndACrowdMemberReplaced()
	{
		People person = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		People cop = Spawn(3, new Vector3(0.0f, 0.0f, 10.0f));
		People fighter = Spawn(2, new Vector3(0.0f, 0.0f, 10.0f));
		Engine.Run(0.3f);
		fighter.destObj = person.gameObject;
		fighter.SetRunToMe();
		// Both are gone within two frames. The fighter, whose target has vanished, walks to a node
		// again, and one newcomer joins it, making 2.
		person.transform.position = cop.transform.position = new Vector3(150.0f, 0.0f, 0.0f);
		Engine.Step();
		Engine.Step();

		Assert.True(person == null && cop == null);
		Assert.Equal(2, people.Count(crowd => crowd.GetComponent<People>().peopleType != 3));
		Assert.True(fighter.peopleMode == 1 && fighter.destObj.tag == "PeopleNode");
	}

	[Fact]
	public void FirstHitPanicsTheCrowdAndADeadTargetIsPickedAgain()
	{
		People[] crowd = Enumerable.Range(0, 5).Select(i => Spawn(1, new Vector3(i * 2.0f, 0.0f, 10.0f))).ToArray();
		Engine.Step();
		crowd[0].HitMe(1.0f, false, false, player);

		Assert.Contains(crowd.Skip(1), person => person.peopleMode == 3);
		Assert.All(crowd.Where(person => person.peopleMode == 3), person => Assert.True(person.destObj == player || person.destObj.tag == "People" && person.destObj != person.gameObject));

		crowd[1].destObj = crowd[2].gameObject;
		crowd[2].HitMe(500.0f, false, true, null);
		crowd[3].destObj = player;
		// At 0 player health, the person aimed at the player has to pick a living person other
		// than itself, just as the one aimed at the dead crowd[2] has to pick again.
		playerParams.playerHealth = 0.0f;
		Engine.Run(1.0f);
		Assert.NotEqual(crowd[2].gameObject, crowd[1].destObj);
		Assert.False(crowd[3].destObj == player || crowd[3].destObj == crowd[3].gameObject || crowd[3].destObj.GetComponent<People>().isDead);
	}

	[Fact]
	public void BurpMakesPeopleLaughOrOneInFiveReactAsToAHit()
	{
		playerParams.PanicPeople();
		People[] crowd = Enumerable.Range(0, 20).Select(i => Spawn(1, new Vector3(i, 0.0f, 10.0f))).ToArray();
		Engine.Step();
		foreach(People person in crowd)
			person.BurpReaction(player);
		Engine.Run(1.1f);

		// After 55 frames each person has either laughed or fled (mode 2), never both; of 20,
		// between 1 and 9 flee.
		Assert.All(crowd, person => Assert.NotEqual(Played(person, person.laughs), person.peopleMode == 2));
		Assert.InRange(crowd.Count(person => person.peopleMode == 2), 1, 9);
	}

	[Fact]
	public void FollowerWaitsNearThePlayerAndIdleStopsOnlyAWalker()
	{
		playerParams.PanicPeople();
		// The follower starts 20 units from the player at the origin and has to end within 3
		// units, stopped, in mode 5.
		People follower = Spawn(1, new Vector3(0.0f, 0.0f, 20.0f));
		People fleeing = Spawn(1, new Vector3(0.0f, 0.0f, -20.0f));
		Engine.Run(0.3f);
		follower.SetFallowMe();

		Assert.Equal(player, follower.destObj);
		Assert.True(RunUntil(() => follower.peopleMode == 5));
		Assert.InRange(Vector3.Distance(follower.transform.position, player.transform.position), 0.0f, 3.0f);
		Assert.True(Agent(follower).isStopped);
		player.transform.position = new Vector3(0.0f, 0.0f, -5.0f);
		Engine.Step();
		Assert.Equal(6, follower.peopleMode);

		follower.SetIdle();
		Assert.True(follower.peopleMode == 0 && Agent(follower).isStopped);
		fleeing.HitMe(1.0f, false, false, player);
		// SetIdle leaves a fleeing person in mode 2.
		fleeing.SetIdle();
		Assert.Equal(2, fleeing.peopleMode);
	}

	[Fact]
	public void LivingPersonSaysAVoiceLineEveryFifteenTo239Seconds()
	{
		People person = Spawn(1, new Vector3(0.0f, 0.0f, 10.0f));
		// 14.9 seconds is 745 frames with no voice line; 225 seconds more, to 239.9 s, has to
		// bring one.
		Engine.Run(14.9f);
		Assert.False(Played(person, person.voices));
		Engine.Run(225.0f);
		Assert.True(Played(person, person.voices));
	}

	[Fact]
	public void KickAndHookHurtWhatIsInTheLegOrHandTrigger()
	{
		playerParams.PanicPeople();
		People fighter = Spawn(2, new Vector3(0.0f, 0.0f, 1.0f));
		People victim = Spawn(2, new Vector3(0.0f, 0.0f, 2.0f));
		Engine.Step();

		fighter.legTriggerBox.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		// The fighter's own collider shares its root, so the kick skips it and hurts only the
		// player.
		fighter.legTriggerBox.SendMessage("OnTriggerEnter", fighter.GetComponent<Collider>());
		fighter.gameObject.SendMessage("Kick");
		Assert.InRange(playerParams.playerHealth, 76.0f, 85.0f);
		Assert.Equal(1, fighter.peopleMode);

		fighter.handTriggerBox.SendMessage("OnTriggerEnter", victim.GetComponent<Collider>());
		fighter.gameObject.SendMessage("Hook");
		Assert.Equal(fighter.gameObject, victim.destObj);

		float health = playerParams.playerHealth;
		fighter.legTriggerBox.SendMessage("OnTriggerExit", player.GetComponent<CharacterController>());
		fighter.gameObject.SendMessage("Kick");
		Assert.Equal(health, playerParams.playerHealth);
	}
}
