/*
 * The HUD layouts action as the apps send it: stored by HudLayoutsStore and published back.
 */
namespace DriverControlService.Tests;

[Collection("service")]
public class HudLayoutsActionTests
{
    private readonly ServiceFixture fx;

    public HudLayoutsActionTests(ServiceFixture fx)
    {
        this.fx = fx;
        fx.Clear();
    }

    [Fact]
    public void HudLayouts_set_then_get_publishes_the_stored_layouts()
    {
        fx.Handle("HudLayouts", "{\"Command\":\"Set\",\"Layouts\":{\"screens\":[{\"id\":5}]}}");
        fx.Clear();
        fx.Handle("HudLayouts", "{\"Command\":\"Get\"}");
        Assert.NotNull(fx.WaitFor("BackendPublisherHudLayoutsQueueName", p => p == "{\"Layouts\":{\"screens\":[{\"id\":5}]}}"));
    }
}
