using System;
using UnityEngine;

public class FacebookShareButton : MonoBehaviour
{
    public static bool EndOfHole = false;

    /// <summary>
    /// Shows or hides this share button on the versus tally.
    /// </summary>
    public void ActivateSharedButtonOnTallyForVersus(bool active)
    {
        gameObject.SetActive(active);
    }
}
