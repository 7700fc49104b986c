/*
 * Runs a background capture loop that turns each camera frame into a square, corrected view. Each
 * frame is smoothed and warped from four saved calibration points onto a fixed square. It is then
 * brightened, gamma-mapped through a lookup table, optionally turned to grayscale and cropped. A
 * copy of the result is handed to listeners through SendImageEvent. The working image dst belongs
 * to the capture thread; the public methods that return the image or save a JPEG snapshot read the
 * last finished copy, and the crop is set under a lock. Brightness and gamma can be changed while
 * the loop runs, and Release stops the loop and frees the camera once a running read has finished.
 */
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Controls;

namespace CameraModule
{
    public class CorrectionTopChange
    {
        /// <summary>
        /// Raised once per processed frame, with a fresh copy of the result as the sender and null
        /// event data.
        /// </summary>
        public event EventHandler SendImageEvent;
        /// <summary>
        /// Set by ViewSizeChange; while true, every frame is cropped to cutSizeData.
        /// </summary>
        public bool IsSizeChange = false;

        #region properties
        private VideoCapture Cam
        {
            get; set;
        }
        private Mat frame
        {
            get; set;
        }
        private int projectSizeWidth
        {
            get; set;
        }
        private int projectSizeHeight
        {
            get; set;
        }
        private int brightvalue
        {
            get; set;
        }
        private double gammavalue
        {
            get; set;
        }
        /// <summary>
        /// Crop rectangle in warped-image pixels, derived by ViewSizeChange from canvas
        /// coordinates.
        /// </summary>
        private OpenCvSharp.Rect cutSizeData;
        private bool IsSubview
        {
            get; set;
        }
        #endregion
        private Thread Subview;
        /// <summary>
        /// The capture loop runs while this is 1; Release sets it to 0, ending the loop after the
        /// current frame.
        /// </summary>
        private int RunFlag = 1;
        /// <summary>
        /// Gamma table rebuilt by SetGammaChange and applied to every channel of each frame.
        /// </summary>
        byte[] LUT = new byte[256];
        /// <summary>
        /// Destination corners in the order top-left, top-right, bottom-right, bottom-left; the
        /// saved calibration points are paired with them in the same order.
        /// </summary>
        List<OpenCvSharp.Point2f> rect2f = new List<OpenCvSharp.Point2f>();
        /// <summary>
        /// Working image, overwritten every frame by the capture thread only.
        /// </summary>
        private Mat dst = new Mat();
        /// <summary>
        /// The copy of dst last sent through SendImageEvent; it is never written again, so
        /// GetTopViewData and ImageCapture read it while the next frame is processed.
        /// </summary>
        private Mat lastFrame = new Mat();
        /// <summary>
        /// Held while ViewSizeChange writes the crop and while a frame is cropped with it.
        /// </summary>
        private readonly object cutLock = new object();
        /// <summary>
        /// Held around each Cam.Read and around the release in Release, never while an event is
        /// raised.
        /// </summary>
        private readonly object cameraLock = new object();
        int periodWait = 1000;

        int cameraIndex = 1;

        Mat frameCopy = new Mat();
        /// <summary>
        /// Size, brightness and the gamma table are prepared before the thread starts, because the
        /// first frame already uses them.
        /// </summary>
        public CorrectionTopChange(int dpi, int bright,double gamma, bool isSubView)
        {
            
            PixSetting(dpi);
            IsSubview = isSubView;
            brightvalue = bright;
            gammavalue = gamma;
            cameraIndex = App.CameraData.CameraIndex;
            periodWait = 100;

            SetGammaChange(gamma);
            Subview = new Thread(this.ThreadSubview);
            Subview.IsBackground = true;
            Subview.Start();
            RunFlag = 1;
        }

        public void SetGammaChange(double value)
        {
            gammavalue = value;
            for (int i = 0; i < LUT.Length; i++)
            {
                // With a gamma of 2, i = 64 gives (64/255)^0.5 × 255 ≈ 127.7, stored as 127; a
                // gamma above 1 lifts dark tones.
                LUT[i] = (byte)(Math.Pow((i / 255.0), (1.0 / gammavalue)) * 255.0);
            }
        }
        public void SetBrightChange(int value)
        {
            brightvalue = value;
        }
        private void PixSetting(int value)
        {
            // Width and height use the same factor, so the output is square; a dpi of 100 gives
            // 314 × 314 pixels.
            projectSizeWidth = (int)(value * 3.14960629921259842520);
            projectSizeHeight = (int)(value * 3.14960629921259842520);

            rect2f.Add(new OpenCvSharp.Point2f(0, 0));
            rect2f.Add(new OpenCvSharp.Point2f(projectSizeWidth, 0));
            rect2f.Add(new OpenCvSharp.Point2f(projectSizeWidth, projectSizeHeight));
            rect2f.Add(new OpenCvSharp.Point2f(0, projectSizeHeight));


            frame = new Mat();
        }

