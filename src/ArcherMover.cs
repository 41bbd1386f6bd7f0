/*
 * Drives one archer enemy that walks toward the player's car, stops to shoot a single reusable
 * arrow when close, takes damage from car colliders and explosions, and pays a reward after dying.
 * The setters must run before the first Update, which reads the car transforms and corners without
 * null checks. Start creates the arrow and subscribes to the game manager's explosion event. Each
 * playing frame, Update moves any fired arrow, picks a state from the hit, life and distance
 * flags, then animates, turns or moves for that state. ArrowHandler calls ArrowHitTheCar back when
 * the arrow touches the car.
 */
using UnityEngine;
using System.Collections;

public class ArcherMover : MonoBehaviour {

	/// <summary>
	/// Optional: the damage popups and health bar updates in OnTriggerEnter and OnExplosionHit are
	/// skipped when this is null.
	/// </summary>
	HUDText hudText;
	public GameObject arrowPrefab;
	public Transform hudParent;
	public Transform arrowStartTrans;

	Transform carTrans;
	/// <summary>
	/// One arrow instance is reused for every shot and stays hidden between shots.
	/// </summary>
	GameObject arrow;
	Transform arrowTrans;
	Transform carFrontLeftCorner,carFrontRightCorner,carBackLeftCorner,carBackRightCorner;
	RCCCarControllerV2 carController;

	Transform archerTrans;
	/// <summary>
	/// Update rewrites this every frame from the flags below.
	/// </summary>
	ArcherState archerState=ArcherState.Walking;
	Animation archerAnim;
	Rigidbody rBody;
	/// <summary>
	/// Horizontal unit direction fixed when the arrow is fired, so the arrow flies straight rather
	/// than following the car.
	/// </summary>
	Vector3 arrowDir;

	float arrowSpeed=40f;

	// health
	float maxHealth=100f;
	float health=100f;
	/// <summary>
	/// Passed to Random.Range(int,int), which excludes the upper bound, so the default car damage
	/// is 40 to 79.
	/// </summary>
	int minDamage=40;
	int maxDamage=80;

	int rewardCoins=20;

	float walkSpeed=2f;
	float rotateDamping=4.8f;

	bool isAlive=true;
	/// <summary>
	/// True from launch until ArrowHitTheCar, while Update advances the arrow.
	/// </summary>
	bool isArrowFired;
	bool hasBeenHit;
	/// <summary>
	/// Cleared when an attack starts and restored three seconds later by ResetHitState.
	/// </summary>
	bool canHit=true;

	/// <summary>
	/// Seconds since the last hit: Falling until 1.5, StandingUp until 1.8, then the timer and
	/// hasBeenHit are cleared.
	/// </summary>
	float elapsedHitTimer;
	/// <summary>
	/// For the first second after spawning, the archer only idles.
	/// </summary>
	float lifeTime;


	public void SetHUDText(HUDText ht)
	{
		hudText=ht;
	}


	/// <summary>
	/// Also refills current health, so calling it mid-fight heals the archer.
	/// </summary>
	public void SetMaxHealth(int maxH)
	{
		maxHealth=maxH;
		health=maxH;
	}


	public void SetMinDamage(int minD)
	{
		minDamage=minD;
	}


	public void SetMaxDamage(int maxD)
	{
		maxDamage=maxD;
	}


	public void SetRewardCoins(int coins)
	{
		rewardCoins=coins;
	}


	public void SetCarProperties(RCCCarControllerV2 cController,Transform cTrans,Transform cFrontLeftCorner,Transform cFrontRightCorner,Transform cBackLeftCorner,Transform cBackRightCorner)
	{
		carController=cController;
		carTrans=cTrans;
		this.carFrontLeftCorner=cFrontLeftCorner;
		this.carFrontRightCorner=cFrontRightCorner;
		this.carBackLeftCorner=cBackLeftCorner;
		this.carBackRightCorner=cBackRightCorner;
	}



	void Start () 
	{
		archerTrans=transform;
		archerAnim=GetComponent<Animation>();
		rBody=GetComponent<Rigidbody>();

		archerState=ArcherState.Walking;


		archerAnim["DS_bow_death_A"].speed=1.4f;
		archerAnim["DS_bow_death_C"].speed=1.4f;

		archerAnim.CrossFade("DS_bow_idle_A");

		// Gives each archer its own speed between 1.8 and 2.2 units per second.
		walkSpeed=Random.Range(1.8f,2.2f);


		// Created once, linked back to this archer, and hidden until HitTheCar shows it.
		arrow=Instantiate(arrowPrefab);
		arrowTrans=arrow.transform;

		arrow.GetComponent<ArrowHandler>().archerMover=this;

		arrow.SetActive(false);

		// Removed only at the end of HandleDeadState, just before this object is destroyed.
		SingleMonoBehaviour<GameManager>.Instance.onExplosionHitEvent+=OnExplosionHit;

	}


