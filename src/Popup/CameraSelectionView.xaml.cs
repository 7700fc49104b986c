/*
 * Lists the DirectShow video input devices in a combo box, renames generic "PC Camera" entries,
 * and shows a live preview of the selected device. Choosing an entry stores its index in
 * App.CameraData, releases any running LiveTopView and starts a new one. The combo and buttons
 * stay disabled until that stream delivers its first frame. Apply, the X button and Cancel all
 * release the stream before raising CameraSelectionEvent and closing, and the Closed handler
 * releases it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using OpenCvSharp.Extensions;
using DirectShowLib;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media;

namespace CameraModule.Popup
{
    /// <summary>
    /// CameraSelectionView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraSelectionView : Window
    {
        /// <summary>
        /// Raised once when the dialog is left through a button or closes for want of a device; the
        /// result travels in the sender as a boxed int, and the EventArgs is always null.
        /// </summary>
        public event EventHandler CameraSelectionEvent;


        /// <summary>
        /// Display names in DirectShow enumeration order; entries are renamed in place and never
        /// reordered, so a combo index is also a device index.
        /// </summary>
        List<string> cameraDeviceList;
        private LiveTopView streamTopView;

        public CameraSelectionView()
        {
            InitializeComponent();

            SetLanguage();

            cameraDeviceList = new List<string>();

            GetVideoInputDevice();

            cmbCameraList.ItemsSource = cameraDeviceList;

            this.Loaded += (sender, e) =>
            {
                // Uses the stored index when it is in range, otherwise the first device, and
                // closes with a message, reporting 999 as Cancel does, when no device exists;
                // moving SelectedIndex away from -1 fires SelectionChanged, which starts the
                // preview.
                if (cameraDeviceList.Count > App.CameraData.CameraIndex)
                {
                    cmbCameraList.SelectedIndex = App.CameraData.CameraIndex;
                }
                else
                {
                    if (cameraDeviceList.Count != 0)
                    {
                        cmbCameraList.SelectedIndex = 0;
                    }
                    else
                    {
                        if (cameraDeviceList.Count == 0)
                        {
                            System.Windows.MessageBox.Show(App.Localization.NoCameraConnect);
                            CameraSelectionEvent?.Invoke(999, null);
                            Close();
                        }
                    }
                }

            };

            this.Closed += (sender, e) =>
            {
                CameraRelease();
            };
        }

        private void SetLanguage()
        {
            lblTitle.Content = App.Localization.CameraChangeTitle;
            lblSubTitle.Content = App.Localization.CameraChangeSubTitle;

            lblCameraSelect.Content = App.Localization.CameraSelect;

            btnApply.Content = App.Localization.Apply;
            btnCancel.Content = App.Localization.Cancel;
        }

        private void GetVideoInputDevice()
        {
            int pcCameraCount = 0;
            // Counts devices that report the generic name "PC Camera", so the next loop knows
            // whether they must be told apart.
            foreach ( var device in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
            {
                cameraDeviceList.Add(device.Name);

                if(device.Name =="PC Camera")
                {
                    pcCameraCount++;
                }
            }


            int cameraNumber = 1;
            // One generic device becomes "Camera for " plus the model name, or "Camera for Laser"
            // when the model name is empty; two or more are numbered in order, so three give
            // "Camera1", "Camera2", "Camera3"; with none, nothing changes.
            for (int i = 0; i < cameraDeviceList.Count; i++)
            {
                if (pcCameraCount == 1)
                {
                    if (cameraDeviceList[i] == "PC Camera")
                    {
                        if (App.AppData.ModelName != "")
                        {
                            cameraDeviceList[i] = "Camera for " + App.AppData.ModelName;
                        }
                        else
                        {
                            cameraDeviceList[i] = "Camera for Laser";
                        }
                    }
                }
                else
                {
                    if(cameraDeviceList[i] == "PC Camera")
                    {
                        cameraDeviceList[i] = "Camera" + cameraNumber.ToString();
                        cameraNumber++;
                    }
                }
            }
        }

        private void SetCamera()
        {
            // Builds a stream only when none is running; it is given App.CameraData, whose
            // CameraIndex the selection handler has just set. Removing the handler before adding
            // it keeps it attached exactly once.
            if (streamTopView == null)
            {
                streamTopView = new LiveTopView(App.RefeshDpi, 0, App.CameraData, false, false, null, false, false);

                streamTopView.StreamTopViewEvent -= StreamTopView_StreamTopViewEvent;
                streamTopView.StreamTopViewEvent += StreamTopView_StreamTopViewEvent;
            }
        }


        public void CameraRelease()
        {
            if (streamTopView != null)
            {
                streamTopView.Release();
                streamTopView = null;
            }
        }
        private void StreamTopView_StreamTopViewEvent(object sender, EventArgs e)
        {
            // Marshals each frame onto the UI thread and copies the Mat into a new 96-dpi Bgr24
            // bitmap. The first frame after a switch re-enables the controls, and any failure,
            // including a sender that is not a Mat, only reaches the console.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                try
                {
                    OpenCvSharp.Mat stream = sender as OpenCvSharp.Mat;
                    WriteableBitmap wb = new WriteableBitmap(stream.Width, stream.Height, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null);
                    WriteableBitmapConverter.ToWriteableBitmap(stream,wb);
                    imgStreamData.Source = wb;
                    if (cmbCameraList.IsEnabled == false)
                    {
                        EnableControls(true);
                    }
                }
                catch(Exception exc)
                {
                    Console.WriteLine(exc.ToString());
                }
            });
        }



        private void EnableControls(bool state)
        {
            cmbCameraList.IsEnabled = state;
            btnApply.IsEnabled = state;
            btnCancel.IsEnabled = state;
        }
        private void CmbCameraList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index must be stored before SetCamera reads App.CameraData; the old stream is
            // released first, with a 50 ms pause on the UI thread.
            App.CameraData.CameraIndex = cmbCameraList.SelectedIndex;
            if (streamTopView != null)
            {
                CameraRelease();
                Thread.Sleep(50);
            }
            EnableControls(false);

            SetCamera();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            CameraRelease();
            // 999 is sent instead of a device index.
            CameraSelectionEvent?.Invoke(999, null);
            Close();
        }

        /// <summary>
        /// The title-bar X button is also wired here, so closing that way applies the current
        /// selection.
        /// </summary>
        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            CameraRelease();
            CameraSelectionEvent?.Invoke(cmbCameraList.SelectedIndex, null);
            Close();
        }

        private void MouseDownEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove lets the borderless window be moved; it throws if the left button is
                // already released, and that exception is ignored.
                DragMove();
            }
            catch (Exception exc)
            {
                // Just ignore this Exception
            }
        }
    }
}
