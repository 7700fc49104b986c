/*
 * Shows a localized autofocus notice in a topmost window at the bottom-right corner of the work
 * area.
 */
using System.Windows;
using System.Windows.Threading;

namespace CameraModule.Popup
{
    public partial class AutoFoucsMessageView : Window
    {
        public AutoFoucsMessageView()
        {
            InitializeComponent();
            this.SetLocalization();
            this.Left = SystemParameters.WorkArea.Width - this.Width;
            this.Top = SystemParameters.WorkArea.Height - this.Height;
        }

        private void SetLocalization()
        {
            this.lblMessageHeader.Content = App.Localization.AutoFocus;
            this.lblPointHeight.Content = App.Localization.AutoFocusMoving;
        }

        /// <summary>
        /// Hides the window rather than closing it, so the same instance can be shown again.
        /// </summary>
        private void Btn_Hidden(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
