// Stand-in for Unity Test Tools (IntegrationTest and its test runner): a scene's dynamic tests run one at a time, each until it
// passes, fails, logs an error or exception, or reaches its timeout; each result is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class IntegrationTest
{
    public static readonly Dictionary<string, bool> Results = new Dictionary<string, bool>();

    public static void Pass(GameObject go) { Record(go.name, true); }

    public static void Fail(GameObject go) { Record(go.name, false); }

    // The first result of a test stands.
    internal static void Record(string test, bool passed)
    {
        if (Results.ContainsKey(test)) return;
        Results[test] = passed;
        Console.WriteLine("IntegrationTest " + test + (passed ? " passed" : " failed"));
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SucceedWithAssertions : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public readonly double seconds;

        public TimeoutAttribute(double seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public readonly string sceneName;

        public DynamicTestAttribute(string sceneName) { this.sceneName = sceneName; }
    }
}

// The scene's test runner: runs the classes marked DynamicTest with the active scene's name, each on an object of its own name.
public class IntegrationTestRunner : MonoBehaviour
{
    public bool finished;
    string current;

    IEnumerator Start()
    {
        IntegrationTest.Results.Clear();
        Application.logMessageReceived += FailOnError;
        string scene = SceneManager.GetActiveScene().name;
        System.Reflection.Assembly start = System.Reflection.Assembly.GetEntryAssembly();
        if (start != null) foreach (var name in start.GetReferencedAssemblies()) System.Reflection.Assembly.Load(name);
        Type[] tests = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
            .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && Attribute<IntegrationTest.DynamicTestAttribute>(t)?.sceneName == scene)
            .OrderBy(t => t.Name).ToArray();
        foreach (Type type in tests)
        {
            current = type.Name;
            GameObject test = new GameObject(current);
            test.AddComponent(type);
            double timeout = Attribute<IntegrationTest.TimeoutAttribute>(type)?.seconds ?? 5.0;
            float end = Time.realtimeSinceStartup + (float)timeout;
            while (!IntegrationTest.Results.ContainsKey(current) && Time.realtimeSinceStartup < end) yield return null;
            if (!IntegrationTest.Results.ContainsKey(current))
            {
                Console.WriteLine("IntegrationTest " + current + " timed out after " + timeout + " s");
                IntegrationTest.Record(current, false);
            }
            test.SetActive(false);
        }
        Application.logMessageReceived -= FailOnError;
        current = null;
        Console.WriteLine("IntegrationTest " + scene + ": " + IntegrationTest.Results.Count(r => r.Value) + " of " + tests.Length + " passed");
        finished = true;
    }

    void FailOnError(string condition, string stackTrace, LogType type)
    {
        if (current != null && (type == LogType.Error || type == LogType.Exception)) IntegrationTest.Record(current, false);
    }

    static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
    {
        try { return assembly.GetTypes(); }
        catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
    }

    static T Attribute<T>(Type type) where T : Attribute { return (T)System.Attribute.GetCustomAttribute(type, typeof(T)); }

    // Runs frames until every test of the scene has its result; the exit code is 1 when one failed.
    public int RunToEnd()
    {
        while (!finished) EngineLoop.Step();
        return IntegrationTest.Results.ContainsValue(false) || IntegrationTest.Results.Count == 0 ? 1 : 0;
    }
}
