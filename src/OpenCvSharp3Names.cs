/*
 * The module is written against OpenCvSharp3; OpenCvSharp4 renamed these types and nothing else
 * about them, so the old names are mapped here.
 */
global using CaptureProperty = OpenCvSharp.VideoCaptureProperties;
global using CriteriaType = OpenCvSharp.CriteriaTypes;
global using MatOfPoint2f = OpenCvSharp.Mat<OpenCvSharp.Point2f>;
global using MatOfPoint3f = OpenCvSharp.Mat<OpenCvSharp.Point3f>;
