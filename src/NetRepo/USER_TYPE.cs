namespace NetRepo
{
    // Server user codes: 3 and above turn on the developer tools (GameDefine.UserCode_IfOfflineMode).
    public enum USER_TYPE
    {
        TESTER = 3,
        PG = 4,
        GAME_MASTER = 5,
    }
}
