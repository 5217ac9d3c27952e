/*
 * Drives a gathering monkey through a per-frame state machine that Update dispatches on. The
 * monkey picks a random point near the crystal and walks there. It mines for mineTimeLength,
 * crediting gatherAmount every gatherSpeed seconds, then walks to the drop-off point, waits, pays
 * the gathered total into ProgressManager and starts over. Some transitions happen directly and
 * others are set later by coroutines; the waiting state has no handler, so nothing runs while a
 * coroutine is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GatheringMonkey : Monkey
{
    [SerializeField] protected float radius = 2;
    [SerializeField] protected float gatherSpeed = 1;
    [SerializeField] protected  int gatherAmount = 10;
    [SerializeField] protected float mineTimeLength = 5;
    [SerializeField] protected float dropOffWaitTime = 2;

    protected Vector2 crystal;
    protected Vector2 dropOffPoint;

    protected int gathered = 0;

    [SerializeField] protected states state;
    protected enum states
    {
        setCrystalDestination, goingToCrystal, startMining, mining, stopMining, goToDropOffPoint, goingToDropOffPoint, dropOff, waiting
    }

    protected virtual void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        // Start requires one object tagged CrystalGather and one tagged DropOffPoint in the scene.
        crystal = GameObject.FindGameObjectWithTag("CrystalGather").transform.position;
        dropOffPoint = GameObject.FindGameObjectWithTag("DropOffPoint").transform.position;

        progressManager = FindAnyObjectByType<ProgressManager>();
        mText = GetComponentInChildren<mText>();
    }

    protected void stateSwitcher()
    {
        switch (state)
        {
            case states.setCrystalDestination: setCrystalDestination(); break;
            case states.goingToCrystal: goingToCrystal(); break;
            case states.startMining: startMining(); break;

            case states.stopMining: stopMining(); break;
            case states.mining: mining(); break;

            case states.goToDropOffPoint: goToDropOffPoint(); break;
            case states.goingToDropOffPoint: goingToDropOffPoint(); break;
            case states.dropOff: dropOff(); break;

        }
    }


    void Update()
    {
        stateSwitcher();
    }


    protected virtual void setCrystalDestination()
    {
        // Clears coroutines left from the previous cycle before a new trip begins.
        StopAllCoroutines();

        // Rotates the point radius above the crystal by a random angle from -40 to 40 degrees
        // about the world origin, and goes to the crystal minus that point; with the crystal at
        // (0,0), radius 2 and angle 0, the destination is (0,-2).
        Vector2 targetPosition = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-40f, 40f)) * new Vector3(crystal.x, crystal.y + radius);
        Debug.DrawLine(crystal, targetPosition, Color.red, 10);
        agent.destination = crystal - targetPosition;

        state = states.goingToCrystal;
    }

    protected void goingToCrystal()
    {
        if(agentHasReachedDestination())
        { 
            state = states.startMining;
        }
    }

    /// <summary>
    /// Loops until stopped, so it relies on StopAllCoroutines in stopMining; with gatherSpeed 1,
    /// gatherAmount 10 and a 5-second mine, about 50 is gathered.
    /// </summary>
    protected IEnumerator MineCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(gatherSpeed);
            gathered = gathered + gatherAmount;
        }
    }

    protected IEnumerator StopMiningCoroutine()
    {
        yield return new WaitForSeconds(mineTimeLength);
        state = states.stopMining;
    }

    protected virtual void startMining()
    {
        // Switching to mining in the same call keeps these two coroutines from being started again
        // next frame.
        StartCoroutine(MineCoroutine());
        StartCoroutine(StopMiningCoroutine());

        state = states.mining;
    }


    /// <summary>
    /// Empty in the base, where mining time is handled by the coroutines; subclasses can poll here
    /// each frame.
    /// </summary>
    protected virtual void mining()
    {
        
    }
   
    protected virtual void stopMining()
    {
        // Ends the endless MineCoroutine.
        StopAllCoroutines();
        state = states.goToDropOffPoint;
    }



    protected void goToDropOffPoint()
    {
        agent.destination = dropOffPoint;
        state = states.goingToDropOffPoint;
    }

    protected void goingToDropOffPoint()
    {
        if (agentHasReachedDestination())
        {
            state = states.dropOff;
        }
    }

    /// <summary>
    /// The state is already waiting while this pauses, so no other step runs; the total is paid,
    /// reset to zero, and the cycle restarts.
    /// </summary>
    protected IEnumerator WaitAtDropOffCoroutine()
    {
        yield return new WaitForSeconds(dropOffWaitTime);
        mText.flash(gathered, true);

        progressManager.AddMoney(gathered);
        gathered = 0;

        state = states.setCrystalDestination;
    }

    protected void dropOff()
    {
        StartCoroutine(WaitAtDropOffCoroutine());
        // Moving to waiting at once keeps dropOff from starting a second coroutine next frame.
        state = states.waiting;
    }
}
