/*
 * Keeps Time.timeScale at TimeSpeed each frame, overriding other changes.
 */
using UnityEngine;

public class TimeScaler : MonoBehaviour {

    [SerializeField]
    public float TimeSpeed;

    void Update()
    {
        if (Time.timeScale != TimeSpeed)
            Time.timeScale = TimeSpeed;
    }
}
