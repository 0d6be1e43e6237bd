/*
 * Drives a non-player character as a state machine that runs in FixedUpdate. Public commands such
 * as Attack, Follow, Patrol and Escape set the shared target fields (followPoint, followTarget,
 * attackTarget) and then call ChangeState. FixedUpdate reads those fields each physics tick and
 * turns them into movement and attack calls on the GTAThirdPersonCharacter. Damage and car events
 * from NPCEventMaster and TrafficEventMaster feed into the same commands, so the NPC reacts to
 * whoever hurts it or a nearby character. previousState lets Attack and Escape fall back to what
 * the NPC was doing before.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class AICharacter : MonoBehaviour 
{
    /// <summary>
    /// Applied in Awake and again through ChangeState in Start.
    /// </summary>
    [SerializeField] private AICharacterState startingState = AICharacterState.Neutral;
    /// <summary>
    /// Damage whose source is an AICharacter of the same fraction is ignored in OnNPCDamaged.
    /// </summary>
    [SerializeField] private NPCFraction fraction = NPCFraction.StandartNPC;

    [Header("Base Parameters")]
    public float runSpeed = 0.95f;
	public float walkSpeed = 0.5f;

    public float visionRadius = 20f;

    /// <summary>
    /// Seconds that attackTimer must reach between two attacks in the Attack state.
    /// </summary>
    public float attackDelay = 2.0f;
    public float meleeAttackDistance = 1f;
    public float rangeAttackDistance = 10f;

    public float escapeDistance = 30f;

    private AICharacterState currentState;
    private AICharacterState previousState;

    private GTAThirdPersonCharacter tpc;
    private CharLife charLife;
    private RagdollHelper ragdoll;

    private Coroutine aiCoroutine;

    private float attackTimer;

    private Transform attackTarget;
    private Transform followTarget;
    private Vector3 followPoint;

    private Transform tform;

    private Transform[] patrolPoints;
    private int patrolIndex;

    /// <summary>
    /// Seconds the NPC must wait within 4 units of the target car before it pulls the occupants
    /// out.
    /// </summary>
    private float getoutDelay = 3.0f;

    private float getoutTimer;

    /// <summary>
    /// Squared distance, compared against squared thresholds to avoid a square root; e.g.
    /// meleeAttackDistance 1 becomes a limit of 1, rangeAttackDistance 10 a limit of 100.
    /// </summary>
    private float sqrLenDistanceToTarget;

    /// <summary>
    /// Ranged shots aim 1 unit above the target, offset by a random amount between -2 and 2 on both
    /// world x and z.
    /// </summary>
    private const float _aimAccurancy = 2f; 

    public AICharacterState CurrentState { get { return currentState; } }
    public Transform AttackTarget { get { return attackTarget; } }

    /// <summary>
    /// True only when the cooldown has elapsed and the character has more than 0.1 stamina.
    /// </summary>
    private bool canAttack                                              //Может ли игрок бить
    { 
        get
        {
            return attackTimer >= attackDelay && tpc.staminaParam > 0.1f;
        }
    }

    private bool HasWeapon                                              //Есть ли у игрока оружие
    {
        get
        {
            if (!tpc)
                tpc = GetComponent<GTAThirdPersonCharacter>();

            return tpc.currentWeapon != null;
        }
    }

    /// <summary>
    /// True only when the current weapon is a RangedWeapon; with no character or no weapon it
    /// returns false.
    /// </summary>
    private bool RangedWeapon                                           //есть ли у игрока дальнобойное оружие
    {
        get
        {
            if (!tpc)
                tpc = GetComponent<GTAThirdPersonCharacter>();

            if (!tpc || !tpc.currentWeapon)
                return false;

            return tpc.currentWeapon as RangedWeapon != null;
        }
    }

    private void Awake() 
    {
        // Setting currentState here means the ChangeState call in Start sees no change, so
        // previousState keeps its default value.
        currentState = startingState;

        InitComponents();
    }

    private void Start()
    {
        SubscribeOnEvents();

        ChangeState(startingState);
    }

    private void OnDestroy() 
    {
        UnsubscribeFromEvents();
    }

    private void FixedUpdate() 
    {      
        if (!tpc)
            return;

        // When stamina is nearly exhausted, the NPC stops and cancels any attack, and all state
        // logic is skipped for this tick.
        if (tpc.staminaParam < 0.1f)
        {
            tpc.Move(Vector3.zero, false, false);
            tpc.Attake(TypeAttake.None);
            return;
        }

        switch (currentState) 
        {
            case AICharacterState.None: 
                break;

            case AICharacterState.Neutral: 
                // Vector3.zero means "no waypoint". GetWayPoint also returns zero when it fails,
                // so a blocked pick is retried with a new random direction on a later tick, and the
                // NPC stands meanwhile. Within 1 unit of the waypoint, the next one is picked straight
                // ahead.
                if (followPoint == Vector3.zero)
                {
                    Vector3 randomDirection = Random.insideUnitSphere;
                    randomDirection.y = 0;
                    followPoint = GetWayPoint(randomDirection.normalized);
                }
                else if ((tform.position - followPoint).magnitude < 1f)
                {
                    followPoint = GetWayPoint(tform.forward);
                }

                MoveToPoint(followPoint == Vector3.zero ? tform.position : followPoint, walkSpeed);
                break;

            case AICharacterState.Patrol: 
                if (patrolPoints != null && patrolPoints.Length > 0)
                {
                    // Within 1 unit of the current point, the index advances and wraps around;
                    // e.g. with 3 points, index 2 goes back to 0.
                    if ((tform.position - patrolPoints[patrolIndex].position).magnitude < 1f)
                        patrolIndex = (patrolIndex + 1) % patrolPoints.Length;

                    MoveToPoint(patrolPoints[patrolIndex].position, walkSpeed);
                }
                break;

            case AICharacterState.Follow: 
                // A target transform takes priority; otherwise the fixed point set by
                // Follow(Vector3) is used.
                if (followTarget)
                    MoveToPoint(followTarget.position, walkSpeed);
                else
                    MoveToPoint(followPoint, walkSpeed);
                break;          

            case AICharacterState.Attack: 

                // When the target is gone, ranged fire stops and the NPC returns to its previous
                // state.
                if (attackTarget == null)
                {
                    if(RangedWeapon)
                        tpc.StopAttake();
                        
                    ChangeState(previousState);

                    return;
                }

                if (attackTimer < attackDelay)
                    attackTimer += Time.fixedDeltaTime;
				
                sqrLenDistanceToTarget = (tform.position - attackTarget.position).sqrMagnitude;

                if (!RangedWeapon)
                {
                	// In melee range the NPC edges forward at 0.2 and strikes when canAttack
                	// allows; while waiting it sends TypeAttake.None so the strike is not
                	// repeated.
                	if (sqrLenDistanceToTarget <= meleeAttackDistance*meleeAttackDistance)
                	{
                        MoveToPoint(attackTarget.position, 0.2f);

                        if (canAttack)
                        {
                            tpc.Attake(TypeAttake.Melee);
                            attackTimer = 0f;
                        }
                        else
                        {
                            tpc.Attake(TypeAttake.None);
                        }
                	}
                	else
                	{
                        MoveToPoint(attackTarget.position, runSpeed);
                	}
                }
                else
                {
                    if (sqrLenDistanceToTarget <= rangeAttackDistance * rangeAttackDistance)
                    {
                        MoveToPoint(attackTarget.position, 0.2f);

                        if (canAttack)
                        {
                            // Aim is set before Attake so the shot goes toward the jittered point.
                            tpc.AimTargetPos = attackTarget.position + Vector3.up + Vector3.right * Random.Range(-_aimAccurancy, _aimAccurancy) + Vector3.forward * Random.Range(-_aimAccurancy, _aimAccurancy);
                            tpc.Attake();
                            attackTimer = 0f;
                        }
                    }
                    else
                    {
                        // Out of range, firing stops and the NPC runs to close the distance.
                        tpc.StopAttake();
                        MoveToPoint(attackTarget.position, runSpeed);
                    }
                }
                break;

            case AICharacterState.GetOutFromCar: 
                if (followTarget == null)
                    return;

                sqrLenDistanceToTarget = (tform.position - followTarget.position).sqrMagnitude;

                // Within 4 units (16 squared), the timer runs; outside it, the timer resets so the
                // full delay starts over on the next approach.
                if(sqrLenDistanceToTarget <= 4f*4)
                {
                    if (getoutTimer < getoutDelay)
                        getoutTimer += Time.fixedDeltaTime;
                    
                    if(!ragdoll.ragdolled)
                    {
                        // Once the car is slower than 5 and the delay has passed, every character
                        // whose SitInCarController vehicle is this car is taken out with
                        // SitInCar(null). OnGetOutTheCar then turns the NPC on the character that
                        // left.
                        if(followTarget.GetComponent<Rigidbody>().velocity.magnitude < 5f && getoutTimer >= getoutDelay)
                        {
                            foreach(CharLife cl in CharLife.charlifes)
                            {
                                GTAThirdPersonCharacter character = cl.GetComponent<GTAThirdPersonCharacter>();

                                if(character.SitInCarController != null && character.SitInCarController.Vehicle && character.SitInCarController.Vehicle.transform == followTarget)
                                {
                                    character.SitInCar(null);
                                }
                            }

                            getoutTimer = 0.0f;
                        }
                    }
                
                }
                else
                {
                    getoutTimer = 0f;
                    MoveToPoint(followTarget.position, runSpeed);
                }
                break;

            case AICharacterState.Escape:
                if (attackTarget == null)
                    return;
      
                sqrLenDistanceToTarget = (tform.position - attackTarget.position).sqrMagnitude;

                // Within escapeDistance (30, so 900 squared), the NPC keeps running to random
                // waypoints picked the same way as in Neutral; beyond it, it returns to the
                // previous state.
                if (sqrLenDistanceToTarget < escapeDistance * escapeDistance)
                {
                    if (followPoint == Vector3.zero)
                    {
                        Vector3 randomDirection = Random.insideUnitSphere;
                        randomDirection.y = 0;
                        followPoint = GetWayPoint(randomDirection.normalized);
                    }
                    else if ((tform.position - followPoint).magnitude < 1f)
                    {
                        followPoint = GetWayPoint(tform.forward);
                    }

                    MoveToPoint(followPoint == Vector3.zero ? tform.position : followPoint, runSpeed);
                }
                else
                {
                    ChangeState(previousState);
                }
                break;
        }
        
    }

    private void InitComponents() 
    {
		tpc = GetComponent<GTAThirdPersonCharacter>();
        charLife = GetComponent<CharLife>();
        tform = transform;
        ragdoll = GetComponent<RagdollHelper>();
    }

    /// <summary>
    /// The direction is normalized and scaled by speed, so the distance only sets the heading; when
    /// point equals the NPC's position the move vector is zero and the NPC stands still.
    /// </summary>
    private void MoveToPoint(Vector3 point, float speed)
    {
        Vector3 dir = point - tform.position;
        if (tpc)
        {
            // Makes sure the character is standing before it is given a move.
            if(!tpc.GetIsStandable())
                tpc.SetIsStandable(true);
            
            tpc.Move(dir.normalized * speed, false, false);
        }
        
    }

    /// <summary>
    /// Called in Start; both event singletons must exist by then.
    /// </summary>
    private void SubscribeOnEvents() 
    {
        NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;
        NPCEventMaster.Instance.OnNPCDied += OnNPCDied;

        TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
        TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
    }

    private void UnsubscribeFromEvents()
    {
        // Each singleton is checked for null before unsubscribing, since teardown may run after
        // they are gone.
        if(NPCEventMaster.Instance != null)
        {
            NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
            NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
        }

        if (TrafficEventMaster.Instance != null)
        {
            TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
            TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
        }
    }

    private void OnNPCDied(CharLife charLife)
    {
        // Stops attacking only when the one that died is the current target.
        if (currentState == AICharacterState.Attack && attackTarget == charLife.transform)
            ChangeState(previousState);
    }

    /// <summary>
    /// charLife is the damaged character and source is what dealt the damage; source is checked as
    /// a character, an AI, a car (searching parents), and a weapon, and each match can issue its
    /// own command, with the last one deciding the state.
    /// </summary>
    private void OnNPCDamaged(CharLife charLife, GameObject source)
    {
		CharLife targetCharLife = source.GetComponent<CharLife>();
        AICharacter targetAI    = source.GetComponent<AICharacter>();

        CarLife targetCarLife = source.GetComponentInParent<CarLife>();
        RCC_CarControllerV3 targetCarController = source.GetComponentInParent<RCC_CarControllerV3>();
        
        Weapon targetWeapon = source.GetComponent<Weapon>();

        if (targetAI && fraction == targetAI.fraction)
            return;

		// Ignores damage that this NPC caused, including through its own children.
		if (source.GetComponentInParent<CharLife>() == this.charLife)
            return;
        
        if(charLife == this.charLife)
        {
			if (targetCharLife)
            {
                if(fraction == NPCFraction.StandartNPC)
                    Attack(targetCharLife.transform);
				else
                    Attack(targetCharLife.transform);
            }

            // A car not driven by AI makes a ranged NPC shoot at it and a melee NPC pull the
            // driver out.
            if(targetCarLife && !targetCarController.AIController)
            {
                if(RangedWeapon)
                {
                    Attack(targetCarLife.transform);
                }
                else
                {
                    GetOutFromCar(targetCarController);
                }
            }

            if(targetWeapon)
            {
                // For a weapon, the NPC goes after the character that holds it, never itself.
                CharLife wCharLife = targetWeapon.GetComponentInParent<CharLife>();
                
                if(wCharLife && this.charLife != wCharLife)
                {
                    Attack(wCharLife.transform);
                }
            }
        }
        else
        {
            // For damage to someone else, range is measured from this NPC to the source, not to
            // the victim.
            sqrLenDistanceToTarget = (tform.position - source.transform.position).sqrMagnitude;
            if (sqrLenDistanceToTarget <= visionRadius * visionRadius)
            {
                //нападаем на игрока/брата/нпс ударившего рядом стоящего чувака 
                if (targetCharLife)
                {
                    Attack(targetCharLife.transform);
                }
                
                //если кто-то сбил на машине рядом стоящего чела
                if(targetCarLife)
                {
                    //нападаем на нежелательного водителя
                    if(RangedWeapon)
                    {
                        Attack(targetCarLife.transform);
                    }
                    else if(targetCarController.AIController)
                    {
                        // A melee NPC flees from an AI-driven car instead of trying to pull its
                        // driver out.
                        Escape(targetCarLife.transform);
                    }
                    else
                    {
                        GetOutFromCar(targetCarController);
                    }
                }

                if (targetWeapon)
                {
                    CharLife wCharLife = targetWeapon.GetComponentInParent<CharLife>();

                    if (wCharLife && charLife != wCharLife)
                    {
                        Attack(wCharLife.transform);
                    }
                }
            }
        }
    }

    private void OnGetInTheCar(CharLife charLife, CarLife carLife)
    {
        // A target who gets into a car while being attacked is chased to the car and pulled out.
        if(currentState == AICharacterState.Attack)
            if(charLife == attackTarget.GetComponent<CharLife>())
                GetOutFromCar(carLife.GetComponent<RCC_CarControllerV3>());
    }

    private void OnGetOutTheCar(CharLife charLife, CarLife carLife)
    {
        // Only the car the NPC is currently trying to empty triggers the attack on whoever left
        // it.
        if (currentState == AICharacterState.GetOutFromCar)
            if (carLife == followTarget.GetComponent<CarLife>())
                Attack(charLife.transform);
    }

    //------------------------------------------------------//

    public void Stop()
    {
        ChangeState(AICharacterState.None);
    }

    public void Walk()
    {
        // Clearing followPoint makes FixedUpdate pick a new random waypoint.
        followPoint = Vector3.zero;
        ChangeState(AICharacterState.Neutral);
    }

    public void Attack(Transform target)
    {
        attackTarget = target;
        ChangeState(AICharacterState.Attack);
    }

    public void Follow(Transform target)
    {
        followPoint = Vector3.zero;
        followTarget = target;
        ChangeState(AICharacterState.Follow);
    }

    public void Follow(Vector3 point)
    {
        followPoint = point;
        followTarget = null;
        ChangeState(AICharacterState.Follow);
    }

    public void Patrol(Transform[] points)
    {
        followPoint = Vector3.zero;
        patrolPoints = points;
        // Patrolling always restarts at the first point.
        patrolIndex = 0;
        ChangeState(AICharacterState.Patrol);
    }

    public void GetOutFromCar(RCC_CarControllerV3 target)
    {
        followTarget = target.transform;
        ChangeState(AICharacterState.GetOutFromCar);
    }

    public void Escape(Transform target)
    {
        // attackTarget is assigned after ChangeState, since ChangeState clears it for every state
        // except Attack.
        followPoint = Vector3.zero;
        ChangeState(AICharacterState.Escape);
        attackTarget = target;
    }
    
    private void ChangeState(AICharacterState state)
    {
        // previousState changes only on a real transition, so re-entering the same state keeps the
        // older state to return to.
        if (currentState != state)
            previousState = currentState;

        // Leaving or staying out of Attack drops the target and stops any ranged fire.
        if (state != AICharacterState.Attack)
        {
            attackTarget = null;

            if(RangedWeapon)
                tpc.StopAttake();
        }
        
        currentState = state;

        switch (currentState)
        {
            case AICharacterState.None: 
                break;

            case AICharacterState.Neutral: 
                break;

            case AICharacterState.Patrol:
                break;

            case AICharacterState.Follow: 
                break;

            case AICharacterState.Attack:
                break;

            case AICharacterState.GetOutFromCar:
                break;

            case AICharacterState.Escape: 
                break;
        }
    }

    /// <summary>
    /// Returns a ground point dist units along dir, or Vector3.zero when it cannot find one.
    /// </summary>
    private Vector3 GetWayPoint(Vector3 dir, float dist = 10) 
    {
        // Any hit on a ray from 1 unit above the NPC along dir within dist means the way is
        // blocked.
        if (Physics.Raycast(tform.position + Vector3.up, dir, dist))
        {           
            return Vector3.zero;
        }
        
        RaycastHit raycastHit;
        // The downward ray starts 1 unit above the NPC's height at the far point and reaches 2
        // units, so the ground must lie within 1 unit above or below the NPC's level; e.g. an NPC
        // at y 0 casts from y 1 down to y -1.
        if (Physics.Raycast(tform.position + Vector3.up + dir * dist, Vector3.down, out raycastHit, 2f))
        {
            // Only ground whose root object is named "Terrain" is accepted as a waypoint.
            if (raycastHit.collider.transform.root.name == "Terrain")
                return raycastHit.point;
        }

        return Vector3.zero;
    }
}
