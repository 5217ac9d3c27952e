/*
 * Runs the news panel, whose stories come from three parallel arrays sharing one index.
 * newsUnlocked is the highest reachable story and currentNews is the one shown. NewNews unlocks
 * the next story and flags the icon animator. AppearNews refreshes and shows the panel and clears
 * the flag, while the next and previous buttons step through the unlocked range.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewsManager : MonoBehaviour
{
    public static NewsManager instance;

    [SerializeField] Animator iconAnimator;

    [SerializeField] TextMeshProUGUI newsHeader;
    [SerializeField] TextMeshProUGUI newsBody;
    [SerializeField] Image newsImage;

    [SerializeField] string[] newsHeaders;
    [SerializeField] string[] newsBodies;
    [SerializeField] Sprite[] newsImages;

    [SerializeField] GameObject nextButton, previousButton;
    [SerializeField] int newsUnlocked = 0;
    int currentNews;

    void Awake()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        instance = this;

        UpdateNews();
        nextButton.SetActive(false);
        previousButton.SetActive(false);
    }

    public void NewNews()
    {
        // Stops at the last story: with 5 headers, newsUnlocked rises to 4 at most.
        if (newsUnlocked >= newsHeaders.Length - 1)
            return;

        newsUnlocked++;
        // Jumps the view to the new story, which is shown the next time the panel appears.
        currentNews = newsUnlocked;

        iconAnimator.SetBool("NewNews", true);
    }

    public void NextNews()
    {
        if (currentNews >= newsUnlocked)
            return;

        currentNews++;
        UpdateNews();
        Debug.Log(currentNews);
    }

    public void PreviousNews()
    {
        if (currentNews <= 0)
            return;

        currentNews--;
        UpdateNews();
    }

    private void UpdateNews()
    {
        // Guards only against the header array's length; the body and image arrays must be at
        // least as long.
        if (currentNews >= newsHeaders.Length)
            return;

        newsHeader.text = newsHeaders[currentNews];
        newsBody.text = newsBodies[currentNews];
        newsImage.sprite = newsImages[currentNews];

        // At the newest story only previous shows, at story 0 only next, and in between both. With
        // nothing unlocked, the buttons keep the state set in Awake.
        if(newsUnlocked > 0)
        {
            for (int i = 0; i < newsUnlocked; i++)
            {
                if (currentNews == newsUnlocked)
                {
                    nextButton.SetActive(false);
                    previousButton.SetActive(true);
                }
                else if (currentNews == 0)
                {
                    previousButton.SetActive(false);
                    nextButton.SetActive(true);
                }
                else if (currentNews < newsUnlocked)
                {
                    nextButton.SetActive(true);
                    previousButton.SetActive(true);
                }
            }
        }
    }

    public void AppearNews()
    {
        if(ProgressManager.instance.ending == true)
        {
            return;
        }
        UpdateNews();
        gameObject.SetActive(true);
        iconAnimator.SetBool("NewNews", false);
    }

    public void DisapearNews()
    {
        gameObject.SetActive(false);
    }
}
