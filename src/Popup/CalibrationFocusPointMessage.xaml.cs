/*
 * Shows a localized focus-point calibration notice and a wait message, centered on screen.
 */
using System.Windows;
using System.Windows.Threading;

namespace CameraModule.Popup
{
    public partial class CalibrationFocusPointMessage : Window
    {
        /// <summary>
        /// The window has no close control, so it stays open until the code that opened it closes
        /// or hides it.
        /// </summary>
        public CalibrationFocusPointMessage()
        {
            InitializeComponent();
            this.SetLocalization();
        }

        private void SetLocalization()
        {
            this.lblFocusCalibration.Text = App.Localization.PointCalibrationMessage;
            this.lblMessageHeader.Content = App.Localization.PointCalibration;
            this.lblWait.Content = App.Localization.PleaseWait;
        }

    }
}
