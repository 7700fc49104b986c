/*
 * Supplies the English interface text by assigning every text property of the shared language base
 * class in its constructor, matching the Korean class property for property. The class has no
 * access modifier, so it is internal and can only be created from within this assembly, unlike the
 * public Korean class. The strings are fixed in code; no resource file or culture lookup is
 * involved.
 */
using System;

namespace CameraModule.Localization
{
    class LocalizationEng : LocalizationLanguage
    {
        /// <summary>
        /// Each line sets one property of the base class, and the set must stay complete, because a
        /// skipped property keeps its default of null.
        /// </summary>
        public LocalizationEng()
        {
            CalibrationTitle = "Camera Calibration";
            CalNeedSubTitle = "Camera calibration required.";
            CalibrationSubTitle = "Proceed Camera calibration.";
            // Unlike in Korean, the camera selection label and the camera change title get
            // different English texts here, which is why they are kept as two properties.
            CameraSelect = "Built-In Camera";
            CalibrationStart = "Start Calibration";
            CalibrationStop = "Cancel";
            Before = "Back";
            Next = "Next";
            CalibrationCancel = "Do you want to cancel?";
            CalibrationStep1 = "1. Check if the square is displayed on the screen.\r\n2. When the square is displayed, click the Next button.";
            NonContectRectangle = "No square detected";
            CalibrationStep2 = "1. Check if the 4 red lines are positioned exactly on the each corner of the marked rectangle. \r\n2. If any of the red lines are off the corner, move it onto the corner by using mouse or keyboard arrow keys.";
            CalibrationStep3 = "1. Check that the marked area on the screen matches the red border.\r\n2. If the area does not match, press the Back button and perform the adjustment again. If it is correct, press the Done? button.";
            CalibrationComplate = "Calibration completed";
            NoCameraConnect = "Can't find connected camera. Please connect and try again.";
            CameraChangeTitle = "Camera Selection";
            CameraChangeSubTitle = "Select the camera built in the laser marking machine below.";
            Apply = "OK";
            Cancel = "Cancel";
            Warning = "Camera";
            Complate = "Completed";
            Yes = "Yes";
            No = "No";
            Close = "Close";
            Hidden = "hide";
            CalibrationNeedMessage = "Camera calibration has not been performed.\r\n Do you want to perform camera calibration?";
            PointHeightAdjustment = "Laser is out of focus.";
            PointCalibrationMessage = "Auto focus calibration is in process now.";
            AutoFocusMoving = "Auto-focusing in progress";
            AutoFocus = "Auto-focusing";
            ImageSendPeriod = "Auto Image Refresh Interval";
            ImageSendPeriodSub = "Set the camera image refresh interval.";
            // The second counts given here and in PeriodInputRangeMessage are plain text; nothing
            // in this class checks an entered interval against them.
            InputRange = "Input Range (3 to 30 seconds)";
            Sec = "second(s)";
            ScreenSetting = "Image Adjustment";
            ScreenSettingSub = "Adjust the camera image to your desired quality.";
            ContrastRangeSetting = "Contrast";
            CameraShootingRange = "Camera Image Size";
            CameraShootingRangeSub = "Set the size of the camera image displayed on the program screen.";
            // English puts the size at the end of this sentence, so the suffix assigned next holds
            // only a single space, where the Korean suffix carries the closing words.
            CameraShootingMax1 = "Maximum Image Size:";
            CameraShootingMax2 = " ";
            CameraUnit = "(Unit: mm)";
            CameraShootingChangeRange = "Enter your desired camera image size in milimeter below.";
            CorrectionCalibration = "Calibration Laser Correction";
            CorrectionCalibrationSub = "Perform calibration Laser correction using the camera.";
            ImageCutting = "Cut";
            ContrastAdjustment = "Contrast";
            GammaAdjustment = "Gamma";
            Capture = "Capture";
            CorrectionCalibrationCapture = "Correction capture";
            CorrectionCalibrationCaptureSub = "Perform  correction capture using the camera.";
            Refresh = "Reload";
            PointCalibration = "Auto Focus Calibration";
            CameraView = "Camera Viewer";
            CameraViewSub = "Shows the Camera Image.";
            RaserBright = "Laser Brightness";
            // Message text without \r\n stays on one line, whereas the Korean version of this
            // message breaks after its first sentence.
            NotAutoFocusManualFocus = "Auto focus failed. Manual focusing is required.";
            PeriodInputRangeMessage = "The input range is 5 to 30 seconds.";
            SettingWidthValueMaxSettingMessage = "The set width value is larger than the maximum set value.";
            SettingWidhtZero = "The width you set must be greater than 0.";
            CameraSelectNotOK = "The camera setting is incorrect. Please change the settings in the camera setting window.";
            GrayMode = "GrayScale";
            PleaseWait = "Please wait.....";
        }
    }
}
