// Stand-in for Delphi's helper library (see README.md): reads Delphi values out of the bytes of an RL8 logger file.
using System;

namespace Delphi
{
    public static class Conversions
    {
        /// <summary>
        /// Reads an 8-byte little-endian Delphi TDateTime: days since 1899-12-30, the fraction being the time of day
        /// (the same encoding as an OLE Automation date). The result's Kind is Unspecified, as TDateTime has no zone.
        /// </summary>
        public static DateTime fromTDateTime(this byte[] data, int offset)
        {
            return DateTime.FromOADate(BitConverter.ToDouble(data, offset));
        }

        /// <summary>
        /// Reads a 4-byte little-endian float (Delphi Single).
        /// </summary>
        public static float FromSingle(this byte[] data, int offset)
        {
            return BitConverter.ToSingle(data, offset);
        }
    }
}
