// Stand-in for Unity Test Tools (IntegrationTest): Pass and Fail are recorded by test object name and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
    public static readonly Dictionary<string, bool> Results = new Dictionary<string, bool>();

    public static void Pass(GameObject go) { Record(go, true); }

    public static void Fail(GameObject go) { Record(go, false); }

    static void Record(GameObject go, bool passed)
    {
        Results[go.name] = passed;
        Console.WriteLine("IntegrationTest " + go.name + (passed ? " passed" : " failed"));
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SucceedWithAssertions : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public TimeoutAttribute(double seconds) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public DynamicTestAttribute(string sceneName) { }
    }
}
