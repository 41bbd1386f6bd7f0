/*
 * Drives one enemy that walks toward a car, attacks it when close, takes damage from car colliders
 * and explosions, and dies with a coin or gem reward. A spawner sets it up through the public
 * setters, which must be called before gameplay frames reach it, because Update reads the car
 * transforms every frame. Each Update picks a ZombieState from the alive and hit flags, the
 * lifetime, and the distance to the car's outline, then plays the matching animation and moves or
 * attacks. OnTriggerEnter and OnExplosionHit lower health and set hasBeenHit, while coroutines
 * handle the attack delay, attack cooldown, reward and removal of the body.
 */
using System.Collections;
using UnityEngine;

public class ZombieMover : MonoBehaviour
{
    public Renderer        rend;
	private HUDText			hudText;
	
	private bool			isAlive = true;
	private bool			hasBeenHit;
	private float			elapsedHitTimer;
	private bool            canHit = true;
	
	private Transform		carTrans;
	private Transform       carFrontLeftCorner;
	private Transform       carFrontRightCorner;
	private Transform       carBackLeftCorner;
	private Transform       carBackRightCorner;
	
	private RCCCarControllerV2 carController;

	/// <summary>
	/// Recomputed every Update from the flags below; Dead is never left, and it makes Update return
	/// early.
	/// </summary>
	private ZombieState		zombieState; 
	private Transform  		zombieTrans;
	private Animation		zombieAnim;
	private Rigidbody		rBody;

    public Transform   hudParent;
    public Transform   hitEffectTrans;
    
	private float lifeTime;
	private float maxHealth = 100;
    private float health = 100;
    private int minDamage = 40;
    private int maxDamage = 80;
    private int rewardCoins = 20;
    private float walkSpeed = 1;
    /// <summary>
    /// Used as a per-second Lerp factor for turning. At 1 and 60 frames a second, each frame turns
    /// about one sixtieth of the way toward the car.
    /// </summary>
    private float rotateDamping = 1;
    private MonsterType zombieType = MonsterType.MaleZombie;
    
    public void SetHUDText(HUDText ht)
    {
        hudText = ht;
    }
    
    public void SetZombieType(MonsterType mt, Material mat)
    {
        zombieType = mt;
        rend.material = mat;
    }
    
    /// <summary>
    /// Also resets current health, so calling this mid-fight heals the zombie to full.
    /// </summary>
    public void SetMaxHealth(int maxH)
    {
        maxHealth   = maxH;
        health      = maxH;
    }
        
    public void SetMinDamage(int minD)
    {
        minDamage   = minD;
    }
        
    public void SetMaxDamage(int maxD)
    {
        maxDamage   = maxD;
    }
        
    public void SetRewardCoins(int coins)
    {
        rewardCoins = coins;
    }
    
    /// <summary>
    /// Stores the car and four corner transforms for the distance test in Update. The corners are
    /// joined in the order front-left, front-right, back-right, back-left to form the car's
    /// outline.
    /// </summary>
    public void SetCarProperties(RCCCarControllerV2 cController, Transform cTrans, Transform cFrontLeftCorner, Transform cFrontRightCorner, Transform cBackLeftCorner, Transform cBackRightCorner)
    {
        carController       = cController;
        carTrans            = cTrans;
        
        this.carFrontLeftCorner    = cFrontLeftCorner;
        this.carFrontRightCorner   = cFrontRightCorner;
        this.carBackLeftCorner     = cBackLeftCorner;
        this.carBackRightCorner    = cBackRightCorner;
    }

	void Start()
	{
		zombieTrans     = this.transform;
        zombieAnim      = GetComponent<Animation>();
        rBody           = GetComponent<Rigidbody>();
        
        zombieState     = ZombieState.Walking;
		
		zombieAnim.CrossFade("idle");
		
		// Replaces the default so zombies spawned together walk at slightly different speeds,
		// between 0.9 and 1.1 units per second.
		walkSpeed       = Random.Range(0.9f, 1.1f);
		
		// The handler stays subscribed for the zombie's whole life and is removed in
		// HandleDeadState just before the object is destroyed.
		GameManager.Instance.onExplosionHitEvent += OnExplosionHit;
	}
	
