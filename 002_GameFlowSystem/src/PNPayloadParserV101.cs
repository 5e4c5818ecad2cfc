/*
 * Extends the 1.00 handling so that, after its badge is added, a one-versus-one notification also
 * passes its match id and action to the turn notifier before feedback is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#region Version 1.01
public class PNPayloadParserV101 : PNPayloadParserV100
{
	//////////////////////
	#region Public Interface
	public override void NotifyFromPayload(IDictionary data)
	{
		BadgeCategory cat = ParsePayload(data);
		string version = GetVersion(data);
		string action = GetAction(data);
		string matchId = GetMatchId(data);
		
		UnityService<MenuBadgeManager>.Instance.AddNewBadge(cat, data);

		// Only this category reaches the turn notifier.
		if(cat == BadgeCategory.OneVSOne){
			TurnNotifier.Instance.ProcessMatchInfoFromPayload(matchId, action);
		}

		ShowFeedback(data);
	}
	#endregion // Public Interface
	//////////////////////
}
#endregion // PayloadParser_v1_01
