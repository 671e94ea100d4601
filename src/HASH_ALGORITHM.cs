/// <summary>
/// Hash algorithms a caller can choose between: MD5 or SHA256.
/// </summary>
public enum HASH_ALGORITHM
{
    MD5,
    SHA256,
}
