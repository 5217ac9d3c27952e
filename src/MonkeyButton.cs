/*
 * A shop button that buys one monkey of its type. It checks that the game is not ending and that
 * money suffices. It then spawns the prefab at the ParentOfMonkeys object, records it in
 * ProgressManager.allMonkeys and updates the count text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MonkeyButton : MonoBehaviour
{
    [SerializeField] public GameObject monkeyPrefab = null;
    [SerializeField] public MonkeyType monkeyType;
    [SerializeField] int price;
    [SerializeField] TextMeshProUGUI amountText;
    [SerializeField] TextMeshProUGUI priceText;

    GameObject parentOfMonkeys;
    public int numberOfThisMonkey;


    void Start()
    {
        parentOfMonkeys = GameObject.FindGameObjectWithTag("ParentOfMonkeys");

        priceText.text = price.ToString();
    }


    public void BuyMonkey()
    {
        if (ProgressManager.instance.ending)
            return;

        if (ProgressManager.instance.HasEnoughMoney(price) == false)
            return;

        // Buying the Nuke takes no money: it starts the ending, spawns its prefab at the origin,
        // and calls Ending by name after 7 seconds.
        if(monkeyType == MonkeyType.Nuke)
        {
            ProgressManager.instance.ending = true;
            Instantiate(monkeyPrefab, Vector3.zero, Quaternion.identity);
            ProgressManager.instance.Invoke("Ending", 7);
            return;

        }

        ProgressManager.instance.SubtractMoney(price);
        InstantiateMonkey();

        ChangeNumberOfMonkey(1);
    }


    private void InstantiateMonkey()
    {
        GameObject monkeyInstantiated = Instantiate(monkeyPrefab, parentOfMonkeys.transform.position, Quaternion.identity);

        ProgressManager.instance.allMonkeys.Add(monkeyInstantiated);
        monkeyInstantiated.SetActive(true);
    }


    /// <summary>
    /// ProgressManager also calls this when monkeys change type, so the amount can be negative; a
    /// count of 3 shows as 3x.
    /// </summary>
    public void ChangeNumberOfMonkey(int amount)
    {
        numberOfThisMonkey = numberOfThisMonkey + amount;
        amountText.text = numberOfThisMonkey.ToString() + "x";
    }
}
