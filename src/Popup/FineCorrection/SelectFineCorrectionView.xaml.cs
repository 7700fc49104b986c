/*
 * Lets the operator pick a fine-correction screen (picture centre or working range), one at a
 * time, or ask for an autofocus calibration. The screens close themselves, so their Closed event
 * releases their camera. The X closes an open screen; closing the selector itself is left to
 * MainWindow, which handles SelectCorrectionCloseEvent.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CameraModule.Popup.FineCorrection
{
    public partial class SelectFineCorrectionView : Window
    {
        public event EventHandler SelectCorrectionCloseEvent;
        public event EventHandler AutoFocusCalibrationEvent;

        /// <summary>
        /// The open screen, or null when none is open.
        /// </summary>
        private Window m_CorrectionView;

        public SelectFineCorrectionView()
        {
            InitializeComponent();
            SetLocalization();
        }

        private void SetLocalization()
        {
            lblTitle.Content = App.Localization.CalibrationTitle;
            btnCameraCenter.Content = App.Localization.CameraView;
            btnCameraRange.Content = App.Localization.CameraShootingRange;
            btnAutoFocusCalibration.Content = App.Localization.PointCalibration;
        }

        private void btnCameraCenter_Click(object sender, RoutedEventArgs e)
        {
            if (m_CorrectionView == null)
            {
                var view = new CameraCenterSettingView();
                ShowCorrectionView(view, view.Release);
            }
        }

        private void btnCameraRange_Click(object sender, RoutedEventArgs e)
        {
            if (m_CorrectionView == null)
            {
                var view = new CameraRangeSettingView();
                ShowCorrectionView(view, view.Release);
            }
        }

        /// <summary>
        /// The screens raise nothing when they close, and the range screen's X keeps its camera,
        /// so the camera is released once the screen has closed.
        /// </summary>
        private void ShowCorrectionView(Window view, Action release)
        {
            m_CorrectionView = view;
            view.Closed += (s, e) =>
            {
                release();
                m_CorrectionView = null;
            };
            view.Show();
        }

        private void btnAutoFocusCalibration_Click(object sender, RoutedEventArgs e)
        {
            AutoFocusCalibrationEvent?.Invoke(null, null);
        }

        private void Close_Button(object sender, RoutedEventArgs e)
        {
            // An open screen is closed first, so that its Closed handler releases its camera.
            m_CorrectionView?.Close();
            SelectCorrectionCloseEvent?.Invoke(null, null);
        }

        private void WpfWindowMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws once the button is up; that case is ignored.
            try
            {
                DragMove();
            }
            catch (Exception)
            {
            }
        }
    }
}
