/*
 * Pooled explosion. On Reset it pushes nearby rigidbodies with a distance-scaled impulse and
 * reports a miss when a player balloon reached no enemy-tagged collider. It then lives for _life
 * seconds, keeping its collider on for 0.2 s and placing a splash once on the surface below.
 * SplashEffect is the shared falloff from 1 at the centre to 0 at twice the collider radius. Start
 * caches the collider that Reset and SplashEffect read.
 */
using UnityEngine;

public class Explosion : PooledObject {
    public static PrefabCache<Explosion> cache = new PrefabCache<Explosion>();

    public GameObject _splash;
    public float _life = 2.3f;
    public float _shockwavePower = 25;
    public LayerMask _layerMask;

    /// <summary>
    /// Set through the damage property; enemies multiply it by SplashEffect.
    /// </summary>
    private float _damage = 10;
    
    private SphereCollider _collider;
    private float _colliderLife;
    
	private bool _jumpShot;
	private bool _playerBloon;

	private bool _hasSplashed=false;
    private float _lifeCountDown=0;
	public bool jumpShot {
		get { return _jumpShot; } set { _jumpShot = value; }
	}
	public bool playerBloon {
		get { return _playerBloon; } set { _playerBloon = value; }
	}
    public float damage {
        get { return _damage; } set { _damage = value; }
    }
    
    void Start() {
        _collider = (SphereCollider) GetComponent<Collider>();
	}
	
    /// <summary>
    /// Restarts the life and collider timers, applies the shockwave once, then re-arms the splash
    /// and particles.
    /// </summary>
    public override void Reset() {
        _lifeCountDown = _life;

        _colliderLife = 0.2f;
        _collider.enabled = true;

        // Apply shockwave to all rigidbodies in range.
        float splashSize = _collider.radius*2;
        Collider[] colliders = Physics.OverlapSphere(transform.position, splashSize, _layerMask);
        
		bool missedEnemy = true;
		
        foreach(Collider collider in colliders) {
            if(collider && collider.rigidbody) {
				Vector3 dif = collider.transform.position-transform.position;
				float sp = SplashEffect(dif);
				// A zero offset pushes straight up instead of dividing by zero.
				dif = dif.magnitude == 0 ? new Vector3(0,1,0) : dif / dif.magnitude;
				collider.rigidbody.AddForceAtPosition(_shockwavePower*sp*dif
					, transform.position,
					ForceMode.Impulse);
				
				// Any hit on an EnemyCollider-tagged body in range counts as a hit for the miss
				// report.
				if(collider.gameObject.tag.Equals("EnemyCollider")) {
					missedEnemy = false;
				}
            }
			
        }
		
		if(_playerBloon && missedEnemy) {
			// Missed.
            DebugOnly.Log("Player missed!");
            Game.inst.sendBalloonMissed();
		}
	
        _hasSplashed = false;
        ResetParticleSystems();
    }
	
	/// <summary>
	/// With radius 1 the range is 2; a target 0.5 away gets 0.75, and anything at 2 or beyond gets
	/// 0.
	/// </summary>
	public float SplashEffect(Vector3 dist_to_target){
        float splashSize = _collider.radius*2;
		float dist =dist_to_target.magnitude;
		if(dist == 0)
			dist_to_target=new Vector3(0,1,0); // so no NaN on normalization
		else 
		{
			dist_to_target /= dist; //normalize
		}
		if(dist > splashSize){
			dist = splashSize;
		}
		float factor = (splashSize-dist)/splashSize;
		return factor;
	}

    /// <summary>
    /// A zero countdown means the life is over or not started, so nothing runs.
    /// </summary>
    void Update() {
        // Update cooloff time for collider
        if(_lifeCountDown == 0) return;
        
        _colliderLife -= Time.deltaTime;
        
        if(_colliderLife <= 0) _collider.enabled = false;

        _lifeCountDown -= Time.deltaTime;
        if(_lifeCountDown < 0) {
            _lifeCountDown = 0;
            Destroy(gameObject);
        } else if(_splash!=null && !_hasSplashed) {
            // The upward ray from y = -10 finds the surface below the explosion; the splash and
            // the explosion itself are then parented to it so they move with it. This is tried
            // once per life, whether or not the ray hits.
            Ray ray=new Ray();
            ray.direction = new Vector3(0,1,0);
            ray.origin = new Vector3(transform.position.x, -10, transform.position.z);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, 10)) {
                GameObject parent = hit.collider.gameObject;
                
                ray.direction = new Vector3(0,-1,0);
                ray.origin = transform.position;
                Physics.Raycast(ray, out hit, Mathf.Infinity);
                
                GameObject spObject = (GameObject) Instantiate(_splash);
                spObject.transform.position = hit.point + new Vector3(.5f, .1f, 0);    
                spObject.transform.parent = parent.transform;
                
                transform.parent = parent.transform;
            }
            _hasSplashed = true;
        }
    }
    
}