	void Update () 
	{
		if(SingleMonoBehaviour<GameManager>.Instance.gameState!=GameState.Playing)
			return;

		// This runs before the Dead check, so an arrow already in flight keeps moving after the
		// archer dies.
		if(isArrowFired)
		{
			Vector3 arrowPos=arrowTrans.position;

			arrowPos+=arrowDir*arrowSpeed*Time.deltaTime;

			arrowTrans.position=arrowPos;
		}


		// Returning here once Dead ensures HandleDeadState is started only once.
		if(archerState==ArcherState.Dead)
			return;

		lifeTime+=Time.deltaTime;


		Vector3 pos=archerTrans.position;
		Vector3 dir=carTrans.position-pos;
		dir.y=0f;

		if(!isAlive)
		{
			archerState=ArcherState.Dead;
			StartCoroutine(HandleDeadState());
		}
		else if(hasBeenHit)
		{
			elapsedHitTimer+=Time.deltaTime;

			// For example, 1.0 s after a hit the state is Falling, at 1.6 s StandingUp, and from
			// 1.8 s the flags reset so the next frame chooses normally.
			if(elapsedHitTimer<1.5f)
			{
				archerState=ArcherState.Falling;
			}
			else if(elapsedHitTimer<1.8f)
			{
				archerState=ArcherState.StandingUp;
			}
			else
			{
				elapsedHitTimer=0f;
				hasBeenHit=false;
			}
		}
		else
		{
			if(lifeTime<1f)
			{
				archerState=ArcherState.Idle;
			}
			else
			{
				float dist1,dist2,dist3,dist4;
				// Takes the smallest value Utility.PointDistanceSquareToLine gives for the four
				// edges of the car's corner rectangle; below 220 the archer attacks, otherwise it
				// walks.
				dist1=Utility.PointDistanceSquareToLine(pos,carFrontLeftCorner.position,carFrontRightCorner.position);
				dist2=Utility.PointDistanceSquareToLine(pos,carFrontRightCorner.position,carBackRightCorner.position);
				dist3=Utility.PointDistanceSquareToLine(pos,carBackRightCorner.position,carBackLeftCorner.position);
				dist4=Utility.PointDistanceSquareToLine(pos,carBackLeftCorner.position,carFrontLeftCorner.position);

				float min=dist1;

				if(dist2<min)
					min=dist2;

				if(dist3<min)
					min=dist3;

				if(dist4<min)
					min=dist4;

				if(min<220f)
				{
					archerState=ArcherState.Hitting;
				}
				else
				{
					archerState=ArcherState.Walking;
				}
			}
			
		}







		// Each branch crossfades only when the clip is not already playing, so a looping state is
		// not restarted every frame.
		switch(archerState)
		{
			case ArcherState.Dead:
			{
				if(!archerAnim.IsPlaying("DS_bow_death_C"))
					archerAnim.CrossFade("DS_bow_death_C",0.1f);
			}
			break;


			case ArcherState.Falling:
			{
				if(!archerAnim.IsPlaying("DS_bow_death_A"))
					archerAnim.CrossFade("DS_bow_death_A",0.1f);
			}
			break;


			case ArcherState.StandingUp:
			{
				if(!archerAnim.IsPlaying("DS_bow_walk"))
					archerAnim.CrossFade("DS_bow_walk",0.2f);
			}
			break;

			case ArcherState.Idle:
			{
				if(!archerAnim.IsPlaying("DS_bow_idle_A"))
					archerAnim.CrossFade("DS_bow_idle_A",0.1f);
			}
			break;


			default:
			{
				dir.Normalize();
				Vector3 forward=archerTrans.forward;
				forward.y=0f;
				forward.Normalize();

				// Turns a fraction of the way toward the car each frame; at 60 fps that is 4.8/60
				// = 0.08 of the gap.
				Vector3 lerpedDir=Vector3.Lerp(forward,dir,rotateDamping*Time.deltaTime);
				archerTrans.LookAt(pos+lerpedDir);

				if(archerState==ArcherState.Walking)
				{
					// Moves along the partly turned heading, not straight at the car, so the path
					// curves.
					archerTrans.position=pos+lerpedDir.normalized*walkSpeed*Time.deltaTime;


					if(!archerAnim.IsPlaying("DS_bow_walk"))
						archerAnim.CrossFade("DS_bow_walk",0.2f);
				}
				else if(archerState==ArcherState.Hitting)
				{
					if(canHit)
					{
						// The arrow leaves 0.6 s later in HitTheCar, and the next attack waits for
						// ResetHitState.
						archerAnim.CrossFade("DS_bow_attack_A",0.1f);
						StartCoroutine(HitTheCar());

						canHit=false;
						StartCoroutine(ResetHitState());
					}
					else
					{
						if(!archerAnim.IsPlaying("DS_bow_idle_A") && !archerAnim.IsPlaying("DS_bow_attack_A"))
							archerAnim.CrossFade("DS_bow_idle_A",0.1f);
					}
				}
			}
			break;
		}
	}


