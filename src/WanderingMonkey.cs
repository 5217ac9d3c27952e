/*
 * A base for monkeys that roam near the crystal and turn other monkeys into new types. The
 * per-frame state machine starts in waiting, and WaitCoroutine ends each pause after a random time
 * in waitTimeRange by moving to setDestination. That step either rolls to seek a monkey or walks
 * to a random reachable point. Subclasses override setMonkeyToConvert to choose a target through
 * getRandomMonkey, and convertingMonkey to apply the change; the base versions only refresh the
 * monkey list or do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WanderingMonkey : Monkey
{
    /// <summary>
    /// Per-candidate chance in getRandomMonkey, so monkeys earlier in the array are picked more
    /// often.
    /// </summary>
    public float chooseMonkeyChance = 0.65f;
    public float chanceToGoConvertMonkey = 0.3f;

    public Vector2 wanderRange = new Vector2(3, 3);
    public Vector2 waitTimeRange = new Vector2(1, 4);
    protected Vector2 crystal;

    protected Monkey[] monkeys;
    protected Monkey monkeyToConvert;


    /// <summary>
    /// Start launches the first WaitCoroutine, which leaves this state.
    /// </summary>
    [SerializeField] protected states state = states.waiting;
    protected enum states
    {
        /// <summary>
        /// goingToSteal and steal are dispatched only by ThiefM.
        /// </summary>
        setDestination, goingToDestination, waiting, setMonkeyToConvert, goingToMonkey, convertingMonkey, goingToSteal, steal
    }

    protected virtual void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        crystal = GameObject.FindGameObjectWithTag("CrystalGather").transform.position;
        progressManager = FindAnyObjectByType<ProgressManager>();
        StartCoroutine(WaitCoroutine());
        mText = GetComponentInChildren<mText>();
    }

    protected virtual void stateSwitcher()
    {
        switch (state)
        {
            case states.setDestination: setDestination(); break;
            case states.goingToDestination: goingToDestination(); break;

            case states.setMonkeyToConvert: setMonkeyToConvert(); break;
            case states.goingToMonkey: goingToMonkey(); break;
            case states.convertingMonkey:
                // The target may have been destroyed by another conversion since it was chosen;
                // Unity's null check on destroyed objects catches that.
                if (monkeyToConvert == null)
                {
                    state = states.setDestination;
                    setDestination();
                    return;
                }

                convertingMonkey();
                break;

        }
    }
    /// <summary>
    /// Walks the list once, accepting each monkey of type T with chance chooseMonkeyChance. With
    /// 0.65 and three matches, the first is taken 65% of the time, the second 22.75% and the third
    /// about 8%, else null. The list comes from setMonkeyToConvert, which runs first.
    /// </summary>
    protected Monkey getRandomMonkey<T>()
    {
        foreach(Monkey monkey in monkeys)
        {
            if(monkey is T)
            {
                print(monkey.name);
            }

            if (monkey is T && Random.Range(0f, 1f) < chooseMonkeyChance)
            {
                return monkey;
            }
        }

        return null;
    }

    protected virtual void Update()
    {
        stateSwitcher();
    }

    protected virtual void convertingMonkey() { }

    void goingToMonkey()
    {
        if (monkeyToConvert == null)
        {
            state = states.setDestination;
            return;
        }
        NavMeshHit hit;

        // Re-samples every frame because the target can move; the nearest NavMesh point within 2
        // units is used, and if there is none it retries next frame.
        if (!NavMesh.SamplePosition(monkeyToConvert.transform.position, out hit, 2.0f, NavMesh.AllAreas))
        {
            Debug.Log("Monkey is OFF the NavMesh!");
            return;
        }

        if (!agent.SetDestination(hit.position))
        {
            Debug.Log("Could NOT set destination (even after sampling)!");
            return;
        }

        // Arrival is checked only after the destination is refreshed toward the target's current
        // spot.
        if (AgentReached() && monkeyToConvert != null)
        {
            state = states.convertingMonkey;
            return;
        }
    }

    protected virtual void setMonkeyToConvert()
    {
        // A snapshot of every Monkey in the scene at this moment, including the caller itself.
        monkeys = FindObjectsByType<Monkey>(FindObjectsSortMode.None);
    }

    protected virtual void setDestination()
    {
        if (Random.Range(0f, 1f) < chanceToGoConvertMonkey)
        {
            state = states.setMonkeyToConvert;
            return;
        }


        Vector2 targetPosition = new Vector2(crystal.x + Random.Range(-wanderRange.x, wanderRange.x), crystal.y + Random.Range(-wanderRange.y, wanderRange.y));

        NavMeshPath path = new NavMeshPath();
        // An unreachable point makes it call itself with new rolls until a path is found or the
        // convert chance branches away.
        if (!agent.CalculatePath(targetPosition, path))
        {
            setDestination();
            return;
        }
        agent.destination = targetPosition;
        state = states.goingToDestination;
    }

    void goingToDestination()
    {
        if (agentHasReachedDestination() == false)
            return;

        // Moving to waiting at once keeps the pause coroutine from starting again next frame.
        StartCoroutine(WaitCoroutine());
        state = states.waiting;
    }

    protected IEnumerator WaitCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(waitTimeRange.x, waitTimeRange.y));
        state = states.setDestination;
    }
    /// <summary>
    /// The same arrival test as agentHasReachedDestination in Monkey.
    /// </summary>
    private bool AgentReached()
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
