using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void StartShowsMainMenu()
    {
        TestHost.Start();
        Assert.True(Menu_Ana.current.control.IsShown);
        string screen = GameHost.Execute("screen");
        foreach (string tab in new[] { "LEAGUES", "CUPS", "MATCHES", "SHOP" })
            Assert.Contains(tab, screen);
        Assert.Contains("NEW LEAGUE", screen);
        // an ending that several shown controls share names none of them
        Assert.StartsWith("error", GameHost.Execute("click text"));
        // a key held for a time that is no number is not held
        Assert.StartsWith("error", GameHost.Execute("key D x"));
        Assert.False(Input.GetKey(KeyCode.D));
        // The text that Click returns must show the next screen's button.
        Assert.Contains("NEW MATCH", TestHost.Click("MATCHES"));
        // An unknown control and an unknown command both give a reply starting "error", not an
        // exception.
        Assert.StartsWith("error", GameHost.Execute("click no/such/control"));
        Assert.StartsWith("error", GameHost.Execute("jump"));
    }
}