	void Update()
	{
		if(GameManager.Instance.gameState != GameState.Playing)
			return;
		
		// Dead is set only once, so the death coroutine started below runs only one time.
		if(zombieState == ZombieState.Dead)
			return;
		
		lifeTime += Time.deltaTime;
		
		Vector3 pos 		= zombieTrans.position;
		Vector3 targetVector = (carTrans.position - pos);
        targetVector.y      = 0;
        
        if(isAlive == false)
        {
            zombieState = ZombieState.Dead;
            
            StartCoroutine(HandleDeadState());
        }
        else if(hasBeenHit)
        {
            elapsedHitTimer += Time.deltaTime;

            // A hit knocks the zombie down: it is Falling for the first 2 seconds and StandingUp
            // until 3.5 seconds. After that hasBeenHit clears and normal movement resumes.
            if(elapsedHitTimer < 2)
                zombieState = ZombieState.Falling;
            else if(elapsedHitTimer < 3.5f)
                zombieState = ZombieState.StandingUp;
            else
            {
                elapsedHitTimer = 0;
                hasBeenHit      = false;
            }
        }
        else if(lifeTime < 1)
        {
            // Stands idle for its first second of Playing time before chasing.
            zombieState         = ZombieState.Idle;
        }
        else
        {
            // The smallest of the four values for the car's outline edges is compared with 0.8.
            // Below that the zombie stops to attack; otherwise it walks.
            float distSquareLeft    = Utility.PointDistanceSquareToLine(pos, carFrontLeftCorner.position, carFrontRightCorner.position);
            float distSquareRight   = Utility.PointDistanceSquareToLine(pos, carFrontRightCorner.position, carBackRightCorner.position);
            float distSquareBot     = Utility.PointDistanceSquareToLine(pos, carBackRightCorner.position, carBackLeftCorner.position);
            float distSquareTop     = Utility.PointDistanceSquareToLine(pos, carBackLeftCorner.position, carFrontLeftCorner.position);
            
            float minDistSquare     = distSquareLeft;
            
            if(distSquareRight < minDistSquare)
                minDistSquare = distSquareRight;
            
            if(distSquareBot < minDistSquare)
                minDistSquare = distSquareBot;
            
            if(distSquareTop < minDistSquare)
                minDistSquare = distSquareTop;
            
            if(minDistSquare < 0.8f)
            {
                zombieState = ZombieState.Hitting;
            }
            else
            {
                zombieState = ZombieState.Walking;
            }
        }
        
        if(zombieState == ZombieState.Dead)
        {
            if(zombieAnim.IsPlaying("fallBack") == false)
                zombieAnim.CrossFade("fallBack", 0.1f);
        }
        else if(zombieState == ZombieState.Falling)
        {
            if(zombieAnim.IsPlaying("fallBack") == false)
                zombieAnim.CrossFade("fallBack", 0.1f);
        }
        else if(zombieState == ZombieState.StandingUp)
        {
            if(zombieAnim.IsPlaying("standUp") == false)
                zombieAnim.CrossFade("standUp", 0.3f);
        }
        else if(zombieState == ZombieState.Idle)
        {
            if(zombieAnim.IsPlaying("idle") == false)
                zombieAnim.CrossFade("idle", 0.1f);
        }
        else
        {
            targetVector.Normalize();
            
            Vector3 forward = zombieTrans.forward;
            forward.y       = 0;
            forward.Normalize();
            
            // Turns only part of the way each frame, so the zombie curves toward the car instead
            // of snapping to face it.
            Vector3 targetDir   = Vector3.Lerp(forward, targetVector, rotateDamping * Time.deltaTime);
            zombieTrans.LookAt(pos + targetDir);
            
            if(zombieState == ZombieState.Walking)
            {                
                zombieTrans.position = pos + targetDir.normalized * walkSpeed * Time.deltaTime;

                if(zombieAnim.IsPlaying("walk") == false)
                    zombieAnim.CrossFade("walk", 0.3f);
            }
            else if(zombieState == ZombieState.Hitting)
            {
                if(canHit)
                {
                    // Integer Random.Range excludes the upper bound, so this picks either attack1
                    // or attack2.
                    int rnd     = Random.Range(1,3);
                    zombieAnim.CrossFade("attack" + rnd, 0.1f); 

                    // Damage lands 0.2 s later, and only if the zombie is still hitting then.
                    // canHit stays false for 2 s, allowing at most one attack every 2 seconds.
                    StartCoroutine(HitTheCar());
                        
                    canHit      = false;
                    StartCoroutine(ResetHitState());
                }
                else if(zombieAnim.IsPlaying("idle") == false && zombieAnim.IsPlaying("attack1") == false && zombieAnim.IsPlaying("attack2") == false)
                    zombieAnim.CrossFade("idle", 0.1f);
            }
        }
	}
	
