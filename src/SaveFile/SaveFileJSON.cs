/*
 * Reads and writes the persisted data. Camera settings and correction points are stored as JSON
 * through Newtonsoft.Json, and a camera matrix with its coefficients through OpenCV FileStorage.
 * The JSON readers replace the shared App.CameraData or App.CorrectionDatainfo objects, and the
 * savers serialize those same objects, so a save writes whatever the rest of the program has put
 * there. The savers report failure as false instead of throwing, while the readers let file and
 * parse exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;

using Newtonsoft.Json;
using OpenCvSharp;

namespace CameraModule.SaveFile
{
    public class SaveFileJSON
    {
        /// <summary>
        /// Camera settings live in a LaserData folder under the user's local application data; the
        /// correction and calibration files sit beside the executable.
        /// </summary>
        public static string SavePointPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\LaserData" + @"\SavePoint.info";
        public  static string oldSavePointPath = Path.GetTempPath() + "LaserData" + @"\SavePoint.info";
        public static string SaveCorrectionPath =  AppDomain.CurrentDomain.BaseDirectory + @"\Correction.info";
        public static string CalibrationPath = AppDomain.CurrentDomain.BaseDirectory + @"\Calibration.info";

        public static void ReadPointFile()
        {
            using (StreamReader r = new StreamReader(SavePointPath))
            {
                string json = r.ReadToEnd();
                App.CameraData = JsonConvert.DeserializeObject<CameraSettringData>(json);
            }
        }

        /// <summary>
        /// Returns only the SavePoint list from the camera settings file and leaves App.CameraData
        /// unchanged.
        /// </summary>
        public static List<Point2f> ReadPointCalFile()
        {
            List<Point2f> svpoint = null;


            using (StreamReader r = new StreamReader(SavePointPath))
            {
                string json = r.ReadToEnd();
                svpoint = JsonConvert.DeserializeObject<CameraSettringData>(json).SavePoint;
            }
            return svpoint;
        }

        public static void ReadCorrectionFile()
        {
            using (StreamReader r = new StreamReader(SaveCorrectionPath))
            {
                string json = r.ReadToEnd();
                App.CorrectionDatainfo = JsonConvert.DeserializeObject<CorrectionData>(json);
            }
        }

        public static bool SavePointFile()
        {
            try
            {
                string jsondata = JsonConvert.SerializeObject(App.CameraData);
                // WriteAllText throws when the LaserData folder does not exist, which makes this
                // return false; LoadFileInit creates the folder before its first save.
                File.WriteAllText(SavePointPath, jsondata);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SaveCorrectionFile()
        {
            try
            {
                string jsondata = JsonConvert.SerializeObject(App.CorrectionDatainfo);
                File.WriteAllText(SaveCorrectionPath, jsondata);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        #region Calibration Data Save or Read
        /// <summary>
        /// Both matrix methods use the keys Matrix and Coeffs, so renaming one needs the same
        /// change in save and read. Release closes the storage so the written data is complete.
        /// </summary>
        public static bool MatrixDataSave(Mat matrix,Mat coeffs)
        {
            FileStorage fs = new FileStorage();

            fs.Open(CalibrationPath, FileStorage.Modes.Write);

            if (fs.IsOpened())
            {
                fs.Write("Matrix", matrix);
                fs.Write("Coeffs", coeffs);

                fs.Release();

                return true;
            }
            return false;
        }

        public static bool ReadMatrixData(out Mat matrix, out Mat coeffs)
        {
            FileStorage fs = new FileStorage();

            fs.Open(CalibrationPath, FileStorage.Modes.Read);

            if (fs.IsOpened())
            {
                Mat readmatrix = (Mat)fs["Matrix"];
                Mat readcoeffs = (Mat)fs["Coeffs"];

                matrix = readmatrix;
                coeffs = readcoeffs;

                fs.Release();

                return true;
            }
            // On failure both outputs are null, so callers must check the return value before
            // using them.
            matrix = null;
            coeffs = null;

            return false;
        }

        #endregion


    }
}
