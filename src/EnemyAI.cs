/*
 * Drives an enemy on a NavMeshAgent through a per-frame cycle: while the game is in Play, Update
 * calls SetState to choose an AIState from flags and the player's distance and line of sight, then
 * ApplyState to act on it, then rotation and footsteps. Patrol walks waypoints copied from a
 * route, waiting a random time at each before ChangeWaypoint picks the next, looping or
 * ping-ponging. Chasing steers at the player, and Attacking faces the player and deals melee
 * damage on a cooldown. Damage at zero health either sets the dead flag or, when invincible,
 * restores health and deactivates the object.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour
{
	/// <summary>
	/// SetState checks dead first, then stopMove, before any player logic; followPlayer latches
	/// true once the player is seen in range, and this class never clears it.
	/// </summary>
	public bool dead, stopMove, isHide, isHorror, standInPlace, doNotAttackPlayer, followPlayer;
	
	[Header("Basic AI Settings")]
	public AIState actualState = AIState.Patrol;
	public int Health = 100;
	public int damageValue = 30;
	public bool invincible = true;
	public bool useRootmotion = true;
	public float chasingSpeed = 1f;
	public float aimingSpeed = 0.2f;
	public float normalSpeed = 0.75f;
	public float rotationSpeed = 0.15f;
	public float randomWaypointAccuracy = 1f;
	public float awarnessDistance = 15f;
	public float attackDistance = 2.5f;
	/// <summary>
	/// Recomputed each frame between points 1.6 units above the enemy and the player; the large
	/// start value counts the player as far away until the first measurement.
	/// </summary>
	public float playerActualDistance = 99999f;
	public float FireRate = 1f;
	public float attackAngle = 40f;
	[Header("AI Sensor Settings")]
	public bool playerIsVisible;
	public float LastFireTimer;
	public Transform ghostHead;
	
	public GameObject player;
	public PlayerControl playerControl;
	
	private Vector3 actualSensorPos;
	
	public Animator enemyAnimator;
	
	public NavMeshAgent agent;
	
	[Header("Waypoints Settings")]
	public WaypointsRoute waypointRoute;
	
	public bool waypointPingPong;
	private float timeToWait = 3f;
	
	private int actualWaypoint;
	
	/// <summary>
	/// Starts empty so the Length checks hold when no route is assigned.
	/// </summary>
	private Transform[] waypoints = new Transform[0];
	
	private bool inverseDirection, waiting;
	
	private float actualTimeToWait,waitTimer;
	/// <summary>
	/// Patrol destination after the random offset; also drawn as a gizmo.
	/// </summary>
	private Vector3 finalGoal = Vector3.zero;
	
	[Header("Sound FX")]
	
	public float FootStepsRate = 0.4f;
	public float footStepsVolume = 1f;
	
	public AudioClip[] Footsteps;
	
	public AudioClip damageClip;
	
	private float LastFootStepTime;
	
	private AudioSource audioSource;
	
	[Header("FX")]
	
	public ParticleSystem hideEffect;
	
	public Mesh AreaMesh;
	
	public Mesh TargetArrow;
	
	
	
	public virtual void Start()
	{
		SetWaypoints();
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		actualSensorPos = transform.position + new Vector3(0,1.6f,0);
		SetTimeToWait();
		audioSource = GetComponent<AudioSource>();
		player = GameObject.FindGameObjectWithTag("Player");
		playerControl = player.GetComponent<PlayerControl>();
		if(GetComponent<Animator>())
		{
			enemyAnimator = GetComponent<Animator>();
		}
		if(waypoints.Length > 0)
		{
			finalGoal = waypoints[0].position;
		}
		// Needs enemyAnimator, either found above or assigned in the inspector.
		if(useRootmotion)
		{
			enemyAnimator.applyRootMotion = true;
		}
		// Sets the first patrol destination, replacing the finalGoal set above.
		GetCloserWaypoint();
	}
	
	public void SetWaypoints()
	{
		if(waypointRoute)
		{
			waypoints = new Transform[waypointRoute.waypoints.Length];
			timeToWait = waypointRoute.timeToWait;
			for(int i = 0; i < waypoints.Length; i++)
			{
				waypoints[i] = waypointRoute.waypoints[i];
			}
		}
	}
	
	void OnAnimatorMove()
	{
		if(agent != null && useRootmotion)
		{
			// Turns the animator's displacement this frame into a velocity, so animation sets the
			// speed while the agent paths; 0.02 units over 0.016 s gives 1.25 units per second.
			agent.velocity = enemyAnimator.deltaPosition / Time.deltaTime;
		}
	}
	
	public void ApplyDamage(int damage)
	{
		if(actualState != AIState.Dead)
		{
			enemyAnimator.SetTrigger("Hit");
			if(player != null)
			{
				agent.ResetPath();
				actualState = AIState.ChasingPlayer;
			}
		}
		
		// Health drops even when already dead.
		Health -= damage;
		
		
		// At no health an invincible ghost hides and any other dies.
		if(invincible)
		{
			if(Health <= 0)
			{
				GhostHide ();
			}
		}
		else if(Health <= 0)
		{
			Die();
		}
	}
	
	void Die()
	{
		// Parents may handle EnemyDead; SetState turns the dead flag into the Dead state next
		// frame.
		SendMessageUpwards("EnemyDead",SendMessageOptions.DontRequireReceiver);
		gameObject.tag = "Untagged";
		dead = true;
		enemyAnimator.SetBool("Dead",true);
	}

	void GhostHide(){
		
		if(damageClip){
			
			// Played as a detached clip because the object is deactivated below.
			AudioSource.PlayClipAtPoint(damageClip,transform.position);
		
		}
		
		isHide = true;
		actualState = AIState.Patrol;
		//Play Effect
		GameManager.instance.ChooseHorrorStatus();
		hideEffect.transform.position = transform.position + new Vector3(0,1.6f,0);
		hideEffect.Play();
		// Restored before deactivation so the ghost returns at full health.
		Health = 100;
		gameObject.SetActive(false);
		GameManager.instance.ghostLastHideTime = Time.time;
	}
	void SetRandomPosVar(Vector3 goal)
	{
		// Offsets x and z by up to randomWaypointAccuracy each; with 1 the goal lands in a 2 by 2
		// square around the waypoint.
		finalGoal = goal + new Vector3(Random.Range(-randomWaypointAccuracy,randomWaypointAccuracy),0f,Random.Range(-randomWaypointAccuracy,randomWaypointAccuracy));
	}
	
	void SetTimeToWait()
	{
		// The wait lands between 0.25 and 1.75 times timeToWait; with 3 that is 0.75 to 5.25
		// seconds.
		actualTimeToWait = Random.Range(timeToWait * 0.75f,-timeToWait * 0.75f) + timeToWait;
	}
	
	public virtual void Update() {
		if(GameManager.instance.gameStatus == GameStatus.Play)
		{
			SetState();
			ApplyState();
			ApplyRotation();
			FootStep();
		}else{
			// Outside Play the enemy is halted every frame.
			StopMovement(); 
		}
	}
	
	public virtual void SetState()
	{
		if(dead)
		{
			actualState = AIState.Dead;
		}
		else if(stopMove)
		{
			actualState = AIState.Stop;
		}
		else if(player)
		{
			// Line of sight and distance use the same 1.6 unit height on both ends.
			actualSensorPos = transform.position + new Vector3(0,1.6f,0);
			playerActualDistance = Vector3.Distance(actualSensorPos,player.transform.position + new Vector3(0,1.6f,0));
			PlayerVisibilityRay();
			if(!doNotAttackPlayer)
			{
				if(followPlayer)
				{
					// Once following, visibility and awarnessDistance no longer matter; a dead
					// player is chased but not attacked.
					if(playerActualDistance <= attackDistance && !playerControl.isDead)
					{
						actualState = AIState.Attacking;
					}
					else
					{
						actualState = AIState.ChasingPlayer;
					}
				}
				else
				{
					if(playerActualDistance <= awarnessDistance)
					{
						if(playerIsVisible)
						{
							followPlayer = true;
							if(playerActualDistance <= attackDistance && !playerControl.isDead)
							{
								actualState = AIState.Attacking;
							}
							else
							{
								actualState = AIState.ChasingPlayer;
							}
						}
						else
						{
							actualState = AIState.Patrol;
						}
					}
					else
					{
						actualState = AIState.Patrol;
					}
				}
			}
			else
			{
				actualState = AIState.Patrol;
			}
		}
	}
	
	public virtual void ApplyState()
	{
		switch (actualState)
		{
			case AIState.Patrol:
				if(standInPlace)
				{
					StopMovement();
				}
				else if(waypoints.Length > 0 && !standInPlace)
				{
					// Under 1 unit left counts as arrival; between 1 and 2 units the enemy slows
					// to aimingSpeed.
					if(agent.remainingDistance >= 1f && !waiting)
					{
						if(agent.remainingDistance >= 2f)
						{
							MoveForward(normalSpeed, finalGoal);
						}
						else
						{
							MoveForward(aimingSpeed, finalGoal);
						}
					}	
					else
					{
						// The timer check starts the wait only once per waypoint. ChangeWaypoint
						// resets the timer.
						if(!waiting && waitTimer < actualTimeToWait)
						{
							waiting = true;
						}
					}
					
					// Halts and counts time until the randomized wait is over, then moves on.
					if(waiting)
					{
						StopMovement();
						if(waitTimer < actualTimeToWait)
						{
							waitTimer += Time.deltaTime;
						}
						else
						{
							ChangeWaypoint();
						}
					}
				}
				break;
				
			case AIState.ChasingPlayer:
				if(standInPlace)
				{
					StopMovement();
				}
				else
				{
					// The destination is renewed every frame so the path follows the player.
					MoveForward(chasingSpeed, player.transform.position);
				}
				break;
				
			case AIState.Attacking:
				if(player)
				{	
					LookToTarget(player.transform.position);
					AttackPlayer();
					StopMovement();
				}
				break;
				
				
			case AIState.Stop:
				StopMovement();
				break;
				
			case AIState.Dead:
				StopMovement();
				break;
		}
	}
	
	void PlayerVisibilityRay()
	{
		RaycastHit hit;
		
		// The first collider on the line decides visibility; if nothing is hit, playerIsVisible
		// keeps its last value.
		if(Physics.Linecast(actualSensorPos,player.transform.position + new Vector3(0,1.6f,0), out hit))
		{
			Debug.DrawLine(actualSensorPos,hit.point);
			if(hit.collider.tag == "Player")
			{
				playerIsVisible = true;
			}
			else
			{
				playerIsVisible = false;
			}
		}
	}
	
	public virtual void ApplyRotation()
	{
		// Keeps only yaw, so the enemy never tilts.
		transform.localEulerAngles = new Vector3(0f,transform.localEulerAngles.y, 0f);
		
		if(agent != null)
		{
			agent.updateRotation = true;
		}
	}
	
	void AttackPlayer()
	{
		Vector3 enemyToTarget = player.transform.position + new Vector3(0,1.6f,0) - actualSensorPos;
		
		// Melee needs the player within attackAngle of facing, 40 degrees by default.
		float AngleBetween = Vector3.Angle(enemyToTarget,transform.forward);
		
		if(AngleBetween < attackAngle)
		{
			
			enemyAnimator.ResetTrigger("Alert");
			enemyAnimator.SetTrigger("CancelAlert");
			
			if(!doNotAttackPlayer)
			{
				// With FireRate 1 and a hit at 10.0 s, the next can come at 11.0 s.
				if(Time.time >= LastFireTimer + FireRate)
				{
					LastFireTimer = Time.time;
					UseMeleeWeapon();
				}
			}
		}
	}
	
	void UseMeleeWeapon()
	{
		enemyAnimator.SetTrigger("MeleeAttack");
		// Damage lands when the trigger is set, not at an animation event.
		playerControl.ApplyDamage(damageValue);
		enemyAnimator.SetInteger("MeleeType",0);
	}
	
	void MeleeEvent()
	{
	}
	
	void FootStep()
	{
		if(Footsteps.Length > 0 && Time.time >= LastFootStepTime + FootStepsRate)
		{
			int cIndex = 0;
			if(Footsteps.Length > 1)
			{
				cIndex = Random.Range(0,Footsteps.Length);
			}
			// Volume follows the damped Speed parameter, so steps fade to silence as the enemy
			// stops; Speed 0.75 at volume 1 plays at 0.75.
			float footStepVol = enemyAnimator.GetFloat("Speed") * footStepsVolume;
			audioSource.PlayOneShot(Footsteps[cIndex],footStepVol);
			LastFootStepTime = Time.time;
		}
	}
	
	public void StopMovement()
	{
		if(agent != null)
		{
			agent.velocity = Vector3.zero;
			// Damps Speed toward zero over 0.5 seconds instead of cutting it.
			enemyAnimator.SetFloat("Speed", 0f, 0.5f, Time.deltaTime);
		}
	}
	
	public void FastMove(Vector3 target){
		if(agent != null)
		{
			agent.velocity = Vector3.zero;
			// The huge speed lets the agent reach target almost at once; it stays until
			// MoveForward without root motion sets speed again.
			agent.speed = 1000000f;
			agent.SetDestination(target);
			enemyAnimator.SetFloat("Speed", 0f, 0.5f, Time.deltaTime);
		}
	}
	
	void ChangeWaypoint()
	{
		waiting = false;
		
		// Loop order with three points is 0, 1, 2, 0; ping-pong is 0, 1, 2, 1, 0, 1, and one point
		// stays at 0.
		if(!waypointPingPong)
		{
			if(actualWaypoint < waypoints.Length -1)
			{
				actualWaypoint ++;
			}
			else
			{
				actualWaypoint = 0;
			}
		}
		else if(waypointPingPong)
		{
			if(!inverseDirection)
			{
				if(actualWaypoint < waypoints.Length -1)
				{
					actualWaypoint ++;
				}
				else
				{
					inverseDirection = true;
					actualWaypoint = Mathf.Max(actualWaypoint - 1, 0);
				}
			}
			else if(inverseDirection)
			{
				if(actualWaypoint > 0)
				{
					actualWaypoint --;
				}
				else
				{
					inverseDirection = false;
					actualWaypoint = Mathf.Min(actualWaypoint + 1, waypoints.Length - 1);
				}
			}
		}
		waitTimer = 0;
		SetTimeToWait();
		SetWaypoint(waypoints[actualWaypoint].position);
	}
	
	public void SetWaypoint(Vector3 Pos)
	{
		SetRandomPosVar(Pos);
		
		agent.SetDestination(finalGoal);
	}
	
	public void MoveForward(float speed, Vector3 goal)
	{
		if(useRootmotion)
		{
			// With root motion only the animator Speed is set, and agent.speed is left alone.
			agent.destination = goal;
			enemyAnimator.SetFloat("Speed", speed, 0.4f, Time.deltaTime);
		}
		else
		{
			agent.destination = goal;
			agent.speed = speed;
			enemyAnimator.SetFloat("Speed", speed, 0.25f, Time.deltaTime);
		}
	}
	
	public void LookToTarget(Vector3 target)
	{
		Quaternion wantedRot = Quaternion.LookRotation(target - transform.position);
		
		// Turns by a fixed fraction of the remaining angle each call, 15% by default.
		transform.rotation = Quaternion.Slerp(transform.rotation, wantedRot, rotationSpeed);
	}
	
	public void GetCloserWaypoint()
	{
		// Waypoints farther than 999 units are never picked; if none qualify, waypoint 0 is used.
		// Ties go to the later index.
		float MinDist = 999;
		
		float actualDist = 0;
		
		bool DirectToWaypoint = false;
		
		if(waypoints.Length > 0)
		{
			for(int i = 0; i < waypoints.Length; i++)
			{
				actualDist = Vector3.Distance(transform.position, waypoints[i].position);
				if(actualDist <= MinDist)
				{
					MinDist = actualDist;
					actualWaypoint = i;
					DirectToWaypoint = true;
				}
			}
			
			if(DirectToWaypoint)
			{
				// Moves on from the nearest waypoint, so the first target is the one after it.
				ChangeWaypoint();
			}
			else
			{
				SetWaypoint(waypoints[0].position);
			}
		}
	}
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		// Shows awareness and attack ranges by scaling AreaMesh by each distance.
		Gizmos.DrawMesh(AreaMesh,transform.position,Quaternion.identity,Vector3.one * awarnessDistance);
		Gizmos.color = Color.red;
		Gizmos.DrawMesh(AreaMesh,transform.position,Quaternion.identity,Vector3.one * attackDistance);
		Gizmos.color = Color.magenta;
		Gizmos.DrawMesh(TargetArrow,finalGoal,Quaternion.identity,Vector3.one);
	}
}
