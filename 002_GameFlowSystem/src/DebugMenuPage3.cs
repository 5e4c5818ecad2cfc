/*
 * Debug menu page that lets a tester move the ball near the hole or onto a ground type, pick a
 * reload mode and reload, step through hole positions, override the club range multiplier and
 * change the wind. OnOpen resets the reload state, gathers the hole list and fills every label.
 * Each click handler, wired to a UI button or slider, writes straight into Cheats,
 * HolePositionManager or the current wind of AmbianceManager and then refreshes the matching
 * label. The hole list gathered in OnOpen backs the previous and next hole buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugMenuPage3 : DebugMenuPageBase
{
	/// <summary>
	/// One hole candidate; Index is its position inside its own difficulty's list, so Difficulty
	/// and Index together identify it.
	/// </summary>
	private class HoleInfo
	{
		public LevelInfo.HoleDifficulty Difficulty;

		public int Index;

		public Vector3 Position;

		public string Name;
	}

	public UIValue ToHoleDistanceValue;

	public UIButton SpawnToHoleButton;

	public UIValue ReloadModeValue;

	public UIButton ReloadLevelButton;

	public UIValue HolePositionValue;

	public UIInitSlider ClubRangeSlider;

	public UIValue ClubRangeValue;

	public UIValue WindSpeedValue;

	public UIValue WindOrientationValue;

	private const float kDeltaClubRangeMultiplier = 0.1f;

	private const float kMinClubRangeMultiplier = 0.5f;

	private const float kMaxClubRangeMultiplier = 2f;

	private const float kDeltaWindForce = 5f;

	private const float kDeltaWindDirection = 0.2f;

	/// <summary>
	/// AddToHoleList fills this in OnOpen with easy, then medium, then hard holes, which is the
	/// order the hole buttons step through.
	/// </summary>
	private List<HoleInfo> _holeList = new List<HoleInfo>();

	/// <summary>
	/// Distance in world units past the hole used by OnSpawnToHoleClick; it starts at 2.
	/// </summary>
	private float _toHoleDistance = 2f;

	/// <summary>
	/// Step size grows with the distance: 0.01 below 0.3, 0.1 up to 1, 1 up to 10 and 5 from 10 on.
	/// The step is read before the change, so increasing from 9 gives 10 and then 15, while
	/// decreasing from 10 gives 5.
	/// </summary>
	private float kDeltaToHoleDistance
	{
		get
		{
			if (_toHoleDistance >= 10f)
			{
				return 5f;
			}
			if (_toHoleDistance < 0.3f)
			{
				return 0.01f;
			}
			if (_toHoleDistance <= 1f)
			{
				return 0.1f;
			}
			return 1f;
		}
	}

	public override void OnOpen()
	{
		UpdateToHoleDistanceValue();
		// Each opening clears the reload mode and hides the reload button until a mode is picked
		// with the previous or next buttons.
		Cheats.ReloadLevelInDebugMode = false;
		Cheats.ReloadMode = Cheats.DebugReloadMode.None;
		ReloadModeValue.SetValue(Cheats.ReloadMode.ToString());
		ReloadLevelButton.gameObject.SetActive(false);
		// Without a HolePositionManager the hole list gets nothing added and the label shows
		// "Default".
		if (HolePositionManager.Instance != null)
		{
			HolePositionValue.SetValue(HolePositionManager.Instance.GetChosenHoleName());
			AddToHoleList(LevelInfo.HoleDifficulty.Easy, HolePositionManager.Instance.EasyHolePositions);
			AddToHoleList(LevelInfo.HoleDifficulty.Medium, HolePositionManager.Instance.MediumHolePositions);
			AddToHoleList(LevelInfo.HoleDifficulty.Hard, HolePositionManager.Instance.HardHolePositions);
		}
		else
		{
			HolePositionValue.SetValue("Default");
		}
		// The slider is used as an on/off switch: 1 when the club range override is on and 0
		// otherwise.
		ClubRangeSlider.InitSliderValue((!Cheats.OverwriteClubRange) ? 0f : 1f);
		UpdateClubRangeValue();
		UpdateWindValues();
	}

	private void UpdateToHoleDistanceValue()
	{
		ToHoleDistanceValue.SetValue(_toHoleDistance.ToString("F2"));
		// The spawn button is hidden at zero, the value that decreasing clamps to.
		SpawnToHoleButton.gameObject.SetActive(_toHoleDistance > 0f);
	}

	private void UpdateClubRangeValue()
	{
		if (Cheats.OverwriteClubRange)
		{
			ClubRangeValue.Activate();
			ClubRangeValue.SetValue(Cheats.ClubRangeMultiplier.ToString("F1"));
		}
		else
		{
			ClubRangeValue.Deactivate();
		}
	}

	/// <summary>
	/// A null list is skipped; each entry keeps its index within its own difficulty list, not
	/// within _holeList.
	/// </summary>
	private void AddToHoleList(LevelInfo.HoleDifficulty difficulty, List<Transform> holePositions)
	{
		if (holePositions == null)
		{
			return;
		}
		for (int i = 0; i < holePositions.Count; i++)
		{
			HoleInfo holeInfo = new HoleInfo();
			holeInfo.Difficulty = difficulty;
			holeInfo.Index = i;
			holeInfo.Position = holePositions[i].position;
			holeInfo.Name = holePositions[i].gameObject.name;
			_holeList.Add(holeInfo);
		}
	}

	/// <summary>
	/// FindIndex returns -1 when no entry has both this difficulty and this index.
	/// </summary>
	private int FindHoleIndex(LevelInfo.HoleDifficulty difficulty, int index)
	{
		return _holeList.FindIndex((HoleInfo x) => x.Difficulty == difficulty && x.Index == index);
	}

	private void UpdateWindValues()
	{
		WindSpeedValue.SetValue(AmbianceManager.Instance.CurrentWind.WindSpeed.ToString());
		WindOrientationValue.SetValue(AmbianceManager.Instance.CurrentWind.WindOrientation.ToString());
	}

	public void OnSpawnToGreenClick()
	{
		SpawnTo(TerrainManager.GroundType.Green);
		CloseDebugMenu();
	}

	public void OnSpawnToFringeClick()
	{
		SpawnTo(TerrainManager.GroundType.Fringe);
		CloseDebugMenu();
	}

	public void OnSpawnToBunkerClick()
	{
		SpawnTo(TerrainManager.GroundType.Bunker);
		CloseDebugMenu();
	}

	public void OnSpawnToHoleClick()
	{
		Vector3 foundPosition;
		// The direction runs from a green point toward the hole, and the spawn point continues
		// past the hole by _toHoleDistance. For example, a green point 4 units west of the hole
		// with a distance of 2 places the ball 2 units east of the hole. If no green point is
		// found, nothing is spawned but the menu still closes.
		if (TerrainManager.Instance.FindPositionByGroundType(TerrainManager.GroundType.Green, out foundPosition))
		{
			Vector3 direction = (Hole.Instance.CachedTransform.position - foundPosition).normalized;
			Vector3 position = Hole.Instance.CachedTransform.position + direction * _toHoleDistance;
			SpawnTo("hole at distance " + _toHoleDistance, position);
		}
		CloseDebugMenu();
	}

	public void OnDecreaseToHoleDistanceClick()
	{
		_toHoleDistance -= kDeltaToHoleDistance;
		// Clamping at 0 keeps a step larger than the value from going negative, e.g. 0.005 minus
		// 0.01 becomes 0.
		_toHoleDistance = Mathf.Max(_toHoleDistance, 0f);
		UpdateToHoleDistanceValue();
	}

	public void OnIncreaseToHoleDistanceClick()
	{
		_toHoleDistance += kDeltaToHoleDistance;
		UpdateToHoleDistanceValue();
	}

	public void OnReloadLevelClick()
	{
		// When loading from context, the reload is flagged on SimulationStats instead of loading
		// the scene here.
		if (UnityService<TransientDataManager>.Instance.LoadFromContext)
		{
			ManagerSingleton<SimulationStats>.Instance.Reload = true;
		}
		else
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
		// In the replay reload modes, the current replay is crunched with ThreeQuarters and stored
		// in TransientDataManager after the reload request.
		Cheats.ReloadLevelInDebugMode = true;
		if (Cheats.IsDebugReloadReplay())
		{
			UnityService<TransientDataManager>.Instance.CurrentLevelReplay = ReplayDataUtils.CrunchData(ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay, ReplayDataUtils.CrunchAlgorithm.ThreeQuarters);
		}
		CloseDebugMenu();
	}

	public void OnPrevReloadModeClick()
	{
		// 5 is passed to the base helper as the count of reload modes. Any change of mode shows
		// the reload button.
		int prevIndex = GetPrevIndex((int)Cheats.ReloadMode, 5);
		Cheats.ReloadMode = (Cheats.DebugReloadMode)prevIndex;
		ReloadModeValue.SetValue(Cheats.ReloadMode.ToString());
		if (!ReloadLevelButton.gameObject.activeSelf)
		{
			ReloadLevelButton.gameObject.SetActive(true);
		}
	}

	public void OnNextReloadModeClick()
	{
		int nextIndex = GetNextIndex((int)Cheats.ReloadMode, 5);
		Cheats.ReloadMode = (Cheats.DebugReloadMode)nextIndex;
		ReloadModeValue.SetValue(Cheats.ReloadMode.ToString());
		if (!ReloadLevelButton.gameObject.activeSelf)
		{
			ReloadLevelButton.gameObject.SetActive(true);
		}
	}

	public void OnPrevHolePositionClick()
	{
		// Finds the chosen hole in _holeList by difficulty and index and steps to its neighbour.
		// It then applies that hole's difficulty, index and position and marks the HUD level name
		// dirty so it shows the new hole.
		int holeIndex = FindHoleIndex(HolePositionManager.Instance.GetChosenHoleDifficulty(), HolePositionManager.Instance.GetChosenHoleIndex());
		holeIndex = GetPrevIndex(holeIndex, _holeList.Count);
		HolePositionManager.Instance.SetChosenHole(_holeList[holeIndex].Difficulty, _holeList[holeIndex].Index, _holeList[holeIndex].Position);
		HolePositionValue.SetValue(HolePositionManager.Instance.GetChosenHoleName());
		DebugHud.Instance.LevelName.SetDirty();
	}

	public void OnNextHolePositionClick()
	{
		int holeIndex = FindHoleIndex(HolePositionManager.Instance.GetChosenHoleDifficulty(), HolePositionManager.Instance.GetChosenHoleIndex());
		holeIndex = GetNextIndex(holeIndex, _holeList.Count);
		HolePositionManager.Instance.SetChosenHole(_holeList[holeIndex].Difficulty, _holeList[holeIndex].Index, _holeList[holeIndex].Position);
		HolePositionValue.SetValue(HolePositionManager.Instance.GetChosenHoleName());
		DebugHud.Instance.LevelName.SetDirty();
	}

	public void OnClubRangeChange(float sliderValue)
	{
		// Any nonzero slider value turns the override on.
		Cheats.OverwriteClubRange = ((sliderValue != 0f) ? true : false);
		UpdateClubRangeValue();
	}

	public void OnDecreaseClubRangeClick()
	{
		// The multiplier moves in steps of 0.1 inside [0.5, 2], so 2.0 plus 0.1 clamps back to
		// 2.0. It still changes while the override is off; only its label is hidden.
		Cheats.ClubRangeMultiplier -= kDeltaClubRangeMultiplier;
		Cheats.ClubRangeMultiplier = Mathf.Clamp(Cheats.ClubRangeMultiplier, kMinClubRangeMultiplier, kMaxClubRangeMultiplier);
		UpdateClubRangeValue();
	}

	public void OnIncreaseClubRangeClick()
	{
		Cheats.ClubRangeMultiplier += kDeltaClubRangeMultiplier;
		Cheats.ClubRangeMultiplier = Mathf.Clamp(Cheats.ClubRangeMultiplier, kMinClubRangeMultiplier, kMaxClubRangeMultiplier);
		UpdateClubRangeValue();
	}

	public void OnDecreaseWindSpeedClick()
	{
		// The wind speed index is stepped with a count of 4, the force is regenerated and the
		// indicator refreshed, then UpdateWindValues rewrites both wind labels.
		int prevIndex = GetPrevIndex((int)AmbianceManager.Instance.CurrentWind.WindSpeed, 4);
		AmbianceManager.Instance.CurrentWind.WindSpeed = (LevelInfo.WindSpeed)prevIndex;
		WindOrientationValue.SetValue(AmbianceManager.Instance.CurrentWind.WindSpeed.ToString());
		AmbianceManager.Instance.CurrentWind.GenerateWindForce();
		AmbianceManager.Instance.CurrentWind.UpdateWindIndicatorUI();
		UpdateWindValues();
	}

	public void OnIncreaseWindSpeedClick()
	{
		int nextIndex = GetNextIndex((int)AmbianceManager.Instance.CurrentWind.WindSpeed, 4);
		AmbianceManager.Instance.CurrentWind.WindSpeed = (LevelInfo.WindSpeed)nextIndex;
		WindOrientationValue.SetValue(AmbianceManager.Instance.CurrentWind.WindSpeed.ToString());
		AmbianceManager.Instance.CurrentWind.GenerateWindForce();
		AmbianceManager.Instance.CurrentWind.UpdateWindIndicatorUI();
		UpdateWindValues();
	}

	public void OnDecreaseWindOrientationClick()
	{
		// The orientation index is stepped with a count of 9, and only the wind direction is
		// regenerated here.
		int prevIndex = GetPrevIndex((int)AmbianceManager.Instance.CurrentWind.WindOrientation, 9);
		AmbianceManager.Instance.CurrentWind.WindOrientation = (LevelInfo.WindOrientation)prevIndex;
		WindOrientationValue.SetValue(AmbianceManager.Instance.CurrentWind.WindOrientation.ToString());
		AmbianceManager.Instance.CurrentWind.GenerateWindDirection();
		UpdateWindValues();
	}

	public void OnIncreaseWindOrientationClick()
	{
		int nextIndex = GetNextIndex((int)AmbianceManager.Instance.CurrentWind.WindOrientation, 9);
		AmbianceManager.Instance.CurrentWind.WindOrientation = (LevelInfo.WindOrientation)nextIndex;
		WindOrientationValue.SetValue(AmbianceManager.Instance.CurrentWind.WindOrientation.ToString());
		AmbianceManager.Instance.CurrentWind.GenerateWindDirection();
		UpdateWindValues();
	}

	public void OnRegenerateWindClick()
	{
		// Regenerates both direction and force and refreshes the indicator; the speed and
		// orientation labels are not rewritten.
		AmbianceManager.Instance.CurrentWind.GenerateWindDirection();
		AmbianceManager.Instance.CurrentWind.GenerateWindForce();
		AmbianceManager.Instance.CurrentWind.UpdateWindIndicatorUI();
	}
}
