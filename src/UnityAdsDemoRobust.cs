/*
 * Plays a rewarded video from the first network with one ready, Unity Ads before AdColony, whose
 * zone comes from ADSMgr; when neither is ready the answer is written at once, otherwise when the
 * network's callback runs, and each AdColony show replaces the earlier callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;

[System.Serializable]
public class ADSMgr
{
	public string zoneString_Android;
}

public class UnityAdsDemoRobust : MonoBehaviour
{
	public ADSMgr ADSMgr = new ADSMgr ();

	// Shows the rewarded video and answers GameManger.Show_ADS through PlayerPrefs "ADS_On":
	// 1 after a rewarded finish, 2 otherwise.
	public void ADS_Show ()
	{
		if (Advertisement.isReady ("rewardedVideoZone"))
		{
			ShowOptions options = new ShowOptions ();
			options.resultCallback = (ShowResult result) => PlayerPrefs.SetInt ("ADS_On", result == ShowResult.Finished ? 1 : 2);
			Advertisement.Show ("rewardedVideoZone", options);
		}
		else if (AdColony.IsVideoAvailable (ADSMgr.zoneString_Android))
		{
			AdColony.OnV4VCResult = (bool success, string name, int amount) => PlayerPrefs.SetInt ("ADS_On", success ? 1 : 2);
			AdColony.ShowV4VC (false, ADSMgr.zoneString_Android);
		}
		else
		{
			PlayerPrefs.SetInt ("ADS_On", 2);
		}
	}
}
