// Stand-in for the FreeWheel ad plugin (the Java class com.tallavex.services.FreeWheelController that FreeWheel.cs calls
// through AndroidJavaClass): a requested ad loads, then shows and finishes on later frames, and each step is sent to the
// game's message object and method given to init, as the plugin does.
using System;
using UnityEngine;

static class FreeWheelPlugin
{
    internal const string ClassName = "com.tallavex.services.FreeWheelController";
    const int AdFrames = 60;

    static string messageObject, messageMethod, server;
    static bool loaded;

    internal static object CallStatic(string method, object[] args)
    {
        switch (method)
        {
            case "init":
                messageObject = (string)args[1];
                messageMethod = (string)args[2];
                break;
            case "setServerInfo":
                server = (string)args[0];
                break;
            case "requestAds":
                Send(1, "REQUEST_STARTED", null);
                if (string.IsNullOrEmpty(server))
                {
                    Send(2, "REQUEST_FAILED", null);
                    break;
                }
                Send(2, "REQUEST_ENDED", null);
                Send(2, "SLOT_LOADED", () => loaded = true);
                break;
            case "isReadyToPlayAds":
                return loaded;
            case "showAds":
                if (!loaded) Send(1, "ERROR", null);
                else
                {
                    loaded = false;
                    Send(1, "SHOW_STARTED", null);
                    Send(AdFrames, "SHOW_ENDED", null);
                }
                break;
        }
        return null;
    }

    // Sends message to the game's object after the given number of frames.
    static void Send(int frames, string message, Action before)
    {
        Action tick = null;
        tick = () =>
        {
            if (--frames > 0) return;
            EngineLoop.FrameDone -= tick;
            if (before != null) before();
            GameObject target = GameObject.Find(messageObject ?? "");
            if (target != null) target.SendMessage(messageMethod, message, SendMessageOptions.RequireReceiver);
        };
        EngineLoop.FrameDone += tick;
    }
}
