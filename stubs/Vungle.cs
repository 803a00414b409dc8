// Stand-in for the Vungle ad SDK: no ad can be shown or watched here. init, loadAd and playAd raise the
// SDK's events at once; a view never counts as completed unless a test calls CompleteNextView first,
// so the rewards that ads pay for (saves, batteries, salt) stay unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs
{
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static bool completeNext;

    public static event Action onInitializeEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    /// <summary>For tests only: the next view counts as watched to the end.</summary>
    public static void CompleteNextView() => completeNext = true;

    public static void init(string appId) => Raise(onInitializeEvent, h => h());

    public static void loadAd(string placementId) => Raise(adPlayableEvent, h => h(placementId, true));

    public static void playAd(string placementId)
    {
        var args = new AdFinishedEventArgs { IsCompletedView = completeNext };
        completeNext = false;
        Raise(onAdStartedEvent, h => h(placementId));
        Raise(onAdFinishedEvent, h => h(placementId, args));
    }

    public static void onPause() { }

    public static void onResume() { }

    /// <summary>The SDK calls back through the engine, which logs a handler's exception and goes on.</summary>
    static void Raise<T>(T handlers, Action<T> call) where T : Delegate
    {
        if (handlers == null) return;
        foreach (T h in handlers.GetInvocationList())
        {
            try { call(h); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
