/*
 * A wandering monkey with an extra steal branch. When choosing a destination, it may walk to the
 * drop-off point and subtract stealAmount from the money total. Otherwise it may pick any monkey
 * to turn into a thief, or it wanders near the crystal. Its stateSwitcher runs the base states
 * first, then the two steal states that the base does not handle.
 */
using UnityEngine;
using UnityEngine.AI;

public class ThiefM : WanderingMonkey
{
    [SerializeField] public int stealAmount = 1000;
    Vector2 dropOffPoint;

    public float chanceToSteal = 0.3f;

    protected override void Start()
    {
        base.Start();
        dropOffPoint = GameObject.FindGameObjectWithTag("DropOffPoint").transform.position;
    }

    protected override void stateSwitcher()
    {
        base.stateSwitcher();
        switch (state)
        {
            case states.goingToSteal: goingToSteal(); break;
            case states.steal: steal(); break;
            

        }
    }

    protected override void Update()
    {
        stateSwitcher();
    }

    protected void steal()
    {
        mText.flash(stealAmount, false);
        // This can push money below zero and start the free ending through SubtractMoney.
        progressManager.SubtractMoney(stealAmount);

        StartCoroutine(WaitCoroutine());
        state = states.waiting;
    }
    protected void goingToSteal()
    {
        if (agentHasReachedDestination())
        {
            state = states.steal;
        }
    }

    protected override void setDestination()
    {
        // Rolled before the convert chance: with 0.3 for both, a thief steals 30% of the time and
        // goes to convert 0.7 × 0.3 = 21% of the time.
        if (Random.Range(0f, 1f) < chanceToSteal)
        {
            agent.destination = dropOffPoint;
            state = states.goingToSteal;
            return;
        }

        if (Random.Range(0f, 1f) < chanceToGoConvertMonkey)
        {
            state = states.setMonkeyToConvert;
            return;
        }

        Vector2 targetPosition = new Vector2(crystal.x + Random.Range(-wanderRange.x, wanderRange.x), crystal.y + Random.Range(-wanderRange.y, wanderRange.y));

        NavMeshPath path = new NavMeshPath();
        // An unreachable point triggers another full roll, so the steal and convert chances apply
        // again on each retry.
        if (!agent.CalculatePath(targetPosition, path))
        {
            setDestination();
            return;
        }
        agent.destination = targetPosition;
        state = states.goingToDestination;
    }

    protected override void setMonkeyToConvert()
    {
        base.setMonkeyToConvert();
        // Any monkey type can be picked, including thieves.
        monkeyToConvert = getRandomMonkey<Monkey>();

        if (monkeyToConvert == null)
        {
            state = states.setDestination;
            return;
        }

        state = states.goingToMonkey;
    }

    protected override void convertingMonkey()
    {
        progressManager.ChangeMonkey(monkeyToConvert.gameObject, MonkeyType.Thief);

        StartCoroutine(WaitCoroutine());
        state = states.waiting;
    }
}
