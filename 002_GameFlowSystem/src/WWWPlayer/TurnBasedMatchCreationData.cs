using System;
using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// The settings a match is created with: its holes and the conditions every player gets on them.
    /// </summary>
    public class TurnBasedMatchCreationData
    {
        public List<int> LevelsToPlay = new List<int>();
        public float CupSize;
        public LevelInfo.HoleDifficulty PinPlacement;
        public int PinPlacementIndex;
        public LevelInfo.StartPosition TeeStartPosition;
        public LevelInfo.WindSpeed WindSpeedRange;
        public WWWSerializable.Vector3 WindDirection = new WWWSerializable.Vector3();
        public float WindForce;
        public DateTime CreationTimeStamp;
    }
}
