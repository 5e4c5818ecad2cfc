using System.Collections.Generic;

using UnityEngine;

public abstract class LeaderboardWidgetBase<T> : MonoBehaviour 
    where T : ShortLeaderboardDisplayItemBase
{
	public delegate void LeaderboardFetchCompletedHandler(RequestResult result);
	public event LeaderboardFetchCompletedHandler LeaderboardFetchCompleted;

	public UILabel FriendsTitle;
	public UILabel AccessingLabel;

    public GameObject HeaderContainer;
	public GameObject SlotPrefab;
    public FacebookLoginButton FacebookButton;
	public GameObject FacebookParentButton;

	public GameObject Owner { protected get; set; }

	public bool FacebookButtonEnabled = true;
	public int NbSlots = 4;

	public int SlotStartPosY = -94;
	public int SlotDeltaY = 60;

	public bool DontDisplayItems = false;
    public bool DontDisplayMark = false;

	protected WWWPlayer.Leaderboard _leaderboard = new WWWPlayer.Leaderboard();
	protected WWWPlayer.LeaderboardEntry _myLeaderboardEntry = null;

	public List<LeaderboardPlayerSlot> PlayerSlots
	{
		get 
		{
			return _playerSlots;
		}
	}

	public LeaderboardPlayerSlot MySlot
	{
		get 
		{
			return _mySlot;
		}
	}

	protected List<LeaderboardPlayerSlot> _playerSlots = new List<LeaderboardPlayerSlot>();
	protected LeaderboardPlayerSlot _mySlot = new LeaderboardPlayerSlot();

	protected List<T> _playerDisplayItems = new List<T>();

	protected LeaderboardCollection _leaderboardCollection;

	protected string _requestUid;

	protected virtual void Awake()
	{
		// Unsubscription in OnDestroy uses the same condition, so handlers added here are always
		// removed.
		if(FacebookButton != null && FacebookButtonEnabled)
		{
			FacebookButton.OnFacebookLoginSuccess += RefreshLeaderboard;
			FacebookButton.OnFacebookLogoutSuccess += RefreshPlayerName;
			FacebookButton.OnFacebookFetchNameSuccess += RefreshPlayerName;
		}
	}

	protected virtual void OnDestroy()
	{
		if(FacebookButton != null && FacebookButtonEnabled)
		{	
			FacebookButton.OnFacebookLoginSuccess -= RefreshLeaderboard;
			FacebookButton.OnFacebookLogoutSuccess -= RefreshPlayerName;
			FacebookButton.OnFacebookFetchNameSuccess -= RefreshPlayerName;
		}

		DestroyPlayerDisplayItems();
		Reset();

		FriendsTitle = null;
		AccessingLabel = null;
        HeaderContainer = null;
		SlotPrefab = null;
		FacebookButton = null;
		FacebookParentButton = null;
	}

	protected virtual void OnDisable()
	{
		if(IsQuitLeaderboardMenu())
		{
			Reset();
		}
	}

	protected bool IsQuitLeaderboardMenu()
	{
		// A missing or inactive owner means the menu was left; only then is state reset on
		// disable.
		return (Owner == null || Owner.activeSelf == false);
	}

	protected void DestroyPlayerDisplayItems()
	{
		for (int i = 0; i < _playerDisplayItems.Count; i++)
		{
			Destroy(_playerDisplayItems[i].gameObject);
			_playerDisplayItems[i] = null;
		}

		_playerDisplayItems.Clear();
	}

	protected virtual void Reset()
	{
		_requestUid = null;
		ShowAccessingLabel(true);
	}

	protected virtual void RefreshLeaderboard()
	{
		// A disabled widget ignores login refreshes.
		if ( enabled ) RetrieveLeaderboardFromServer();
	}

	protected virtual void RefreshPlayerName()
	{
		if(_mySlot != null)
		{
			for (int i = 0; i < _playerDisplayItems.Count; ++i)
			{
                ShortLeaderboardDisplayItemBase it = _playerDisplayItems[i];
				// Only the row currently showing our old name is renamed, so a friend with the
				// same name would be renamed too.
				if (it != null && _mySlot.name == it.GetName())
				{
					_mySlot.name = GetMyName();
                    it.DisplayPlayerName(_mySlot);
				}
			}
		}
	}

	public virtual void RetrieveLeaderboardFromServer()
	{
		ResetBeforeSendingRequest();
		SendLeaderboardRequest();
	}
	
	protected virtual void ResetBeforeSendingRequest()
	{
		/*By default this method will create a different uid on each RetrieveLeaderboardFromServer() call. 
		If we need to retrieve the same leaderboard more than once, we want to make sure that we are able to 
		cancel outdated request. An outdated request is one that has been sent before a new request is creating 
		and commiting. For example, if we retrieve player scores before showing the menu panel, we might not be 
		able to show it as soon as we retrieve the first result. If we show the menu widget and retrieve the 
		player scores again, the first request isn't really necessary anymore and we can cancel it by changing 
		the request uid.*/

		_requestUid = LeaderboardConvertor.GenerateUid(GetType().Name);

		if(_leaderboard == null)
		{
			_leaderboard = new WWWPlayer.Leaderboard();
		}
		else
		{
			_leaderboard.Reset();
		}

		_myLeaderboardEntry = null;
		_mySlot.Reset();

		_playerSlots.Clear();

		DestroyPlayerDisplayItems();
	}

	public virtual void SetLeaderboardCollection(LeaderboardCollection collection)
	{
		_leaderboardCollection = collection;
	}

    protected abstract void ConvertFromLeaderboardScore(int lbScore, out int? value1, out int? value2);

    protected abstract void ConvertToLeaderboardScore(int? value1, int? value2, out int lbScore);

    protected abstract void SendLeaderboardRequest();

    protected virtual void FetchLeaderboard(LeaderboardName target, LeaderboardCollection type, string leaderboardId = "")
	{
		var request = new FetchLeaderboardRequest();
		request.SetupRequest(target, type, leaderboardId);
		request.RequestUid = _requestUid;
		request.OnCompleted += OnFetchLeaderboardCompleted;
		UnityService<WWWManager>.Instance.Commit(request);
	}

	protected virtual void OnFetchLeaderboardCompleted(RequestResult result, FetchLeaderboardRequest request)
	{
	}

	protected virtual void ExecuteLeaderboardFetchCompletedCallback(RequestResult result)
	{
		if(LeaderboardFetchCompleted != null)
		{
			LeaderboardFetchCompleted(result);
		}
	}

	protected virtual void DisplayOnlineLeaderboard()
	{
		CreateMySlot();

		// One row is kept back for the local player, e.g. NbSlots 4 shows at most 3 top entries
		// plus ours.
		int slotCount = Mathf.Min(_leaderboard.Items.Count, NbSlots - 1);
		PopulatePlayerSlots(slotCount);

		PopulatePlayerDisplayItems();
	}

	protected virtual void DisplayOfflineLeaderboard(bool isOnline)
	{
		CreateMySlot(isOnline);
		_playerSlots.Add(_mySlot);
		PopulatePlayerDisplayItems();
	}

    protected abstract LeaderboardPlayerSlot CreateSlot(WWWPlayer.LeaderboardEntry entry);

    protected abstract LeaderboardPlayerSlot CreateMySlotWithOnlineEntry(WWWPlayer.LeaderboardEntry myEntry);
    
    protected abstract LeaderboardPlayerSlot CreateMySlotOffline();

    protected virtual void CreateMySlot(bool isOnline = true)
	{
		_myLeaderboardEntry = null;

		if(isOnline == true)
		{
			if(_leaderboard != null)
			{
				_myLeaderboardEntry = _leaderboard.PlayerScore;

				//If could not find player score in the www response, try to find outside of the list.
				if(_myLeaderboardEntry == null || _myLeaderboardEntry.IsValid() == false)
				{
					_myLeaderboardEntry = _leaderboard.FindPlayer(UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id);
				}
			}

			//Get our name from server/cache login
			if (_myLeaderboardEntry != null && _myLeaderboardEntry.IsValid() == true)
			{
				_mySlot = CreateMySlotWithOnlineEntry(_myLeaderboardEntry);
			}
			else
			{
				_mySlot = CreateMySlotOffline();
				_myLeaderboardEntry = null;
			}
		}
		else
		{
			_mySlot = CreateMySlotOffline();
		}
	}

	protected virtual string GetMyName()
	{
		string name = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		return ((name == "LocalUser") ? Localization.instance.Get("id_common_you") : name);
	}

	protected virtual void PopulatePlayerSlots(int slotCount)
	{
		bool isTopEntriesIncludingMe;
		int lastTopEntryValue;	
		CreatePlayerSlots(slotCount, out isTopEntriesIncludingMe, out lastTopEntryValue);

		RankPlayerSlots();

		if (isTopEntriesIncludingMe)
		{
			// Replaces _mySlot with the list's own instance so highlighting and later rank changes
			// act on the displayed slot.
			_mySlot = _playerSlots.Find(x => x.id == _mySlot.id);
		}
		else
		{
			LeaderboardPlayerSlot lastSlot = null;

			if (_playerSlots.Count > 0)
			{
				lastSlot = _playerSlots[_playerSlots.Count - 1];
			}

			_playerSlots.Add(_mySlot);

			if (lastSlot == null)
			{
				_mySlot.rank = 1;
			}
			else
			{
				// Positive means the last top slot ranks ahead of ours, so our rank lies below the
				// list and is estimated.
				int comparison = ComparePlayerSlotValues(lastSlot, _mySlot);

				// We beat the last listed player, so the list is re-sorted with us in it and
				// ranked again.
				if (comparison < 0)
				{
					SortPlayerSlots();
					RankPlayerSlots();
				}
				else if (comparison == 0)
				{
					// A tie with the last listed player shares that player's rank.
					_mySlot.rank = lastSlot.rank;
				}
				else
				{
					ExtrapolateMyRank(lastTopEntryValue, lastSlot);
				}
			}
		}
	}
	
	protected virtual void CreatePlayerSlots(int slotCount, out bool isTopEntriesIncludingMe, out int lastTopEntryValue)
	{
		int createdSlotCount = 0;
		
		lastTopEntryValue = 0;
		isTopEntriesIncludingMe = false;

		while( (createdSlotCount < slotCount) && (createdSlotCount < _leaderboard.Items.Count) ) 
		{
			WWWPlayer.LeaderboardEntry entry = _leaderboard.Items[createdSlotCount];
			// Counts skipped entries too, so at most slotCount entries are read, not slotCount
			// valid ones.
			createdSlotCount++; // Increase now because we can continue while skipping the current entry. Would cause infinite loop otherwise.

			if(entry == null)
			{
				continue;
			}

			if (!entry.IsValid()) 
			{
				continue;
			}

			LeaderboardPlayerSlot slot = CreateSlot(entry);

			_playerSlots.Add(slot); 
			// Kept from the last valid entry; stays 0 if none was valid.
			lastTopEntryValue = entry.Value;

			if (isTopEntriesIncludingMe == false && entry.Player.Id == _mySlot.id)
			{
				isTopEntriesIncludingMe = true;
			}
		}
	}

    protected virtual void RankPlayerSlots()
	{
		int ranksIndex = 0;
		int rankCount = 1;

		for(int i = 0; i < _playerSlots.Count; i++)
		{
			// Competition ranking: equal values share a rank and the next distinct value skips
			// ahead, e.g. values A,B,B,C get ranks 1,2,2,4.
			if ((ranksIndex == 0) || (ComparePlayerSlotValues(_playerSlots[i], _playerSlots[i - 1]) != 0))
			{
				ranksIndex += rankCount;
				rankCount = 1;
			}
			else
			{
				rankCount++;
			}
		
			_playerSlots[i].rank = ranksIndex;
		}
	}

	protected virtual void SortPlayerSlots()
	{
		_playerSlots.Sort(PlayerSlotComparer);
	}

	protected virtual void ExtrapolateMyRank(int lastTopEntryValue, LeaderboardPlayerSlot lastTopPlayerSlot)
	{
		int playerRankMin = lastTopPlayerSlot.rank.Value + 1;
		// Uses the total leaderboard size when known, otherwise only the items received.
		int playerRankMax = _leaderboard.Count;

		if (playerRankMax <= 0)
		{
			playerRankMax = _leaderboard.Items.Count;
		}

		if (_myLeaderboardEntry == null)
		{
			// Without an online entry we are not counted in the leaderboard, so one place is added
			// for us.
			playerRankMax++;
		}

		if (playerRankMax > 0)
		{
			int lbScore;
			if (_myLeaderboardEntry != null)
			{
				lbScore = _myLeaderboardEntry.Value;
			}
			else
			{
				ConvertToLeaderboardScore(_mySlot.value1, _mySlot.value2, out lbScore);
			}
            
            // Linear estimate: the score gap divided by the score per remaining rank. E.g. last
            // value 1000, our 400, max 10, list count 4: 1000/(10-3)=142, 600/142=4, clamped to
            // 4..10. A score per rank below 1 counts as 1.
            _mySlot.rank = (lastTopEntryValue - lbScore) / Mathf.Max(1, lastTopEntryValue / (playerRankMax - (_playerSlots.Count - 1)));
			// The result always lies between one past the last listed rank and the estimated
			// total.
			_mySlot.rank = Mathf.Clamp(_mySlot.rank.Value, playerRankMin, playerRankMax);
		}
		else
		{
			_mySlot.ResetRank();
		}
	}

	protected virtual int ComparePlayerSlotValues(LeaderboardPlayerSlot slot1, LeaderboardPlayerSlot slot2)
	{
		int res;

		// A slot without a value ranks behind one with it and equal to another without it.
		if(PlayerSlotValueNullCheck(slot1.value1, slot2.value1, out res) == true)
		{
			return res;
		}

		if(PlayerSlotValueNullCheck(slot1.value2, slot2.value2, out res) == true)
		{
			return res;
		}

		if(slot1.value1 == slot2.value1 && slot1.value2 == slot2.value2)
		{
			return 0;
		}

		// Positive means slot1 is better: a lower value1 wins, and on equal value1 a higher value2
		// wins.
		if( (slot1.value1 < slot2.value1)
		   || ((slot1.value1 == slot2.value1) && (slot1.value2 > slot2.value2)) )
		{
			return 1;
		}
		
		return -1;
	}

	/// <summary>
	/// Sort order: best first as ComparePlayerSlotValues ranks, ascending by value1, then descending
	/// by value2, with null values last; must agree with ComparePlayerSlotValues so RankPlayerSlots
	/// sees equal neighbours.
	/// </summary>
	protected virtual int PlayerSlotComparer(LeaderboardPlayerSlot x, LeaderboardPlayerSlot y)
	{
		int res;

		if(PlayerSlotValueNullCheck(y.value1, x.value1, out res) == true)
		{
			return res;
		}

		if(PlayerSlotValueNullCheck(y.value2, x.value2, out res) == true)
		{
			return res;
		}

		res = x.value1.Value.CompareTo(y.value1.Value);

		if(res == 0)
		{
			res = y.value2.Value.CompareTo(x.value2.Value);
		}

		return res;
	}

	protected virtual bool PlayerSlotValueNullCheck(int? slot1Value, int? slot2Value, out int res)
	{
		// Returns true only when at least one value is null and res is already the comparison
		// result.
		res = 0;

		if(slot1Value == null && slot2Value == null)
		{
			res = 0;
			return true;
		}
		
		if(slot2Value == null)
		{
			res = 1;
			return true;
		}
		
		if(slot1Value == null)
		{
			res = -1;
			return true;
		}

		return false;
	}

	/*In a ranking, we may have 2 players with the same values but a different appended flag. This
	 can lead to mismatched in the player slot list, scores are the same but appended is different.
	 The root cause is unknown. This method allows us to copy values from a reference list to the
	 current list in case of a mismatch. This would adjust all score values so it wouldn't matter
	 if the appended flag is set or not.*/
	public virtual void AdjustPlayerSlotsIfMismatched(List<LeaderboardPlayerSlot> refPlayerSlots)
	{
		if(refPlayerSlots == null || refPlayerSlots.Count == 0)
		{
			return;
		}

		if(_playerSlots == null || _playerSlots.Count == 0)
		{
			return;
		}

		bool mismatchFound = false;

		for(int i = 0; i < _playerSlots.Count; i++)
		{
			LeaderboardPlayerSlot refSlot; 
			// Slots are matched by id; slots missing from the reference list stay unchanged.
			refSlot = refPlayerSlots.Find(x => x.id == _playerSlots[i].id);

			if (refSlot != null && _playerSlots[i].IsMismatched(refSlot))
			{
				_playerSlots[i].Copy(refSlot);
				mismatchFound = true;
			}
		}

		if (mismatchFound)
		{
			SortPlayerSlots();
			RankPlayerSlots();
		}
	}

	public virtual void PopulatePlayerDisplayItems()
	{
		if(DontDisplayItems == true)
		{
			return;
		}

		ShowAccessingLabel(false);
		ShowHeader(true);

		for (int i = 0; i < _playerSlots.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(gameObject, SlotPrefab);
			// Rows stack downward from SlotStartPosY, e.g. -94, -154, -214 with the default 60
			// spacing.
			go.transform.localPosition = new Vector3(0, SlotStartPosY - (SlotDeltaY * i), 0);
			go.SetActive(true);
            // The component is looked up by the type's name string, so the prefab must carry a
            // component named exactly like T.
            T comp = (T)go.GetComponent(typeof(T).Name);
			_playerDisplayItems.Add(comp);
			DisplayPlayerSlotProgression(_playerSlots[i], comp, _playerSlots[i].value1 != null, _playerSlots[i].value2 != null);
			comp.DisplayPlayerName(_playerSlots[i]);
			comp.DisplayPlayerAvatar(_playerSlots[i]);
			comp.DisplayPlayerHighlighted(_playerSlots[i].id == _mySlot.id);

			if(DontDisplayMark == false)
			{
				comp.DisplayMark(_playerSlots[i]);
			}

		}
	}

	protected abstract void DisplayPlayerSlotProgression(LeaderboardPlayerSlot target, T slot, bool hasValue1, bool hasValue2);

	protected virtual void ShowHeader(bool show)
	{
		ShowHeaderContainer(show);
		ShowTitle(show);
	}

	public void ShowFacebookButton(bool show)
	{
		if(FacebookParentButton == null)
		{
			return;
		}

		if(FacebookButtonEnabled == false)
		{
			if(FacebookParentButton.activeSelf == true)
			{
				FacebookParentButton.SetActive(false);
			}
		}
		else
		{
			FacebookParentButton.SetActive(show);
		}
	}

	private void ShowTitle(bool show)
	{
		if (FriendsTitle != null)
		{
			FriendsTitle.gameObject.SetActive(show);		 
		}
	}

	private void ShowAccessingLabel(bool show)
	{
		if (AccessingLabel != null)
		{
			AccessingLabel.gameObject.SetActive(show);			
		}
	}

    private void ShowHeaderContainer(bool show)
	{
        if (HeaderContainer != null)
		{
            HeaderContainer.gameObject.SetActive(show);
		}
	}

	protected string GetDebugLogHeader()
	{
		return gameObject.name + " ";
	}
}
