/*
 * Loads the invite reward rows asynchronously and groups consecutive rows that share a Number into
 * lists keyed by that Number. LoadData registers with LoadDataMgr and marks the entry pending; the
 * WWWData callback builds the groups and flags completion. Lookups treat the first row's
 * NeedInviteFriendNumber as the value that identifies a group. They read the table directly, so
 * the load callback must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvitePlatformRewardTableMgr : RennoTro.MonoSingleton<InvitePlatformRewardTableMgr>, ILoadData
{
	private Dictionary<int, List<InvitePlatformRewardInfo> > m_invitePlatformRewardTable;

	public InvitePlatformRewardTableMgr(){
	}
	public void LoadData() {
		
		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList( DataGID.GameDataGID.InvitePlatformReward, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InvitePlatformReward.ToString()] = false;
		
		WWWData.RequestReadFromGoogleDrive( 1489417010, 
			(WWWData docs)=>{
				InvitePlatformRewardInfo[] infos =  GameDefine.IsTableEncodedAsJson ? 
					ZenvoMex.Utils.GetInstance_Docs<InvitePlatformRewardInfo[]>( docs.dataString ) : 
					ZenvoMex.Utils.GetInstance_Docs<InvitePlatformRewardInfo[]>( docs.Lines );

				// An empty document keeps any earlier table and still flags completion.
				if(infos.Length > 0){
					m_invitePlatformRewardTable = SetInvitePlatformRewardData(infos);
				}

				if( RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InvitePlatformReward.ToString()) )
					RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InvitePlatformReward.ToString()] = true;
			});
	}
	
	public void BeforehandTranslate() {
	}
	public void SetInCludeData() {
	}
	public void SetGameEvent( CustomNetwork.GameEventInfo info ) {
	}

	/// <summary>
	/// 초대보상테이블 데이더셋팅
	/// </summary>
	private Dictionary<int, List<InvitePlatformRewardInfo> > SetInvitePlatformRewardData(InvitePlatformRewardInfo[] infos)
	{
		// Rows sharing a Number must be adjacent: a group closes at the last row or when the next
		// row's Number differs. Numbers 1,1,2 give key 1 with rows 0 and 1 and key 2 with row 2; a
		// Number that reappears later replaces its earlier list.
		List<InvitePlatformRewardInfo> temp = new List<InvitePlatformRewardInfo>();
		Dictionary<int, List<InvitePlatformRewardInfo>> returnTable = new Dictionary<int, List<InvitePlatformRewardInfo>>();

		int number = infos[0].Number;
			
		for(int i = 0; i < infos.Length; i++)
		{
			InvitePlatformRewardInfo info = infos[i];
					
			temp.Add(info);
			
			if( infos.Length-1 == i ||infos[i+1].Number != number)
			{
				returnTable[number] = temp;
				if(infos.Length > i+1)
				{
					temp = new List<InvitePlatformRewardInfo>();
					number = infos[i+1].Number;
				}
			}	
		}
		
		return returnTable;
	}

	/// <summary>
	/// 초대보상정보 가져오기
	/// </summary>
	public List<InvitePlatformRewardInfo> GetInvitePlatformRewardInfo(int number)
	{
		// Searches the groups by the first row's NeedInviteFriendNumber, not by key. It returns an
		// empty list when nothing matches; a match returns the stored list itself, so edits to it
		// change the table.
		List<InvitePlatformRewardInfo> rlt = new List<InvitePlatformRewardInfo>();
		
		Dictionary<int, List<InvitePlatformRewardInfo> >.Enumerator Table;
		Table = m_invitePlatformRewardTable.GetEnumerator();
		
		while(Table.MoveNext())
		{
			List<InvitePlatformRewardInfo> temp = Table.Current.Value;
			if(temp.Count > 0 &&  temp[0].NeedInviteFriendNumber == number)
			{
				rlt = temp;
				break;
			}
		}
		
		return rlt;
	}
	
	/// <summary>
	/// 초대 보상 키값을 가져오자!
	/// </summary>
	public int[] GetInviteRewardKeyList()
	{
		// Yields each non-empty group's first NeedInviteFriendNumber, not the Number keys, in the
		// dictionary's enumeration order.
		List<int> rlt = new List<int>();
		foreach(int val in m_invitePlatformRewardTable.Keys)
		{
			if(m_invitePlatformRewardTable[val].Count > 0)
			{
				rlt.Add(m_invitePlatformRewardTable[val][0].NeedInviteFriendNumber);	
			}
		}
		return rlt.ToArray();
	}

	public Dictionary<int, List<InvitePlatformRewardInfo> > GetDataForUnitTesting()
	{
		return m_invitePlatformRewardTable;
	}

	public void ClearData()
	{
		// Empties the dictionary but keeps the instance.
		if (m_invitePlatformRewardTable != null)
			m_invitePlatformRewardTable.Clear();
	}
}//end of class
