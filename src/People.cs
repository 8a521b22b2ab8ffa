/*
 * Drives one pedestrian or cop. A NavMeshAgent moves it, and Animator bools follow the current
 * peopleMode, which Update reads each frame to wander between PeopleNode waypoints, flee, chase
 * and strike destObj, or follow the player. HitMe takes damage from the player, other people and
 * cars, picks a reaction by peopleType, ragdolls the body on strong hits and hands a death to
 * PeopleDeath. The Scripts-tagged object supplies PlayerParams (player health, wanted points,
 * panic broadcast) and PeopleSpawner (replacements), and the Set* methods switch mode, agent speed
 * and animator flags together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class People : MonoBehaviour {

	private Animator anim;
	private UnityEngine.AI.NavMeshAgent agent;
	private GameObject gameScripts;
	private GameObject[] nodes;
	private GameObject player;
	public GameObject destObj, peopleBody, money, legTriggerBox, handTriggerBox, blood;
	public int peopleType = 1;	// 1 - spawn mode, 2 - fallow after kick or hook, 3 - cop
	/// <summary>
	/// Modes 4, 5 and 6 are also used: 4 strikes at destObj, 5 stands waiting near it and 6 runs
	/// after the player without attacking.
	/// </summary>
	public int peopleMode; 	// -1 - killed, 0 - idle, 1 - walk, 2 - run from me, 3 - run to me
	private int startPosSets = 10, peopleWeapon;
	private float peopleHealth, peopleSpeed;
	private Vector3 startPos;
	public bool isDead;
	/// <summary>
	/// isHitTimer blocks a new strike until cleared, isScream allows one scream coroutine at a
	/// time, isFallen freezes modes 3, 4 and 6 while knocked down, and isCanStand arms the stand-up
	/// check one frame after a strong hit.
	/// </summary>
	private bool isHitTimer, isScream, isFallen, isCanStand, isVoice;
	public bool isWalking;
	public AudioClip[] punches;
	public AudioClip[] screams;
	public AudioClip[] policeScreams;
	public AudioClip[] laughs;
	public AudioClip[] voices;
	/// <summary>
	/// Every Rigidbody under this object, making up the ragdoll; phChild[0] is the one whose speed
	/// decides when a fallen body has settled.
	/// </summary>
	private Rigidbody[] phChild;

	void Start ()
	{
		gameScripts = GameObject.FindGameObjectWithTag("Scripts");
		nodes = GameObject.FindGameObjectsWithTag("PeopleNode");
		player = GameObject.FindGameObjectWithTag("Player");
		anim = this.gameObject.GetComponent<Animator>();
		agent = this.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
		agent.speed = peopleSpeed;

		// At 500 health, 25 punches of 20 from PlayerDamage or 50 car hits of 10 are needed to
		// kill.
		peopleHealth = 500.0f;
		peopleSpeed = Random.Range(1.8f, 2.5f);
		peopleMode = 1;

		phChild = this.gameObject.GetComponentsInChildren<Rigidbody>();
		PhysOff();

		if(isWalking)
		{
			SetDestObj();
			SetWalk();
		}

		// PeopleSpawner sets peopleType right after Instantiate, which is before Start runs, so
		// cops it spawns take this branch and chase the player at once.
		if(peopleType == 3)
		{
			destObj = player;
			SetRunToMe();
		}

		startPos = this.transform.position;
		this.transform.position = startPos;
	}

	void Update ()
	{
		if(startPosSets > 0)
		{
			this.transform.position = startPos;
			startPosSets--;
		}

		// If the target was destroyed, or none was set, falls back to a random waypoint before
		// any mode reads it.
		if(destObj == null && !isDead)
		{
			SetDestObj();
			SetWalk();
		}

		peopleBody.transform.localRotation = Quaternion.Euler(new Vector3(peopleBody.transform.localRotation.z, 0.0f, peopleBody.transform.localRotation.z));

		if(peopleMode == 1 && Vector3.Distance(this.transform.position, destObj.transform.position) < 2.0f)
			SetDestObj();

		// Fleeing runs to a random waypoint at 2.5 times walk speed, then drops back to walking;
		// meanwhile a scream repeats every 2 to 4 seconds because ScreamTimer clears isScream.
		if(peopleMode == 2)
		{
			if(Vector3.Distance(this.transform.position, destObj.transform.position) < 2.0f)
			{
				SetWalk();
				SetDestObj();
			}

			if(!isScream)
			{
				isScream = true;
				StartCoroutine(ScreamTimer());
			}
		}

		// Chasing re-aims the agent at destObj each frame and switches to striking under 2.5
		// units; striking only returns to chasing past 2.8, so a target moving within that 0.3 gap
		// does not swap the modes back and forth.
		if(peopleMode == 3 && !isFallen)
		{
			if(!isDead)
				agent.SetDestination(destObj.transform.position);

			if(peopleWeapon == 0 && Vector3.Distance(this.transform.position, destObj.transform.position) < 2.5f)
				SetHitMe();

			if(peopleType == 3 && !isScream)
			{
				isScream = true;
				StartCoroutine(CopsScreamTimer());
			}
		}

		if(peopleMode == 4 && !isFallen)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(destObj.transform.position - this.transform.position), 4.0f * Time.deltaTime);

			if(!isHitTimer)
			{
				if(!anim.GetCurrentAnimatorStateInfo(0).IsName("Hit"))
				{
					isHitTimer = true;
					StartCoroutine("HitTimer"); // Hit Attack
				}
			}

			if(Vector3.Distance(this.transform.position, destObj.transform.position) > 2.8f)
				SetRunToMe();
		}

		// Modes 5 and 6 form a follow loop: following stops to wait under 3.0 units, and waiting
		// resumes following past 3.5.
		if(peopleMode == 5 && Vector3.Distance(this.transform.position, destObj.transform.position) > 3.5f)
			SetFallowMe();

		if(peopleMode == 6 && !isFallen)
		{
			if(!isDead)
				agent.SetDestination(destObj.transform.position);

			if(peopleWeapon == 0 && Vector3.Distance(this.transform.position, destObj.transform.position) < 3.0f)
				SetWait();
		}

		// Living people more than 100 units from the player are removed; types 1 and 2 get a
		// replacement, cops do not. The spawner places people between 50 and 100 units away, so
		// anyone drifting outward is recycled.
		if(Vector3.Distance(this.transform.position, player.transform.position) > 100 && !isDead)
		{
			if(peopleType == 1 || peopleType == 2)
				gameScripts.GetComponent<PeopleSpawner>().NewPeople();

			isDead = true;
			Destroy(this.gameObject);
		}

		// StandUpTimer clears isCanStand before its first wait, so only one stand-up timer starts
		// once the ragdoll slows below 0.2.
		if(isCanStand && phChild[0].velocity.magnitude < 0.2f)
			StartCoroutine(StandUpTimer());

		if(!isDead)
		{
			// A target that has died, or a player at 0 health, makes this person pick a new target
			// through PanicMe.
			if(destObj.tag == "People" && destObj.GetComponent<People>().isDead)
				PanicMe();

			if(destObj.tag == "Player" && gameScripts.GetComponent<PlayerParams>().playerHealth <= 0)
				PanicMe();

			if(!isVoice)
				StartCoroutine(VoiceTimer());
		}
	}

	public void SetIdle()
	{
		// Modes 2, 3 and 4 (fleeing, chasing, striking) are not overridden; SetFallowMe uses the
		// same guard.
		if(peopleMode != 3 && peopleMode != 4 && peopleMode != 2)
		{
			peopleMode = 0;
			agent.Stop();
			anim.SetBool("isIdle", true);
			anim.SetBool("isWalk", false);
			anim.SetBool("isRun", false);
		}
	}

	public void SetWait()
	{
		peopleMode = 5;
		agent.Stop();
		anim.SetBool("isIdle", true);
		anim.SetBool("isWalk", false);
		anim.SetBool("isRun", false);
	}

	public void SetWalk()
	{
		peopleMode = 1;
		agent.speed = peopleSpeed;
		agent.Resume();
		anim.SetBool("isIdle", false);
		anim.SetBool("isWalk", true);
		anim.SetBool("isRun", false);
	}

	public void SetRunFromMe()
	{
		peopleMode = 2;
		agent.speed = peopleSpeed * 2.5f;
		agent.Resume();
		anim.SetBool("isIdle", false);
		anim.SetBool("isWalk", false);
		anim.SetBool("isRun", true);
		SetDestObj();
	}

	public void SetRunToMe()
	{
		peopleMode = 3;
		agent.speed = peopleSpeed * 2.5f;
		agent.Resume();
		anim.SetBool("isIdle", false);
		anim.SetBool("isWalk", false);
		anim.SetBool("isHit", false);
		anim.SetBool("isRun", true);
		isHitTimer = false;
	}

	public void SetFallowMe()
	{
		if(peopleMode != 3 && peopleMode != 4 && peopleMode != 2)
		{
			peopleMode = 6;
			agent.speed = peopleSpeed * 2.5f;
			agent.Resume();
			anim.SetBool("isIdle", false);
			anim.SetBool("isWalk", false);
			anim.SetBool("isHit", false);
			anim.SetBool("isRun", true);
			destObj = player;
			isHitTimer = false;
		}
	}

	public void SetHitMe()
	{
		peopleMode = 4;
		agent.Stop();
		anim.SetBool("isIdle", true);
		anim.SetBool("isWalk", false);
		anim.SetBool("isRun", false);
	}

	public void CopToMe()
	{
		if(!isDead)
			SetRunToMe();
	}

	public void SetDestObj()
	{
		destObj = nodes[Random.Range(0, nodes.Length)];
		agent.SetDestination(destObj.transform.position);
	}

	public void PhysOn()
	{
		foreach(Rigidbody phObj in phChild)
			phObj.isKinematic = false;
	}

	public void PhysOff()
	{
		foreach(Rigidbody phObj in phChild)
			phObj.isKinematic = true;
	}

	/// <summary>
	/// Subtracts hitPower, then either kills once (guarded by isDead) or reacts: a non-null
	/// hitObject makes type 1 flee and types 2 and 3 chase the hitter's root object, and a strong
	/// hit ragdolls the person. A hitPower of 0, as from StartBurpReaction, still triggers the
	/// reaction and the blood.
	/// </summary>
	public void HitMe(float hitPower, bool isGun, bool isStrong, GameObject hitObject)
	{
		peopleHealth -= hitPower;

		if(peopleHealth <= 0 && !isDead)
		{
			peopleMode = -1;
			agent.Stop();
			agent.speed = 0.0f;
			anim.enabled = false;
			PhysOn();
			int tMoney = Random.Range(0, 3);

			isDead = true;

			// The kill raises wanted points by 10 when the player struck the blow or was this
			// person's target.
			if(hitObject == player || destObj == player)
				gameScripts.GetComponent<PlayerParams>().WantedUp(10);

			StartCoroutine(PeopleDeath());
		}

		if(!isDead)
		{
			if(hitObject != null)
			{
				if(peopleType == 1 && peopleMode != 2)
					SetRunFromMe();
				
				if(peopleType == 2 && peopleMode != 3)
				{
					destObj = hitObject.transform.root.gameObject;
					SetRunToMe();
				}

				if(peopleType == 3 && peopleMode != 3)
				{
					destObj = hitObject.transform.root.gameObject;
					SetRunToMe();
				}

				gameScripts.GetComponent<PlayerParams>().PanicPeople();
			}
			
			if(isStrong)
			{
				isFallen = true;
				agent.Stop();
				anim.SetBool("isIdle", false);
				anim.SetBool("isWalk", false);
				anim.SetBool("isHit", false);
				anim.SetBool("isRun", false);

				GetComponent<RagdollHelper>().ragdolled = true;
				PhysOn();

				if(!isDead)
					StartCoroutine(CanStandUpTimer());
			}

			Instantiate(blood, new Vector3(this.transform.position.x, this.transform.position.y + 1.5f, this.transform.position.z), Quaternion.Euler(270,0,0));
		}
	}

	private void Kick()
	{
		legTriggerBox.GetComponent<TriggerBox>().EnemyDamage(this.transform.forward);
	}

	private void Hook()
	{
		handTriggerBox.GetComponent<TriggerBox>().EnemyDamage(this.transform.forward);
	}

	/// <summary>
	/// Lands a punch only if destObj is within 4 units: a target with a CharacterController takes
	/// 20 (15 to 24 after PlayerParams.Damage adds its random offset), a living People takes 20
	/// through HitMe with this person as the hitter, so it strikes back or flees.
	/// </summary>
	public void PlayerDamage()
	{
		if(Vector3.Distance(this.transform.position, destObj.transform.position) <= 4.0f)
		{
			if(destObj.GetComponent<CharacterController>() && peopleWeapon == 0)
			{
				gameScripts.GetComponent<PlayerParams>().Damage(20.0f, this.transform.forward);
				GetComponent<AudioSource>().PlayOneShot(punches[Random.Range(0, punches.Length)], 2.5f);
			}

			if(destObj.GetComponent<People>() && !destObj.GetComponent<People>().isDead && peopleWeapon == 0)
			{
				destObj.GetComponent<People>().HitMe(20.0f, false, false, this.gameObject);
				GetComponent<AudioSource>().PlayOneShot(punches[Random.Range(0, punches.Length)], 2.5f);
			}
		}
	}

	/// <summary>
	/// Picks one of two hit animations via hitType 0 or 1 and returns the Animator to idle one
	/// frame later; isHitTimer stays set until EndAttackTimer, SetRunToMe or SetFallowMe clears it.
	/// </summary>
	IEnumerator HitTimer()
	{
		anim.SetBool("isIdle", false);
		anim.SetBool("isHit", true);

		switch(Random.Range(0, 2))
		{
			case 0:
				anim.SetFloat("hitType", 0.0f);
			break;

			case 1:
				anim.SetFloat("hitType", 1.0f);
			break;
		}

		yield return null;
		anim.SetBool("isIdle", true);
		anim.SetBool("isHit", false);
	}

	void EndAttack()
	{
		StartCoroutine(EndAttackTimer());
	}

	IEnumerator EndAttackTimer()
	{
		yield return new WaitForSeconds(0.2f);
		isHitTimer = false;
	}

	/// <summary>
	/// Turns off the collider so the body no longer blocks or triggers, asks for a replacement
	/// after 10 seconds and removes the body 25 seconds later.
	/// </summary>
	IEnumerator PeopleDeath()
	{
		GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(10.0f);

		if(peopleType == 1 || peopleType == 2)
			gameScripts.GetComponent<PeopleSpawner>().NewPeople();

		yield return new WaitForSeconds(25.0f);
		Destroy(this.gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Car")
		{
			HitMe(10.0f, false, true, null);
		}
	}

	public bool GetIsDead()
	{
		return isDead;
	}

	IEnumerator ScreamTimer()
	{
		GetComponent<AudioSource>().PlayOneShot(screams[Random.Range(0, screams.Length)], 3.0f);
		yield return new WaitForSeconds(Random.Range(2.0f, 4.0f));
		isScream = false;
	}

	IEnumerator CopsScreamTimer()
	{
		GetComponent<AudioSource>().PlayOneShot(policeScreams[Random.Range(0, policeScreams.Length)], 3.0f);
		yield return new WaitForSeconds(Random.Range(2.0f, 4.0f));
		isScream = false;
	}

	IEnumerator CanStandUpTimer()
	{
		yield return null;
		isCanStand = true;
	}

	/// <summary>
	/// isCanStand is checked again after the wait: a new strong hit in between sets it true and
	/// cancels this stand-up.
	/// </summary>
	IEnumerator StandUpTimer()
	{
		isCanStand = false;
		yield return new WaitForSeconds(Random.Range(1.0f, 1.1f));

		if(!isDead && !isCanStand)
		{
			GetComponent<RagdollHelper>().ragdolled = false;
			PhysOff();
		}
	}

	/// <summary>
	/// Restarts the movement that matched the mode held before falling; striking (mode 4) resumes
	/// as a chase.
	/// </summary>
	private void ToLive()
	{
		// Only here is isFallen cleared, which lets modes 3, 4 and 6 run again in Update.
		isFallen = false;

		switch(peopleMode)
		{
			case 0:
				SetIdle();
			break;

			case 1:
				SetWalk();
			break;

			case 2:
				SetRunFromMe();
			break;

			case 3:
				SetRunToMe();
			break;

			case 4:
				SetRunToMe();
			break;

			case 5:
				SetWait();
			break;

			case 6:
				SetFallowMe();
			break;
		}
	}

	public void BurpReaction(GameObject obj)
	{
		StartCoroutine(StartBurpReaction(obj));
	}

	IEnumerator StartBurpReaction(GameObject obj)
	{
		yield return new WaitForSeconds(Random.Range(0.3f, 1.0f));

		// One time in five (integer Range gives 0 to 4) the person reacts as if hit by obj without
		// losing health; otherwise it laughs.
		if(Random.Range(0, 5) == 0)
			HitMe(0.0f, false, false, obj);
		else
			GetComponent<AudioSource>().PlayOneShot(laughs[Random.Range(0, laughs.Length)], 1.5f);
	}

	IEnumerator StartPosTimer()
	{
		for(int i=0; i<10; i++)
		{
			transform.position = new Vector3(-157.7224f, 3.049848f, -202.7765f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator VoiceTimer()
	{
		isVoice = true;
		yield return new WaitForSeconds(Random.Range(15, 240));

		GetComponent<AudioSource>().PlayOneShot(voices[Random.Range(0, voices.Length)], 0.4f);

		isVoice = false;
	}

	/// <summary>
	/// Picks a random People-tagged object as the new target: with a 1-in-3 chance, or when at most
	/// one person exists, it chases the player instead; if the pick is this person, nothing
	/// changes.
	/// </summary>
	public void PanicMe()
	{
		GameObject[] peopleObj = GameObject.FindGameObjectsWithTag("People");
		GameObject targetObj = peopleObj[Random.Range(0, peopleObj.Length)];

		if(Random.Range(0, 3) == 0 || peopleObj.Length <= 1)
		{
			destObj = player;

			if(!isDead)
				SetRunToMe();
		}
		else if(targetObj != this.gameObject)
		{
			destObj = targetObj;
			SetRunToMe();
		}
	}
}
