/*
 * Tests the watermark plug-in through its parameters panel. Each test sets the panel's fields,
 * records which delegate the panel called, then runs the plug-in on a filled bitmap and checks
 * chosen pixels. MakeWatermark writes a solid 24-bit PNG into a new random temp folder. The second
 * test checks that a missing file reaches only the error delegate and also fails CheckParameters.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ImageWatermark;
using Xunit;

public class ImageWatermarkTests {
    // A 24-bit mark without alpha, as a JPEG or an RGB PNG; the right half near-black when asked.
    static string MakeWatermark(int w, int h, Color c, bool nearBlackRight = false) {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "mark.png");
        using (var b = new Bitmap(w, h, PixelFormat.Format24bppRgb)) {
            using (var g = Graphics.FromImage(b)) using (var br = new SolidBrush(Color.FromArgb(6, 6, 6))) {
                g.Clear(c);
                // The dark part is w - w/2 wide so odd widths are covered too; e.g. w = 20 fills x
                // 10..19.
                if (nearBlackRight) g.FillRectangle(br, w / 2, 0, w - w / 2, h);
            }
            b.Save(path, ImageFormat.Png);
        }
        return path;
    }

    [Fact]
    public void StampsWatermarkAtBottomRightWithOffset() {
        string mark = MakeWatermark(20, 10, Color.Red);
        string last = null;
        var plugin = new ImageWatermarkPlugin();
        var panel = (ParametersPanel)plugin.GetParametersPanel(() => last = "OK", m => last = m,
            new List<string> { "a.jpg" }, new List<string> { "a.jpg" });
        panel.setWatermarkPath(mark);
        panel.setOpacity(100);
        panel.setPosition("BottomRight");
        panel.txtOffsetX.Text = "-5";
        panel.txtOffsetY.Text = "-3";
        // The latest delegate call counts; after the last offset edit the panel reported OK.
        Assert.Equal("OK", last);

        var r = PluginTests.Run(plugin, plugin.GetParameters(), PluginTests.Fill(100, 80, Color.White));
        // 100-20-5 = 75..94 across, 80-10-3 = 67..76 down.
        Assert.Equal(Color.Red.ToArgb(), r.GetPixel(85, 72).ToArgb());
        // (76, 68) sits just inside the mark's top-left corner at (75, 67).
        Assert.Equal(Color.Red.ToArgb(), r.GetPixel(76, 68).ToArgb());
        // x 97 lies right of the mark's last column, 94.
        Assert.Equal(Color.White.ToArgb(), r.GetPixel(97, 72).ToArgb());
        // y 78 lies below the mark's last row, 76.
        Assert.Equal(Color.White.ToArgb(), r.GetPixel(85, 78).ToArgb());
        Assert.Equal(Color.White.ToArgb(), r.GetPixel(40, 40).ToArgb());

        // Green at half opacity blends over grey; its near-black half leaves the grey as it was.
        panel.setWatermarkPath(MakeWatermark(20, 10, Color.Lime, true));
        panel.setOpacity(50);
        panel.setPosition("Center");
        panel.txtOffsetX.Text = "0";
        panel.txtOffsetY.Text = "0";
        Color grey = Color.FromArgb(128, 128, 128);
        r = PluginTests.Run(plugin, plugin.GetParameters(), PluginTests.Fill(100, 80, grey));
        Color blend = r.GetPixel(45, 40); // mark at 40..59 across, 35..44 down
        // Half of lime (0,255,0) over grey 128 gives (64, 191.5, 64); the tolerance of 3 allows
        // for rounding.
        Assert.True(System.Math.Abs(blend.R - 64) <= 3 && System.Math.Abs(blend.G - 191) <= 3 && System.Math.Abs(blend.B - 64) <= 3, blend.ToString());
        // x 55 falls in the mark's right half (50..59), whose near-black pixels leave the grey
        // unchanged.
        Assert.Equal(grey.ToArgb(), r.GetPixel(55, 40).ToArgb());

        panel.setIsResize(true);
        panel.setResizePercentage(1); // 1% of 100 px wide gives a 1x0 mark, kept at 1x1
        // Even with so tiny a mark, the output keeps the source size.
        Assert.Equal(new Size(100, 80), PluginTests.Run(plugin, plugin.GetParameters(), PluginTests.Fill(100, 80, grey)).Size);
    }

    [Fact]
    public void MissingWatermarkFileIsRejectedThroughOneDelegate() {
        string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "none.png");
        int oks = 0; var errors = new List<string>();
        var plugin = new ImageWatermarkPlugin();
        var panel = (ParametersPanel)plugin.GetParametersPanel(() => oks++, m => errors.Add(m), null, null);
        panel.setWatermarkPath(MakeWatermark(4, 4, Color.Red));
        // The counts are reset after the valid path, so only calls caused by the missing path are
        // checked.
        oks = 0; errors.Clear();

        panel.setWatermarkPath(missing);
        Assert.Equal(0, oks);
        Assert.Equal(new[] { "Cannot load image " + missing }, errors);
        string msg;
        Assert.False(plugin.CheckParameters(plugin.GetParameters(), out msg));
        Assert.Equal("Cannot load image " + missing, msg);
    }
}
