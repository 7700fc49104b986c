/*
 * Shows a live camera picture while the user adjusts brightness (0–255), gamma (0.1–3 in steps of
 * 0.1) and grayscale mode. Slider changes go to the running LiveTopView at once, and the checkbox
 * writes App.CameraData.GrayScaleMode directly, so the preview changes before anything is applied.
 * Apply and Cancel both release the stream and raise SetImageBrightEvent with the last received
 * frame, then close. Cancel sends 999 for both values and restores the grayscale mode that was set
 * when the dialog opened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media.Effects;

namespace CameraModule.Popup
{
    /// <summary>
    /// SettingImageView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingImageView : System.Windows.Window
    {
        public event EventHandler<SaveCameraSetEventArgs> SetImageBrightEvent;
        private LiveTopView streamTopView;
        /// <summary>
        /// Grayscale mode at open time; Cancel restores it, because the checkbox changes the shared
        /// setting immediately.
        /// </summary>
        private bool grayScalePresetInit = false;
        /// <summary>
        /// Last frame received; it is passed on in the event arguments and is null if no frame
        /// arrived before the dialog was left.
        /// </summary>
        private Mat _lastFrame;
        private int brightValue;
        private double gammaValue = 1.0;
        public SettingImageView()
        {
            InitializeComponent();

            // Each of these assignments can raise the ValueChanged handlers below.
            sldBright.Value = App.CameraData.CameraBright;
            sldGamma.Value = App.CameraData.CameraGamma;
            chkGrayScale.IsChecked = App.CameraData.GrayScaleMode;
            grayScalePresetInit = App.CameraData.GrayScaleMode;
            SetLanguage();

            streamTopView = new LiveTopView(App.RefeshDpi, 0, App.CameraData, false, false, null, true, false);

            streamTopView.StreamTopViewEvent -= StreamTopView_StreamTopViewEvent;
            streamTopView.StreamTopViewEvent += StreamTopView_StreamTopViewEvent;

            this.Closed += SettingImageView_Closed;
        }


        private void SetLanguage()
        {
            lblMainTitle.Content = App.Localization.ScreenSetting;
            lblSubTitle.Content = App.Localization.ScreenSettingSub;
            lblBrightSetting.Content = App.Localization.ContrastRangeSetting;
            lblGammaSetting.Content = App.Localization.GammaAdjustment;

            btnApply.Content = App.Localization.Apply;
            btnCancel.Content = App.Localization.Cancel;

            lblGrayScale.Content = App.Localization.GrayMode;
        }

        private void SettingImageView_Closed(object sender, EventArgs e)
        {
            Release();
        }

        private void StreamTopView_StreamTopViewEvent(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                try
                {
                    Mat stream = sender as Mat;
                    _lastFrame = stream;
                    PixelFormat pixelFormat = System.Windows.Media.PixelFormats.Bgr24;


                    // The bitmap format follows GrayScaleMode (Gray8 or Bgr24) and must match the
                    // Mat's channel count for the conversion to work; failures only reach the
                    // console.
                    if (App.CameraData.GrayScaleMode)
                    {
                        pixelFormat = System.Windows.Media.PixelFormats.Gray8;
                    }
                    WriteableBitmap wb = new WriteableBitmap(stream.Width, stream.Height, 96.0, 96.0, pixelFormat, null);
                    WriteableBitmapConverter.ToWriteableBitmap(stream, wb);
                    imgStramData.Source = wb;

                    // Within this class EnableControls is only ever called with true, from here.
                    if (sldBright.IsEnabled == false)
                    {
                        EnableControls(true);
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.ToString());
                }
            });
        }

        private void EnableControls(bool state)
        {
            btnApply.IsEnabled = state;
            btnCancel.IsEnabled = state;

            sldBright.IsEnabled = state;
            sldGamma.IsEnabled = state;

            btnClose.IsEnabled = state;
        }


        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Releases the stream before raising the event; the Closed handler calls Release
            // again, finds the field null, and does nothing.
            Release();
            SaveCameraSetEventArgs args = new SaveCameraSetEventArgs((int)sldBright.Value, sldGamma.Value, _lastFrame);
            SetImageBrightEvent?.Invoke(null, args);
            Close();
        }

        private void sldBright_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            brightValue = (int)e.NewValue;
            CurrentLabelText();
        }

        private void CurrentLabelText()
        {
            // The new thread only posts back to the dispatcher, so the update runs after this
            // handler returns and uses whatever brightValue holds by then.
            Thread thread = new Thread(new ThreadStart(CurrentLabelTextTh));
            thread.Start();
        }

        private void CurrentLabelTextTh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                // Returns when the named controls do not exist yet; the label is updated even
                // without a stream, and only the stream call needs one.
                if (lblSliderValue is null || sldBright is null)
                {
                    return;
                }
                else
                {
                    lblSliderValue.Content = brightValue.ToString();
                    if (streamTopView != null)
                    {
                        streamTopView.SetVvalueBright(brightValue);
                    }
                }
            });
        }

        private void SldGamma_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            gammaValue = e.NewValue;
            CurrentLabelTextGamma();
        }

        void CurrentLabelTextGamma()
        {
            Thread thread = new Thread(new ThreadStart(CurrentLabelTextGammaTh));
            thread.Start();
        }

        void CurrentLabelTextGammaTh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                // A missing stream also leaves the gamma label unchanged, unlike the brightness
                // path.
                if (sldBright is null || streamTopView is null)
                {
                    return;
                }
                else
                {
                    lblSliderGammaValue.Content = gammaValue.ToString();
                    streamTopView.SetValueGamma(gammaValue);
                }
            });
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Release();
            App.CameraData.GrayScaleMode = grayScalePresetInit;
            // Sends 999 for brightness and gamma but still passes the last frame.
            SaveCameraSetEventArgs args = new SaveCameraSetEventArgs(999, 999, _lastFrame);
            SetImageBrightEvent?.Invoke(null, args);
            Close();
        }

        public void Release()
        {
            // Runs through the dispatcher so it can be called from any thread; setting the field
            // to null turns later calls into no-ops.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                if (streamTopView != null)
                {
                    streamTopView.Release();
                    streamTopView = null;
                }
            });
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

        private void chkGrayScale_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox chk = sender as CheckBox;

                // Changes only the shared setting; the frame handler reads it on the next frame to
                // choose the bitmap format.
                if (chk.IsChecked.Value)
                {
                    App.CameraData.GrayScaleMode = true;
                }
                else
                {
                    App.CameraData.GrayScaleMode = false;
                }
            }
        }
    }
}
