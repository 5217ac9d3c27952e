/*
 * A clickable marker placed on a newly evolved monkey. Hovering shows an edge highlight, and
 * clicking unlocks the next shop button and removes the marker.
 */
using UnityEngine;

public class MonkeyUnlocker : MonoBehaviour
{
    [SerializeField] GameObject arrowGameObject;
    [SerializeField] GameObject edgeGameObject;

    private void Start()
    {
        // Requires a parent with a Monkey component; the arrow appears only on Gun monkeys.
        if(transform.parent.GetComponent<Monkey>().monkeyType == MonkeyType.Gun)
        {
            arrowGameObject.SetActive(true);
        }
    }

    private void OnMouseDown()
    {
        ProgressManager.instance.NextMonkeyUnlocked();
        Destroy(gameObject);
    }

    private void OnMouseEnter()
    {
        edgeGameObject.SetActive(true);
    }

    private void OnMouseExit()
    {
        edgeGameObject.SetActive(false);
    }
}
