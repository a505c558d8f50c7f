/*
 * Maps twenty EXIF tag ids to display names in a Hashtable that the constructor fills once. The
 * indexer returns the name as object.
 */
using System;
using System.Collections;

namespace PrintEXIF
{
    /// <summary>
    /// Names of EXIF tags by id, as the EXIF standard names them. An unknown id gives null.
    /// </summary>
    public class translation
    {
        private Hashtable names = new Hashtable();

        public translation()
        {
            // Hashtable.Add throws on a duplicate key, so each id may appear only once. Keys are
            // boxed ints, matching the boxed int the indexer looks up.
            names.Add(0x010F, "Make");
            names.Add(0x0110, "Model");
            names.Add(0x011A, "X Resolution");
            names.Add(0x011B, "Y Resolution");
            names.Add(0x0132, "Date Time");
            names.Add(0x013B, "Artist");
            names.Add(0x8298, "Copyright");
            names.Add(0x829A, "Exposure Time");
            names.Add(0x829D, "F Number");
            names.Add(0x8822, "Exposure Program");
            names.Add(0x8827, "ISO Speed Ratings");
            names.Add(0x9003, "Date Time Original");
            names.Add(0x9004, "Date Time Digitized");
            names.Add(0x9202, "Aperture Value");
            names.Add(0x9204, "Exposure Bias Value");
            names.Add(0x9207, "Metering Mode");
            names.Add(0x9208, "Light Source");
            names.Add(0x9209, "Flash");
            names.Add(0x920A, "Focal Length");
            names.Add(0xA001, "Color Space");
        }

        public object this[int id]
        {
            // Hashtable's indexer returns null for a key it lacks; it does not throw.
            get { return names[id]; }
        }
    }
}