	IEnumerator HandleDeadState()
	{
	    hudText.followTargetScript.preventEnable = true;
	    
	    // The body lies for 8 s. Then collisions and gravity are turned off, and it sinks 0.1
	    // units per second for 8 s (0.8 units in total) before being destroyed.
	    yield return new WaitForSeconds(8);
	    
	    rBody.detectCollisions  = false;
        rBody.useGravity        = false;

        float timer = 0;
        
        while(timer < 8f)
        {
            timer += Time.deltaTime;

            Vector3 pos     = zombieTrans.localPosition;
            pos.y          -= 0.1f * Time.deltaTime;
            zombieTrans.localPosition  = pos;
               
            yield return null;
        }
        
        GameManager.Instance.onExplosionHitEvent -= OnExplosionHit;
        Destroy(gameObject);
	}
	
	IEnumerator ResetHitState()
	{
	    yield return new WaitForSeconds(2);
	    
	    canHit      = true;
	    
	    // Stops an attack clip that is still playing, so the next attack, allowed from the next
	    // frame, starts from the beginning.
	    if(zombieState == ZombieState.Hitting)
            zombieAnim.Stop();
	}
	
	void OnTriggerEnter(Collider other)
	{
	    if(GameManager.Instance.gameState != GameState.Playing)
			return;
		
		string name = LayerMask.LayerToName(other.gameObject.layer);
		
		// Only layers whose names begin with CarCollider count; the exact name then selects the
		// damage formula below.
		if(name.StartsWith("CarCollider") == false)
			return;
		
		// A knocked-down or dead zombie ignores further car contacts until it is standing again.
		if(isAlive == false || zombieState == ZombieState.Dead || zombieState == ZombieState.StandingUp || zombieState == ZombieState.Falling)
		    return;
		
		hasBeenHit = true;

		Color col   = Color.white;
		float damage= 0;
		
		if( name == "CarColliderLeft" ||
		    name == "CarColliderRight")
		{
		    col = Color.cyan;
		    // Side hits deal twice the car speed, scaled by carDamage as a percentage. At speed 30
		    // and carDamage 100, that is 30 × 2 × 1 = 60.
		    damage      = carController.speed * 2f;
			damage     *= GameManager.Instance.carDamage * 0.01f;
        }
        else if(name == "CarColliderFront")
        {
            col = Color.white;
            damage      = carController.speed * 1;
			damage     *= GameManager.Instance.carDamage * 0.01f;
        }
        else if(name == "CarColliderTopuz")
        {
            col = Color.magenta;
            damage      = TopuzManager.Instance.speed * 8f;
			damage *= GameManager.Instance.carDamage * 0.01f;
        }
        else if(name == "CarColliderSaw")
        {
            col = Color.magenta;
            damage      = 50f;
			damage *= GameManager.Instance.carDamage * 0.01f;
        }
        else if(name == "CarColliderSilindir")
        {
            col     = Color.white;
            // Capped at 10 and not scaled by carDamage.
            damage  = Mathf.Min(10, TopuzManager.Instance.speed);
        }
        else
        {
            col = Color.white;
            damage  = carController.speed * 0.5f;
			damage *= GameManager.Instance.carDamage * 0.01f;
        }
	    
	    // Health is clamped at zero, and anything under 0.1 counts as death, which reports the
	    // kill and schedules the reward.
	    health = Mathf.Max(0f, health - damage);
	    
	    if(health < 0.1f)
	    {
	        isAlive = false;
	        GameManager.Instance.OnMonsterDead(zombieType);
	        
	        StartCoroutine(GiveCoins());
	    }
	    
	    // Truncated for display. Damage under 1 still lowers health, but no number is shown and
	    // the health bar is not updated.
	    int dmg = (int)damage;
	    
	    if(dmg < 1)
	    {
	        return;
	    }
	    
	    if(hudText != null)
	        hudText.Add(dmg, col, 1, false, false, 1);
	        
        if(hudText != null && hudText.healthBarSlider != null)
		{
			hudText.healthBarSlider.value = health/maxHealth;
		
			if(isAlive == false)
			    hudText.healthBarObj.SetActive(false);
		}
	}
	
