/*
 * Holds process-wide settings as static fields, such as the camera data whose SavePoint and
 * CenterPoint drive the focus search. On startup it takes a named mutex so that only one instance
 * runs; a second instance shuts down at once.
 */
using CameraModule.Localization;
using CameraModule.SaveFile;
using OpenCvSharp;
using System.Threading;
using System.Windows;

namespace CameraModule
{

    public partial class App : Application
    {
        public static CameraSettringData CameraData = new CameraSettringData();
        public static CorrectionData CorrectionDatainfo = new CorrectionData();
        public static AppinfoData AppData = new AppinfoData();

        public static string ProgramLanguage = "ko";
        public static LocalizationLanguage Localization;

        /// <summary>
        /// Shared flag readable from anywhere through App.
        /// </summary>
        public static bool IsTwoPointDecision = false;

        public static int ViewImageSize = 1000;

        public static int ProcessID = 0;
        public static Mat Matrix = new Mat();
        public static Mat Coeffs = new Mat();

        public static int RefeshDpi = 400;

        public static bool isTcpUse = true;

        /// <summary>
        /// Held as a field so the named mutex stays referenced, and owned, while this instance
        /// runs.
        /// </summary>
        Mutex mutex;
        protected override void OnStartup(StartupEventArgs e)
        {
            string appName = "Project_CodeName"; //임의의 이름           
            bool createdNew;

            try
            {
                // createdNew is false when another process already created the name, and
                // base.OnStartup is then skipped.
                mutex = new Mutex(true, appName, out createdNew);
                if (createdNew)
                {
                    base.OnStartup(e);
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            catch
            {
                // Any failure creating the mutex also ends the application.
                Application.Current.Shutdown();
            }
        }
    }
}
