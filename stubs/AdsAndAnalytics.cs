// Stand-ins for the maker's ad and analytics wrappers, which the scripts call by these names. No ad
// is loaded or shown and no event is sent: every placement's rate is 1, ads count as loaded at
// once, and shows and events are only logged. Compiled into the game's assembly.
using System;
using UnityEngine;

namespace Fyber { }

namespace VALTAZA { }

public static class GBNHZinit {
    public static int GetRate(string placement) => 1;

    public static void AddOnLoadListener(Action<bool> listener) => listener(true);

    public static void RemoveOnLoadListener(Action<bool> listener) { }
}

public class GBNHZshow {
    public static GBNHZshow Instance { get; } = new GBNHZshow();

    public void Show(string placement) => Debug.Log("Ad: " + placement);
}

public class LANRIDORFlurry {
    public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry();

    public void pSetEventStr(string eventName) => Debug.Log("Event: " + eventName);

    public void pSetEventKeyVal(string eventName, string value) => Debug.Log("Event: " + eventName + " = " + value);
}
