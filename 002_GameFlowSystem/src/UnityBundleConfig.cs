/*
 * Config asset holding a single serialized UseRemoteDictionary flag.
 */
using UnityEngine;

public class UnityBundleConfig : ScriptableObject
{
    public bool UseRemoteDictionary;
}
