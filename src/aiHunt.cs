/*
 * Drives a tank that fights other tanks. Each frame it re-rolls timers, including a flee health
 * threshold and aim jitter. While LockTargetTime is positive, it charges the tank in LastHitID,
 * which OnHit sets. Otherwise it chooses the nearest tank but keeps the previous one when that is
 * nearly as close. It holds a rolled range, strafes, aims with a sideways offset, and flees at low
 * health. If no tank is within √17 units, it returns to aiGrind.
 */
using UnityEngine;
using System.Collections.Generic;

public class aiHunt : aiBase
{
    bool Calm;
    float CalmCoolDown;
    float Distance;
    float DistanceCD;
    float Strafe;
    bool StrafeOn;
    float StrafeCD;

    float CriticalHPLOW;
    float CriticalHPLOWCD;

    float AimOffset;
    float AimOffsetCD;

    public int LastHitID;
    public float LockTargetTime;
    TankController LastTarget;

    public aiHunt(AIManager _aiManager)
        : base(_aiManager)
    {
    }
    public override void OnEnter()
    {
    }
    public override void MyUpdate()
    {
        if ((CalmCoolDown -= Time.deltaTime) <= 0)
        {
            Calm = Random.Range(0f, 1f) > 0.5f;
            CalmCoolDown = Random.Range(10, 20);
        }
        if ((DistanceCD -= Time.deltaTime) <= 0)
        {
            Distance = Random.Range(1f, 3.5f);
            DistanceCD = Random.Range(10, 20);
        }
        if ((StrafeCD -= Time.deltaTime) <= 0)
        {
            StrafeOn = Random.Range(0f, 1f) > 0.5f;
            Strafe = Random.Range(-2f, 2f);
            StrafeCD = Random.Range(0.5f, 3f);
        }
        if ((CriticalHPLOWCD -= Time.deltaTime) <= 0)
        {
            // Integer roll of -10 to 49. Negative values flee only if Health can drop that low.
            CriticalHPLOW = Random.Range(-10, 50);
            CriticalHPLOWCD = Random.Range(10, 20);
        }
        if ((AimOffsetCD -= Time.deltaTime) <= 0)
        {
            // About 30% of rolls give tight aim (±0.02) held for 3–6 s. The rest give wide jitter
            // (±0.8) held for 0.3–1 s.
            if (Random.Range(0f, 1f) > 0.7f)
            {
                AimOffset = Random.Range(-0.02f, 0.02f);
                AimOffsetCD = Random.Range(3f, 6f);
            }
            else
            {
                AimOffset = Random.Range(-0.8f, 0.8f);
                AimOffsetCD = Random.Range(0.3f, 1f);
            }
        }
        List<TankController> tanks = aim.MyTankManager.AllTanks;
        TankController me = aim.MyTankController;
        TankController target = null;
        float m_dist = 100 * 10000;
        aim.MyTankController.IsDebuff = false;
        if ((LockTargetTime -= Time.deltaTime) > 0)
        {
            TankController lastHitter = aim.MyTankManager.GetTankByID(LastHitID);
            if (lastHitter != null)
            {
                me.IsDebuff = lastHitter.IsNewPlayer();
                Vector2 dif = (lastHitter.Position - me.Position);
                me.AddToMoveVector(dif.normalized);
                me.TargetForward = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
                me.IsShooting = true;
                // Ending the lock within 4 units (squared 16) returns the next frame to normal
                // target selection.
                if (dif.sqrMagnitude < 4 * 4) LockTargetTime = 0;
            }
            else
            {
                LockTargetTime = 0;
            }
        }
        else
        {
            for (int i = tanks.Count - 1; i >= 0; i--)
            {
                if (me != tanks[i])
                {
                    float dist = (me.Position - tanks[i].Position).sqrMagnitude;
                    if (dist < m_dist)
                    {
                        target = tanks[i];
                        m_dist = dist;
                    }
                }
            }
            if (target != null)
            {
                if (LastTarget != null)
                {
                    if (m_dist > (LastTarget.Position - me.Position).sqrMagnitude - 0.12f) //不喜欢变目标
                    {
                        target = LastTarget;
                    }
                }
            }
            LastTarget = target;
            if (target != null && m_dist < 17f)
            {
                m_dist = Mathf.Sqrt(m_dist);

                Vector2 GOAL = Vector2.zero;
                Vector2 to = target.Position - me.Position;
                Vector2 tan = new Vector2(to.y, -to.x);

                // tan is as long as the distance to the target, so the miss scales with range. At
                // 3 units, an AimOffset of 0.8 puts the aim point 2.4 units to the side.
                Vector2 aim = target.Position + tan * AimOffset;

                to = aim - me.Position;

                // The band is ±0.3 around Distance (1 to 3.5). Inside it the tank only strafes, at
                // full strength.
                if (m_dist < Distance - 0.3f)
                {
                    GOAL -= to;
                    GOAL += tan * Strafe * 0.3f;
                }
                else if (m_dist > Distance + 0.3f)
                {
                    GOAL += to;
                    GOAL += tan * Strafe * 0.3f;
                }
                else
                {
                    GOAL += tan * Strafe;
                }
                if (me.Health <= CriticalHPLOW)
                {
                    // Low health overrides the approach and strafe with a straight retreat from
                    // the aim point.
                    GOAL = -to;
                }
                if (GOAL.sqrMagnitude > 0)
                {
                    // The move vector isn't normalized here, unlike in aiGrind.
                    me.AddToMoveVector(GOAL);
                }
                me.TargetForward = Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg;
                me.IsShooting = true;
                if (target.IsNewPlayer())
                {
                    me.IsDebuff = true;
                }
            }
            else
            {
                aim.SetAI(aim.aiGrind);
            }
        }
    }
    public override void OnExit()
    {
    }
}
