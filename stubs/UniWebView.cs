// Stand-in for UniWebView 2.x (UniWebView): this host has no browser, so a page never loads and the view shows nothing.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None }

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public static class UniWebViewHelper
{
    public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose { add { } remove { } }

    public UniWebViewEdgeInsets insets { get; set; }

    public void Load(string aUrl)
    {
        if (OnLoadComplete != null) OnLoadComplete(this, false, "No web view on this host: " + aUrl);
    }

    /// <summary>
    /// Calls finishAction at once and ignores fade, direction and duration, as Hide does;
    /// UniWebView calls it when the transition ends.
    /// </summary>
    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        if (finishAction != null) finishAction();
    }

    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        if (finishAction != null) finishAction();
    }

    public void ShowToolBar(bool animate) { }

    public void HideToolBar(bool animate) { }
}
