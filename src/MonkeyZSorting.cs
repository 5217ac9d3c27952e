using UnityEngine;

/// <summary>
/// Draws the monkey behind the crystal when it is above it on screen and in front when below.
/// </summary>
public class MonkeyZSorting : MonoBehaviour
{
    public int CrystalLayer = 1;

    Vector2 crystal;
    SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        crystal = GameObject.FindGameObjectWithTag("CrystalGather").transform.position;

        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.position.y > crystal.y)
        {
            // Uses the orders just under and just over CrystalLayer, so the crystal must sit at
            // CrystalLayer.
            spriteRenderer.sortingOrder = CrystalLayer - 1;
        }
        else
        {
            spriteRenderer.sortingOrder = CrystalLayer + 1;
        }
    }
}
