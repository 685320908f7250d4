using UnityEngine;

/// <summary>
/// The menu's "start bigger" offer: watching its rewarded ad makes the next round's dragon start at
/// level 1.
/// </summary>
public class StartBigger : MonoBehaviour
{
	private void Start()
	{
		Drakesio.Ads.LoadRewardedAd(AdsManager.RewardedSegment.StartBigger);
	}

	public void Watch()
	{
		Drakesio.Ads.ShowRewardedAd(AdsManager.RewardedSegment.StartBigger, OnWatched);
	}

	private void OnWatched()
	{
		Drakesio.Game.BiggerStart = true;
	}
}
