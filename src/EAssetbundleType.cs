// Indexes into GameDefine.Name_OfPatchFile.
public enum EAssetbundleType
{
    Item = 1,
    Audio = 4,
}
