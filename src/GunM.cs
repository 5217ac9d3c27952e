/*
 * A gathering monkey that also sets the child Animator's shooting flag to true when mining starts
 * and to false when it stops.
 */
using UnityEngine;

public class GunM : GatheringMonkey
{
    Animator animator;

    protected override void Start()
    {
        base.Start();
        animator = GetComponentInChildren<Animator>();
    }

    protected override void startMining()
    {
        base.startMining();
        animator.SetBool("shooting", true);
    }

    protected override void stopMining()
    {
        base.stopMining();
        animator.SetBool("shooting", false);
    }
}
