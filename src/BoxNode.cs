/*
 * Holds the position, angle, velocity and combat stats of one moving object and advances it each
 * frame. UpdateBox applies velocity friction and spin decay, while UpdateBullet moves in a
 * straight line and counts down BulletLife. Both clamp the position into a 0 to 100 square.
 */
using UnityEngine;

public class BoxNode
{
	public BoxType boxType;
    public float x;
    public float y;
	public	float r;
    public Vector2 moveVector;
	public	float rotateDir;
    public float Scale;
    public int Penetration;
    public float BulletLife;
    public int ObjectHealth;
    public int ObjectMaxHealth;
    public int ObjectPower;
    public int OwnerID = -1;


    private static float BOX_ROTATE_DECAY = 0.9f;

    public void UpdateBox()
	{
        if (moveVector.magnitude > 0.2f)
            moveVector *= 0.95f;

        r = mod(r + rotateDir * UnityEngine.Time.deltaTime, 360.0f);
		rotateDir *= BOX_ROTATE_DECAY;

        x = Mathf.Clamp(x + moveVector.x * UnityEngine.Time.deltaTime, 0.02f, 99.98f);
        y = Mathf.Clamp(y + moveVector.y * UnityEngine.Time.deltaTime, 0.02f, 99.98f);
	}

    public void UpdateBullet()
    {
        x = Mathf.Clamp(x + moveVector.x * UnityEngine.Time.deltaTime, 0.01f, 99.99f);
        y = Mathf.Clamp(y + moveVector.y * UnityEngine.Time.deltaTime, 0.01f, 99.99f);

        BulletLife -= UnityEngine.Time.deltaTime;
    }

	private float mod(float a, float b)
	{
		// Floored modulo keeps r in [0, 360) even for negative input. For example, mod(-30, 360) =
		// -30 - 360 * (-1) = 330.
		return a - b * Mathf.Floor(a / b);
	}

    public void TakeDamage(int damage)
    {
        ObjectHealth = Mathf.Max(ObjectHealth - damage, 0);
    }

}
