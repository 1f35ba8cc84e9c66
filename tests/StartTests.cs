/*
 * Checks that a new scene, once subscribed, shows the waiting text and the loading panel before
 * any class data arrives.
 */
using Xunit;

public class StartTests : WallTest
{
    public StartTests(Broker broker) : base(broker) { }

    [Fact]
    public void SceneStartsConnectedAndWaitingForData()
    {
        Assert.Contains("WaitData \"Waiting Data...\"", Line("WaitData"));
        Assert.Contains(" Loading", Show());
    }
}
