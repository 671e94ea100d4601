// Client versions that GameDefine.Version_Client is compared with.
public static class TangentDefineEnum
{
    public static class ClientVersion
    {
        public const int Client_V4_3 = 3;
    }
}
