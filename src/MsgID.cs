// Localization keys, the same ones the ranking boast popup and the basic popups use.
public enum MsgID
{
    OKButton = 10000,
    CancelButton = 10804,
    boast_title = 11202,
    boast_explain2 = 11204,
    boast_explain3 = 11205,
    boast_cancel = 11206,
    boast_send = 11207,
    boast_explain = 11213,
    BoastLack = 50063,
}

