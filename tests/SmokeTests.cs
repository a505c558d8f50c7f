using System.Drawing;
using Xunit;
public class SmokeTests {
    [Fact]
    public void NearIRPanelLoadsResource() {
        var p = new NearIR.ParametersPanel(() => {}, m => {}, new NearIR.NIRPlugin(), null);
        Assert.NotNull(p);
    }
}
