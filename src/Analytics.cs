/*
 * Keeps a registry of live analytics events keyed by event type and an optional owner object.
 * Callers reach the same instance through GetEvent until EndEvent or EndAllEvents drops it.
 */
using System;
using System.Collections.Generic;
using XLua;

[Hotfix]
public static class Analytics {
    static Dictionary<ulong, AnalyticsEvent> Events=new Dictionary<ulong, AnalyticsEvent>();
    public static void EndAllEvents() {
        Events.Clear(); 
    }

    public static void EndEvent(AnalyticsEvent e) {
        ulong key=0;
        // Scans for the entry holding this instance and removes it; an event that is not in the
        // registry is left alone.
        foreach(ulong k in Events.Keys) {
            if(Events[k]==e) {
                key=k;
                break;
            }
        }
        if(key!=0) {
            Events.Remove(key);
        }
    }

    public static T GetEvent<T>(object key=null) where T : AnalyticsEvent, new() {
        ulong code=GetEventCode(typeof(T), key); 
        if(!Events.ContainsKey(code)) {
            T ae=new T(); 
            Events.Add(code, ae);
        }
        return Events[code] as T;
    }

    static ulong GetEventCode(Type eventType, object ownerKey) {
        // The type hash fills the low 32 bits and the owner's hash the high 32. With no owner the
        // high half is zero, so GetEvent<T>() and GetEvent<T>(null) share one entry.
        uint codePart1=(uint)eventType.GetHashCode(); 
        uint codePart2=(uint)(ownerKey==null ? 0 : ownerKey.GetHashCode()); 
        return ((ulong)codePart2<<32) | (codePart1); 
    }

    public static bool IsInProgress<T>(object key=null) where T : AnalyticsEvent {
        ulong code=GetEventCode(typeof(T), key); 
        return Events.ContainsKey(code);
    }

    public static IAnalyticsPlatform Platform { get { return Omniata.Instance; } }
}
