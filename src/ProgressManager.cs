/*
 * Holds the central game state: money and its display, the list of all monkeys, and shop buttons
 * indexed by MonkeyType. Earnings count toward the next unlock, and the Nuke step instead requires
 * enough thieves. When a threshold is met, a random monkey becomes the next type. Its button is
 * shown either immediately, for Lazy and Thief, or once the player clicks the marker on it. Money
 * falling below zero starts the free ending, and buying the Nuke starts the other ending.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ProgressManager : MonoBehaviour
{
    public static ProgressManager instance;

    [SerializeField] int starTingMoney;
    [SerializeField] int[] moneyRequiredToEvolve;
    /// <summary>
    /// Indexed by MonkeyType cast to int, which ChangeMonkey and NextMonkeyUnlocked depend on.
    /// </summary>
    [SerializeField] MonkeyButton[] monkeyButtons;

    GameObject parentOfMonkeys;

    [SerializeField] TextMeshProUGUI moneyText;

    public List<GameObject> allMonkeys = new List<GameObject>();
    [SerializeField] GameObject monkeyUnlockerPrefab;

    [SerializeField] int thiefRequiredForNuke = 5;
    /// <summary>
    /// Index of the next type to unlock; it also indexes moneyRequiredToEvolve.
    /// </summary>
    [SerializeField] int monkeyToUnlockInt = 1;

    [SerializeField] GameObject endingOverlay;
    [SerializeField] GameObject endingNews;
    [SerializeField] GameObject endingFreeNews;
    [SerializeField] GameObject escOverlay;

    int money;
    int moneyFromLastEvolve = 0;
    /// <summary>
    /// Set while an evolved monkey waits to be clicked, which blocks any further evolve until
    /// NextMonkeyUnlocked clears it.
    /// </summary>
    bool evolvedNew = false;

    public bool ending = false;

    void Awake()
    {
        gameObject.SetActive(true);
        instance = this;

        parentOfMonkeys = GameObject.FindGameObjectWithTag("ParentOfMonkeys");

        money = starTingMoney;
        UpdateMoneyText();
    }

    public void AddMoney(int moneyToAdd)
    {
        money += moneyToAdd;

        UpdateMoneyText();

        // Once every step is unlocked, earnings no longer count toward evolving.
        if(monkeyToUnlockInt >= moneyRequiredToEvolve.Length)
        {
            return;
        }

        moneyFromLastEvolve += moneyToAdd;
        CheckForEvolve();
    }

     public void SubtractMoney(int moneyToSubtract)
    {
        money -= moneyToSubtract;

        UpdateMoneyText();

        if (ending == true)
            return;

        // Only the first drop below zero starts the free ending; later subtractions just update
        // the text.
        if (money < 0)
        {
            ending = true;

            EndingFree();
        }
    }

    void UpdateMoneyText()
    {
        moneyText.text = money.ToString();
    }

    public bool HasEnoughMoney(int moneyRequired)
    {
        // An equal amount counts as enough: with 100 money, a price of 100 passes.
        if (moneyRequired <= money)
        {
            return true;
        }

        return false;
    }

    void CheckForEvolve()
    {
        if (evolvedNew == true)
            return;

        if (monkeyToUnlockInt >= moneyRequiredToEvolve.Length)
        {
            return;
        }

        // The Nuke step is reached by owning thiefRequiredForNuke thieves rather than by earnings.
        if (monkeyToUnlockInt == (int)MonkeyType.Nuke)
        {
            int thiefAmount = 0;

            foreach(MonkeyButton mb in monkeyButtons)
            {
                if (mb.monkeyType == MonkeyType.Thief)
                {
                    // Takes the count from the Thief button; if several buttons match, the last
                    // one wins.
                    thiefAmount = mb.numberOfThisMonkey;
                }
            }

            if (thiefAmount < thiefRequiredForNuke)
            {
                return;
            }
        }
        else
        {
            // If moneyRequiredToEvolve at this step is 500, earnings of 300 then 250 since the
            // last unlock reach 550 and pass.
            if (moneyFromLastEvolve < moneyRequiredToEvolve[monkeyToUnlockInt])
            {
                return;
            }
        }
        

        if(monkeyToUnlockInt == (int)MonkeyType.Nuke)
        {
            NextMonkeyUnlocked();
            return;
        }

        // Picks a list index uniformly; with an empty list, Range(0, 0) returns 0, the loop finds
        // nothing, and no evolve happens.
        int randomMonkey = Random.Range(0, allMonkeys.Count);

        int i = 0;
        foreach (GameObject monkey in allMonkeys)
        {
            if (i == randomMonkey)
            {
                evolvedNew = true;
                ChangeMonkey(monkey, (MonkeyType)monkeyToUnlockInt, true);
                break;
            }

            i++;
        }

    }

    public void ChangeMonkey(GameObject targetMonkey, MonkeyType monkeyType, bool isNew = false)
    {
        // Does nothing if no ParentOfMonkeys object was found in Awake.
        if (parentOfMonkeys == null)
            return;

        // Enforcers are never turned lazy.
        if(targetMonkey.GetComponent<Monkey>().monkeyType == MonkeyType.Enforcer && monkeyType == MonkeyType.Lazy)
        {
            return;
        }

        // The prefab comes from the button at the new type's index.
        MonkeyButton monkeyButton = monkeyButtons[(int)monkeyType];
        Vector3 targetPosition = targetMonkey.transform.position;
        targetPosition.z = 0;

        GameObject monkeyInstantiated = Instantiate(monkeyButton.monkeyPrefab, targetPosition, Quaternion.identity);
        monkeyInstantiated.SetActive(true);

        allMonkeys.Remove(targetMonkey);
        allMonkeys.Add(monkeyInstantiated);

        // Read before the Destroy below; buttons of the old type lose one and buttons of the new
        // type gain one.
        MonkeyType oldMonkeyType = targetMonkey.GetComponent<Monkey>().monkeyType;

        foreach(MonkeyButton mb in monkeyButtons)
        {
            if(mb.monkeyType == oldMonkeyType)
            {
                mb.ChangeNumberOfMonkey(-1);
            }
        }

        foreach (MonkeyButton mb in monkeyButtons)
        {
            if (mb.monkeyType == monkeyType)
            {
                mb.ChangeNumberOfMonkey(1);
            }
        }

        // Unity destroys the object at the end of the frame, after the reads above.
        Destroy(targetMonkey);

        if(isNew == false)
        {
            return;
        }

        // Lazy and Thief unlock at once; other new types wait for the player to click the marker
        // placed on the monkey.
        if(monkeyInstantiated.GetComponent<Monkey>().monkeyType == MonkeyType.Lazy || 
            monkeyInstantiated.GetComponent<Monkey>().monkeyType == MonkeyType.Thief)
        {
            NextMonkeyUnlocked();
            return;
        }

        CreateEvolveCollider(monkeyInstantiated);
    }

    void CreateEvolveCollider(GameObject monkey)
    {
        GameObject monkeyUnlocker = Instantiate(monkeyUnlockerPrefab, monkey.transform.position, Quaternion.identity);
        // Parented so the marker follows the monkey and can read its type in its own Start.
        monkeyUnlocker.transform.parent = monkey.transform;

    }

    public void NextMonkeyUnlocked()
    {

        monkeyButtons[monkeyToUnlockInt].gameObject.SetActive(true);

        // The Nuke step adds no news story.
        if(monkeyToUnlockInt != (int)MonkeyType.Nuke)
        {
            NewsManager.instance.NewNews();
        }

        monkeyToUnlockInt++;

        // Resets progress so the next threshold counts only fresh earnings.
        evolvedNew = false;
        moneyFromLastEvolve = 0;
    }

    public void Ending()
    {
        endingOverlay.SetActive(true);
        endingOverlay.GetComponent<Animator>().SetTrigger("FadeIn");
        escOverlay.SetActive(false);

        // Invoke finds the method by name, so renaming EndingFade would stop it being called.
        Invoke("EndingFade", 2);
    }

    void EndingFade()
    {
        endingNews.SetActive(true);
    }

    void EndingFree()
    {
        endingOverlay.SetActive(true);
        endingOverlay.GetComponent<Animator>().SetTrigger("FadeIn");

        Invoke("EndingFreeFade", 2);
        escOverlay.SetActive(false);
    }

    void EndingFreeFade()
    {
        endingFreeNews.SetActive(true);
    }
}
