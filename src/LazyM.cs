/*
 * A wandering monkey that picks a random gathering monkey and has ProgressManager turn it into a
 * lazy one, then waits before wandering again. If none is picked, it wanders.
 */
using UnityEngine;

public class LazyM : WanderingMonkey
{

    protected override void setMonkeyToConvert()
    {
        base.setMonkeyToConvert();
        monkeyToConvert = getRandomMonkey<GatheringMonkey>();

        if (monkeyToConvert == null)
        {
            state = states.setDestination;
            return;
        }

        state = states.goingToMonkey;
    }

    protected override void convertingMonkey()
    {
        progressManager.ChangeMonkey(monkeyToConvert.gameObject, MonkeyType.Lazy);

        StartCoroutine(WaitCoroutine());
        state = states.waiting;
    }

}
