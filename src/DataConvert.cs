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
            UInt32 sendCommand = BitConverter.ToUInt32(Encoding.UTF8.GetBytes(command), 0);
            return sendCommand;
        }

        public static String ConvertUintToString(UInt32 getData)
        {
            byte[] getCommandChar = System.BitConverter.GetBytes(getData);
            String getCammandSTR = Encoding.Default.GetString(getCommandChar);
            return getCammandSTR;
        }
    }
}
