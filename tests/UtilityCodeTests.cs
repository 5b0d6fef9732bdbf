/*
 * Checks Utility's code matching on its own: keys are first stored with AddKeyToGrandmaCode, then
 * an attempt is entered key by key and judged through a callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilityCodeTests
{
    /// <summary>
    /// Starts a fresh attempt, feeds the keys in order and returns what GrandmaCodeMatchingResult
    /// reported, or null if it never fired.
    /// </summary>
    static bool? Enter(Utility utility, params Utility.Key[] keys)
    {
        bool? result = null;
        utility.CodeKeyInput = _ => { };
        utility.GrandmaCodeMatchingResult = r => result = r;
        utility.StartCodeInputAttempt();
        foreach (Utility.Key k in keys) { utility.AddToCodeAttempt(k); }
        return result;
    }

    [Fact]
    public void CollectedKeysEnteredInOrderMatchAndOneWrongKeyDoesNot()
    {
        Utility utility = ScriptableObject.CreateInstance<Utility>();
        utility.ResetAll();
        // Indexes 0 to 3 read as Up, Right, Down, Left, so positions 0 to 6 hold U R D L U R D;
        // ending with L instead of D fails.
        int[] keyIndexes = { 0, 1, 2, 3, 0, 1, 2 };
        for (int i = 0; i < 7; i++) { utility.AddKeyToGrandmaCode(keyIndexes[i], i); }
        var U = Utility.Key.Up; var R = Utility.Key.Right; var D = Utility.Key.Down; var L = Utility.Key.Left;

        Assert.True(Enter(utility, U, R, D, L, U, R, D));
        Assert.False(Enter(utility, U, R, D, L, U, R, L));
    }

    [Fact]
    public void WithNothingCollectedSevenUpsMatch()
    {
        Utility utility = ScriptableObject.CreateInstance<Utility>();
        utility.ResetAll();
        var U = Utility.Key.Up;
        Assert.True(Enter(utility, U, U, U, U, U, U, U));
    }
}
