/*
 * Loads the in-game setting document asynchronously and keeps its first row as the game setting
 * data. LoadData registers with LoadDataMgr and marks the Setting entry pending. The WWWData
 * callback then parses the rows and flags the entry complete. GetGameSettingData logs an error and
 * returns null until that callback has stored a row, and again after ClearData.
 */
using UnityEngine;

public class InGameSettingTableMgr : RennoTro.MonoSingleton<InGameSettingTableMgr>, ILoadData {


	//====================================================================
	//설정 테이블
	//====================================================================
	private InGameSettingInfo m_inGameSettingTable;


	public InGameSettingTableMgr(){
	}

	public void LoadData () {

		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList( DataGID.GameDataGID.Setting, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.Setting.ToString()] = false;

		WWWData.RequestReadFromGoogleDrive( 1182850358, 
			(WWWData docs)=>{
				// GameDefine.IsTableEncodedAsJson decides whether the whole text or the document's
				// lines are parsed into rows.
				InGameSettingInfo[] infos =  GameDefine.IsTableEncodedAsJson ? 
					ZenvoMex.Utils.GetInstance_Docs<InGameSettingInfo[]>( docs.dataString ) : 
					ZenvoMex.Utils.GetInstance_Docs<InGameSettingInfo[]>( docs.Lines );

				// An empty result leaves the previous value in place, which is null after
				// ClearData, and the completion flag is still set.
				if( infos.Length > 0 )
				{
					m_inGameSettingTable = infos[0];
				}
				
				// The flag is set only while its key is still present, so an entry removed before
				// the callback is not added back.
				if( RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Setting.ToString()) )
					RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.Setting.ToString()] = true;
		});
	}
	
	public void BeforehandTranslate() {
	}

	public void SetInCludeData() {
	}

	public void SetGameEvent( CustomNetwork.GameEventInfo info ) {
	}

	/// <summary>
	/// 게임 환경 설정값을 가져온다.
	/// </summary>
	public InGameSettingInfo GetGameSettingData(){
		if( m_inGameSettingTable == null )
		{
			CLog.LogError("InGameSettingTableMgr, GetGameSettingData : Not Exist SettingData");
		}
		return m_inGameSettingTable;
	}
	public void ClearData()
	{
		m_inGameSettingTable = null;
	}
}//end of class
