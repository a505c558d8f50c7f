using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace PrintEXIF
{
    /// <summary>
    /// The EXIF fields of one image as readable strings by tag id: text as text, whole numbers as
    /// numbers (several joined by spaces), rationals below 1 as a reduced fraction (exposure time
    /// 10/1250 gives "1/125") and others as a decimal (f-number 28/10 gives "2.8"). A tag the
    /// image lacks gives null.
    /// </summary>
    public class EXIF
    {
        private Hashtable values = new Hashtable();
        private bool bigEndian = false;

        public EXIF(ref Image img)
        {
            PropertyItem[] items = img.PropertyItems;
            // Mono's libgdiplus keeps the file's byte order in the values, where GDI+ gives them
            // little-endian. Resolution unit is 1, 2 or 3 (libgdiplus adds it when the file lacks
            // it), so a bigger little-endian reading means a big-endian file.
            foreach (PropertyItem p in items)
            {
                if (p.Id == 0x0128 && p.Type == 3 && p.Value.Length >= 2 && BitConverter.ToUInt16(p.Value, 0) > 255)
                    bigEndian = true;
            }
            foreach (PropertyItem p in items)
            {
                values[p.Id] = toString(p);
            }
        }

        public object this[int id]
        {
            get { return values[id]; }
        }

        private string toString(PropertyItem p)
        {
            // BYTE, SHORT, LONG and SLONG are whole numbers of 1, 2, 4 and 4 bytes; RATIONAL and
            // SRATIONAL are two LONGs or SLONGs; everything else (ASCII, UNDEFINED) is text.
            int size = p.Type == 1 ? 1 : p.Type == 3 ? 2 : p.Type == 4 || p.Type == 9 ? 4 : p.Type == 5 || p.Type == 10 ? 8 : 0;
            if (size == 0)
                return Encoding.ASCII.GetString(p.Value).Split('\0')[0].Trim();

            string ret = "";
            for (int i = 0; i + size <= p.Value.Length; i += size)
            {
                if (ret.Length > 0)
                    ret += " ";
                if (p.Type == 5)
                    ret += rational(read(p.Value, i, 4), read(p.Value, i + 4, 4));
                else if (p.Type == 10)
                    ret += rational((int)read(p.Value, i, 4), (int)read(p.Value, i + 4, 4));
                else if (p.Type == 9)
                    ret += (int)read(p.Value, i, 4);
                else
                    ret += read(p.Value, i, size);
            }
            return ret;
        }

        private uint read(byte[] value, int pos, int len)
        {
            uint ret = 0;
            for (int i = 0; i < len; i++)
            {
                if (bigEndian)
                    ret = ret << 8 | value[pos + i];
                else
                    ret |= (uint)value[pos + i] << (8 * i);
            }
            return ret;
        }

        private static string rational(long num, long den)
        {
            if (den != 0 && (num == 0 || Math.Abs(num) >= den))
                return ((double)num / den).ToString("0.##");

            long gcd = Math.Abs(num), rest = den;
            while (rest != 0)
            {
                long t = gcd % rest;
                gcd = rest;
                rest = t;
            }
            if (gcd > 1)
            {
                num /= gcd;
                den /= gcd;
            }
            return num + "/" + den;
        }
    }
}
