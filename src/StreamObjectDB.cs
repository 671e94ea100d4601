/*
 * Global mutable storage for patch files: a list of names and a name-to-number map.
 */
using System.Collections.Generic;

public static class StreamObjectDB
{
	public static List<string> ListDownloadPatchFile = new List<string>();
	public static Dictionary<string, int> DicPatchFile = new Dictionary<string, int>();
}
