/*
 * Edits the image send period in seconds, starting from the value passed to the constructor. The
 * up and down buttons step the value by one within 5–30, typed input is limited to digits, and
 * Apply accepts 3–30. On success Apply raises RefreshPeriodEvent with the period as the boxed
 * sender and closes the window. Cancel and the X button raise the same event with 999.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Controls.Primitives;

namespace CameraModule.Popup
{
    /// <summary>
    /// RefreshPeriodView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RefreshPeriodView : Window
    {
        public event EventHandler RefreshPeriodEvent;

        /// <summary>
        /// Written by the step buttons and read later by the dispatched text update.
        /// </summary>
        private int newPeriod;

        public RefreshPeriodView(int refreshPeriod)
        {
            InitializeComponent();

            txtPeriod.Text = refreshPeriod.ToString();

            SetLanguage();
        }

        private void SetLanguage()
        {
            lblMainTitle.Content = App.Localization.ImageSendPeriod;
            lblSubTitle.Content = App.Localization.ImageSendPeriodSub;
            lblSec.Content = App.Localization.Sec;

            btnApply.Content = App.Localization.Apply;
            btnCancel.Content = App.Localization.Cancel;
        }

        private void PeriodUp_Click(object sender, RoutedEventArgs e)
        {
            int refreshPeriod = 0;
            // Text that is not a number is ignored silently; going above 30 shows a warning and
            // leaves the text as it is, so 30 → 31 is refused.
            if (int.TryParse(txtPeriod.Text, out refreshPeriod))
            {
                refreshPeriod++;

                if(refreshPeriod > 30)
                {
                    MessageBox.Show(App.Localization.PeriodInputRangeMessage, App.Localization.Warning);
                    return;
                }
                else
                {
                    newPeriod = refreshPeriod;
                    SetNum();
                }
            }
        }

        private void PeriodDown_Click(object sender, RoutedEventArgs e)
        {
            int refreshPeriod = 0;
            if (int.TryParse(txtPeriod.Text, out refreshPeriod))
            { 
                // Stepping below 5 is refused with a warning, so 5 stays 5, although Apply accepts
                // a 3 or 4 typed by hand.
                refreshPeriod--;

                if (refreshPeriod < 5)
                {
                    MessageBox.Show(App.Localization.PeriodInputRangeMessage, App.Localization.Warning);
                    return;
                }
                else
                {
                    newPeriod = refreshPeriod;
                    SetNum();
                }
            }
        }


        private void SetNum()
        {
            // The new thread only posts back through the dispatcher, so the text changes after the
            // click handler has returned.
            Thread thread = new Thread(new ThreadStart(SetNumTh));
            thread.Start();
        }

        private void SetNumTh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                txtPeriod.Text = newPeriod.ToString();
            });
        }
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            int refreshPeriod = 0;

            if (int.TryParse(txtPeriod.Text, out refreshPeriod))
            {
                // Values out of range are clamped to the nearest bound and the dialog stays open,
                // so 45 becomes "30" and 1 becomes "3". Empty text, or digits too large for an
                // int, reach the else branch with the same warning.
                if(refreshPeriod > 30 || refreshPeriod < 3)
                {
                    MessageBox.Show(App.Localization.PeriodInputRangeMessage, App.Localization.Warning);
                    if(refreshPeriod > 30)
                    {
                        txtPeriod.Text = "30";
                    }
                    else
                    {
                        txtPeriod.Text = "3";
                    }
                    return;
                }
            }
            else
            {
                MessageBox.Show(App.Localization.PeriodInputRangeMessage, App.Localization.Warning);
                return;
            }

            // This parse cannot fail, because the same text passed TryParse above.
            RefreshPeriodEvent?.Invoke(int.Parse(txtPeriod.Text), null);
            Close();
        }

        private void txtPeriod_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                // Marks input as handled when its last character is not a digit, so WPF does not
                // insert it.
                if (!Char.IsDigit(e.Text, e.Text.Length - 1))
                    e.Handled = true;
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // 999 is sent instead of a period.
            RefreshPeriodEvent?.Invoke(999, null);
            Close();
        }

        private void MouseDownEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception exc)
            {
                // Just ignore this Exception
            }
        }
    }
}
