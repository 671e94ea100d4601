/*
 * Holds the bundle version as one fixed, read-only string.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
    public static readonly string version = "1.12.222";
}
