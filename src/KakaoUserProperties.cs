/// <summary>
/// Plain data holder for a user's nickname, images and message-block field.
/// </summary>
public class KakaoUserProperties
{
    public string msg_blocked;
    public string nickname;
    public string profile_image;
    public string thumbnail_image;

	public KakaoUserProperties()
	{
	}
}
