/*
 * Defines the shared set of interface strings that each language class fills in, so code showing a
 * label or message can read one property whatever language was chosen. It holds data only: there
 * is no logic, validation or change notification, and every property is a public auto-property
 * with a public setter.
 */
namespace CameraModule.Localization
{
    /// <summary>
    /// The class is not abstract and declares no constructor, so an instance made directly has
    /// every property null; usable text comes only from a subclass constructor such as the Korean
    /// or English one.
    /// </summary>
    public class LocalizationLanguage
    {
        /// <summary>
        /// Adding a string means adding a property here and assigning it in both language
        /// constructors; the compiler does not require the assignments, so a missing one only shows
        /// up as null at run time.
        /// </summary>
        public string CalibrationTitle { get; set; }
        public string CalNeedSubTitle { get; set; }
        public string CalibrationSubTitle { get; set; }
        public string CameraSelect { get; set; }
        public string CalibrationStart { get; set; }
        public string CalibrationStop { get; set; }
        public string Before { get; set; }
        public string Next { get; set; }
        public string CalibrationCancel { get; set; }
        public string CalibrationStep1 { get; set; }
        public string NonContectRectangle { get; set; }
        public string CalibrationStep2 { get; set; }
        public string CalibrationStep3 { get; set; }
        public string CalibrationComplate { get; set; }
        public string CameraChangeTitle { get; set; }
        public string CameraChangeSubTitle { get; set; }
        public string NoCameraConnect { get; set; }
        public string Apply { get; set; }
        public string Cancel { get; set; }
        public string Warning { get; set; }
        public string Complate { get; set; }
        public string Yes { get; set; }
        public string No { get; set; }
        public string Close { get; set; }
        public string Hidden { get; set; }
        public string CalibrationNeedMessage { get; set; }
        public string PointHeightAdjustment { get; set; }
        public string PointCalibrationMessage { get; set; }
        public string AutoFocusMoving { get; set; }
        public string AutoFocus { get; set; }
        public string ImageSendPeriod { get; set; }
        public string ImageSendPeriodSub { get; set; }
        public string InputRange { get; set; }
        public string Sec { get; set; }
        public string ScreenSetting { get; set; }
        public string ScreenSettingSub { get; set; }
        public string ContrastRangeSetting { get; set; }
        public string CameraShootingRange { get; set; }
        public string CameraShootingRangeSub { get; set; }
        /// <summary>
        /// CameraShootingMax1 and CameraShootingMax2 form one sentence in two pieces, a prefix and
        /// a suffix, so each language can place the size value where its grammar needs it.
        /// </summary>
        public string CameraShootingMax1 { get; set; }
        public string CameraShootingMax2 { get; set; }
        public string CameraUnit { get; set; }
        public string CameraShootingChangeRange { get; set; }
        public string CorrectionCalibration { get; set; }
        public string CorrectionCalibrationSub { get; set; }
        public string ImageCutting { get; set; }
        public string ContrastAdjustment { get; set; }
        public string GammaAdjustment { get; set; }
        public string Capture { get; set; }
        public string CorrectionCalibrationCapture { get; set; }
        public string CorrectionCalibrationCaptureSub { get; set; }
        public string Refresh { get; set; }
        public string PointCalibration { get; set; }
        public string CameraView { get; set; }
        public string CameraViewSub { get; set; }
        public string RaserBright { get; set; }
        public string NotAutoFocusManualFocus { get; set; }
        public string PeriodInputRangeMessage { get; set; }
        public string SettingWidthValueMaxSettingMessage { get; set; }
        public string SettingWidhtZero { get; set; }
        public string CameraSelectNotOK { get; set; }
        public string GrayMode { get; set; }
        /// <summary>
        /// Because the setters are public, any holder of an instance can replace a text after
        /// construction, and every reader sharing that instance then sees the new value.
        /// </summary>
        public string PleaseWait { get; set; }
    }
}
