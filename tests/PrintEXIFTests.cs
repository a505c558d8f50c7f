/*
 * Checks PrintEXIF against a JPEG whose EXIF block is written byte by byte, so every tag value is
 * known exactly. One test picks fields on the panel, runs the plugin through PluginTests.Run and
 * scans the result for rows of text. The other reads the tags back through EXIF and checks the
 * names ImageProperty gives to tag IDs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Plugin;
using PrintEXIF;
using Xunit;

public class PrintEXIFTests {
    // libgdiplus can't SetPropertyItem on a made Bitmap, so the EXIF APP1 segment is written into
    // the JPEG bytes: IFD0 holds Model "TestCam" and points to an Exif IFD with exposure time
    // 10/1250, f-number 28/10 and ISO 200, in big- or little-endian order.
    static string MakeJpeg(bool bigEndian) {
        var t = new List<byte>();
        // put appends the n low bytes of v, most significant first when big-endian: put(42, 2)
        // gives 00 2A in "MM" order and 2A 00 in "II" order.
        Action<uint, int> put = (v, n) => { for (int i = 0; i < n; i++) t.Add((byte)(v >> 8 * (bigEndian ? n - 1 - i : i))); };
        // The header holds the byte order, the value 42 and offset 8 for IFD0; every offset is
        // counted from the start of this header.
        t.AddRange(Encoding.ASCII.GetBytes(bigEndian ? "MM" : "II")); put(42, 2); put(8, 4);
        // IFD0 has two 12-byte entries, so it runs 2 + 24 + 4 = 30 bytes to offset 38, where the
        // 8-byte Model string goes. The Exif pointer names offset 46, right after the string, and
        // the final 0 ends the IFD chain.
        put(2, 2); put(0x0110, 2); put(2, 2); put(8, 4); put(38, 4); put(0x8769, 2); put(4, 2); put(1, 4); put(46, 4); put(0, 4);
        t.AddRange(Encoding.ASCII.GetBytes("TestCam\0"));
        // The Exif IFD has three entries, 2 + 36 + 4 = 42 bytes, ending at 88; the exposure
        // rational is stored there and the f-number at 96.
        put(3, 2); put(0x829A, 2); put(5, 2); put(1, 4); put(88, 4); put(0x829D, 2); put(5, 2); put(1, 4); put(96, 4);
        // ISO is a SHORT small enough to sit inside its entry, padded with 0 to four bytes, and is
        // followed by the 0 next-IFD offset.
        put(0x8827, 2); put(3, 2); put(1, 4); put(200, 2); put(0, 2); put(0, 4);
        put(10, 4); put(1250, 4); put(28, 4); put(10, 4);

        var ms = new MemoryStream();
        using (var bmp = new Bitmap(400, 200)) {
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.White);
            bmp.Save(ms, ImageFormat.Jpeg);
        }
        // The segment length counts its own two bytes, the six-byte "Exif\0\0" and the TIFF block:
        // 2 + 6 + 104 = 112.
        int len = 2 + 6 + t.Count;
        var file = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)(len >> 8), (byte)len };
        file.AddRange(Encoding.ASCII.GetBytes("Exif\0\0"));
        file.AddRange(t);
        // The encoder's output starts with its own FF D8 marker, so its first two bytes are
        // skipped to avoid a second marker after the new APP1.
        file.AddRange(ms.ToArray().Skip(2));
        // A fixed name per byte order in the shared temp folder, overwritten on each call.
        string path = Path.Combine(Path.GetTempPath(), "printexif-" + (bigEndian ? "mm" : "ii") + ".jpg");
        File.WriteAllBytes(path, file.ToArray());
        return path;
    }

    [Fact]
    public void PrintsChosenFieldsAtTopLeftSkippingMissing() {
        string path = MakeJpeg(false);
        string msg = null;
        var plugin = new PrintExifPlugin();
        var panel = (ParametersPanel)plugin.GetParametersPanel(() => msg = "OK", m => msg = m, new List<string> { path }, new List<string> { path });
        // With no field chosen yet, the panel reports an error instead of "OK".
        Assert.Equal("Please choose at least one EXIF field", msg);
        // Model and exposure time are in the file, Artist is not and is auto-skipped.
        foreach (ImageProperty p in panel.lstAvailableExif.Items.Cast<ImageProperty>().ToList())
            if (p.id == 0x0110 || p.id == 0x829A || p.id == 0x013B)
                panel.lstChosenExif.Items.Add(p);
        panel.setPosition("TopLeft");
        Assert.Equal("OK", msg);

        var bmp = PluginTests.Run(plugin, plugin.GetParameters(), Image.FromFile(path));

        // Blue text starts inside the 10 pixel border at the top left and forms two lines.
        int bands = 0, firstY = -1, minX = int.MaxValue;
        bool inBand = false;
        // A band is a run of consecutive rows holding a strongly blue pixel, counted when such a
        // row follows one without. Two bands mean two lines: Model and exposure, with Artist
        // skipped. No colour is set, so the blue comes from the plugin's default.
        for (int y = 0; y < bmp.Height; y++) {
            bool blue = false;
            for (int x = 0; x < bmp.Width; x++) {
                Color c = bmp.GetPixel(x, y);
                if (c.B > 128 && c.R < 100 && c.G < 100) {
                    blue = true;
                    minX = Math.Min(minX, x);
                }
            }
            if (blue && !inBand) { bands++; if (firstY < 0) firstY = y; }
            inBand = blue;
        }
        Assert.Equal(2, bands);
        // The offsets allow for the space glyphs leave above and beside them.
        Assert.InRange(firstY, 10, 20);
        Assert.InRange(minX, 10, 15);
    }

    [Fact]
    public void ExifGivesValuesAndTranslationNames() {
        // Big-endian here and little-endian in the other test, so both byte orders are read.
        Image img = Image.FromFile(MakeJpeg(true));
        var exif = new EXIF(ref img);
        Assert.Equal("TestCam", exif[0x0110]);
        // 10/1250 comes back reduced as "1/125"; 28/10 is formatted with the current culture's
        // decimal separator, hence 2.8.ToString().
        Assert.Equal("1/125", exif[0x829A]);
        Assert.Equal(2.8.ToString(), exif[0x829D]);
        Assert.Equal("200", exif[0x8827]);
        // A tag absent from the file gives null.
        Assert.Null(exif[0x013B]);

        Assert.Equal("Model", ImageProperty.idTranslator[0x0110]);
        Assert.Equal("Exposure Time", ImageProperty.idTranslator[0x829A]);
        // Every known property must carry a name.
        Assert.All(ImageProperty.getKnowProperties(), p => Assert.NotNull(p.name));
    }
}
