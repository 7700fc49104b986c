/*
 * Defines event argument classes that carry camera, calibration, motion and messaging data between
 * the module and its listeners. Most just store their constructor arguments behind read-write
 * properties and hold Mats, lists and arrays by reference. Two classes transform their input:
 * MoveZEventArgs rescales the height and TcpReadDataEventArgs splits the received text.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace CameraModule
{
    public class MoveZEventArgs : EventArgs
    {
        bool isUp = false;
        float zHeight = 0.0f;

        public bool IsUp { get => isUp; set => isUp = value; }
        public float ZHeight { get => zHeight; set => zHeight = value; }
        /// <summary>
        /// The height is rounded to two decimals, multiplied by 10 and truncated to a whole number
        /// before being stored as a float. For example, 1.237 becomes 1.24, then 12.4, then 12, so
        /// precision below a tenth of the input is lost.
        /// </summary>
        public MoveZEventArgs(bool isUpValue,float zHeightValue)
        {

            IsUp = isUpValue;
            ZHeight = (int)(Math.Round(zHeightValue,2)*10.0f);
        } 
    }
    public class OneCheckResultArgs : EventArgs
    {
        bool isTwoPoint = false;
        bool isRun = false;

        public bool IsTwoPoint { get => isTwoPoint; set => isTwoPoint = value; }
        public bool IsRun { get => isRun; set => isRun = value; }

        public OneCheckResultArgs(bool TwoPoint,bool run)
        {
            IsTwoPoint = TwoPoint;
            IsRun = run;
        }
    }
    public class CalibrationSettingEventArgs : EventArgs
    {
        private Mat matrix;
        private Mat coeffs;

        public OpenCvSharp.Mat Matrix { get => matrix; set => matrix = value; }
        public OpenCvSharp.Mat Coeffs { get => coeffs; set => coeffs = value; }

        /// <summary>
        /// Both properties keep the caller's Mat objects, so releasing them elsewhere also affects
        /// this payload.
        /// </summary>
        public CalibrationSettingEventArgs(Mat matrix, Mat coeffs)
        {
            Matrix = matrix;
            Coeffs = coeffs;
        }
    }
    public class PointEventArgs : EventArgs
    {
        private Mat cameraImage;
        private Point2f[] rectPoint;


        public OpenCvSharp.Mat CameraImage { get => cameraImage; set => cameraImage = value; }
        public OpenCvSharp.Point2f[] RectPoint { get => rectPoint; set => rectPoint = value; }

        public PointEventArgs(Mat Image, Point2f[] points)
        {
            CameraImage = Image;
            RectPoint = points;
        }
    }
    public class CreateRectEventArgs : EventArgs
    {
        private Mat cameraImage;
        private List<OpenCvSharp.Point> rectPoint;
        private int width = 0;
        private int height = 0;


        public OpenCvSharp.Mat CameraImage { get => cameraImage; set => cameraImage = value; }
        public List<OpenCvSharp.Point> RectPoint { get => rectPoint; set => rectPoint = value; }
        public int Width { get => width; set => width = value; }
        public int Height { get => height; set => height = value; }

        /// <summary>
        /// Width and Height are passed separately and are not derived from the point list.
        /// </summary>
        public CreateRectEventArgs(Mat Image, List<OpenCvSharp.Point> rect, int w, int h)
        {
            CameraImage = Image;
            RectPoint = rect;
            Width = w;
            Height = h;
        }
    }
    public class TcpReadDataEventArgs:EventArgs
    {
        private string readWParam = string.Empty;
        private string readLParam = string.Empty;

        public string wParam { get => readWParam; set => readWParam = value; }
        public string lParam { get => readLParam; set => readLParam = value; }

        /// <summary>
        /// The first four characters become wParam and the rest become lParam, so "0012ABC" gives
        /// "0012" and "ABC". Exactly four characters leave lParam empty. Fewer than four make
        /// Substring throw ArgumentOutOfRangeException, and null throws NullReferenceException.
        /// </summary>
        public TcpReadDataEventArgs(string readData)
        {
            wParam = readData.Substring(0, 4);
            lParam = readData.Substring(4);
        }
    }
    public class BrightRaserSettingEventArgs : EventArgs
    {
        private int width = 0;
        private int pointCount = 0;


        public int Width { get => width; set => width = value; }
        public int PointCount { get => pointCount; set => pointCount = value; }

        public BrightRaserSettingEventArgs( int wd,int pointCount)
        {
            Width = wd;
            PointCount = pointCount;
        }
    }
    public class SaveCameraSetEventArgs:EventArgs
    {
        private int bright = 0;
        private double gammaValue = 0;
        private Mat lastData;



        public int Bright { get => bright; set => bright = value; }
        public double Gamma { get => gammaValue; set => gammaValue = value; }
        public Mat LastData { get => lastData; set => lastData = value; }

        /// <summary>
        /// LastData keeps the passed Mat as it is, and null is accepted.
        /// </summary>
        public SaveCameraSetEventArgs(int bright,double gamma, Mat lastData)
        {
            Bright = bright;
            Gamma = gamma;
            LastData = lastData;
        }
    }
    public class SendMessageEvent:EventArgs
    {
        private string message = string.Empty;
        private uint sendLParam = 0;
        private int sleeptime = 0;
        /// <summary>
        /// Not set by the constructor, so LastData stays null until it is assigned.
        /// </summary>
        private Mat lastData;


        public string wParam { get => message; set => message = value; }
        public uint lParam { get => sendLParam; set => sendLParam = value; }
        public int Sleep { get => sleeptime; set => sleeptime = value; }
        public Mat LastData { get => lastData; set => lastData = value; }

        /// <summary>
        /// Sleep defaults to 0 when omitted, and lParam is unsigned, so a negative value needs an
        /// explicit cast.
        /// </summary>
        public SendMessageEvent(string wparam,uint lparam,int sleep = 0)
        {
            wParam = wparam;
            lParam = lparam;
            Sleep = sleep;
        }
    }

}
