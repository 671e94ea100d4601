/*
 * Holds one invite reward row; rows sharing Number form one group in InvitePlatformRewardTableMgr.
 */
using UnityEngine;

public class InvitePlatformRewardInfo
{
	public int Number;
	public int RewardItemId;
	public int RewardItemNumber;
	public int NeedInviteFriendNumber;
}
