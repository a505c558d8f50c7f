/*
 * Drives each image plugin end to end through the calls the host makes. A parameters panel is
 * built with two callbacks that record into report. Parameters come either from that panel or from
 * Params, CheckParameters must accept them, and Execute produces the image whose pixels, size or
 * tags are then asserted. Inputs are mostly flat or two-tone bitmaps made by Fill and Halves, so
 * each expected value can be worked out by hand. Dir and Photo are shared by all tests and made
 * once, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Plugin;
using Xunit;

// libgdiplus, fontconfig and pango are not thread-safe: the test classes run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests {
    /// <summary>
    /// A fresh folder named with a GUID, so separate runs do not share files; it holds the sample
    /// photo and is the folder of the FileInfo each Execute receives.
    /// </summary>
    static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "modi-plugins-" + Guid.NewGuid().ToString("N"))).FullName;
    /// <summary>
    /// Declared after Dir because static initialisers run in textual order and MakePhoto writes
    /// into Dir.
    /// </summary>
    static readonly string Photo = MakePhoto();
    /// <summary>
    /// Panel resets it to null, so a result left by an earlier panel cannot satisfy a later
    /// assertion.
    /// </summary>
    string report; // last thing the panel told the host: "OK" or its error message

    static string MakePhoto() {
        string f = Path.Combine(Dir, "photo.png");
        // A 60x40 olive PNG; only its path is used, in the file lists given to panels.
        using (var b = Fill(60, 40, Color.Olive)) b.Save(f, ImageFormat.Png);
        return f;
    }

    internal static Bitmap Fill(int w, int h, Color c) {
        var b = new Bitmap(w, h);
        using (var g = Graphics.FromImage(b)) g.Clear(c);
        return b;
    }

    static Bitmap Halves(int w, int h, Color left, Color right) {
        var b = Fill(w, h, left);
        // The right part starts at w / 2 and is w - w / 2 wide, so odd widths are fully covered:
        // for w = 20, columns 0-9 keep the left colour and 10-19 get the right; for w = 41, the
        // right part is columns 20-40.
        using (var g = Graphics.FromImage(b)) using (var br = new SolidBrush(right)) g.FillRectangle(br, w / 2, 0, w - w / 2, h);
        return b;
    }

    static T Field<T>(object o, string name) {
        // Reads a private instance field of a panel by name; a misspelt name makes GetField return
        // null and the call throw.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    UserControl Panel(Plugin.Plugin p) {
        report = null;
        // The first callback records success as "OK", the second records whatever message it is
        // given; the first list holds the sample photo and a path under Dir that no test creates.
        return p.GetParametersPanel(() => report = "OK", m => report = m, new List<string> { Photo, Path.Combine(Dir, "other.jpg") }, new List<string> { Photo });
    }

    internal static Bitmap Run(Plugin.Plugin p, Parameter[] ps, Image img, string file = "photo.jpg") {
        string msg;
        Image res;
        // CheckParameters must pass before Execute is tried; its message becomes the failure text.
        Assert.True(p.CheckParameters(ps, out msg), msg);
        // The FileInfo only names a file under Dir; the PrintFileName tests pass "holiday.jpg"
        // here as the name to be drawn.
        Assert.True(p.Execute(img, new FileInfo(Path.Combine(Dir, file)), ps, out res, out msg), msg);
        // The cast assumes the plugin returns a Bitmap; any other Image type throws
        // InvalidCastException.
        return (Bitmap)res;
    }

    static Parameter[] Params(params object[] values) {
        // Each parameter takes the runtime type of its boxed value under the placeholder name "p",
        // so 3 becomes an int and 3.0 a double; literals must therefore be written in the type the
        // plugin expects.
        return Array.ConvertAll(values, v => new Parameter(v.GetType(), "p", v));
    }

    static bool Ok(Plugin.Plugin p, params object[] values) {
        string msg;
        // Validation only, with no Execute, for the rejection tests.
        return p.CheckParameters(Params(values), out msg);
    }

    /// <summary>
    /// A null panel with an immediate "OK" shows AutoLevel needs no settings. Greys 100 and 150
    /// must be pushed apart, past 90 and 160, stay neutral, and the source bitmap must be
    /// untouched.
    /// </summary>
    [Fact]
    public void AutoLevelWidensLowContrastKeepingOrder() {
        var p = new AutoLevel.AutoLevelPLugin();
        Assert.Null(Panel(p));
        Assert.Equal("OK", report);
        var img = Halves(20, 10, Color.FromArgb(100, 100, 100), Color.FromArgb(150, 150, 150));
        var res = Run(p, p.GetParameters(), img);
        Color dark = res.GetPixel(2, 5), light = res.GetPixel(17, 5);
        Assert.True(dark.R < 90 && light.R > 160, dark + " " + light);
        Assert.True(dark.R == dark.G && dark.G == dark.B);
        Assert.Equal(100, img.GetPixel(2, 5).R); // the input is left as it was
    }

    [Fact]
    public void AutoRotate90TurnsClockwise() {
        var p = new AutoRotate.AutoRotatePlugin();
        // cbRotateMode is private, hence Field; selecting by item text ties the test to the "90
        // Degree" label.
        var cb = Field<ComboBox>(Panel(p), "cbRotateMode");
        cb.SelectedIndex = cb.Items.IndexOf("90 Degree");
        var img = Fill(40, 20, Color.White);
        img.SetPixel(0, 0, Color.Red);
        var res = Run(p, p.GetParameters(), img);
        // A clockwise quarter turn moves the top-left pixel of a 40x20 image to the top-right (19,
        // 0) of the 20x40 result.
        Assert.Equal(new Size(20, 40), res.Size);
        Assert.Equal(Color.Red.ToArgb(), res.GetPixel(19, 0).ToArgb());
    }

    /// <summary>
    /// An image already in the wanted orientation comes back unchanged, with red still at (0, 0).
    /// Otherwise it is turned: clockwise for the plain modes, putting red top-right, and
    /// counter-clockwise for the CCW modes, putting it bottom-left. For example, Portrait on 40x20
    /// gives 20x40 with red at (19, 0).
    /// </summary>
    [Theory]
    [InlineData("Landscape", 20, 40, 39, 0)]
    [InlineData("LandscapeCCW", 20, 40, 0, 19)]
    [InlineData("Landscape", 40, 20, 0, 0)]
    [InlineData("Portrait", 40, 20, 19, 0)]
    [InlineData("PortraitCCW", 40, 20, 0, 39)]
    [InlineData("Portrait", 20, 40, 0, 0)]
    public void AutoRotateTurnsOnlyTheOtherOrientation(string mode, int w, int h, int redX, int redY) {
        var img = Fill(w, h, Color.White);
        img.SetPixel(0, 0, Color.Red);
        var res = Run(new AutoRotate.AutoRotatePlugin(), Params(mode), img);
        // Landscape modes must end wider than tall and Portrait modes taller than wide, whether or
        // not a turn was needed.
        bool wide = mode.StartsWith("Landscape");
        Assert.Equal(wide, res.Width > res.Height);
        Assert.Equal(Color.Red.ToArgb(), res.GetPixel(redX, redY).ToArgb());
    }

    [Fact]
    public void AutoRotateExifFollowsOrientationTagAndClearsIt() {
        var p = new AutoRotate.AutoRotatePlugin();
        string jpg = Path.Combine(Dir, "tagged.jpg");
        using (var b = Fill(40, 20, Color.White)) b.Save(jpg, ImageFormat.Jpeg);
        var img = Image.FromFile(jpg); // as the program loads it: memory bitmaps take no tags here
        // PropertyItem has no public constructor, so one is made uninitialised and filled field by
        // field.
        var tag = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
        // Type 3 is an EXIF SHORT of two bytes, here little-endian; the asserted 20x40 size is
        // what the value 6 must produce.
        tag.Id = 0x112; tag.Type = 3; tag.Len = 2; tag.Value = new byte[] { 6, 0 };
        img.SetPropertyItem(tag);
        var res = Run(p, Params("Exif"), img);
        Assert.Equal(new Size(20, 40), res.Size);
        // The tag stays on the result, but its value is cleared to 0 in the first byte.
        Assert.Equal(0, res.GetPropertyItem(0x112).Value[0]);
        // A bitmap without the tag must pass through Exif mode at its own size.
        Assert.Equal(new Size(40, 20), Run(p, Params("Exif"), Fill(40, 20, Color.White)).Size);
        // A fresh load gives an unturned image for the big-endian case.
        img = Image.FromFile(jpg);
        tag.Value = new byte[] { 0, 6 }; // big-endian, as libgdiplus hands back Motorola-order files
        img.SetPropertyItem(tag);
        Assert.Equal(new Size(20, 40), Run(p, Params("Exif"), img).Size);
    }

    [Fact]
    public void CropPixelsAtBottomRight() {
        var p = new Crop.CropPlugin();
        var panel = (Crop.ParametersPanel)Panel(p);
        panel.rbPixel.Checked = true;
        panel.txtWidth.Text = "30";
        panel.txtHeight.Text = "20";
        // The report is read after the last change, so it reflects all four settings together.
        panel.SetLocation("BottomRight");
        Assert.Equal("OK", report);
        var img = Fill(100, 60, Color.White);
        img.SetPixel(99, 59, Color.Red);
        img.SetPixel(70, 40, Color.Blue);
        // The bottom-right 30x20 of a 100x60 image starts at (70, 40), so the blue marker lands at
        // (0, 0) and the red corner at (29, 19).
        var res = Run(p, p.GetParameters(), img);
        Assert.Equal(new Size(30, 20), res.Size);
        Assert.Equal(Color.Blue.ToArgb(), res.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.Red.ToArgb(), res.GetPixel(29, 19).ToArgb());
    }

    [Fact]
    public void CropRatioKeepsTheSideThatFitsAndCentres() {
        var p = new Crop.CropPlugin();
        var tall = Fill(90, 90, Color.White);
        tall.SetPixel(0, 15, Color.Red); // first row of a centred 90x60 crop
        // With 3:2, a 90x90 image keeps its width and gets height 90 * 2 / 3 = 60; centring cuts
        // (90 - 60) / 2 = 15 rows from the top, so row 15 becomes row 0.
        var res = Run(p, Params(true, 3, 2, "Center"), tall);
        Assert.Equal(new Size(90, 60), res.Size);
        Assert.Equal(Color.Red.ToArgb(), res.GetPixel(0, 0).ToArgb());
        var wide = Fill(90, 30, Color.White);
        wide.SetPixel(89, 29, Color.Red);
        // 90x30 is too wide for 3:2, so the height of 30 is kept and the width becomes 45; "Right"
        // keeps columns 45-89, moving the red corner from (89, 29) to (44, 29).
        res = Run(p, Params(true, 3, 2, "Right"), wide);
        Assert.Equal(new Size(45, 30), res.Size);
        Assert.Equal(Color.Red.ToArgb(), res.GetPixel(44, 29).ToArgb());
    }

    [Fact]
    public void NearIRBrightensGreenAndDarkensBlueToGrey() {
        var p = new NearIR.NIRPlugin();
        Panel(p);
        Assert.Equal("OK", report);
        // The green left half and the blue right half share the same red level; the result must be
        // grey, near white where green was and near black where blue was.
        var res = Run(p, p.GetParameters(), Halves(40, 20, Color.FromArgb(40, 200, 40), Color.FromArgb(40, 40, 200)));
        Color green = res.GetPixel(10, 10), blue = res.GetPixel(30, 10);
        Assert.True(green.R > 200 && blue.R < 20, green + " " + blue);
        Assert.True(green.R == green.G && green.G == green.B);
    }

    [Fact]
    public void NoiseReductionRemovesSpeckAndKeepsEdge() {
        var p = new NoiseReduction.NoiseReductionPlugin();
        Assert.Null(Panel(p));
        Assert.Equal("OK", report);
        var img = Halves(20, 10, Color.Black, Color.White);
        // A single white speck inside the black half, more than one pixel from the edge at column
        // 10.
        img.SetPixel(4, 5, Color.White);
        var res = Run(p, p.GetParameters(), img);
        Assert.Equal(0, res.GetPixel(4, 5).R);
        // Columns 9 and 10 sit on either side of the edge and must keep full black and full white.
        Assert.Equal(0, res.GetPixel(9, 5).R);
        Assert.Equal(255, res.GetPixel(10, 5).R);
    }

    [Fact]
    public void PrintFileNameDrawsNameAtTopLeft() {
        var p = new PrintFileName.PrintFileNamePlugin();
        var panel = (PrintFileName.ParametersPanel)Panel(p);
        // The font colour is taken from the picture box's back colour, so setting it is how the
        // test picks red.
        panel.pbFontColor.BackColor = Color.Red;
        panel.setPosition("TopLeft");
        Assert.Equal("OK", report);
        var res = Run(p, p.GetParameters(), Fill(300, 100, Color.White), "holiday.jpg");
        int top = 0, bottom = 0;
        for (int x = 0; x < 300; x++)
            for (int y = 0; y < 100; y++) {
                Color c = res.GetPixel(x, y);
                // High red with low green picks out text pixels on white, including strong
                // anti-aliased ones; the name must fall within the top-left 150x40, with none
                // elsewhere.
                if (c.R > 200 && c.G < 100) {
                    if (y < 40 && x < 150) top++; else bottom++;
                }
            }
        Assert.True(top > 20 && bottom == 0, top + " " + bottom);
    }

    [Fact]
    public void PrintFileNameTileRepeatsNameOverImage() {
        var p = new PrintFileName.PrintFileNamePlugin();
        var panel = (PrintFileName.ParametersPanel)Panel(p);
        panel.pbFontColor.BackColor = Color.Red;
        var ps = p.GetParameters();
        ps[2].SetValue("Tile"); // CheckParameters accepts it, as from a preset
        var res = Run(p, ps, Fill(300, 100, Color.White), "holiday.jpg");
        int far = 0;
        // Red in the bottom-right quarter, far from a single top-left name, shows the text was
        // repeated across the image.
        for (int x = 150; x < 300; x++)
            for (int y = 50; y < 100; y++)
                if (res.GetPixel(x, y).R > 200 && res.GetPixel(x, y).G < 100) far++;
        Assert.True(far > 20, "red pixels in the bottom-right quarter: " + far);
    }

    [Fact]
    public void ResizeToPixelWidthAndPercentHeight() {
        var p = new ResizePlugin.ResizePlugin();
        var panel = (ResizePlugin.ParametersPanel)Panel(p);
        panel.chkMaintainAsRatio.Checked = false;
        // "40" without % is taken as pixels and "25%" as a share of the original, so 80x60 becomes
        // 40 wide by 60 * 25 / 100 = 15 high.
        panel.cmbResizeSize.Text = "40";
        panel.cmbHeight.Text = "25%";
        Assert.Equal("OK", report);
        Assert.Equal(new Size(40, 15), Run(p, p.GetParameters(), Fill(80, 60, Color.Green)).Size);
    }

    [Fact]
    public void ResizeKeepingAspectScalesTheLongerSide() {
        var p = new ResizePlugin.ResizePlugin();
        // 50% of 40x80 gives 20x40; the pixel value "30" on 80x40 sets the longer side from 80 to
        // 30, and the other side follows the ratio, 40 * 30 / 80 = 15.
        Assert.Equal(new Size(20, 40), Run(p, Params(true, "50%", "0"), Fill(40, 80, Color.Green)).Size);
        Assert.Equal(new Size(30, 15), Run(p, Params(true, "30", "0"), Fill(80, 40, Color.Green)).Size);
        // a side that truncates to 0 keeps 1 pixel
        Assert.Equal(new Size(10, 1), Run(p, Params(true, "10", "0"), Fill(200, 10, Color.Green)).Size);
        // Without the aspect lock, 1% of 50 is 0.5 on both sides, and both clamp to 1.
        Assert.Equal(new Size(1, 1), Run(p, Params(false, "1%", "1%"), Fill(50, 50, Color.Green)).Size);
        Panel(p); // a row reopened with the list's own "50%" validates as OK
        p.SetParametersPanelValue(Params(true, "50%", "0"));
        Assert.Equal("OK", report);
    }

    [Fact]
    public void SoftFilterBlendsBlurAcrossEdge() {
        var p = new SoftFilter.SoftFilterPlugin();
        Panel(p);
        Assert.Equal("OK", report);
        // The black-white edge lies between columns 19 and 20. The blend must lift column 19 above
        // 40 and pull column 20 below 215, while column 8, eleven pixels away, stays fully black.
        var res = Run(p, p.GetParameters(), Halves(40, 20, Color.Black, Color.White));
        Assert.True(res.GetPixel(19, 10).R > 40, res.GetPixel(19, 10).ToString());
        Assert.True(res.GetPixel(20, 10).R < 215, res.GetPixel(20, 10).ToString());
        Assert.Equal(0, res.GetPixel(8, 10).R);
    }

    [Fact]
    public void UnsharpMaskOvershootsBothSidesOfEdgeAboveThreshold() {
        var p = new UnsharpMask.USMPlugin();
        var panel = (UnsharpMask.ParametersPanel)Panel(p);
        Assert.Equal("OK", report);
        panel.trackBar2.Value = 432; // radius 2.0
        Func<Image> edge = () => Halves(40, 20, Color.FromArgb(100, 100, 100), Color.FromArgb(150, 150, 150));
        // With radius 2.0, the 100/150 grey edge must overshoot both ways: below 100 on the dark
        // side and above 150 on the light side. Column 8, far from the edge, stays exactly 100.
        var res = Run(p, p.GetParameters(), edge());
        Assert.True(res.GetPixel(19, 10).R < 100 && res.GetPixel(20, 10).R > 150, res.GetPixel(19, 10) + " " + res.GetPixel(20, 10));
        Assert.Equal(100, res.GetPixel(8, 10).R);
        panel.trackBar3.Value = 60; // threshold above the edge's contrast against its blur
        res = Run(p, p.GetParameters(), edge());
        // With the threshold raised, the same edge comes back with both sides untouched.
        Assert.Equal(100, res.GetPixel(19, 10).R);
        Assert.Equal(150, res.GetPixel(20, 10).R);
    }

    /// <summary>
    /// Each blur gets the same cross: light lines along row 10 and column 20 of a 41x21 grey image,
    /// with odd sizes so both lines sit exactly in the middle. Pixels one step either side of a
    /// line must match within 1, and a flat image must keep its corner equal to its centre.
    /// </summary>
    [Fact]
    public void BlursSpreadALineEquallyToBothSidesAndKeepFlatEdges() {
        Color grey = Color.FromArgb(100, 100, 100), light = Color.FromArgb(150, 150, 150);
        // Literal types differ per plugin: UnsharpMask gets only doubles, while NearIR and
        // SoftFilter get an int first and a double second.
        var blurs = new Dictionary<Plugin.Plugin, Parameter[]> {
            { new NearIR.NIRPlugin(), Params(100, 1.0, 0) },
            { new SoftFilter.SoftFilterPlugin(), Params(100, 1.0) },
            { new UnsharpMask.USMPlugin(), Params(100.0, 1.0, 0.0) } };
        foreach (var blur in blurs) {
            var cross = Fill(41, 21, grey);
            for (int x = 0; x < 41; x++) cross.SetPixel(x, 10, light);
            for (int y = 0; y < 21; y++) cross.SetPixel(20, y, light);
            var res = Run(blur.Key, blur.Value, cross);
            string name = blur.Key.GetName() + " ";
            Assert.True(Math.Abs(res.GetPixel(19, 4).R - res.GetPixel(21, 4).R) <= 1, name + res.GetPixel(19, 4) + res.GetPixel(21, 4));
            Assert.True(Math.Abs(res.GetPixel(6, 9).R - res.GetPixel(6, 11).R) <= 1, name + res.GetPixel(6, 9) + res.GetPixel(6, 11));
            var flat = Run(blur.Key, blur.Value, Fill(41, 21, grey));
            Assert.True(Math.Abs(flat.GetPixel(0, 0).R - flat.GetPixel(20, 10).R) <= 1, name + flat.GetPixel(0, 0) + flat.GetPixel(20, 10));
        }
    }

    /// <summary>
    /// The corners of a 100x80 white image must be pulled toward blue, with red below 160 and blue
    /// kept at 255. The centre pixel (50, 40) must stay pure white.
    /// </summary>
    [Fact]
    public void VignetteShadesAllCornersInItsColourNotCentre() {
        var p = new Vignette.VignettePlugin();
        var panel = (Vignette.ParametersPanel)Panel(p);
        Assert.Equal("OK", report);
        panel.pbColor.BackColor = Color.Blue;
        var res = Run(p, p.GetParameters(), Fill(100, 80, Color.White));
        foreach (var pt in new[] { new Point(0, 0), new Point(99, 0), new Point(0, 79), new Point(99, 79) }) {
            Color c = res.GetPixel(pt.X, pt.Y);
            Assert.True(c.R < 160 && c.B == 255, pt + " " + c);
        }
        Assert.Equal(Color.White.ToArgb(), res.GetPixel(50, 40).ToArgb());
    }

    /// <summary>
    /// Each call leaves one thing wrong: an unknown rotation, a zero width, a negative height, an
    /// unknown anchor or a missing fourth value. The panel must also report something other than
    /// "OK" once its width is 0.
    /// </summary>
    [Fact]
    public void GeometryChecksRejectBadValues() {
        Assert.False(Ok(new AutoRotate.AutoRotatePlugin(), "45 Degree"));
        var crop = new Crop.CropPlugin();
        Assert.False(Ok(crop, false, 0, 20, "Top"));
        Assert.False(Ok(crop, false, 30, -1, "Top"));
        Assert.False(Ok(crop, false, 30, 20, "Middle"));
        Assert.False(Ok(crop, false, 30, 20));
        var cropPanel = (Crop.ParametersPanel)Panel(crop);
        cropPanel.txtWidth.Text = "0";
        Assert.NotEqual("OK", report);
        var resize = new ResizePlugin.ResizePlugin();
        // For resize, 500% and 401% are refused, as are the non-number "big", a 0% height, a
        // missing third value, a size of "0" and a negative height; the panel reports the last two
        // sizes too.
        Assert.False(Ok(resize, true, "500%", "0"));
        Assert.False(Ok(resize, true, "big", "0"));
        Assert.False(Ok(resize, false, "40", "0%"));
        Assert.False(Ok(resize, false, "40"));
        Assert.False(Ok(resize, true, "0", "0"));
        Assert.False(Ok(resize, false, "40", "-5"));
        var resizePanel = (ResizePlugin.ParametersPanel)Panel(resize);
        resizePanel.cmbResizeSize.Text = "401%";
        Assert.NotEqual("OK", report);
        resizePanel.cmbResizeSize.Text = "0";
        Assert.NotEqual("OK", report);
    }

    /// <summary>
    /// Each call has one value outside what the plugin accepts, the others being ordinary values.
    /// </summary>
    [Fact]
    public void FilterChecksRejectOutOfRangeValues() {
        var nir = new NearIR.NIRPlugin();
        Assert.False(Ok(nir, 101, 4.9, 20));
        Assert.False(Ok(nir, 60, 0.05, 20));
        Assert.False(Ok(nir, 60, 4.9, 129));
        var soft = new SoftFilter.SoftFilterPlugin();
        Assert.False(Ok(soft, -1, 4.9));
        Assert.False(Ok(soft, 60, 251.0));
        var usm = new UnsharpMask.USMPlugin();
        Assert.False(Ok(usm, 501.0, 1.0, 0.0));
        Assert.False(Ok(usm, 50.0, 0.0, 0.0));
        Assert.False(Ok(usm, 50.0, 1.0, 256.0));
        var vignette = new Vignette.VignettePlugin();
        Assert.False(Ok(vignette, 256, 20, 0));
        Assert.False(Ok(vignette, 128, 5, 0));
        var print = new PrintFileName.PrintFileNamePlugin();
        // A panel is built first, as every test here does before calling GetParameters.
        Panel(print);
        string msg;
        var ps = print.GetParameters();
        // Index 1 set to 0 and, separately, index 2 set to the unknown position "Middle" must each
        // be rejected; a fresh GetParameters between them keeps the first change from masking the
        // second.
        ps[1].SetValue(0);
        Assert.False(print.CheckParameters(ps, out msg));
        ps = print.GetParameters();
        ps[2].SetValue("Middle");
        Assert.False(print.CheckParameters(ps, out msg));
    }
}
