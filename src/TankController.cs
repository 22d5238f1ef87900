/*
 * Simulates one tank each frame. It moves and damps velocity, keeps the position between 0.03 and
 * 99.97 on both axes, turns toward a target angle at a capped rate, counts down a reload timer
 * that raises TrySpawningBullet, and regenerates health. All tuning values come from its own
 * StatManager, which the constructor links back to this tank and its TankManager. Each instance
 * takes the next OwnerID from a static counter.
 */
using UnityEngine;

public class TankController {
	
	public Vector2 Position;
	public float Scale;
	public Vector2 MoveVector;

	public float ForwardAngle;
	public float TargetForward;
	private static float TurnRate = 800;

	/// <summary>
	/// Applied once per Update call, with no Time.deltaTime scaling.
	/// </summary>
	private static float MoveDecay = 0.96f;

	public float ShootDelay;
	public bool IsShooting;
	/// <summary>
	/// Set to true when a shot is due; this class never resets it.
	/// </summary>
	public bool TrySpawningBullet;

	private static int OwnerIDCounter;
	public int OwnerID;
	public int Health;
	public int LastHitID = -1;

	public bool IsPlayer;

	public string Name;

	public AIManager MyAIManager;

	public StatManager MyStatManager = new StatManager();

	public TankController(TankManager tankManager)
	{
		MyStatManager.MyTankController = this;
		MyStatManager.MyTankManager = tankManager;

		OwnerID = OwnerIDCounter;
		OwnerIDCounter++;
	}

	public bool IsNewPlayer()
	{
		return IsPlayer && MyStatManager.Level <= 10;
	}

    public float TimeTillRecover;

    public bool IsDebuff;

    public void TakeDamage(int damage)
	{
		// The factor is truncated before the flat reduction. For example, 30 damage at
		// damage-taken stat 2 (0.8) gives 24, minus a reduction of 0, so 24; the result never goes
		// below zero.
		damage = (int)(damage * MyStatManager.GetDamageTaken ());
		damage = damage - MyStatManager.GetDamageReduction ();
		damage = Mathf.Max (0, damage);
		Health -= damage;
		Health = Mathf.Max (0, Health);

		// Every hit, even one reduced to 0, restarts the delay before regeneration.
		TimeTillRecover = MyStatManager.GetHP_HIT_REC();
	}

	public void AddToMoveVector(Vector2 newVector)
	{
		MoveVector += newVector * MyStatManager.GetMoveRate() * Time.deltaTime;
		if (MoveVector.magnitude > MyStatManager.GetMoveMax ())
        {
			MoveVector = MoveVector.normalized * MyStatManager.GetMoveMax ();
		}
	}

	public void RotateTowards(float target)
	{
		TargetForward = target;
	}

	public void Update()
	{
        // A debuff slows both movement and the reload countdown to 66%.
        if (IsDebuff)
        {
            Position += MoveVector * Time.deltaTime * 0.66f;
        }
        else
            Position += MoveVector * Time.deltaTime;

		Position.x = Mathf.Clamp (Position.x, 0.03f, 99.97f);
		Position.y = Mathf.Clamp (Position.y, 0.03f, 99.97f);

		MoveVector *= MoveDecay;

		if (ForwardAngle != TargetForward) {
			float delta = Mathf.DeltaAngle (ForwardAngle, TargetForward);
			// DeltaAngle gives the shortest signed turn. Capping the step at 800°/s (about 13.3°
			// per frame at 60 fps) turns the tank without overshooting.
			float shift = Mathf.Min (Mathf.Abs (delta), TurnRate  * Time.deltaTime) * Mathf.Sign (delta);
			ForwardAngle += shift;
			ForwardAngle = mod (ForwardAngle, 360f);
		}

		if (ShootDelay > 0) {
            if (IsDebuff)
                ShootDelay -= Time.deltaTime * 0.66f;
            else
                ShootDelay -= Time.deltaTime;
		} 
		else
        {
			if (IsShooting) {
				TrySpawningBullet = true;

				// Sniper multipliers stretch the reload; at stat 0 with IsSniper3, that is 0.5 ×
				// 2.5 = 1.25 s.
				ShootDelay = MyStatManager.GetReloadSpeed ();

				if (MyStatManager.IsSniper3) {
					ShootDelay *= 2.5f;
				}
				else if (MyStatManager.IsSniper2) {
					ShootDelay *= 2f;
				}
				else if (MyStatManager.IsSniper1) {
					ShootDelay *= 1.5f;
				}
			}
		}

		// Recover HP
		if (TimeTillRecover > 0) {
			TimeTillRecover -= Time.deltaTime;
		}
		if (TimeTillRecover <= 0 && Health < MyStatManager.GetMaxHP()) {
			// Adding the interval instead of assigning it keeps any leftover time. At HP stat 0,
			// this gives one point every 0.6 s after a 5 s wait following a hit.
			TimeTillRecover += MyStatManager.GetHP_REC ();
			Health++;
		}
	}

	private float mod (float a, float b)
	{
		// Floored modulo keeps the result in [0, b) even for a negative a; for example, −10 gives
		// 350, where % would give −10.
		return a-b*Mathf.Floor(a/b);
	}
}