	/// <summary>
	/// Hides the HUD follower, leaves the body for 8 s, then turns off collisions and gravity and
	/// sinks it 0.1 units per second for 8 s (0.8 units), before unsubscribing and destroying the
	/// arrow and the archer.
	/// </summary>
	IEnumerator HandleDeadState()
	{
		hudText.followTargetScript.preventEnable=true;
		yield return new WaitForSeconds(8f);

		rBody.detectCollisions=false;
		rBody.useGravity=false;

		float timer=0f;
		while(timer<8f)
		{
			timer+=Time.deltaTime;

			Vector3 pos=archerTrans.localPosition;
			pos.y-=0.1f*Time.deltaTime;

			archerTrans.localPosition=pos;

			yield return null;
		}
		SingleMonoBehaviour<GameManager>.Instance.onExplosionHitEvent-=OnExplosionHit;
		Destroy(arrow);
		Destroy(gameObject);
	}


	IEnumerator ResetHitState()
	{
		yield return new WaitForSeconds(3f);
		canHit=true;

		// Stopping the attack clip clears it so the next attack or idle crossfade starts cleanly.
		if(archerState==ArcherState.Hitting)
			archerAnim.Stop();
	}


	 void OnTriggerEnter(Collider other)
	{
		if(SingleMonoBehaviour<GameManager>.Instance.gameState!=GameState.Playing)
			return;

		string layerName=LayerMask.LayerToName(other.gameObject.layer);


		// Only layers whose names start with CarCollider cause damage; the exact name picks the
		// formula below.
		if(!layerName.StartsWith("CarCollider"))
			return;

		// Falling and standing up act as a brief window in which car hits are ignored.
		if(!isAlive || archerState==ArcherState.Dead || archerState==ArcherState.StandingUp || archerState==ArcherState.Falling)
			return;


		hasBeenHit=true;

		Color dmgColor=Color.white;
		float dmg=0;

		if(layerName=="CarColliderLeft" || layerName=="CarColliderRight")
		{
			dmgColor=Color.cyan;
			// Sides deal twice the car speed, the front once, other car parts half, each scaled by
			// carDamage as a percentage; speed 30 with carDamage 100 gives 60 from a side hit.
			dmg=carController.speed*2;

			dmg=dmg*SingleMonoBehaviour<GameManager>.Instance.carDamage*0.01f;
		}
		else if(layerName=="CarColliderFront")
		{
			dmgColor=Color.white;
			dmg=carController.speed*1;

			dmg=dmg*SingleMonoBehaviour<GameManager>.Instance.carDamage*0.01f;
		}
		else if(layerName=="CarColliderTopuz")
		{
			dmgColor=Color.magenta;
			dmg=SingleMonoBehaviour<TopuzManager>.Instance.speed*8;

			dmg=dmg*SingleMonoBehaviour<GameManager>.Instance.carDamage*0.01f;
		}
		else if(layerName=="CarColliderSaw")
		{
			dmgColor=Color.magenta;
			dmg=50;

			dmg=dmg*SingleMonoBehaviour<GameManager>.Instance.carDamage*0.01f;
		}
		else if(layerName=="CarColliderSilindir")
		{
			dmgColor=Color.white;
			// This one is capped at 10 and is the only case not scaled by carDamage.
			dmg=Mathf.Min(10,SingleMonoBehaviour<TopuzManager>.Instance.speed);
		}
		else
		{
			dmgColor=Color.white;
			dmg=carController.speed*0.5f;

			dmg=dmg*SingleMonoBehaviour<GameManager>.Instance.carDamage*0.01f;
		}

		health=Mathf.Max(0f,health-dmg);

		// The 0.1 threshold catches a health that is near zero as well as exactly zero.
		if(health<0.1f)
		{
			isAlive=false;
			SingleMonoBehaviour<GameManager>.Instance.OnMonsterDead(MonsterType.Archer);

			StartCoroutine(GiveCoins());
		}


		// Damage under 1 after truncation still lowers health but shows no popup and leaves the
		// health bar unchanged.
		int intDmg=(int)dmg;

		if(intDmg<1)
			return;


		if(hudText!=null)
		{
			hudText.Add(intDmg,dmgColor,1f);
		}


		if(hudText!=null && hudText.healthBarSlider!=null)
		{
			hudText.healthBarSlider.value=health/maxHealth;

			if(!isAlive)
			{
				hudText.healthBarObj.SetActive(false);
			}
		}
	}



