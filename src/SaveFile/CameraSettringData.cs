/*
 * Plain field containers for the JSON settings. CameraSettringData holds camera, view and window
 * state plus saved points, and CorrectionData holds correction points with brightness and gamma.
 * Newtonsoft.Json serializes their public fields, and the constructors set the defaults a freshly
 * written file starts from.
 */
using System.Collections.Generic;

using OpenCvSharp;

namespace CameraModule.SaveFile
{
    public class CameraSettringData
    {
        public List<OpenCvSharp.Point2f> SavePoint;

        public float Width;
        public float Height;

        public int CameraPeriod;
        public int CameraBright;
        public double CameraGamma;
        public int CameraIndex;
        public Point2f CenterPoint;
        public double TanThetaValue;
        public bool IsAutoFocus;

        public double WindowLeft;
        public double WindowTop;
        public double WindowWidth;
        public double WindowHeight;

        public bool GrayScaleMode;
        public bool LastCameraMonitoring;

        public CameraSettringData()
        {
            SavePoint = new List<Point2f>();

            // LoadFileInit cuts this 80 by 80 default down to the AppData size when it is larger.
            Width = 80;
            Height = 80;

            CameraPeriod = 30;
            CameraBright = 0;
            CameraIndex = 1;

            CenterPoint = new Point2f();
            TanThetaValue = 0;

            IsAutoFocus = false;

            CameraGamma = 1;

            WindowLeft = 0;
            WindowTop = 0;
            WindowWidth = 0;
            WindowHeight = 0;

            GrayScaleMode = false;
            LastCameraMonitoring = false;
        }
    }

    public class CorrectionData
    {
        public List<OpenCvSharp.Point2f> SavePoint;

        public int Bright;
        public double Gamma;

        public CorrectionData()
        {
            SavePoint = new List<Point2f>();

            Bright = 0;
            // Correction gamma starts at 1, as CameraGamma does.
            Gamma = 1;
        }
    }
}
