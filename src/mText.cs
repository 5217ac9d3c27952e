using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Text over a monkey that shows an amount gained or lost for a moment.
/// </summary>
public class mText : MonoBehaviour
{
    [SerializeField] float showTime = 1;

    TextMeshProUGUI text;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        text.text = "";
    }

    public void flash(int amount, bool positive)
    {
        text.text = (positive ? "+" : "-") + amount;
        text.color = positive ? Color.green : Color.red;

        // A new flash restarts the timer so an older one does not hide it early.
        StopAllCoroutines();
        StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(showTime);
        text.text = "";
    }
}