	/// <summary>
	/// Handler for the game manager's explosion event; the archer's height is set to 0 before
	/// measuring its distance from pos against radius.
	/// </summary>
	public void OnExplosionHit (Vector3 pos, float radius , float damage)
	{
		if(SingleMonoBehaviour<GameManager>.Instance.gameState!=GameState.Playing)
			return;
		
		if(!isAlive || archerState==ArcherState.Dead || archerState==ArcherState.StandingUp || archerState==ArcherState.Falling)
			return;


		Vector3 arPos=archerTrans.position;
		arPos.y=0f;

		float dist=Vector3.Distance(pos,arPos);

		if(dist>radius)
			return;


		hasBeenHit=true;
		health=Mathf.Max(0f,health-damage);

		if(health<0.1f)
		{
			isAlive=false;
			SingleMonoBehaviour<GameManager>.Instance.OnMonsterDead(MonsterType.Archer);

			StartCoroutine(GiveCoins());
		}


		int intDmg=(int)damage;

		if(intDmg<1)
			return;


		if(hudText!=null)
		{
			hudText.Add(intDmg,Color.magenta,1f);
		}


		if(hudText!=null && hudText.healthBarSlider!=null)
		{
			hudText.healthBarSlider.value=health/maxHealth;

			if(!isAlive)
			{
				hudText.healthBarObj.SetActive(false);
			}
		}

	}


	IEnumerator GiveCoins()
	{
		yield return new WaitForSeconds(2f);

		// Random.Range(0,12) returns 0 to 11, so one death in twelve gives a gem; otherwise coins
		// are doubled with the permanent bonus, 20 becoming 40.
		int rnd=Random.Range(0,12);

		if(rnd==0)
		{
			PlayerStats.totalGems++;

			hudText.Add(1,Color.green,1f,false,true);
		}
		else
		{

			PlayerStats.totalCoins+=PlayerStats.hasPermanentDoubleCoins? 2*rewardCoins: rewardCoins;

			hudText.Add(PlayerStats.hasPermanentDoubleCoins? 2*rewardCoins: rewardCoins,Color.yellow,1f,true);
		}
	}


	IEnumerator HitTheCar()
	{
		yield return new WaitForSeconds(0.6f);

		// The shot is dropped if a hit or death changed the state during the 0.6 s wind-up.
		if(archerState==ArcherState.Hitting)
		{
			isArrowFired=true;

			Vector3 dir=carTrans.position-archerTrans.position;
			dir.y=0f;

			arrowDir=dir.normalized;

			arrowTrans.position=arrowStartTrans.position;


			// Points the arrow along its flight direction before it is shown.
			arrowTrans.LookAt(arrowTrans.position+dir);

			arrow.SetActive(true);

			SingleMonoBehaviour<AudioManager>.Instance.PlayArrow();
		}
	}


	/// <summary>
	/// Hides and re-arms the arrow, then damages the car with a random integer from minDamage up to
	/// maxDamage minus one.
	/// </summary>
	public void ArrowHitTheCar()
	{
		SingleMonoBehaviour<EffectManager>.Instance.StartHitEffect(arrowTrans.position);

		arrow.SetActive(false);
		isArrowFired=false;


		SingleMonoBehaviour<GameManager>.Instance.DamageCar(Random.Range(minDamage,maxDamage));
		SingleMonoBehaviour<AudioManager>.Instance.PlayHit();
	}

}
