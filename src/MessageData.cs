// Localization keys of the ranking and purchase-info popups, passed to LocalizationMgr.GetMessage as numbers.
public static class MessageData
{
    public enum MSG
    {
        /// <summary>
        /// Same key as MsgID.OKButton.
        /// </summary>
        MSG_TEXT_BTN_OK = 10000,
        MSG_TIME_DAY = 10619,
        MSG_TIME_HOUR = 10620,
        MSG_TIME_SEC = 10621,
        MSG_TEXT_WEEKLY_RANKING = 10913,
        MSG_TEXT_ALLRANKING = 10927,
        MSG_TEXT_MYRANKING = 10928,
        /// <summary>
        /// Title numbers do not follow key order: title 1 is 10933, 2 is 10930, 3 is 10935 and 4 is
        /// 10932. Each title must be named, not computed from a base key plus an index.
        /// </summary>
        MSG_RUNKING_TITLE_1 = 10933,
        MSG_RUNKING_TITLE_2 = 10930,
        MSG_RUNKING_TITLE_3 = 10935,
        MSG_RUNKING_TITLE_4 = 10932,
        MSG_RANKING_DAILY = 10945,
        MSG_RANKING_WEEKLY = 10946,
        MSG_RANKING_RESET_TIME = 10958,
        MSG_TEXT_REFRESH = 10959,
        MSG_PURCHASE_INFO_TITLE = 11737,
        MSG_PURCHASE_INFO_STAT = 11738,
        MSG_PURCHASE_INFO_END = 11739,
    }
}
