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
        Assert.Contains("NEW MATCH", TestHost.Click("MATCHES"));
        Assert.StartsWith("error", GameHost.Execute("click no/such/control"));
        Assert.StartsWith("error", GameHost.Execute("jump"));
    }
}
