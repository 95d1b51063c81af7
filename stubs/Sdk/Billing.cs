// Stand-in for the store's in-app billing behind the vendor SDK (headless .NET build). Nothing
// is ever charged: a purchase answers unpaid and a restore reports nothing owned, unless a test's
// own call to SetPaid made the store take payment. A purchase paid for is owned from then on,
// and Restore reports it. The answer comes back at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Billing
{
    static bool s_paid;
    static readonly List<string> s_owned = new List<string>();

    static Billing()
    {
        Engine.ResetHook += () =>
        {
            s_paid = false;
            s_owned.Clear();
        };
    }

    // Test-facing: whether the store takes payment for the purchases that follow.
    public static void SetPaid(bool paid)
    {
        s_paid = paid;
    }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        if (s_paid && !s_owned.Contains(productId))
        {
            s_owned.Add(productId);
        }
        onResult(s_paid);
    }

    // Reports the products the player owns.
    public static void Restore(Action<List<string>> onResult)
    {
        onResult(new List<string>(s_owned));
    }
}
