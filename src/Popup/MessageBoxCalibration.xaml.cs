/*
 * Shows a localized warning that calibration is needed, with Yes and No buttons; either button
 * raises MessageBoxBtnEvent, Yes with a null sender and No with MessageBoxResult.No, and then
 * closes the window. The window is borderless and can be dragged by its background.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraModule.Popup
{
    /// <summary>
    /// MessageBoxCalibration.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MessageBoxCalibration : Window
    {
        public event EventHandler MessageBoxBtnEvent;

        public MessageBoxCalibration()
        {
            InitializeComponent();

            SetLanguage();
        }

        private void SetLanguage()
        {
            lblMaintitle.Content = App.Localization.Warning;

            txtCameraCalNeed.Text = App.Localization.CalibrationNeedMessage;

            btnApply.Content = App.Localization.Yes;
            btnCancel.Content = App.Localization.No;
        }

        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxBtnEvent?.Invoke(null,null);
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Raises the same event as Yes, with MessageBoxResult.No as the sender, so a subscriber
            // can tell a refusal apart.
            MessageBoxBtnEvent?.Invoke(MessageBoxResult.No, null);
            Close();
        }

        private void MouseDownEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is already released; that case is ignored.
                DragMove();
            }
            catch (Exception exc)
            {
                // Just ignore this Exception
            }
        }
    }
}
