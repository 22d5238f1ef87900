/*
 * Drives a tank that farms boxes. Each frame it re-rolls its mood timers and fetches nearby boxes
 * into Possibles. It then picks the nearest non-bullet box, or a bullet from another owner.
 * ShouldIHunt may hand control to aiHunt and end the frame. Otherwise the tank closes in on or
 * backs away from the chosen box, strafes, and aims and fires at it. With no box it cruises along
 * its facing.
 */
using UnityEngine;
using System.Collections.Generic;

public class aiGrind : aiBase
{
    bool Calm;
    float CalmCoolDown;
    float Distance;
    float DistanceCD;
    float Strafe;
    bool StrafeOn;
    float StrafeCD;


    List<List<BoxNode>> Possibles = new List<List<BoxNode>>();

    public aiGrind(AIManager _aiManager)
        : base(_aiManager)
    {
    }
    public override void OnEnter()
    {
    }
    public override void MyUpdate()
    {
        aim.MyTankController.IsDebuff = false;
        if ((CalmCoolDown -= Time.deltaTime) <= 0)
        {
            Calm = Random.Range(0f, 1f) > 0.5f;
            // The integer overload of Random.Range excludes its max, so these cooldowns are whole
            // seconds from 10 to 19.
            CalmCoolDown = Random.Range(10, 20);
        }
        if ((DistanceCD -= Time.deltaTime) <= 0)
        {
            Distance = Random.Range(2f, 5f);
            DistanceCD = Random.Range(10, 20);
        }
        if ((StrafeCD -= Time.deltaTime) <= 0)
        {
            StrafeOn = Random.Range(0f, 1f) > 0.5f;
            Strafe = Random.Range(-2f, 2f);
            StrafeCD = Random.Range(0.5f, 3f);
        }
        Possibles.Clear();
        aim.MyBoxManager.GetNearby(aim.MyTankController.Position, Possibles);

        BoxNode Target = null;
        float B_dist = 1000000f;
        Vector2 MyPos = aim.MyTankController.Position;
        for (int i = Possibles.Count - 1; i >= 0; i--)
        {
            List<BoxNode> p_list = Possibles[i];
            for (int j = p_list.Count - 1; j >= 0; j--)
            {
                BoxNode node = p_list[j];

                if (node.boxType != BoxType.BULLET)
                {
                    float dx = node.x - MyPos.x;
                    float dy = node.y - MyPos.y;
                    float dist = dx * dx + dy * dy;
                    if (dist < B_dist)
                    {
                        Target = node;
                        B_dist = dist;
                    }
                }
                else
                {
                    // A foreign bullet always wins over boxes: B_dist 0 can't be beaten, because
                    // no dist is below 0. The break only leaves the inner list.
                    if (node.OwnerID != aim.MyTankController.OwnerID)
                    {
                        float dx = node.x - MyPos.x;
                        float dy = node.y - MyPos.y;
                        float dist = dx * dx + dy * dy;
                        if (dist < B_dist)
                        {
                            Target = node;
                            B_dist = 0;
                            break;
                        }
                    }
                }
            }
        }
        // Firing is cleared before the hunt check, so it stays off when hunting takes over, when
        // no box is found, or when the target is a bullet.
        aim.MyTankController.IsShooting = false;
        if (ShouldIHunt()) return;
        if (Target != null)
        {
            // A bullet target gets no move or aim this frame.
            if (Target.boxType == BoxType.BULLET)
            {
            }
            else
            {
                Vector2 to = new Vector2(Target.x - MyPos.x, Target.y - MyPos.y);
                Vector2 GOAL = Vector2.zero;
                if (!Calm)
                {
                    // PingPong(t, 2) sweeps 0 to 2, so the threshold swings between Distance-1 and
                    // Distance+1. The tank drifts in and out.
                    if (B_dist > Mathf.PingPong(Time.timeSinceLevelLoad, 2) + Distance - 1)
                    {
                        GOAL += to.normalized;
                    }
                    else
                    {
                        GOAL -= to.normalized;
                    }
                }
                else
                {
                    // Calm mode keeps a dead band of ±0.5 around Distance, where only strafing
                    // moves the tank.
                    if (B_dist > Distance + 0.5f)
                    {
                        GOAL += to.normalized;
                    }
                    else if (B_dist < Distance - 0.5f)
                    {
                        GOAL -= to.normalized;
                    }
                }
                if (StrafeOn)
                {
                    // Perpendicular to the box direction. The sign of Strafe picks the side.
                    Vector2 tan = new Vector2(-to.y, to.x);
                    GOAL += tan * Strafe;
                }
                if (GOAL.sqrMagnitude > 0)
                {
                    aim.MyTankController.AddToMoveVector(GOAL.normalized);
                }
                aim.MyTankController.TargetForward = Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg;
                aim.MyTankController.IsShooting = true;
            }
        }
        else
        {
            if (Calm)
            {
                // Adds between -2 and +2 degrees each frame, so the heading wanders back and forth
                // while it cruises along ForwardAngle.
                aim.MyTankController.TargetForward += Mathf.PingPong(Time.timeSinceLevelLoad, 4) - 2;
            }
            float angle = aim.MyTankController.ForwardAngle * Mathf.Deg2Rad;
            Vector2 tan = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            aim.MyTankController.AddToMoveVector(tan);
        }
    }
    public override void OnExit()
    {
    }
}
