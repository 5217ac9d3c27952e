/*
 * Keeps a single timer object alive across scene loads and adds each frame's delta time to
 * GlobalTime. Any later copy destroys itself in Awake.
 */
using UnityEngine;

public class GlobalTimer : MonoBehaviour
{
    public static GlobalTimer instance;

    public float GlobalTime; // seconds since game started
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        GlobalTime += Time.deltaTime;
    }
}
