using System;
using UnityEngine;

public class FacebookShareButton : MonoBehaviour
{
    public static bool EndOfHole = false;

    public void ActivateSharedButtonOnTallyForVersus(bool active)
    {
        throw new NotImplementedException();
    }
}
