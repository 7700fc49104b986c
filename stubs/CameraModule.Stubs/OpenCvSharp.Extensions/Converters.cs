/*
 * Stand-in for OpenCvSharp's WPF and Bitmap converters, which no registry serves here: only the
 * members that the module calls. Both copy a Mat's pixels row by row into a bitmap of its size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace OpenCvSharp.Extensions
{
    public static class WriteableBitmapConverter
    {
        /// <summary>
        /// Writes the Mat into a bitmap that the caller allocated at the Mat's size and depth
        /// (Bgr24 for three channels, Gray8 for one), on the bitmap's own thread.
        /// </summary>
        public static void ToWriteableBitmap(this Mat src, WriteableBitmap dst)
        {
            int rowBytes = src.Cols * src.ElemSize();
            if (src.Cols != dst.PixelWidth || src.Rows != dst.PixelHeight || rowBytes > dst.BackBufferStride)
                throw new ArgumentException("The bitmap's size or format does not fit the Mat.");

            dst.Lock();
            try
            {
                CopyRows(src, dst.BackBuffer, dst.BackBufferStride, rowBytes);
                dst.AddDirtyRect(new Int32Rect(0, 0, src.Cols, src.Rows));
            }
            finally
            {
                dst.Unlock();
            }
        }

        internal static void CopyRows(Mat src, IntPtr dst, int dstStride, int rowBytes)
        {
            byte[] row = new byte[rowBytes];
            for (int y = 0; y < src.Rows; y++)
            {
                Marshal.Copy(src.Ptr(y), row, 0, rowBytes);
                Marshal.Copy(row, 0, dst + y * dstStride, rowBytes);
            }
        }
    }

    public static class BitmapConverter
    {
        /// <summary>
        /// A one-channel Mat gives an 8-bit grey bitmap, a three-channel one 24-bit BGR.
        /// </summary>
        public static Bitmap ToBitmap(this Mat src)
        {
            PixelFormat format = src.Channels() == 1 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            var bitmap = new Bitmap(src.Cols, src.Rows, format);
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                bitmap.Palette = palette;
            }

            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, src.Cols, src.Rows), ImageLockMode.WriteOnly, format);
            try
            {
                WriteableBitmapConverter.CopyRows(src, data.Scan0, data.Stride, src.Cols * src.ElemSize());
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
