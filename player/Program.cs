using System;
using UnityEngine;

// The start: what Unity does at launch. It runs the frame loop, driven by the console.
public static class Program
{
	public static void Main()
	{
		EngineConsole.Run(Console.In);
	}
}
