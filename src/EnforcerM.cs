/*
 * A wandering monkey that picks a random LazyM and turns it back into a basic monkey. It subtracts
 * fineAmount from the money total and flashes the fine, then waits; if no LazyM is picked, it
 * wanders.
 */
using UnityEngine;

public class EnforcerM : WanderingMonkey
{
    public int fineAmount = 20;


    protected override void setMonkeyToConvert()
    {
        base.setMonkeyToConvert();

        monkeyToConvert = getRandomMonkey<LazyM>();

        if (monkeyToConvert == null)
        {
            state = states.setDestination;
            return;
        }

        state = states.goingToMonkey;
    }

    protected override void convertingMonkey()
    {
        mText.flash(fineAmount, false);

        progressManager.ChangeMonkey(monkeyToConvert.gameObject, MonkeyType.Basic);
        progressManager.SubtractMoney(fineAmount);

        StartCoroutine(WaitCoroutine());
        state = states.waiting;
    }
}
