/*
 * Config asset serializing the IAP validation flag and the Google Play public key.
 */
using UnityEngine;

public class UnityGameConfig : ScriptableObject
{
    public bool ValidateIAP;
    public string GooglePlayPublicKey;
}
