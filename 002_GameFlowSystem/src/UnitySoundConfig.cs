/*
 * Asset that stores a list of SoundGroup entries as a sound bank.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitySoundConfig : ScriptableObject {
	public List<SoundGroup> SoundBank = new List<SoundGroup>();
}
