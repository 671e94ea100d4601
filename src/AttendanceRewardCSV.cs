/// <summary>
/// Raw attendance reward row. Its Type string and IsGacha integer are converted by
/// AttendanceRewardInfo.
/// </summary>
public class AttendanceRewardCSV
{
    public string Type;
    public int AttendanceId = 0;
    public int TotalStep = 0;
    public int Step = 0;
    public int ItemId = 0;
    public int Value = 0;
    public int IsGacha = 0;
    public AttendanceRewardCSV() { }
}
