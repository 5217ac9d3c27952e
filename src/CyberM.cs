/*
 * Replaces the timed mining of the base gatherer with repeated dashes. After waiting
 * mineTimeLength at the crystal, the agent moves to a new point at boosted speed. On arrival it is
 * credited gatherAmount and sent back to the remembered crystal point. After dashesBeforeDropOff
 * dashes it goes to the drop-off instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CyberM : GatheringMonkey
{
    public int dashesBeforeDropOff = 3;
    int dashCount = 0;
    Vector3 crystalPoint;
    bool waiting = false;

    protected override void setCrystalDestination()
    {
        base.setCrystalDestination();
        // Remembers the chosen approach point so each dash can return to it.
        crystalPoint = agent.destination;
    }
    protected override void startMining()
    {
        // Update calls startMining every frame while in this state, so the flag keeps a single
        // waiting coroutine running.
        if (waiting == true)
            return;

        waiting = true;
        StartCoroutine(waitForDash());
    }

    IEnumerator waitForDash()
    {
        yield return new WaitForSeconds(mineTimeLength);

        Vector2 targetPosition = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-40f, 40f)) * new Vector3(crystal.x, crystal.y + radius);
        Debug.DrawRay(crystal, -(targetPosition - crystal) * 0.8f, Color.blue, 10);
        agent.destination = -(targetPosition - crystal) * 0.8f;

        // The speed is multiplied by gatherSpeed for the dash and divided back on arrival; with
        // speed 3 and gatherSpeed 2 the dash runs at 6 and returns to 3.
        agent.speed = agent.speed * gatherSpeed;
        waiting = false;
        state = states.mining;
    }

    protected override void mining()
    {
        if (agentHasReachedDestination())
        {
            gathered = gathered + gatherAmount;
            agent.speed = agent.speed / gatherSpeed;

            dashCount++;

            // With the default of 3, the third arrival resets the count and starts the drop-off.
            if(dashCount >= dashesBeforeDropOff)
            {
                state = states.stopMining;
                dashCount = 0;
            }
            else
            {
                state = states.goingToCrystal;
                agent.destination = crystalPoint;
            }
        }

    }
}
