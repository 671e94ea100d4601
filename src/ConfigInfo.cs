/*
 * Config row holding a numeric id, a string key, an integer value and an event factor.
 */
using UnityEngine;

public class ConfigInfo
{
    public int ConfigId = 0;
    public string Key;
    public int Value = 0;
    public int EventFactor = 0;

    public ConfigInfo()
    {
    }
}
