/*
 * Runs one pooled enemy as a state stack. Each physics step FixedUpdate calls the While* handler
 * for the front of _stateQueue. PushState and PopState change that front and call EnterState,
 * which sets the animation, sound, colliders and firing for the new state. Movement follows
 * waypoints picked up through trigger contacts and steered by TurnTowards, while a periodic
 * overlap-sphere look-ahead picks an avoidance method. Drops and explosions feed ApplyDamage,
 * which leads to stun or death, and death spawns the loot chosen in Reset. Shooting either toggles
 * a water cannon or throws a balloon whose launch velocity FireBalloon computes.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// FixedUpdate dispatches on these values; Inactive is also what the stack falls back to whenever
/// it empties.
/// </summary>
public enum EnemyState { Inactive, Dead, Stunned, Paused, Move, Waiting, Braking, Jump, Shoot, Reload };
public class Enemy : PooledObject {
    /// <summary>
    /// Shared by every enemy: Reset passes it into GetSpawnChance and takes the updated value back
    /// through the out parameter, so loot odds carry from one enemy's Reset to the next.
    /// </summary>
    private static float g_lootChance = 100;
    public string _animIdle = "Character_IdleStand";
    public string _animStun = "Enemy_HitByWaterCannon";
    public string _animThrow = "Enemy_Throw_Balloon";
    public string _animDead = "Enemy_Die";
    public string _animMove = "Character_Run";
    public string _animSweep = "Enemy_AimSweep";
    /// <summary>
    /// Death happens only when accumulated _hits strictly exceeds this; OnDestroy also leaves
    /// enemies with 10000 or more out of totalSpawnedEnemies.
    /// </summary>
    public float _hp = 16f;

    public float _maxSpeed = 5;
    /// <summary>
    /// WhileMoving adds accelMod² * (decel + accel) * dt and FixedUpdate then subtracts decel * dt,
    /// so at full accelMod the net gain is accel * dt; with 1, 1 and dt 0.02 that is +0.04 - 0.02 =
    /// +0.02 per step.
    /// </summary>
    public float _acceleration = 1;
    public float _decceleration = 1;
    public float _turningSpeed = 50;

    /// <summary>
    /// Reset picks a random activation distance in this range; the enemy only moves or leaves
    /// Inactive while the player is closer than it.
    /// </summary>
    public float _activationMin = 15;
    public float _activationMax = 25;
    /// <summary>
    /// Both bounds are strict: shooting is allowed only when the distance lies strictly between
    /// them.
    /// </summary>
    public float _shootDistanceMin = 5;
    public float _shootDistanceMax = 20;

    /// <summary>
    /// The look-ahead sphere sits _lookAhead forward and _lookAheadHeight up with radius
    /// _lookAheadSize, and is tested every _lookAheadFrequency seconds; after a hit the next test
    /// waits _timeToAvoidObstacle.
    /// </summary>
    public float _lookAhead = 1.5f;
    public float _lookAheadSize = 0.25f;
    public float _lookAheadHeight = 0.5f;
    public float _lookAheadFrequency = 0.1f;
    public float _timeToAvoidObstacle = 0.25f;
    /// <summary>
    /// On a Continue restart, a non-boss enemy whose x is less than this ahead of the player is
    /// destroyed.
    /// </summary>
    public float _minimumDistanceOnContinue = 10f;

    public TaskType _taskType = TaskType.SoakBlooners;

    /// <summary>
    /// Stun durations for drop and bomb hits; the threshold is compared with _hitsOverTime, which
    /// decays by one per second.
    /// </summary>
    public float _stunDrop = 1.2f;
    public float _stunBomb = 1.5f;
    public float _stunDropThreshold = 3f;

    /// <summary>
    /// _sprayInit is loaded on entering Shoot; _sprayOn and _sprayOff time the cannon's on and off
    /// phases, and _sprayOff is also the balloon reload time.
    /// </summary>
    public float _sprayInit = 1.1f;
    public float _sprayOn = 2f;
    public float _sprayOff = 1f;

    /// <summary>
    /// The vertical launch speed is the throw distance times the lop factor, capped at
    /// _balloonMaxLop; the throw speed is then kept between _minThrow and _maxThrow before the
    /// overshoot multiplier.
    /// </summary>
    public float _balloonLopFactor = 0.4f;
    private float _minThrow = 5f;
    public float _maxThrow = 15f;
    public float _balloonMaxLop = 6f;
    public float _balloonOvershoot = 1.1f;
    /// <summary>
    /// x is applied along the direction to the player, y along the enemy's up and z along its
    /// right.
    /// </summary>
    public Vector3 _waterBalloonOrigin = new Vector3(0.15f, 1, 0.125f);
    public float _balloonDamage = 10f;

    // Settings.
    public bool _boss = false;
    public WayPointGroup _wayPointGroup = WayPointGroup.NoGroup;    // waypoint group it is associated with
    /// <summary>
    /// Restored on Reset; a positive value lets an enemy with no waypoint start moving once it is
    /// activated.
    /// </summary>
    public float _initialSpeed;
    /// <summary>
    /// Turn rate at zero speed, blended toward _turningSpeed as speed approaches _maxSpeed.
    /// </summary>
    public float _turningSpeedStopped;
    /// <summary>
    /// Copied into _jump when a Jump avoidance triggers.
    /// </summary>
    public float _jumpHeight = 0;
    /// <summary>
    /// Each entry pairs a layer mask with an avoidance method; entries are tested in order and the
    /// first blocking collider wins.
    /// </summary>
    public CollisionAvoidance[] _onCollision;
    /// <summary>
    /// When false, enemies keep acting during GAME_OVER; when true, FixedUpdate stops them.
    /// </summary>
    public bool _haltOnGameOver;
    public LayerMask _lineOfSightLayers;
    /// <summary>
    /// When true, shooting skips the Game.inst.isOOV check.
    /// </summary>
    public bool _fireWhenOOV = false;

    public WaterBalloon _waterBalloon;
    public ParticleSystem _hallelujahFx;
    [SpawnSet]
    public SpawnSet _loot;

    public AudioClip _brakeSound;
    public AudioClip _sndfxStun;
    public AudioClip _sndfxDie;
    public AudioClip _sndfxHit;

    /// <summary>
    /// Reset enables the alive collider; entering Dead swaps it for the dead one.
    /// </summary>
    public BoxCollider _collisionAlive;
    public BoxCollider _collisionDead;

    /// <summary>
    /// Kept in a field so OnDisable can unsubscribe the same delegate instance it subscribed.
    /// </summary>
    private StartEvent _restartBlock;
    private WaterCannon _canon;
    private AudioSource _sound;
    private Animation _anim;
    /// <summary>
    /// Chosen in Reset and spawned when the enemy enters Dead.
    /// </summary>
    private SpawnChance _lootDrop=null;

    private float _speed = 0;
    /// <summary>
    /// Set to 1 by EnterState, then to 1 - angle/180 clamped to [0.15, 1] by TurnTowards;
    /// WhileMoving squares it, so sharp turns cut acceleration hard.
    /// </summary>
    private float _accelerationMod;
    /// <summary>
    /// Raw recent damage that decays one point per second; the stun check compares it with the
    /// threshold.
    /// </summary>
    private float _hitsOverTime;
    /// <summary>
    /// Total damage after division by the boss HP modifier.
    /// </summary>
    private float _hits = 0;
    private float _stun;
    /// <summary>
    /// Countdown shared by Shoot and Reload; DontShootAtPlayer reloads it with _sprayOff.
    /// </summary>
    private float _sprayTime;
    private float _lookAheadTimer;
    /// <summary>
    /// Countdown that makes WhileMoving advance to the next waypoint once it drops below zero.
    /// </summary>
    private float _targetWaypointValid;
    private float _distanceToPlayer;
    private float _activationDistance;
    /// <summary>
    /// While positive on a non-kinematic body, FixedUpdate adds upward velocity; WhileJumping burns
    /// it at 50 per second.
    /// </summary>
    private float _jump = 0;
    /// <summary>
    /// Seconds for a Wait waypoint, or the number of remaining hits for a WaitUntilHit waypoint.
    /// </summary>
    private float _wpTimer;
    private bool _wpWasHit;
    private bool _obstacleAhead;

    private Vector3 _aimHit;
    private WayPoint _targetWaypoint = null;    // target (next) waypoint
    private WayPoint _currentWaypoint = null;   // current waypoint
    private DeathMethod _deathBy = DeathMethod.NotDead;
    private AvoidMethod _currentAvoidMethod=AvoidMethod.None;

    /// <summary>
    /// Index 0 is the current state. Forced pushes replace the whole list, while unforced pushes
    /// append entries that only run after the ones ahead are popped.
    /// </summary>
    private List<EnemyState> _stateQueue = new List<EnemyState>();
        
    public float hits { get { return _hits; } } 
    void OnEnable() {
        // Subscribed on enable and removed on disable, so a disabled pooled enemy does not react
        // to restarts.
        _restartBlock = delegate(StartMode startMode, Vector3 startpt) {
            if(startMode == StartMode.Continue) {
                // An enemy at x 12 with the player at x 5 is 7 ahead, which is under the default
                // 10, so it is destroyed; enemies behind the player give a negative difference and
                // are destroyed too.
                if(transform.position.x - Game.inst.player.transform.position.x < _minimumDistanceOnContinue &&
                   !_boss) {
                    DebugOnly.Format("Destroying {0}", gameObject);
                    Destroy(gameObject);
                }
            }
        };
        Game.inst.onGameStarted+=_restartBlock;
    }
    void OnDisable() {
        Game.inst.onGameStarted-=_restartBlock;
    }
    // Use this for initialization
    void Start() {
        // Any of these may be missing, which is why later code checks them before use.
        _sound = GetComponent<AudioSource>();
        _anim = GetComponentInChildren<Animation>();
        _canon = GetComponentInChildren<WaterCannon>();
    }

    public override void ResetImmediate() {
        // Cleared immediately, even though reset happens deferred.
        _stateQueue = new List<EnemyState>();
    }
    /// <summary>
    /// Reset restores every runtime field, draws a new activation distance, decides the loot and
    /// finally forces Inactive.
    /// </summary>
    public override void Reset() {
        // initial-state.
        _speed = _initialSpeed;

        // runtime-state.
        _accelerationMod = 0;
        _hitsOverTime = 0;
        _hits = 0;
        _stun = 0;
        _sprayTime = 0;
        _lookAheadTimer = 0;
        _targetWaypointValid = 0;
        _jump = 0;
        _wpTimer = 0;
        _wpWasHit = false;
        _obstacleAhead = false;
        _aimHit = Vector3.zero;

         _targetWaypoint = null;
         _currentWaypoint = null;
         _deathBy = DeathMethod.NotDead;
        _currentAvoidMethod = AvoidMethod.None;


        if(_collisionAlive) {
            _collisionAlive.enabled = true;
        }
        if(_collisionDead) {
            _collisionDead.enabled = false; 
        }

        

        _activationDistance = Random.Range(_activationMin, _activationMax);

        if(_canon) {
            _canon.isSpraying = false;
        }

        if(_boss) {
            Game.inst.sendBossMode(this);
        }

        // Compute the loot for this enemy.
        _lootDrop = _loot.GetSpawnChance(g_lootChance, out g_lootChance);
        if(_lootDrop!=null) {
            // After a drop is chosen, the shared chance is reseeded from randomSpawnChance modulo
            // 100.
            g_lootChance = SpawnSet.randomSpawnChance % 100f;

            // Show the hallelujah halo for enemies carrying the active time loot.
            Loot l = _lootDrop.prefab.GetComponent<Loot>();
            // A time-loot drop is kept only if it matches the current boss's active time loot,
            // which also turns the halo on; otherwise the drop is cleared. With no current boss
            // this check is skipped.
            if(l && l.timeLootId!=null && Game.inst.currentBoss!=null) {
                TimeLootDef tl = Game.inst.currentBoss.GetActiveTimeLoot();
                if(tl!=null && tl.id.Equals(l.timeLootId) && _hallelujahFx!=null) {
                    _hallelujahFx.enableEmission = true;
                    _hallelujahFx.Play();
                } else {
                    _lootDrop = null;
                }
            }
        } else {
            if(_hallelujahFx) {
                _hallelujahFx.enableEmission = false;
                _hallelujahFx.Stop();
            }
        }


        // Forcing Inactive also runs EnterState, which plays idle, stops spraying and sets
        // _accelerationMod to 1.
        PushState(EnemyState.Inactive, true);
    }

    void OnDestroy() {
        if(_hp < 10000) {
            Game.inst.totalSpawnedEnemies++;
        }

    }

    void FixedUpdate() {
        // Enemies that fall below -0.5 or rise above 20 are destroyed.
        if(transform.position.y < -0.5f || transform.position.y > 20) {
            Destroy(gameObject);
            return;
        }
        
        // Pauses when the game is over and _haltOnGameOver is set, or in any state other than
        // GAME_OVER or RUNNING. Forcing Paused clears the stack, so when WhilePaused pops it the
        // enemy restarts from Inactive.
        if(Game.inst.state == GameState.GAME_OVER && _haltOnGameOver ||
            Game.inst.state != GameState.GAME_OVER && Game.inst.state != GameState.RUNNING ) {
            if(_stateQueue != null && _stateQueue.Count > 0 && state != EnemyState.Dead) {
                PushState(EnemyState.Paused, true);
            }
            
            return;
        }

        _distanceToPlayer = (Game.inst.player.transform.position-transform.position).magnitude;
        switch(state) {
        case EnemyState.Inactive:
            WhileInactive();
            break;
        case EnemyState.Dead:
            WhileDead();
            break;
        case EnemyState.Stunned:
            WhileStunned();
            break;
        case EnemyState.Paused:
            WhilePaused();
            break;
        case EnemyState.Move:
            WhileMoving();
            break;
        case EnemyState.Waiting:
            WhileWaiting();
            break;
        case EnemyState.Braking:
            WhileBraking();
            break;
        case EnemyState.Jump:
            WhileJumping();
            break;
        case EnemyState.Shoot:
            WhileShooting();
            break;
        case EnemyState.Reload:
            WhileReloading();
            break;
        }

        // Motion runs only while the player is within activation distance. Deceleration is applied
        // every step; acceleration was already added by WhileMoving earlier in the same step.
        if(_speed > 0 && _distanceToPlayer < _activationDistance) {
            _speed -= _decceleration * Time.fixedDeltaTime;
            if(_speed < 0) {
                _speed = 0;
            }

            Vector3 xzf = transform.forward;
            xzf.y = 0;
            // A kinematic body is moved directly along its flattened forward. A dynamic body
            // instead gets a velocity, keeping its current vertical speed so that gravity still
            // acts.
            if(rigidbody.isKinematic) {
                transform.position += xzf * Time.fixedDeltaTime*_speed;
            } else {
                if(_jump > 0) {
                    // A jump adds sqrt(_jump) to the horizontal speed and _jump upward; for _jump
                    // 4 that is +2 forward and 4 up.
                    rigidbody.velocity = xzf * (_speed + Mathf.Sqrt(_jump)) + transform.up * _jump;
                } else {
                    rigidbody.velocity = xzf * _speed + new Vector3(0, rigidbody.velocity.y, 0);
                }
            }
            
        }

        // Recent damage fades by one point per second, never going below zero.
        _hitsOverTime = Mathf.Max(0, _hitsOverTime - Time.fixedDeltaTime);
    }

    // in_state_inactive
    void WhileInactive() {
        // Inactive checks shooting first. It needs a cannon or balloon, a distance inside the
        // shoot band, the isOOV rule and the IsFacing test; only if these fail does it consider
        // moving.
        if(_distanceToPlayer < _activationDistance) {
            if((_waterBalloon || _canon)) {
                if(_distanceToPlayer < _shootDistanceMax &&
                  _distanceToPlayer > _shootDistanceMin) {
                    if(_fireWhenOOV || !Game.inst.isOOV( transform.position) ) {
                        if(TransformUtil.IsFacing(Game.inst.player.transform, transform.position)) {
                            PushState(EnemyState.Shoot, true);  // stop & sweep. End it all!
                            return;
                        }
                    }
                }

            }

            // move away!
            if(!_currentWaypoint && _speed > 0 || 
               _currentWaypoint && _currentWaypoint._type == WayPointType.Move || 
               _targetWaypoint) {
                PushState(EnemyState.Move, true);
            }
        }
        
    }

    // in_state_dead
    void WhileDead() {
    }

    // in_state_stunned
    void WhileStunned() {
        // Stunned was force-pushed, so once the stun runs out the pop returns to Inactive unless
        // states were queued behind it.
        _stun -= Time.fixedDeltaTime;
        if(_stun <= 0) {
            PopState();
        } 

    }

    // in_state_paused
    void WhilePaused() {
        if(Game.inst.state == GameState.RUNNING) {
            PopState();
        }
    }

    // in_state_moving
    void WhileMoving() {
        // wp valid update.
        if(_targetWaypointValid > 0) {
            _targetWaypointValid -= Time.fixedDeltaTime;
        }
        if(_targetWaypointValid < 0) {
            if(_currentWaypoint != null) {
                _targetWaypointValid = _currentWaypoint._targetValidFor;
            } else {
                _targetWaypointValid = 1.0f; // 1 meter, whatever.
            }

            // With a target, it becomes current and a new random next is drawn; with none, the
            // swap leaves current null and target set to the old current.
            if(_targetWaypoint != null) {
                _currentWaypoint = _targetWaypoint;
                _targetWaypoint = _targetWaypoint.NextRandom();  // random-chance.
            } else {
                WayPoint tmp = _targetWaypoint;
                _targetWaypoint = _currentWaypoint;
                _currentWaypoint = tmp;
            }
        }

        // Avoid functions.
        switch(_currentAvoidMethod) {
        case AvoidMethod.TurnRight:
            TurnTowards(transform.position+transform.right);
            break;

        case AvoidMethod.TurnLeft:
            TurnTowards(transform.position-transform.right);
            break;
 
        case AvoidMethod.Jump:
            _jump = _jumpHeight;
            PushState(EnemyState.Jump, true);
            _currentAvoidMethod = AvoidMethod.None;
            break;

        case AvoidMethod.Brake:
            PushState(EnemyState.Braking, true);
            _currentAvoidMethod = AvoidMethod.None;
            break;

        case AvoidMethod.NextWp:
            if(_targetWaypoint !=null) {
                WayPoint tmp = _targetWaypoint.NextRandom();
                if(tmp != null) {
                    SetCurrentWayPoint(tmp);
                }
            }
            _currentAvoidMethod = AvoidMethod.None;
            break;
        case AvoidMethod.None:
            _speed += _accelerationMod*_accelerationMod*(_decceleration+_acceleration)*Time.fixedDeltaTime;
            if(_speed > _maxSpeed) {
                _speed = _maxSpeed;
            }
            if(_targetWaypoint) {
                TurnTowards(_targetWaypoint.transform.position);
            }
            break;
        }

        // LookAhead/Avoid checks.
        _lookAheadTimer -= Time.fixedDeltaTime;
        if(_lookAheadTimer <= 0) {
            _lookAheadTimer = _lookAheadFrequency;

            if(_lookAhead > 0) {
                if(_speed > 0 || _obstacleAhead) {
                    _obstacleAhead = false;

                    foreach(CollisionAvoidance coll in _onCollision) {
                        Collider[] coliders = Physics.OverlapSphere(transform.position+new Vector3(0, _lookAheadHeight,0)+_lookAhead*transform.forward, _lookAheadSize, coll.onCollisionWith);
                        foreach(Collider col in coliders) {
                            if(col.isTrigger == false && col.gameObject!=gameObject) {

                                _obstacleAhead = true;
                                _currentAvoidMethod = coll.useMethod;
                                _lookAheadTimer = _timeToAvoidObstacle;
                                return;
                            }
                        }
                    }
                }
            }
        }

        if(_obstacleAhead == false) {
            _currentAvoidMethod = AvoidMethod.None;
        }
    }

    // in_state_waiting
    void WhileWaiting() {
        // Wait counts down seconds. WaitUntilHit counts down one per hit that ApplyDamage flags,
        // so a _time of 3 needs three hits. Waiting pops once the counter reaches zero.
        if(_wpTimer > 0) {
            if(_currentWaypoint) {
                switch(_currentWaypoint._type) {
                case WayPointType.Wait:
                    _wpTimer -= Time.fixedDeltaTime;
                    break;

                case WayPointType.WaitUntilHit:
                    if(_wpWasHit) {
                        _wpTimer --;
                        _wpWasHit = false;
                    }
                    break;
                default:
                    _wpTimer -= Time.fixedDeltaTime;
                    break;
                }
            } else {
                _wpTimer -= Time.fixedDeltaTime;
            }
        } else {
            PopState();
        }

    }

    // in_state_braking
    void WhileBraking() {
        // Stays braking until _obstacleAhead is false, then pops.
        if(!_obstacleAhead) {
            PopState();
        }
    }

    // in_state_jumping
    void WhileJumping() {
        if(_jump > 0) {
            // At 50 per second a _jump of 5 lasts 0.1 s.
            _jump -= 50*Time.fixedDeltaTime;
        }
        if(_jump <= 0) {
            _jump = 0;
            PopState();
        }
    }

    // in_state_shoot
    void WhileShooting() {
        // Keeps turning toward the player each step and acts only when facing it and the timer has
        // expired.
        TurnTowards(Game.inst.player.transform.position);

        // decrease shootTimer.
        _sprayTime -= Time.fixedDeltaTime;

        if(TransformUtil.IsFacing(Game.inst.player.transform, transform.position) && _sprayTime < 0) {
            if(_canon) {
                // pause for a moment, shoot for a moment.
                bool line = PlayerInLineOfSight();
                // The cannon only starts spraying with line of sight and when it was off, so a
                // spraying cannon always stops next. Spraying lasts _sprayOn, then Reload waits
                // _sprayOff.
                _canon.isSpraying = line && !_canon.isSpraying;
                if(_canon.isSpraying == false) {
                    PushState(EnemyState.Reload, true);
                    _sprayTime = _sprayOff;
                } else {
                    _sprayTime = _sprayOn;
                }
            } else if(_waterBalloon) {
                FireBalloon();
                _sprayTime = _sprayOff;
                PushState(EnemyState.Reload, true);
            }
        }
    }

    /// <summary>
    /// Reload was force-pushed, so when it pops the enemy drops to Inactive, which checks shooting
    /// again.
    /// </summary>
    void WhileReloading() {
        TurnTowards(Game.inst.player.transform.position);
        if(_sprayTime > 0) {
            _sprayTime -= Time.fixedDeltaTime;
        }
        if(_sprayTime <= 0) {
            PopState();
        }
    }

    /// <summary>
    /// Solid collisions are handled exactly like trigger contacts.
    /// </summary>
    void OnCollisionEnter(Collision other) {
        OnTriggerEnter(other.collider);
    }

    /// <summary>
    /// Waypoints are picked up only in these states, only if they are in the enemy's group, and
    /// only when there is no target or the waypoint is the target, so an enemy cannot skip ahead
    /// along the path.
    /// </summary>
    void OnTriggerStay(Collider other) {
        switch(state) {
        case EnemyState.Inactive:
        case EnemyState.Move:
        case EnemyState.Braking:
        case EnemyState.Jump:
            WayPoint wp = other.gameObject.GetComponent<WayPoint>();
            if(wp && wp != _currentWaypoint) {
                if(_wayPointGroup == WayPointGroup.NoGroup || _wayPointGroup == wp._group) {
                    if(!_targetWaypoint || _targetWaypoint == wp) {
                        SetCurrentWayPoint(wp);
                    }
                }
            }
            break;
        }
    }

    void OnTriggerEnter(Collider other) {
        if(state == EnemyState.Dead) return;
        
        // Drops from the enemy's own cannon are ignored; any other drop deals its shooter's
        // _dropDamage.
        Drop drop = other.gameObject.GetComponent<Drop>();
        if(drop) {
            if(_canon==null || drop.shooter != _canon) {
                ApplyDamage(drop.shooter._dropDamage, DeathMethod.WaterJet, _stunDrop, _stunDropThreshold);        
                return;
            }
        }

        Explosion explosion = other.gameObject.GetComponent<Explosion>();
        if(explosion) {
            // Only the length of the vector matters to SplashEffect, so damage falls off with
            // distance from the blast.
            float factor = explosion.SplashEffect(explosion.gameObject.transform.position-transform.position);

            ApplyDamage(explosion.damage * factor, explosion.jumpShot?DeathMethod.JumpWithBalloon:DeathMethod.BalloonBomb, _stunBomb, _stunDropThreshold);  
        }
    }

    // state_stack_functions: popState, pushState, enterState.
    EnemyState state { get { if(_stateQueue==null) return EnemyState.Inactive; if(_stateQueue.Count == 0) { _stateQueue.Add(EnemyState.Inactive); } return _stateQueue[0]; } }
    /// <summary>
    /// Removes the front, refills with Inactive if the stack empties, and always runs EnterState,
    /// even if the new front is the same state.
    /// </summary>
    void PopState() {
        if(_stateQueue.Count > 0)
            _stateQueue.RemoveAt(0);
        if(_stateQueue.Count == 0) {
            _stateQueue.Add(EnemyState.Inactive);
        }
        EnterState();
    }
    /// <summary>
    /// A forced push does nothing if st is already current; otherwise it replaces the whole stack
    /// and enters st. An unforced push appends st unless it is already last and never calls
    /// EnterState, even when the list was empty.
    /// </summary>
    void PushState(EnemyState st, bool force) {
        if(force) {
            if(state != st) {
                _stateQueue.Clear();
                _stateQueue.Insert(0, st);
                EnterState();
            }
        } else if(_stateQueue.Count == 0 || _stateQueue[_stateQueue.Count-1] != st) {
            _stateQueue.Add(st);
        }
    }
    void EnterState() {
        AudioClip sndIn = null;
        string animIn = null;
        switch(state) {
        // Death swaps the colliders, spawns the chosen loot with a random bounce, reports the
        // death method and ends boss mode for a boss.
        case EnemyState.Dead:
            animIn = _animDead;            sndIn = _sndfxDie;
            DontShootAtPlayer();
            if(_collisionAlive) {
                _collisionAlive.enabled = false;
            }
            if(_collisionDead) {
                _collisionDead.enabled = true;
            }

            if(_hallelujahFx) {
                _hallelujahFx.enableEmission = false;
            }

            if(_lootDrop!=null) {
                Transform spawn = _loot.spawn(transform, transform.parent, 3, 10, _lootDrop);
                if(spawn) {
                    spawn.gameObject.AddComponent<EjectRandomBounce>();
                }
            }



            // event!
            Game.inst.sendEnemyDied(this, _deathBy);
            if(_boss) {
                Game.inst.sendBossMode(null);
            }
            break;

        case EnemyState.Inactive:
            animIn = _animIdle;        
            DontShootAtPlayer();
            break;

        case EnemyState.Stunned:
            animIn = _animStun;        
            DontShootAtPlayer();
            break;

        case EnemyState.Paused:
            animIn = _animIdle;        
            DontShootAtPlayer();
            break;
        case EnemyState.Move:
            animIn = _animMove;
            DontShootAtPlayer();
            break;
        case EnemyState.Waiting:
            animIn = _animIdle;
            break;
        case EnemyState.Braking:
            animIn = _animIdle;
            if(_speed > 0.5f) {
                sndIn = _brakeSound;
            }
            break;

        case EnemyState.Shoot:
            animIn = _animThrow;
            _sprayTime = _sprayInit;
            break;
        case EnemyState.Reload:
            DontShootAtPlayer();
            break;
        case EnemyState.Jump:
            _wpTimer = 0;
            break;
        }   

        // Rewind after CrossFade restarts the clip from its start.
        if(animIn != null && animIn.Length > 0 && _anim != null) {
            _anim.CrossFade(animIn);
            _anim.Rewind();
        }
        if(_sound && sndIn) {
            _sound.PlayOneShot(sndIn);
        }

        // Every state change restores full acceleration until TurnTowards lowers it again.
        _accelerationMod = 1;
    }
    

    /// <summary>
    /// Damage is divided by the boss HP modifier; 10 points with a modifier of 2 add 5 hits. Stun
    /// needs raw recent damage above the threshold and one of the listed states. The hit sound
    /// plays on every call, including the one that kills.
    /// </summary>
    void ApplyDamage(float pts, DeathMethod method, float stunTime, float threshold) {
        BossDef bdef = Game.inst.currentBoss == null ? null : Game.inst.GetBossDef(Game.inst.currentBoss.id);
        _wpWasHit = true;

        _hits += pts / (bdef == null ? 1 : bdef.enemyHpModifier);
        if(_hits > _hp) {
            // Redirect all the death here.
            SetDeath(method, _animDead);
        } else {
            _hitsOverTime += pts;
            switch(state) {
            case EnemyState.Move:
            case EnemyState.Braking:
            case EnemyState.Shoot:
            case EnemyState.Reload:
            case EnemyState.Jump:
            case EnemyState.Paused:
                if(_hitsOverTime > threshold) {
                    _stun = stunTime;
                    PushState(EnemyState.Stunned, true);
                }
                break;
            }
        }
        if(_sound && _sndfxHit) {
            _sound.PlayOneShot(_sndfxHit);
        }
    }

    public void SetDeath(DeathMethod deathMethod, string animation) {
        if(state != EnemyState.Dead) {
            _deathBy = deathMethod;
            PushState(EnemyState.Dead, true);
        }
    }
    /// <summary>
    /// Casts 40 units from one unit above the enemy toward the player on _lineOfSightLayers, stores
    /// the hit point for the gizmo and returns true only if the first hit is the player.
    /// </summary>
    bool PlayerInLineOfSight() {
        RaycastHit hit;
        if(Physics.Raycast(new Ray {
                    origin = transform.position+transform.up, 
                        direction = (Game.inst.player.transform.position-transform.position).normalized
                            }, out hit, 40, _lineOfSightLayers)) {
            _aimHit = hit.point;
            if(hit.collider.gameObject == Game.inst.player.gameObject) {
                return true;
            }
        }
        
        return false;
    }
    /// <summary>
    /// Dead enemies ignore waypoints. During Shoot, Reload, Jump or Stunned the waypoint's state is
    /// queued behind the current one instead of replacing it. Waypoint types not listed leave the
    /// state unchanged.
    /// </summary>
    void SetCurrentWayPoint(WayPoint pt) {
        bool force = true;
        switch(state) {
        case EnemyState.Dead: return;
        case EnemyState.Shoot:
        case EnemyState.Reload:
        case EnemyState.Jump:
        case EnemyState.Stunned:
            force = false;
            break;
        }

        _currentWaypoint = pt;
        _targetWaypoint = pt.NextRandom();
        _targetWaypointValid = pt._targetValidFor;

        switch(pt._type) {
        case WayPointType.WaitUntilHit:       // wait for a shot.
            _wpTimer = pt._time;
            _wpWasHit = false;
            PushState(EnemyState.Waiting, force);
            break;
        case WayPointType.Wait:               // wait for a while.
            _wpTimer = pt._time;
            PushState(EnemyState.Waiting, force);
            break;
        case WayPointType.Jump:               // jump action.
            _jump = pt._time;
            PushState(EnemyState.Jump, force);
            break;
        case WayPointType.Shoot:
            // A Shoot waypoint fires only within the shoot band and isOOV rule; otherwise the
            // enemy goes Inactive.
            if(_distanceToPlayer < _shootDistanceMax &&
               _distanceToPlayer > _shootDistanceMin) {
                if(_fireWhenOOV || !Game.inst.isOOV( transform.position) ) {
                    PushState(EnemyState.Shoot, force);  // stop & sweep. End it all!
                    break;
                }
            }
            PushState(EnemyState.Inactive, force);
            break;
        }
    }

    /// <summary>
    /// Entering Reload runs this, so a reload always starts with a full _sprayOff.
    /// </summary>
    void DontShootAtPlayer() {
        if(_canon) {
            _canon.isSpraying = false;
        }
        _sprayTime = _sprayOff;
    }


    /// <summary>
    /// Aims 0.5 above the player, picks a vertical speed, solves for the flight time, sets the
    /// horizontal speed to cover the distance in that time while leading by the player's running
    /// velocity, then clamps and scales the result.
    /// </summary>
    void FireBalloon() {
        Vector3 destination = Game.inst.player.transform.position;
        Vector3 dir = (destination-transform.position).normalized;
        Vector3 origin = transform.position + _waterBalloonOrigin.x * dir + _waterBalloonOrigin.y * transform.up + _waterBalloonOrigin.z *transform.right;

        destination.y += 0.5f;

        Vector3 delta = destination - origin;
        float dist = delta.magnitude;
        delta.y = dist*_balloonLopFactor;
        if(delta.y > _balloonMaxLop) {
            delta.y = _balloonMaxLop;
        }
        Vector3 playervel = Game.inst.player.transform.forward*Game.inst.runningSpeed;

        // 4.905 is half of 9.81, so this solves c + b t - 4.905 t² = 0. For a vertical speed of 5
        // and c = 0 that gives t ≈ 10/9.81 ≈ 1.02 s.
        float t = SolvePoly(-4.905f, delta.y, origin.y-destination.y);
        // 2 times.
        if(float.IsNaN(t)) {
            // If the arc cannot reach the target height, it retries as if landing at height zero,
            // and then falls back to one second.
            t = SolvePoly(-4.905f, delta.y, origin.y);
        }
        // default
        if(float.IsNaN(t)) {
            t = 1;
        }

        delta.z = (destination.z-origin.z)/t + playervel.z;
        delta.x = (destination.x-origin.x)/t + playervel.x;
        float s = delta.magnitude;
        // The whole vector is scaled, so the clamp changes vertical speed as well as horizontal.
        if(s < _minThrow) {
            delta = delta.normalized *_minThrow;
        } else {
            delta = Vector3.ClampMagnitude(delta, _maxThrow);
        }

        WaterBalloon wb = WaterBalloon.cache.Instantiate(_waterBalloon);
        wb.owner = this.gameObject;
        wb.damage= _balloonDamage;
        wb.transform.position = origin;
        wb.rigidbody.velocity = _balloonOvershoot * delta;
    }

    /// <summary>
    /// Returns (-b - sqrt(det)) / (2a), or NaN when det is negative; with the negative a used here
    /// this is the later, descending root.
    /// </summary>
    float SolvePoly(float a, float b, float c) {
        float det = b*b-4*a*c;
        if(det < 0)
            return float.NaN;

        float s = Mathf.Sqrt(det);
        float t1 = (-b-s) / (2*a);
        return t1;
    }

    /// <summary>
    /// The turn rate blends between the stopped and moving rates by speed/_maxSpeed, using the
    /// stopped rate when _maxSpeed is 0. A zero offset leaves the rotation and _accelerationMod
    /// unchanged.
    /// </summary>
    void TurnTowards(Vector3 p) {
        // Compute target orientation.
        Vector3 dif = p - transform.position;
        if(dif.sqrMagnitude != 0) {
            // Compute turning speed. Use an interpolation to decide it.
            float turn = Mathf.Lerp(_turningSpeedStopped, _turningSpeed, _maxSpeed == 0 ? 0 : _speed/_maxSpeed);
            dif.y *= 0.35f;    // this is used to also align the ducks rotation to the terrain -- much harder to debug this than it seems
            dif.Normalize();
            Quaternion lookRot = Quaternion.LookRotation(dif);
            float amount = Time.fixedDeltaTime* turn;

            float angle = Mathf.Abs(Quaternion.Angle(lookRot, transform.rotation));

            // A 90° error gives 0.5; 150° or more clamps to 0.15.
            _accelerationMod = Mathf.Clamp(1-(angle/180), 0.15f, 1f);

            float anginf= 30;
            if(angle < anginf) {
                float prcnt = (anginf-angle) / anginf;
                // Within 30° the step is scaled by 1 - ((30 - angle) / 30)², so 15° gives 0.75 and
                // 0° gives 0, easing into the target.
                amount *= 1-prcnt*prcnt;
            }

            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRot, amount);
        }
    }

    void OnDrawGizmosSelected() {
        OnDrawGizmos();
    }
    /// <summary>
    /// Draws the same look-ahead sphere WhileMoving tests, plus the last line-of-sight hit from the
    /// cannon.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = new Color(1, 0, 0, 0.3f);
        Gizmos.DrawSphere(transform.position+new Vector3(0, _lookAheadHeight,0)+_lookAhead*transform.forward, _lookAheadSize);

        if(_canon) {
            Gizmos.DrawLine(_canon.transform.position, _aimHit);
        }
    }
}
