/*
 * Packs a four-character command into a UInt32 and back, using the first four UTF-8 bytes in
 * machine byte order and decoding with the system code page, so ASCII codes round-trip.
 */
using System;
using System.Text;

namespace CameraModule
{
    public class DataConvert
    {
        public static UInt32 ConvertStringToUint(String command)
        {
            // Throws if the text encodes to fewer than four bytes; bytes after the fourth are
            // ignored.
            return BitConverter.ToUInt32(Encoding.UTF8.GetBytes(command), 0);
        }

        public static String ConvertUintToString(UInt32 getData)
        {
            byte[] getCommandChar = System.BitConverter.GetBytes(getData);
            return Encoding.Default.GetString(getCommandChar);
        }
    }
}
