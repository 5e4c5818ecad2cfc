/*
 * Places the pin for the current hole. Candidate positions are children of the scene object
 * "HolePositions", named Easy1, Easy2, … and likewise for Medium and Hard; they are scanned into
 * three lists. SetHolePlacement picks the source of the choice: the debug difficulty, the daily's
 * settings, the turn-based match's stored pin, or a random pick at the level's difficulty. Each
 * path ends in Hole.Instance.Init with a position. The chosen difficulty and index are kept so
 * callers can read them back or get the chosen object's name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to choose the hole position and calculate the player data based on that
/// </summary>
public class HolePositionManager : ManagerSingleton<HolePositionManager>
{
#region Public Variables
  /// <summary>
  /// Hidden in the inspector because GetHolePositions fills these at runtime.
  /// </summary>
  [HideInInspector]
  public List<Transform> EasyHolePositions;

  [HideInInspector]
  public List<Transform> MediumHolePositions;
  [HideInInspector]
  public List<Transform> HardHolePositions;

  /// <summary>
  /// Difficulty used when there is no current level info.
  /// </summary>
  public LevelInfo.HoleDifficulty debugDifficulty;

  public bool ShowMeshGizmos;
  public MeshFilter LevelMesh;
#endregion

#region Private Variables
  private Vector3[] _vertices;
  private int[] _triangles;

  private LevelInfo.HoleDifficulty _chosenHoleDifficulty;
  private int _chosenHoleIndex;

  /// <summary>
  /// Stays false until a scan finds enough positions; while false, every GetHolePositions call
  /// rescans the scene.
  /// </summary>
  private bool _gotHolePositions = false;
#endregion

#region Public Properties
  public LevelInfo.HoleDifficulty ChosenHoleDifficulty { get { return _chosenHoleDifficulty; } }
  public int ChosenHoleIndex { get { return _chosenHoleIndex; } }
#endregion

#region Public Functions
  /// <summary>
  /// Loops through the map and finds each easy/medium/hard hole position 
  /// on that particular map
  /// </summary>
  private void GetHolePositions()
  {
    if (_gotHolePositions)
    {
      return;
    }
    // If the object is missing, the method returns before clearing, so the lists keep their
    // earlier contents.
    GameObject holePositionObject = GameObject.Find("HolePositions");
    if (holePositionObject == null)
    {
      return;
    }

    // Cleared first so that a repeated scan does not add duplicates.
    EasyHolePositions.Clear();
    MediumHolePositions.Clear();
    HardHolePositions.Clear();

    // Numbering starts at 1 and stops at the first gap. With Easy1, Easy2 and Easy4, only two
    // positions are collected.
    int currentHoleLocationIndex = 1;
    Transform currentHoleLocation =
      holePositionObject.transform.FindChild("Easy" + currentHoleLocationIndex.ToString());
    while (currentHoleLocation != null)
    {
      EasyHolePositions.Add(currentHoleLocation);
      ++currentHoleLocationIndex;
      currentHoleLocation =
        holePositionObject.transform.FindChild("Easy" + currentHoleLocationIndex.ToString());
    }

    currentHoleLocationIndex = 1;
    currentHoleLocation =
      holePositionObject.transform.FindChild("Medium" + currentHoleLocationIndex.ToString());
    while (currentHoleLocation != null)
    {
      MediumHolePositions.Add(currentHoleLocation);
      ++currentHoleLocationIndex;
      currentHoleLocation =
        holePositionObject.transform.FindChild("Medium" + currentHoleLocationIndex.ToString());
    }

    currentHoleLocationIndex = 1;
    currentHoleLocation =
      holePositionObject.transform.FindChild("Hard" + currentHoleLocationIndex.ToString());
    while (currentHoleLocation != null)
    {
      HardHolePositions.Add(currentHoleLocation);
      ++currentHoleLocationIndex;
      currentHoleLocation =
        holePositionObject.transform.FindChild("Hard" + currentHoleLocationIndex.ToString());
    }

    // If any list has fewer than four entries, the lists are kept but the cache flag stays false,
    // so the next call scans again.
    if (EasyHolePositions.Count < 4 || MediumHolePositions.Count < 4 || HardHolePositions.Count < 4)
    {
      return;
    }
    _gotHolePositions = true;
  }

  /// <summary>
  /// Tries to set the hole placement by:
  /// - if there is no current level, use the debug difficulty
  /// - if we're in a daily, use the daily's hole placement
  /// - if we're replaying or in a versus game without randomized parameters, use the match's pin placement
  /// - else set it based on the difficulty of the level
  /// </summary>
  public void SetHolePlacement()
  {
    // Nothing is placed when the scene has no Hole.
    if (Hole.Instance != null)
    {
      if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null)
      {
        ChooseHolePlacement(debugDifficulty);
        return;
      }

      if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
      {
        // The daily supplies both difficulty and index; the position is looked up from the scanned
        // lists.
        SetChosenHole(UnityService<DailyManager>.Instance.CurrentDaily.GetHoleDifficulty(), UnityService<DailyManager>.Instance.CurrentDaily.GetCupPlacementIndex());
        return;
      }

      if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay
        || (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus && !UnityService<TransientDataManager>.Instance.RandomizeLevelParameters))
      {
        // Replays, and versus games without randomized parameters, reuse the pin stored in the
        // current turn-based match's custom data.
        SetChosenHole(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.PinPlacement, UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.PinPlacementIndex);
        return;
      }

      ChooseHolePlacement(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.HolePlacementDifficulty);
    }
  }

  /// <summary>
  /// Given a difficulty, chose a random hole on that level and
  /// then do the rest
  /// </summary>
  /// <param name="difficulty">The difficulty to choose a hole from</param>
  public void ChooseHolePlacement(LevelInfo.HoleDifficulty difficulty)
  {
    GetHolePositions();
    int chosenHole = 0;

    switch (difficulty)
    {
      case LevelInfo.HoleDifficulty.Easy:
        // Random.Range with int arguments excludes the upper bound: five positions give an index
        // from 0 to 4.
        chosenHole = UnityEngine.Random.Range(0, EasyHolePositions.Count);
        SetChosenHole(difficulty, chosenHole, EasyHolePositions[chosenHole].position);
        break;
      case LevelInfo.HoleDifficulty.Medium:
        chosenHole = UnityEngine.Random.Range(0, MediumHolePositions.Count);
        SetChosenHole(difficulty, chosenHole, MediumHolePositions[chosenHole].position);
        break;
      case LevelInfo.HoleDifficulty.Hard:
        chosenHole = UnityEngine.Random.Range(0, HardHolePositions.Count);
        SetChosenHole(difficulty, chosenHole, HardHolePositions[chosenHole].position);
        break;
    }
  }

  /// <summary>
  /// This overload takes the position directly and does not read the lists.
  /// </summary>
  public void SetChosenHole(LevelInfo.HoleDifficulty difficulty, int holeIndex, Vector3 position)
  {
    _chosenHoleDifficulty = difficulty;
    _chosenHoleIndex = holeIndex;
    Hole.Instance.Init(position);
  }

  public void SetChosenHole(LevelInfo.HoleDifficulty difficulty, int holeIndex)
  {
    // Scans first, since this overload looks the position up by index.
    GetHolePositions();
    _chosenHoleDifficulty = difficulty;
    _chosenHoleIndex = holeIndex;
    switch (difficulty)
    {
      case LevelInfo.HoleDifficulty.Easy:
        Hole.Instance.Init(EasyHolePositions[_chosenHoleIndex].position);
        break;
      case LevelInfo.HoleDifficulty.Medium:
        Hole.Instance.Init(MediumHolePositions[_chosenHoleIndex].position);
        break;
      case LevelInfo.HoleDifficulty.Hard:
        Hole.Instance.Init(HardHolePositions[_chosenHoleIndex].position);
        break;
      // An unlisted difficulty still records difficulty and index but does not place the hole.
      default:
        break;
    }
  }

  public LevelInfo.HoleDifficulty GetChosenHoleDifficulty()
  {
    return _chosenHoleDifficulty;
  }

  public int GetChosenHoleIndex()
  {
    return _chosenHoleIndex;
  }

  /// <summary>
  /// With contiguous numbering, Medium at index 2 returns the name "Medium3".
  /// </summary>
  public string GetChosenHoleName()
  {
    GetHolePositions();
    switch (_chosenHoleDifficulty)
    {
      case LevelInfo.HoleDifficulty.Easy:
        return GetHoleName(EasyHolePositions, _chosenHoleIndex);
      case LevelInfo.HoleDifficulty.Medium:
        return GetHoleName(MediumHolePositions, _chosenHoleIndex);
      case LevelInfo.HoleDifficulty.Hard:
        return GetHoleName(HardHolePositions, _chosenHoleIndex);
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// Returns an empty string for a null list or an out-of-range index.
  /// </summary>
  public string GetHoleName(List<Transform> transformList, int index)
  {
    if (transformList != null)
    {
      if (index >= 0 && index < transformList.Count)
      {
        return transformList[index].gameObject.name;
      }
    }

    return string.Empty;
  }

#endregion

}
