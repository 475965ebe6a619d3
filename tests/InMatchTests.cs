/*
 * The test checks that KeyboardController turns held keys into one JKey command, an arrow
 * direction and four press checks.
 */
using UnityEngine;
using Xunit;

public class InMatchTests
{
    [Fact]
    public void KeysMapToCommands()
    {
        Runtime.Reset();
        KeyboardController k = new GameObject("input").AddComponent<KeyboardController>();
        Assert.Equal(JKey.none, k.GetKey());
        // Input.SetKey is the input stub's way to hold or release a key.
        Input.SetKey(KeyCode.D, true);
        Assert.Equal(JKey.shot, k.GetKey());
        Input.SetKey(KeyCode.D, false);
        Input.SetKey(KeyCode.S, true);
        Assert.Equal(JKey.pass, k.GetKey());
        Input.SetKey(KeyCode.S, false);
        Input.SetKey(KeyCode.W, true);
        Assert.Equal(JKey.through, k.GetKey());
        Input.SetKey(KeyCode.UpArrow, true);
        Input.SetKey(KeyCode.RightArrow, true);
        // W is still held here; up and right together give the diagonal scaled to length 1.
        Assert.Equal(new Vector2(1, 1).normalized, k.GetDirection());
        foreach (KeyCode c in new[] { KeyCode.E, KeyCode.Q, KeyCode.Z, KeyCode.V }) Input.SetKey(c, true);
        // The test only shows that the four keys together make all four checks true, not which key
        // drives which check.
        Assert.True(k.IsSprintKeyPress() && k.IsPressKeyPress() && k.IsSelectKeyPress() && k.IsTackleKeyPress());
    }
}
