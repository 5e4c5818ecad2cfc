using System;
using UnityEngine;

/// <summary>
/// The ranked mode's config asset: its ranks from the top one (rank 1) down, each with the balls a
/// player collects in it and its medal.
/// </summary>
public class RankedPlaySettings : ScriptableObject
{
    [Serializable]
    public class RankData
    {
        public int BallCollectionSize;
        public string BigMedalMaterialName;
        public string MedalSpriteName;
    }

    public RankData[] Ranks;
}
