/*
 * Plain data holders for a Facebook user's nickname and id, and for a login's user id.
 */
using UnityEngine;

public class FaceBookUserProperties
{
	public string nickname;
	public string Id;

	public FaceBookUserProperties(string strNickname, string strId)
	{
		nickname = strNickname;
		Id = strId;
	}

	/// <summary>
	/// Expects at least two elements: index 0 is the nickname and index 1 is the id.
	/// </summary>
	public FaceBookUserProperties(string[] value)
	{
		nickname = value[0];
		Id = value[1];
	}
}

public class FaceBookUserLoginInfo
{
    public string user_id;

    public FaceBookUserLoginInfo(FaceBookUserLoginInfo value)
    {
        user_id = value.user_id;
    }
}