        private void ThreadSubview()
        {
            // Any exception, including a failed open, is written to the console and ends the
            // thread; the loop is not restarted. The thread frees the camera when it ends.
            try
            {
                Cam = new VideoCapture();
                Cam.Set(VideoCaptureProperties.Brightness, 0);
                Cam.Set(VideoCaptureProperties.Contrast, 16);
                Cam.Set(VideoCaptureProperties.Gamma, 100);
                Cam.Open(cameraIndex);
                Cam.FrameWidth = App.ViewImageSize;
                Cam.FrameHeight = App.ViewImageSize;
                Cam.Set(VideoCaptureProperties.Brightness, 0);
                Cam.Set(VideoCaptureProperties.Contrast, 16);
                Cam.Set(VideoCaptureProperties.Gamma, 100);
                while (RunFlag == 1)
                {
                    lock (cameraLock)
                    {
                        if (RunFlag != 1)
                            break;
                        Cam.Read(frame);
                    }
                    // Empty reads are skipped and the loop reads again at once.
                    if (!frame.Empty())
                    {
                        CameraImage(frame);

                    }
                }
            }
            catch (Exception E) { Console.WriteLine(E.ToString()); }
            Cam?.Release();
        }
        /// <summary>
        /// Frames are dropped unless exactly four calibration points exist. Brightness adds
        /// (pixel − 128) × bright/100 with 8-bit saturation. Pixels at or below 128 give a zero
        /// difference and stay unchanged, while with a bright of 50 a pixel of 200 becomes 236.
        /// Grayscale is applied only when IsSubview is false.
        /// </summary>
        private void CameraImage(Mat cameraFrame)
        {
            // The list is read once, so the count check and the transform use the same list.
            var savePoint = App.CorrectionDatainfo.SavePoint;
            if (savePoint.Count != 4)
                return;
            cameraFrame.CopyTo(frameCopy);
            // The filter writes into dst, so the warp that follows runs in place on the smoothed
            // frame.
            Cv2.BilateralFilter(cameraFrame, dst, 5, 250, 10, BorderTypes.Reflect101);
            //변환을 위한 2차원 매트릭스 생성
            var perspectiveTransform = Cv2.GetPerspectiveTransform(savePoint, rect2f);
         
            //출력을 카메라 결과로 변환(전,후 )
            Cv2.WarpPerspective(dst, dst, perspectiveTransform, new OpenCvSharp.Size(projectSizeWidth, projectSizeHeight));

            //밝기 조절
            dst += (dst - new Scalar(128)) * (brightvalue * 0.01);
            //감마 조절
            Cv2.LUT(dst, LUT, dst);
            //그레이스케일 변환
            if(!IsSubview)
                Cv2.CvtColor(dst, dst, ColorConversionCodes.BGR2GRAY);
            //기기에 뷰어 사이즈에 맞는 사이즈로 변경
            lock (cutLock)
                if (IsSizeChange)
                    dst = dst.SubMat(cutSizeData.Y, cutSizeData.Y + cutSizeData.Height, cutSizeData.X, cutSizeData.X + cutSizeData.Width);
            //원키에서 쓰기위해 복제
            Mat TempMat = new Mat();
            // The copy separates handlers from dst, which the next frame overwrites; this class
            // never releases the copy.
            dst.CopyTo(TempMat);
            lastFrame = TempMat;
            //원키와UI에 연결될 이미지쏴주기
            SendImageEvent?.Invoke(TempMat, null);
            //프레임 타임
            Cv2.WaitKey(periodWait);
            perspectiveTransform.Release();
            // A full collection runs after every frame, so finalizers can free the native memory
            // of Mats made during the frame.
            GC.Collect();
        }

        /// <summary>
        /// Converts a canvas-space crop into image pixels by dividing by the canvas-to-image scale
        /// on each axis. A 600-wide canvas over a 300-pixel image gives a scale of 2, so X 100 and
        /// width 200 become X 50 and width 100. The size is the full warped size that the crop is
        /// cut from, even while a crop is active.
        /// </summary>
        public void ViewSizeChange(double canvasWidth,double canvasHeight, OpenCvSharp.Rect cutData)
        {
            //실제 캔바스 크기 실재 피엑스 사이즈= 작은쪽 확대 큰쪽 축소
            double viewwidthDiv = canvasWidth / projectSizeWidth;
            double viewHeightDiv = canvasHeight / projectSizeHeight;

            //기기에 맞는 사이즈변환(캔버스 크기/비율(실재피엑스 계산이므로)
            lock (cutLock)
            {
                cutSizeData.X = (int)(cutData.X*(1/viewwidthDiv));
                cutSizeData.Y = (int)(cutData.Y * (1/viewHeightDiv));
                cutSizeData.Width = (int)(cutData.Width * (1/viewwidthDiv));
                cutSizeData.Height = (int)(cutData.Height * (1/viewHeightDiv));
                IsSizeChange = true;
            }
        }
        public void SetChangeBright(int brightvalue)
        {
            this.brightvalue = brightvalue;
        }
        /// <summary>
        /// Returns the last finished frame, which the capture thread does not write again.
        /// </summary>
        public Mat GetTopViewData()
        {
            return lastFrame;
        }

        /// <summary>
        /// Ends the loop and frees the camera once a running read has finished, so it is free when
        /// Release returns. Errors go to the console.
        /// </summary>
        public void Release()
        {
            try
            {
                Cv2.DestroyAllWindows();
                RunFlag = 0;
                lock (cameraLock)
                    Cam?.Release();
            }
            catch (Exception E) { Console.WriteLine(E.ToString()); }
        }
        /// <summary>
        /// Copies the last finished frame, converts it to a Bitmap, stamps 450 dpi metadata and
        /// writes it to filePath as a JPEG, then frees the bitmaps and the copy.
        /// </summary>
        public void ImageCapture(string filePath)
        {
            Mat TempMat = new Mat();
            lastFrame.CopyTo(TempMat);
            Bitmap SaveMat;
            using (Bitmap converted = TempMat.ToBitmap()) SaveMat = new Bitmap(converted);
            SaveMat.SetResolution(450, 450);

            string saveFileName = System.IO.Path.GetFileName(filePath);
            SaveMat.Save(filePath, ImageFormat.Jpeg);
            SaveMat.Dispose();
            TempMat.Release();
        }
    }
}
