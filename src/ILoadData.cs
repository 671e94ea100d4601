/// <summary>
/// Steps a table manager implements to load, translate, link, update for a game event, and clear
/// its data.
/// </summary>
public interface ILoadData
{
	void LoadData();
	void BeforehandTranslate();
	void SetInCludeData();
	void SetGameEvent(CustomNetwork.GameEventInfo info);
	void ClearData();
}
