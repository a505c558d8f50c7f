/*
 * Tests the output writers by initialising each one, setting its parameters by position, saving
 * bitmaps and opening the files again to check format, size and page count. xUnit makes a new
 * class instance per test, so each test gets its own folder and directory listings see only that
 * test's files. The multipage TIFF tests call FirstImageStart, then Save per image, then
 * LastImageComplete, in batch order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using DrameRex;
using Plugin;
using Xunit;

public class WriterTests {
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "modi-writers-" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>
    /// Initialize must succeed before any parameter is set.
    /// </summary>
    static T Init<T>() where T : OPlugin, new() {
        var w = new T();
        string msg;
        Assert.True(w.Initialize(out msg), msg);
        return w;
    }

    static Parameter[] With(OPlugin w, params object[] values) {
        var ps = w.GetParameters();
        // Only the first values.Length parameters change and the rest keep their defaults, so a
        // short list tests one value alone.
        for (int i = 0; i < values.Length; i++) ps[i].SetValue(values[i]);
        return ps;
    }

    static bool Ok(OPlugin w, params object[] values) {
        string msg;
        return w.CheckParameters(With(w, values), out msg);
    }

    static void Apply(OPlugin w, params object[] values) {
        string msg;
        var ps = With(w, values);
        Assert.True(w.CheckParameters(ps, out msg), msg);
        // SetParameters receives only values CheckParameters accepted.
        w.SetParameters(ps);
    }

    static void Save(OPlugin w, Image img, string outDir, string name) {
        string msg;
        Assert.True(w.Save(img, outDir, name, out msg), msg);
    }

    static Bitmap Noise(int w, int h) {
        // Seed 1 gives the same pixels on every run; random noise compresses badly, so JPEG size
        // follows quality closely.
        var rnd = new Random(1);
        var b = new Bitmap(w, h);
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++) b.SetPixel(x, y, Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256)));
        return b;
    }

    static void AssertImage(string file, ImageFormat format, int w, int h, int frames = 1) {
        Assert.True(File.Exists(file), file);
        using (var img = Image.FromFile(file)) {
            // RawFormat's Guid identifies the decoder that read the file, which must match the
            // expected format.
            Assert.Equal(format.Guid, img.RawFormat.Guid);
            Assert.Equal(new Size(w, h), img.Size);
            Assert.Equal(frames, img.GetFrameCount(FrameDimension.Page));
        }
    }

    [Fact]
    public void JpegSavesPrefixedFileDroppingExif() {
        var w = Init<JPGWriter>();
        string src = Path.Combine(dir, "src.jpg");
        using (var b = Noise(64, 48)) b.Save(src, ImageFormat.Jpeg);
        var img = Image.FromFile(src); // as the program loads it: memory bitmaps take no tags here
        var tag = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
        tag.Id = 0x10F; tag.Type = 2; tag.Value = new byte[] { 65, 0 }; tag.Len = 2;
        img.SetPropertyItem(tag);
        Apply(w, 80, -1L, false, "s_");
        Save(w, img, dir, "cat");
        // The tags must be gone from the input image itself, not only from the saved file.
        Assert.Empty(img.PropertyItems);
        // The output name is the prefix, the given name and the format's extension: "s_" + "cat"
        // gives s_cat.jpg.
        AssertImage(Path.Combine(dir, "s_cat.jpg"), ImageFormat.Jpeg, 64, 48);
    }

    [Fact]
    public void JpegMaxSizeStepsQualityDownUntilUnder() {
        var w = Init<JPGWriter>();
        // A first save at quality 100 with the -1 limit gives the reference size; the second run
        // sets half of it as the limit, and the file must come in below that.
        Apply(w, 100, -1L, true, "full_");
        Save(w, Noise(120, 120), dir, "cat");
        long full = new FileInfo(Path.Combine(dir, "full_cat.jpg")).Length;
        Apply(w, 100, full / 2, true, "max_");
        Save(w, Noise(120, 120), dir, "cat");
        string file = Path.Combine(dir, "max_cat.jpg");
        Assert.True(new FileInfo(file).Length < full / 2);
        AssertImage(file, ImageFormat.Jpeg, 120, 120);
    }

    [Fact]
    public void BmpSavesPrefixedFileInOutputFolder() {
        var w = Init<BMPWriter>();
        Apply(w, "b_");
        Save(w, Noise(30, 20), dir, "cat");
        AssertImage(Path.Combine(dir, "b_cat.bmp"), ImageFormat.Bmp, 30, 20);
    }

    [Fact]
    public void TiffSavesOneFilePerImage() {
        var w = Init<TIFFWriter>();
        Apply(w, "t_", (long)EncoderValue.CompressionLZW, false, true);
        Save(w, Noise(30, 20), dir, "cat");
        AssertImage(Path.Combine(dir, "t_cat.tif"), ImageFormat.Tiff, 30, 20);
    }

    [Fact]
    public void TiffMultipageFirstImageStartsAFreshFile() {
        var w = Init<TIFFWriter>();
        string msg, file = Path.Combine(dir, "m_.tif");
        // Files left by an earlier batch; FirstImageStart must remove both before writing begins.
        File.WriteAllText(file, "combined file of an earlier batch");
        File.WriteAllText(Path.Combine(dir, "temp.tmp"), "left-over copy");
        Apply(w, "m_", (long)EncoderValue.CompressionNone, true, true);
        Assert.True(w.FirstImageStart(dir, "a", out msg), msg);
        Assert.Empty(Directory.GetFiles(dir));
        // The multipage file is named by the prefix alone, m_.tif, not by the image name.
        Save(w, Noise(30, 20), dir, "a");
        AssertImage(file, ImageFormat.Tiff, 30, 20);
        Assert.Equal(new[] { file }, Directory.GetFiles(dir));
    }

    [Fact]
    public void TiffMultipageAppendsPages() {
        var w = Init<TIFFWriter>();
        string msg, file = Path.Combine(dir, "m_.tif");
        Apply(w, "m_", (long)EncoderValue.CompressionNone, true, true);
        Assert.True(w.FirstImageStart(dir, "a", out msg), msg);
        Save(w, Noise(30, 20), dir, "a");
        Save(w, Noise(30, 20), dir, "b");
        Assert.True(w.LastImageComplete(dir, "b", out msg), msg);
        AssertImage(file, ImageFormat.Tiff, 30, 20, 2);
        Assert.Equal(new[] { file }, Directory.GetFiles(dir));
        // With the last flag false, the next batch adds to the existing file rather than starting
        // over, giving three pages.
        Apply(w, "m_", (long)EncoderValue.CompressionNone, true, false);
        Assert.True(w.FirstImageStart(dir, "c", out msg), msg);
        Save(w, Noise(30, 20), dir, "c");
        AssertImage(file, ImageFormat.Tiff, 30, 20, 3);
    }

    [Fact]
    public void WritersRejectBadPrefixQualityAndCompression() {
        var jpg = Init<JPGWriter>();
        // A prefix containing / or \ is rejected, as are qualities 0 and 101.
        Assert.False(Ok(jpg, 80, -1L, true, "out/"));
        Assert.False(Ok(jpg, 0, -1L, true, "r_"));
        Assert.False(Ok(jpg, 101, -1L, true, "r_"));
        Assert.False(Ok(Init<BMPWriter>(), "a/b"));
        var tiff = Init<TIFFWriter>();
        Assert.False(Ok(tiff, "a\\b"));
        // Every GDI+ compression value is accepted; a colour-type value from the same enum is not.
        foreach (var c in new[] { EncoderValue.CompressionCCITT3, EncoderValue.CompressionCCITT4, EncoderValue.CompressionLZW, EncoderValue.CompressionNone, EncoderValue.CompressionRle })
            Assert.True(Ok(tiff, "r_", (long)c), c.ToString());
        Assert.False(Ok(tiff, "r_", (long)EncoderValue.ColorTypeCMYK));
    }
}
