/*
 * Lets the user edit the camera's shooting width and height against the maximum held in
 * App.AppData. The constructor shows that maximum alongside the current App.CameraData values.
 * Apply validates both values, writes them back, saves through SaveFileJSON.SavePointFile, raises
 * SetApplayTerritoryEvent and closes. Close and Cancel raise the same event without saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CameraModule.SaveFile;

namespace CameraModule.Popup
{
    public partial class TerritorySizeView : Window
    {
        /// <summary>
        /// Raised with a null sender and null arguments after both apply and cancel, so handlers
        /// cannot tell which one happened.
        /// </summary>
        public event EventHandler SetApplayTerritoryEvent;

        public TerritorySizeView()
        {
            InitializeComponent();
            this.SetLocalization();

            lblWidthSizeView.Content = App.AppData.Width;
            lblHeightSizeView.Content = App.AppData.Height;
            txtWidth.Text = App.CameraData.Width.ToString();
            txtHeight.Text = App.CameraData.Height.ToString();
        }

        private void SetLocalization()
        {
            this.lblMainTitle.Content = App.Localization.CameraShootingRange;
            this.lblSubTitle.Content = App.Localization.CameraShootingRangeSub;
            this.lblShootRange1.Content = App.Localization.CameraShootingMax1;
            this.lblShootRange2.Content = App.Localization.CameraShootingMax2;
            this.lblUnit2.Content = App.Localization.CameraUnit;
            this.lblChnageRange.Content = App.Localization.CameraShootingChangeRange;
            this.btnApply.Content = App.Localization.Apply;
            this.btnCancel.Content = App.Localization.Cancel;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Each value must parse and lie between 1 and its maximum. The first failure shows a
            // message and returns with nothing changed. With a maximum width of 1920, the inputs
            // 2000, 0 and an empty box are rejected, and 1920 passes.
            int width = 0,height = 0;

            if (int.TryParse(this.txtWidth.Text,out width))
            {
                if(width > App.AppData.Width)
                {
                    MessageBox.Show(App.Localization.SettingWidthValueMaxSettingMessage);
                    return;
                }
                else if(width <= 0)
                {
                    MessageBox.Show(App.Localization.SettingWidhtZero);
                    return;
                }
            }
            else
            {
                MessageBox.Show(App.Localization.SettingWidhtZero);
                return;
            }

            if (int.TryParse(this.txtHeight.Text,out height))
            {
                if(height > App.AppData.Height)
                {
                    MessageBox.Show(App.Localization.SettingWidthValueMaxSettingMessage);
                    return;
                }
                else if(height <= 0)
                {
                    MessageBox.Show(App.Localization.SettingWidhtZero);
                    return;
                }
            }
            else
            {
                MessageBox.Show(App.Localization.SettingWidhtZero);
                return;
            }

            // The values are stored only after both pass, and saved before the event fires, so
            // handlers read persisted values.
            App.CameraData.Width = width;
            App.CameraData.Height = height;
            SaveFileJSON.SavePointFile();
            this.SetApplayTerritoryEvent?.Invoke(null, null);
            this.Close();
        }

        private void TerritorySize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The window has no title bar, so this lets it be dragged. Any exception from
                // DragMove is ignored.
                this.DragMove();
            }
            catch (Exception) { }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.SetApplayTerritoryEvent?.Invoke(null, null);
            this.Close();
        }

        private void textbox_key_Number_editing(object sender, TextCompositionEventArgs e)
        {
            // On the UI thread, Invoke runs the delegate immediately, so Handled is set in time.
            // Input whose last character is not a digit is blocked.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                if (!char.IsDigit(e.Text, e.Text.Length - 1))
                {
                    e.Handled = true;
                }
            }));
        }
    }
}