	public void OnExplosionHit(Vector3 pos, float radius, float damage)
	{
		if(GameManager.Instance.gameState != GameState.Playing)
			return;
		
	    if(isAlive == false || zombieState == ZombieState.Dead || zombieState == ZombieState.StandingUp || zombieState == ZombieState.Falling)
		    return;
	    
		Vector3 zombiePos = zombieTrans.position;
		zombiePos.y		= 0;
		
		// The zombie position is flattened to y = 0 before measuring, and a zombie farther than
		// radius takes no damage.
		float distance  = Vector3.Distance(pos, zombiePos);
	    
	    if(distance > radius)
	        return; // not close enough
		
	    hasBeenHit		= true;
		
		// Explosion damage is applied as given, without the carDamage scaling used for car hits.
		health = Mathf.Max(0f, health - damage);
	    
	    if(health < 0.1f)
	    {
	        isAlive = false;
	        GameManager.Instance.OnMonsterDead(zombieType);
	        
	        StartCoroutine(GiveCoins());
	    }
	    
	    int dmg = (int)damage;
	    
	    if(dmg < 1)
	    {
	        return;
	    }
	    
	    if(hudText != null)
	        hudText.Add(dmg, Color.magenta, 1, false, false, 1);
	        
        if(hudText != null && hudText.healthBarSlider != null)
		{
			hudText.healthBarSlider.value = health/maxHealth;
		
			if(isAlive == false)
			    hudText.healthBarObj.SetActive(false);
		}
	}
	
	IEnumerator GiveCoins()
	{
	    yield return new WaitForSeconds(2);
	    
	    // Integer Random.Range excludes the upper bound, so 0 comes up one time in 18 and gives a
	    // gem instead of coins.
	    int rnd = Random.Range(0, 18);
	    
	    if(rnd == 0)
	    {
	        PlayerStats.totalGems  += 1;
            hudText.Add(1, Color.green, 1, false, true, 1);
        }
        else
        {
            // With permanent double coins, a reward of 20 becomes 40.
            PlayerStats.totalCoins  += (PlayerStats.hasPermanentDoubleCoins) ? 2 * rewardCoins : rewardCoins;
            hudText.Add((PlayerStats.hasPermanentDoubleCoins) ? 2 * rewardCoins : rewardCoins, Color.yellow, 1, true, false, 1);
        }
	}
	
	IEnumerator HitTheCar()
	{
	    yield return new WaitForSeconds(0.2f);
	    
	    if(zombieState == ZombieState.Hitting)
	    {
	        // The upper bound is excluded, so with the defaults 40 and 80 the car takes between 40
	        // and 79 damage.
	        int dmg = Random.Range(minDamage, maxDamage);
	        
	        GameManager.Instance.DamageCar(dmg);
	        AudioManager.Instance.PlayHit();
	        EffectManager.Instance.StartHitEffect(hitEffectTrans.position);
	    }
	}
}
