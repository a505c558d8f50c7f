/*
 * Runs the text watermark plugin through its panel and PluginTests.Run, checking where red text
 * lands. It also checks that CheckParameters rejects a rotation outside -180 to 180 with that
 * exact message.
 */
using System.Collections.Generic;
using System.Drawing;
using Plugin;
using TextWatermark;
using Xunit;

public class TextWatermarkTests {
    [Fact]
    public void TextIsWrittenInTheChosenColourAtTheChosenPosition() {
        var plugin = new TextWatermarkPlugin();
        string state = null;
        var files = new List<string> { "a.jpg" };
        // Both lists hold one file name that need not exist; state ends as "OK" or the panel's
        // last message.
        var panel = (ParametersPanel)plugin.GetParametersPanel(() => state = "OK", m => state = m, files, new List<string>(files));
        panel.txtWatermarkText.Text = "WM";
        panel.pbFontColor.BackColor = Color.Red;
        panel.setPosition("BottomRight");
        Assert.Equal("OK", state);

        var bmp = PluginTests.Run(plugin, plugin.GetParameters(), PluginTests.Fill(300, 200, Color.White));
        int inside = 0, outside = 0;
        for (int x = 0; x < bmp.Width; x++)
            for (int y = 0; y < bmp.Height; y++) {
                Color c = bmp.GetPixel(x, y);
                if (c.R > 200 && c.G < 80 && c.B < 80) {
                    // The box is the last 100 of 300 columns and the last 60 of 200 rows; red
                    // anywhere else fails, so the text must stay wholly inside.
                    if (x >= 200 && y >= 140) inside++; else outside++;
                }
            }
        Assert.True(inside > 20, "red pixels in the bottom-right corner: " + inside);
        Assert.Equal(0, outside);
    }

    [Fact]
    public void RotationOutOfRangeIsRejected() {
        var plugin = new TextWatermarkPlugin();
        plugin.GetParametersPanel(() => {}, m => {}, new List<string>(), new List<string>());
        Parameter[] parameters = plugin.GetParameters();
        // Index 3 is replaced with 181, one past the upper bound.
        parameters[3] = new Parameter(typeof(int), "rotation", 181);
        string message;
        Assert.False(plugin.CheckParameters(parameters, out message));
        Assert.Equal("Rotation must be between -180 and 180", message);
    }
}
