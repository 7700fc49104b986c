/*
 * Shows a live, corrected camera image in a borderless window and lets the user tune it. The
 * constructor lists video input devices through DirectShow and places and sizes the window, from
 * the given coordinates or from saved App.CameraData. It then creates a CorrectionTopChange, whose
 * SendImageEvent delivers OpenCV Mat frames that SendImage paints onto the canvas on the UI
 * thread. Brightness and gamma slider changes are kept in fields and pushed to that object through
 * a short-lived thread that calls back into the dispatcher. The mouse wheel scales the image view
 * and a left-drag pans it through render transforms, and closing saves the window geometry,
 * releases the correction object and raises CloseViewEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using DirectShowLib;
using System.IO;
using System.Windows.Markup;

namespace CameraModule.Popup
{
    /// <summary>
    /// Interaction logic for TopViewSubView.xaml
    /// </summary>
    public partial class TopViewSubView : Window
    {
        /// <summary>
        /// When isRaser is true the window goes to leftPoisition and topPosition, otherwise to the
        /// position saved on the last close. The order matters: controls must exist before
        /// InitDisplay, the list must exist before CamListInit fills it, and the correction object
        /// must exist before the sliders are reset so the gamma change from its minimum to 1
        /// reaches it.
        /// </summary>
        public TopViewSubView(bool isRaser, int leftPoisition = 0, int topPosition = 0)
        {
            InitializeComponent();
            // The correction file is read only when it is present, and before the correction
            // object is created.
            if (File.Exists(SaveFile.SaveFileJSON.SaveCorrectionPath))
                SaveFile.SaveFileJSON.ReadCorrectionFile();

            InitDisplay();
            mCameraNameList = new List<string>();
            CamListInit();
            SetView(isRaser, leftPoisition, topPosition);
            mCorrectionTopChange = new CorrectionTopChange(App.RefeshDpi,0, 1.0, true);
            // Frames arrive as the sender, and the event arguments are ignored.
            mCorrectionTopChange.SendImageEvent += (o, e) => SendImage(o);
            sldBright.Value = 0;
            sldGamma.Value = 1;
            lblBright.Content = "0";
            lblGamma.Content = "1";
        }
        
        public event EventHandler CloseViewEvent;

        private CorrectionTopChange mCorrectionTopChange;
        private int mBright;
        private double mGamma;

        /// <summary>
        /// Size is restored only when both saved dimensions are non-zero; otherwise the XAML size
        /// of 800 by 600 stays.
        /// </summary>
        private void SetView(bool usePosition, double left = 0, double top = 0)
        {
            if (usePosition)
            {
                this.Left = left;
                this.Top = top;

            }
            else
            {
                this.Left = App.CameraData.WindowLeft;
                this.Top = App.CameraData.WindowTop;
            }

            if (App.CameraData.WindowWidth != 0 && App.CameraData.WindowHeight != 0)
            {
                this.Width = App.CameraData.WindowWidth;
                this.Height = App.CameraData.WindowHeight;
            }
            

        }

        private void TopViewSubView_Loaded(object sender, RoutedEventArgs e)
        {

        }
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// Runs on the UI thread because the bitmap and brush belong to the window, and a new Bgr24
        /// bitmap at the frame's size is made for every frame. A null or non-Mat sender leaves src
        /// null, and the exception that follows is only written to the console.
        /// </summary>
        private void SendImage(object frame)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    OpenCvSharp.Mat src = frame as OpenCvSharp.Mat;
                    WriteableBitmap bitmap = new WriteableBitmap(src.Width, src.Height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null);
                    OpenCvSharp.Extensions.WriteableBitmapConverter.ToWriteableBitmap(src, bitmap);
                    this.canvasImageView.Background = new ImageBrush(bitmap);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }));
        }

        private void InitDisplay()
        {
            lblTitle.Content = App.Localization.CameraView;
            lblConstractView.Content = App.Localization.ContrastAdjustment;
            lblGammaView.Content = App.Localization.GammaAdjustment;
            btnClose.Content = App.Localization.Close;
        }

        /// <summary>
        /// Renames only devices called "PC Camera". A single one becomes "Camera for" plus the
        /// model name, or "Camera for Laser" when the model name is empty, and several are numbered
        /// in list order: PC Camera, USB, PC Camera gives Camera1, USB, Camera2.
        /// </summary>
        private void CamListInit()
        {
            int pcCameraCount = 0;
            foreach (DsDevice device in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
            {
                mCameraNameList.Add(device.Name);
                if (device.Name == "PC Camera")
                {
                    pcCameraCount++;
                }
            }

            int camcount = 1;
            for(int i = 0; i < mCameraNameList.Count; i++)
            {
                if (pcCameraCount == 1&&mCameraNameList[i] == "PC Camera")
                {
                    if (App.AppData.ModelName != "")
                        mCameraNameList[i] = "Camera for " + App.AppData.ModelName;
                    else
                        mCameraNameList[i] = "Camera for Laser";
                }else if(pcCameraCount != 1 && mCameraNameList[i] == "PC Camera")
                {
                    mCameraNameList[i] = "Camera"+camcount;
                    camcount++;
                }
            }
        }

        /// <summary>
        /// Setting the field to null makes a later Release or CloseView skip a second release and
        /// stops slider updates.
        /// </summary>
        public void Release()
        {
            if (mCorrectionTopChange != null)
            {
                mCorrectionTopChange.Release();
                mCorrectionTopChange = null;
            }
        }

        public void CloseView()
        {
            if (mCorrectionTopChange != null)
            {
                mCorrectionTopChange.Release();
                mCorrectionTopChange = null;
            }

            // Handlers receive null for both the sender and the arguments.
            if (CloseViewEvent != null)
                CloseViewEvent(null, null);

            Close();
        }
        #region titleEvent
        /// <summary>
        /// Exceptions from DragMove are swallowed, such as when the left button is no longer
        /// pressed.
        /// </summary>
        private void OnMouseDownTitle(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Both the title X button and the bottom Close button come here, and the saved geometry is
        /// what SetView restores next time.
        /// </summary>
        private void OnClickTitleClose(object sender, RoutedEventArgs e)
        {
            App.CameraData.WindowWidth = this.Width;
            App.CameraData.WindowHeight = this.Height;
            App.CameraData.WindowLeft = this.Left;
            App.CameraData.WindowTop = this.Top;
            CloseView();
        }
        #endregion

        List<string> mCameraNameList;
        private void OnBrightChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider snaps to whole steps from -100 to 100, so the cast loses nothing.
            mBright = (int)e.NewValue;
            lblBright.Content = mBright.ToString();

            RefeshImage();
        }

        private void RefeshImage()
        {
            // Each change starts a new thread that only hands the work back to the dispatcher and
            // waits for it, so the update itself runs on the UI thread.
            Thread thread = new Thread(new ThreadStart(RefeshImageThread));
            thread.Start();
        }

        private void RefeshImageThread()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(RefeshImageThreadDispatcher));

        }

        /// <summary>
        /// Reads mBright when it runs, so it sends the latest value, not the one from the change
        /// that queued it. Nothing is sent while the correction object is null.
        /// </summary>
        private void RefeshImageThreadDispatcher()
        {
            if (sldBright != null && mCorrectionTopChange != null)
            {
                lblBright.Content = mBright.ToString();
                mCorrectionTopChange.SetBrightChange(mBright);
            }
        }

        private void OnGammaChnaged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Gamma runs from 0.1 to 3 in steps of 0.1 and is passed on unchanged as a double.
            mGamma = e.NewValue;

            RefeshImageGamma();
        }

        private void RefeshImageGamma()
        {
            Thread thread = new Thread(new ThreadStart(RefeshImageGammaThread));
            thread.Start();
        }

        private void RefeshImageGammaThread()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(RefeshImageGammaThreadDispatcher));
            
        }

        private void RefeshImageGammaThreadDispatcher()
        {
            if (sldBright != null && mCorrectionTopChange != null)
            {
                lblGamma.Content = mGamma.ToString();
                mCorrectionTopChange.SetGammaChange(mGamma);
            }
        }

        private void OnMouseWheelImage(object sender, MouseWheelEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Point p = e.GetPosition(grdView);
                // Any positive delta, a notch of 120 or a smaller high-resolution step, zooms in;
                // zero or a negative delta zooms out.
                if (e.Delta > 0)
                {
                    // Each notch multiplies the scale by 1.1 (1.0, 1.1, 1.21) about the cursor in
                    // grdView. Zooming out divides by 1.1 and keeps the last centre, and there is
                    // no limit either way.
                    scaleTransform.ScaleX *= 1.1;
                    scaleTransform.ScaleY *= 1.1;
                    scaleTransform.CenterX = p.X;
                    scaleTransform.CenterY = p.Y;
                }
                else
                {
                    scaleTransform.ScaleX /= 1.1;
                    scaleTransform.ScaleY /= 1.1;
                }
            }));

        }
        private Point start;
        private bool IsItemDragging = false;
        private void OnImageleftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The start point is in window coordinates, the same as in OnImageMouseMove.
            start = e.GetPosition(this);
            IsItemDragging = true;

        }

        private void OnImageLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsItemDragging = false;
        }

        //이미지 이동
        private void OnImageMouseMove(object sender, MouseEventArgs e)
        {

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (!IsItemDragging)
                    return;

                // The button check stops panning after the button was released outside grdView,
                // where OnImageLeftButtonUp does not fire.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point p = e.GetPosition(this);
                    var matrix = matrixTransform.Matrix;
                    // Only the change since the last move is added before start moves to p, so a
                    // drag from (100,50) to (110,45) shifts the image by (10,-5). The matrix comes
                    // after the scale, so the shift is not scaled.
                    matrix.Translate(p.X - start.X, p.Y - start.Y);
                    matrixTransform.Matrix = matrix;
                    start = p;
                }
            }));

        }
    }
}
