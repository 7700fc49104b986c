/*
 * Shows a localized warning in a topmost window at the bottom-right of the work area, offering
 * either dismissal or an autofocus action through AutoFocusEvent. Both paths hide the window and
 * clear App.IsTwoPointDecision.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace CameraModule.Popup
{
    public partial class TwoPointCheckMessageView : Window
    {
        /// <summary>
        /// Raised with a null sender and null arguments only from the autofocus button, not on
        /// dismissal.
        /// </summary>
        public event EventHandler AutoFocusEvent;

        public TwoPointCheckMessageView()
        {
            InitializeComponent();
            this.SetLocalization();
            // Uses the Width and Height set in XAML, so the window sits flush against the right
            // and bottom edges of the work area wherever the taskbar is docked.
            this.Left = SystemParameters.WorkArea.Right - this.Width;
            this.Top = SystemParameters.WorkArea.Bottom - this.Height;

        }

        private void SetLocalization()
        {
            this.lblAutoFocus.Content = App.Localization.PointHeightAdjustment;
            this.lblMessageHeader.Content = App.Localization.Warning;
            this.btnAutoFocus.Content = App.Localization.AutoFocus;
        }

        private void Btn_Hidden(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            App.IsTwoPointDecision = false;
        }

        private void btnAutoFocus_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            App.IsTwoPointDecision = false;
            this.AutoFocusEvent?.Invoke(null, null);
        }
    }
}
