/*
 * Runs one tank's AI as a two-state machine, aiGrind and aiHunt, both sharing this AIManager for
 * the tank, the tank list and the box grid. The owner calls Update each frame and OnHit when the
 * tank is struck. Behaviours switch themselves through SetAI. aiBase supplies the shared hunt
 * check and a hit response that forces aiHunt and locks it onto the attacker.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager
{
    public TankController MyTankController;
    public TankManager MyTankManager;
    public BoxManager MyBoxManager;
    public aiGrind aiGrind;
    public aiHunt aiHunt;
    /// <summary>
    /// Set by the constructor to aiGrind, so OnHit can call it without a null check.
    /// </summary>
    aiBase CurrentAI;
    public AIManager(TankController tankController, TankManager tankManager, BoxManager boxManager)
    {
        MyTankController = tankController;
        MyTankManager = tankManager;
        MyBoxManager = boxManager;
        aiGrind = new aiGrind(this);
        aiHunt = new aiHunt(this);
        SetAI(aiGrind);
    }
    public void Update()
    {
        if (CurrentAI != null)
        {
            CurrentAI.MyUpdate();
        }
    }
    /// <summary>
    /// Calls OnExit on the old behaviour before OnEnter on the new one. Passing the current
    /// behaviour again still runs both.
    /// </summary>
    public void SetAI(aiBase newAI)
    {
        if (CurrentAI != null)
        {
            CurrentAI.OnExit();
        }
        CurrentAI = newAI;
        CurrentAI.OnEnter();
    }
    public void OnHit(TankController other)
    {
        CurrentAI.OnHit(other);
    }
}

public class aiBase
{
    public AIManager aim;
    public int LastHitID = -1;
    public aiBase() { }
    public aiBase(AIManager _aiManager)
    {
        aim = _aiManager;
    }
    public virtual void OnEnter() { }
    public virtual void MyUpdate() { }
    public virtual void OnExit() { }
    /// <summary>
    /// Picks the nearest other tank by squared distance and switches to aiHunt when it is close
    /// enough. It returns true so the caller can end its frame. A player at level 15 or below must
    /// be within 2 units; any other tank must be within about 3.74 units (squared 14).
    /// </summary>
    public bool ShouldIHunt()
    {
        List<TankController> tanks = aim.MyTankManager.AllTanks;
        TankController me = aim.MyTankController;
        TankController target = null;
        float m_dist = 100 * 10000;
        for (int i = 0; i < tanks.Count; i++)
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
            if (target.IsPlayer && target.MyStatManager.Level <= 15)
            {
                if (m_dist < 2 * 2)
                {
                    aim.SetAI(aim.aiHunt);
                    return true;
                }
            }
            else
            {
                if (m_dist < 14)
                {
                    aim.SetAI(aim.aiHunt);
                    return true;
                }
            }
        }
        return false;
    }
    public virtual void OnHit(TankController other)
    {
        LastHitID = other.OwnerID;
        aim.SetAI(aim.aiHunt);
        // The attacker goes into aiHunt's own LastHitID, which its lock branch reads, with a lock
        // of one to two seconds.
        aim.aiHunt.LastHitID = other.OwnerID;
        aim.aiHunt.LockTargetTime = Random.Range(1f, 2f);
    }
}
