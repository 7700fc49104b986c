/*
 * Prepares the saved settings at startup. It loads the camera settings file into App.CameraData,
 * or, when the file is absent, creates its folder and writes the current App.CameraData. It then
 * points App.AppData.CalibrationPath at that file and saves the application info. It returns false
 * only when App.CameraData is null after the first step, and in that case the second step is
 * skipped.
 */
using System.IO;
using System.Windows;

namespace CameraModule.SaveFile
{
    public static class LoadFileInit
    {
        public static bool LoadFileInitData()
        {
            if (File.Exists(SaveFileJSON.SavePointPath))
            {
                SaveFileJSON.ReadPointFile();
            }
            else
            {
                if (Directory.Exists(Path.GetDirectoryName(SaveFileJSON.SavePointPath)) == true)
                {
                    SaveFileJSON.SavePointFile();
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SaveFileJSON.SavePointPath));
                    SaveFileJSON.SavePointFile();
                }
            }

            // This also catches a settings file holding the JSON literal null, which deserializes
            // to null.
            if (App.CameraData == null) return false;

            if (File.Exists(Appinfo.FilePath))
            {
                Appinfo.ReadInfoFile();

                // If either dimension exceeds the AppData size, both are replaced: a camera size
                // of 100 by 50 against an AppData size of 80 by 80 becomes 80 by 80.
                if (App.CameraData.Width > App.AppData.Width || App.CameraData.Height > App.AppData.Height)
                {
                    App.CameraData.Width = App.AppData.Width;
                    App.CameraData.Height = App.AppData.Height;
                }

                App.AppData.CalibrationPath = SaveFileJSON.SavePointPath;
                Appinfo.SaveInfoFile();
            }
            else
            {
                App.AppData.CalibrationPath = SaveFileJSON.SavePointPath;
        
                Appinfo.SaveInfoFile();
            }

            return true;
        }
    }
}
