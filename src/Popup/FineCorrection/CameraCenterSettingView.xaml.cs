/*
 * Shows a live camera image in a borderless window and lets the operator nudge a centre point with
 * the arrow keys before saving it. Cameras are listed from DirectShow when the window is built.
 * After load, Calibration creates a LiveTopView, whose StreamTopViewEvent hands each frame to the
 * UI thread to become the canvas background. Every restart path calls Release first, which also
 * nulls m_LiveTopView, so only one view runs at a time and the handlers can tell when no stream
 * exists.
 */
using CameraModule.SaveFile;
using DirectShowLib;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CameraModule.Popup.FineCorrection
{
    /// <summary>
    /// CameraCenterSettingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraCenterSettingView : System.Windows.Window
    {
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
        public event EventHandler CalibrationComplateEvent;

        /// <summary>
        /// The running view, or null when no stream exists; the key handler, the camera-change
        /// handler and Next all check for null before using it.
        /// </summary>
        private LiveTopView m_LiveTopView;
        private WriteableBitmap m_WriteableBitmap;
        /// <summary>
        /// Display names in DirectShow enumeration order. Entries are renamed in place, so a combo
        /// index is also the device's position in that enumeration.
        /// </summary>
        private List<string> m_CameraNames;
        public CameraCenterSettingView()
        {
            InitializeComponent();
            Title_ChangeLanguage();

            m_CameraNames = new List<string>();
            GetVideoInputDevice();
            cmbCameraList.ItemsSource = m_CameraNames;
            Loaded += CameraCenterSettingView_Loaded;
        }
        private void Title_ChangeLanguage()
        {
            lblTitle.Content = App.Localization.CalibrationTitle;
            btnRefresh.Content = App.Localization.Refresh;
            lblCameraSelect.Content = App.Localization.CameraSelect;
            btnNext.Content = App.Localization.Next;
        }
        /// <summary>
        /// Setting SelectedIndex here raises SelectionChanged, but that handler does nothing while
        /// m_LiveTopView is null. The first stream is started only by the CalibrationStepMethod
        /// call at the end.
        /// </summary>
        private void CameraCenterSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_CameraNames.Count > 1 && m_CameraNames.Count > App.CameraData.CameraIndex)
            {
                cmbCameraList.SelectedIndex = App.CameraData.CameraIndex;
            }
            else if (m_CameraNames.Count > App.CameraData.CameraIndex)
            {
                cmbCameraList.SelectedIndex = App.CameraData.CameraIndex;
            }
            else if (m_CameraNames.Count != 0)
            {
                // A saved index past the end falls back to the first camera, which the view then
                // opens.
                cmbCameraList.SelectedIndex = 0;
                App.CameraData.CameraIndex = 0;
            }
            else if (m_CameraNames.Count == 0)
            {
                System.Windows.MessageBox.Show(App.Localization.NoCameraConnect);
                Close();
                return;
            }

            KeyDown += CameraCenterSettingView_KeyDown;

            CalibrationStepMethod();
        }
        /// <summary>
        /// Each arrow press moves the centre point by one unit. Up is -1 and Down is +1 on Y
        /// because image rows grow downward. Other keys are ignored, and so is any key while no
        /// view exists.
        /// </summary>
        private void CameraCenterSettingView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (m_LiveTopView != null)
            {
                if (e.Key == System.Windows.Input.Key.Right)
                {
                    m_LiveTopView.ChangePointCalData(1,0);
                }
                else if (e.Key == System.Windows.Input.Key.Left)
                {
                    m_LiveTopView.ChangePointCalData(-1, 0);
                }
                else if (e.Key == System.Windows.Input.Key.Up)
                {
                    m_LiveTopView.ChangePointCalData(0, -1);
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    m_LiveTopView.ChangePointCalData(0, 1);
                }
            }
        }
        /// <summary>
        /// Devices named "PC Camera" are renamed. If exactly one exists, it becomes "Camera for "
        /// plus ModelName, or "Camera for Laser" when ModelName is empty. If several exist, they
        /// are numbered in order, so [PC Camera, USB Cam, PC Camera] becomes [Camera1, USB Cam,
        /// Camera2].
        /// </summary>
        private void GetVideoInputDevice()
        {

            int pcCameraCount = 0;
            foreach (DsDevice device in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
            {
                m_CameraNames.Add(device.Name);
                if (device.Name == "PC Camera")
                {
                    pcCameraCount++;
                }
            }
            int count = 1;
            for (int i = 0; i < m_CameraNames.Count; i++)
            {
                if (pcCameraCount == 1)
                {
                    if (m_CameraNames[i] == "PC Camera")
                    {
                        if(App.AppData.ModelName != "")
                        {
                            m_CameraNames[i] = "Camera for " + App.AppData.ModelName;
                        }
                        else
                        {
                            m_CameraNames[i] = "Camera for Laser";
                        }
                    }
                }
                else
                {
                    if (m_CameraNames[i] == "PC Camera")
                    {
                        m_CameraNames[i] = "Camera" + count.ToString();
                        count++;
                    }
                }

            }
        }
        //Start Step 
        private void tvCameraList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only once a stream exists, so the selection made during load is ignored. The
            // new index is stored and saved at once. The old stream is released, and after a 50 ms
            // pause on the UI thread a new view is opened.
            if (m_LiveTopView != null)
            {
                
                Console.WriteLine(cmbCameraList.SelectedIndex.ToString() + "카메라 인덱스 저장 수행");
                App.CameraData.CameraIndex = cmbCameraList.SelectedIndex;
                SaveFileJSON.SavePointFile();
                Release();
                Thread.Sleep(50);
                UI_Control_Enable(false);
                CalibrationStepMethod();
            }
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Release();
            CalibrationStepMethod();
        }
        private void Close_Button(object sender, RoutedEventArgs e)
        {
            Release();
            Close();
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (m_LiveTopView != null)
            {
                // The view's SaveData runs before SavePointFile; the point file is written even
                // when no view exists.
                m_LiveTopView.SaveData();
            }
            SaveFileJSON.SavePointFile();
            Release();
            Close();
        }

        //Method
        public void Release()
        {
            // Clearing the reference tells the handlers that no stream exists; a full collection
            // is then forced.
            if (m_LiveTopView != null)
            {
                m_LiveTopView.Release();
                m_LiveTopView = null;
            }
            GC.Collect();
        }

        private void CalibrationStepMethod()
        {
            // Invoke is synchronous, so the new view exists and is subscribed when this returns.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    Calibration();
                }));
        }
        /// <summary>
        /// The frame arrives as sender. Invoke blocks the raising thread until the frame has been
        /// drawn.
        /// </summary>
        private void m_LiveTopView_StreamTopViewEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                try
                {
                    var frame = sender as OpenCvSharp.Mat;
                    // A new 24-bit BGR bitmap of the frame's size is allocated for every frame,
                    // filled from the Mat, and stretched over the canvas by the ImageBrush.
                    m_WriteableBitmap = new WriteableBitmap(frame.Width, frame.Height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null);
                    frame.ToWriteableBitmap(m_WriteableBitmap);
                    canvasImageView.Background = new ImageBrush(m_WriteableBitmap);
                    // The first frame after a restart re-enables Next and the camera list, which a
                    // camera change disabled.
                    if(btnNext.IsEnabled == false)
                    {
                        UI_Control_Enable(true);
                    }

                }
                catch (Exception ex)
                {
                    // Any failure, including a sender that is not a Mat, is logged and the frame
                    // is skipped.
                    Console.WriteLine(ex.ToString());
                }
            }));
        }

        /// <summary>
        /// Next always follows enabled; the camera list follows only when nextOnly is 0.
        /// </summary>
        private void UI_Control_Enable(bool enabled, int nextOnly = 0)
        {
            btnNext.IsEnabled = enabled;
            if (nextOnly == 0)
            {
                cmbCameraList.IsEnabled = enabled;
            }
        }

        //----윈도우 창 핸들 영역------
        private void WpfWindowMove(object sender, MouseButtonEventArgs e)
        {
            // The custom title bar drags the window; the exception DragMove throws once the button
            // is up is ignored.
            try
            {
                DragMove();
            }

            catch (Exception ex)
            {

            }
        }



        //Finecorrection camera 시작
        private void Calibration()
        {
            // The configured size is copied into CameraData before that object is handed to the
            // new view.
            App.CameraData.Width = App.AppData.Width;
            App.CameraData.Height = App.AppData.Height;

            UI_Control_Enable(false, 1);
            m_LiveTopView = new LiveTopView(App.RefeshDpi, 0, App.CameraData, true, false, null, false, false);

            m_LiveTopView.StreamTopViewEvent -= m_LiveTopView_StreamTopViewEvent;
            m_LiveTopView.StreamTopViewEvent += m_LiveTopView_StreamTopViewEvent;//라이브 영상 보기

            btnNext.Content = App.Localization.Apply;
        }
    }
}
