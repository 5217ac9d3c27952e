/*
 * A common base for monkeys, holding references that subclasses fill in their Start.
 */
using UnityEngine;
using UnityEngine.AI;

public class Monkey : MonoBehaviour
{
    protected ProgressManager progressManager;
    protected NavMeshAgent agent;
    public MonkeyType monkeyType;
    protected mText mText;

    /// <summary>
    /// Arrival means no path is pending, the remaining distance is within stoppingDistance, and the
    /// agent either has no path or has stopped moving.
    /// </summary>
    protected bool agentHasReachedDestination()
    {
        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
