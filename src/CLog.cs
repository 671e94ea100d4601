/*
 * Static wrappers over Unity's Debug logging. Warnings are dropped unless the player data's
 * UserCode is at least 2.
 */
using System;
using UnityEngine;
using RennoTro;

public class CLog : MonoBehaviour
{
	public static void Log(System.Object message)
	{
		Debug.Log(message);
	}
	public static void LogError(System.Object message)
	{
		Debug.LogError(message);
	}
	public static void LogWarning(System.Object message)
	{
		if (MonoSingleton<PlayerData>.instance.UserCode < 2)
		{
			return;
		}

		Debug.LogWarning(message);
	}
}
