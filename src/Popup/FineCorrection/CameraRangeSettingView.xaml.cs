/*
 * Shows a live camera image and lets the operator adjust the four corners of a working area, then
 * saves the result. After load, Calibration reads the saved point calibration and starts a
 * LiveTopFineView. Each CreateRectEventArgs it raises carries a frame and four corner points; the
 * UI thread paints the frame and, while the canvas is empty, places four markers just inside the
 * corners. The XAML arrow buttons carry the corner index in Tag (0 top-left, 1 top-right, 2
 * bottom-right, 3 bottom-left) and move that corner through ChangePointRange.
 */
using CameraModule.SaveFile;
using DirectShowLib;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using OpenCvSharp.Flann;
using Point = OpenCvSharp.Point;
using Point2f = OpenCvSharp.Point2f;
using System.Windows.Forms;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace CameraModule.Popup.FineCorrection
{
    /// <summary>
    /// CameraRangeSettingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraRangeSettingView : System.Windows.Window
    {
        /// <summary>
        /// Frees the GDI handle that LoadBitmap gets from GetHbitmap.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
        public event EventHandler CalibrationComplateEvent;

        /// <summary>
        /// The running fine view, or null after Release; the stream, Next and camera-change
        /// handlers check for null.
        /// </summary>
        private LiveTopFineView m_LiveTopFineView;
        private WriteableBitmap m_WriteableBitmap;
        private List<string> m_CameraNames;

        System.Windows.Point currentPoint;
        private List<Point2d> m_EstimatedPoints = new List<Point2d>();
        Thickness m_ThicknessTarget;
        System.Windows.Controls.Image currentPointTarget;
        Ellipse m_MarkEllipse;

        
        /// <summary>
        /// Object size passed to SaveData by Next; both start at 0.
        /// </summary>
        private double m_ObjectWidthSize = 0;
        private double m_ObjectHeightSize = 0;

        private int m_CameraSetSuccessCount;
        /// <summary>
        /// Set to 0 at start and lowered by one on each Refresh; KeyDown ignores arrows while it
        /// equals 3.
        /// </summary>
        private int m_CalibrationStep = 0;
        private int m_cameraModel = 0;
        private bool draggableControl;
        public CameraRangeSettingView()
        {
            InitializeComponent();
            Title_ChangeLanguage();
            m_CameraNames = new List<string>();
            GetVideoInputDevice();
            cmbCameraList.ItemsSource = m_CameraNames;
            Loaded += CameraRangeSettingView_Loaded;
            // Releasing the left button anywhere in the window clears draggableControl and
            // releases mouse capture, including the capture each corner marker requests when it is
            // created.
            MouseLeftButtonUp += CameraRangeSettingView_MouseLeftButtonUp;
        }
        private void CameraRangeSettingView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            draggableControl = false;
            Mouse.Capture(null);
        }
        /// <summary>
        /// Setting SelectedIndex raises SelectionChanged, which does nothing while no view exists.
        /// The stream is started by BtnCalibrationStart.
        /// </summary>
        private void CameraRangeSettingView_Loaded(object sender, RoutedEventArgs e)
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
            KeyDown += CameraRangeSettingView_KeyDown;
            BtnCalibrationStart();
        }

        /// <summary>
        /// Arrow keys shift currentPointTarget by 0.5 through its margin and move m_MarkEllipse
        /// with it. Other keys leave the margins as they are but still reposition the ellipse.
        /// </summary>
        private void CameraRangeSettingView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (m_CalibrationStep != 3 && currentPointTarget != null)
            {
                double leftMargin = currentPointTarget.Margin.Left;
                double rightMargin = currentPointTarget.Margin.Right;
                double topMargin = currentPointTarget.Margin.Top;
                double bottomMargin = currentPointTarget.Margin.Bottom;
                double markLeft = 0;
                double markTop = 0;
                if (e.Key == System.Windows.Input.Key.Right)
                {
                    leftMargin += 0.5;
                    markLeft += 0.5;
                }
                else if (e.Key == System.Windows.Input.Key.Left)
                {
                    leftMargin -= 0.5;
                    markLeft -= 0.5;
                }
                else if (e.Key == System.Windows.Input.Key.Up)
                {
                    topMargin -= 0.5;
                    markTop -= 0.5;
                }
                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    topMargin += 0.5;
                    markTop += 0.5;
                }
                // Right and Bottom are carried over, so only the left or top margin changes.
                currentPointTarget.Margin = new Thickness(leftMargin,topMargin,rightMargin,bottomMargin);
                // Mapping the canvas origin into the target's space gives the negative of the
                // target's offset. A target at (120, 80) yields (-120, -80), and Math.Abs turns
                // that into 120 and 80.
                var point = canvasImageView.TranslatePoint(new System.Windows.Point(0, 0), currentPointTarget);

                // For Right in that example, the ellipse goes to 120 + 0.5 + 10 = 130.5; the top
                // is shifted up by 2.5.
                Canvas.SetLeft(m_MarkEllipse, Math.Abs(point.X) + markLeft + 10);
                Canvas.SetTop(m_MarkEllipse, Math.Abs(point.Y) + markTop - 2.5);
            }
        }
        private void BtnCalibrationStart()
        {
            m_CalibrationStep = 0;
            CalibrationStepMethod(true);
        }
        private void Title_ChangeLanguage()
        {
            lblTitle.Content = App.Localization.CalibrationTitle;
            btnRefresh.Content = App.Localization.Refresh;
            lblCameraSelect.Content = App.Localization.CameraSelect;
            btnNext.Content = App.Localization.Next;
        }
        /// <summary>
        /// A single "PC Camera" device becomes "Camera for " plus ModelName, or "Camera for Laser"
        /// when ModelName is empty. Several are numbered Camera1, Camera2 in enumeration order.
        /// Names are replaced in place, so list positions match the DirectShow enumeration.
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
                        if (App.AppData.ModelName != "")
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
        

        //----윈도우 창 핸들 영역------
        private void Close_Button(object sender, RoutedEventArgs e)
        {
            
            Close();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Release();
            // The step counter is lowered before restarting and is not reset here.
            m_CalibrationStep--;
            CalibrationStepMethod(true);
        }
       
        //Start Step 
        private void tvCameraList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Skipped during load, when no view exists. Otherwise the new index is saved, the
            // stream is released, and a new view starts after a 50 ms pause.
            if (m_LiveTopFineView != null)
            {
                
                Console.WriteLine(cmbCameraList.SelectedIndex.ToString() + "카메라 인덱스 저장 수행");
                App.CameraData.CameraIndex = cmbCameraList.SelectedIndex;
                SaveFileJSON.SavePointFile();
                Release();
                Thread.Sleep(50);
                UI_Control_Enable(false);
                if (m_LiveTopFineView != null)
                {
                    m_LiveTopFineView.Release();
                    m_LiveTopFineView = null;
                }
                CalibrationStepMethod(true);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // SaveData receives the object width and height fields; the point file is saved even
            // when no view exists.
            if (m_LiveTopFineView != null)
            {
                m_LiveTopFineView.SaveData(m_ObjectWidthSize, m_ObjectHeightSize);
            }
            SaveFileJSON.SavePointFile();
            Release();
           
            Close();
        }
        //Method
        
        private void CalibrationStepMethod(bool cameraRefresh)
        {
            // Calibration runs synchronously on the UI thread, so the new view exists when this
            // returns.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    Calibration();
                }));
        }

        /// <summary>
        /// Invoke blocks the raising thread until the frame is drawn. Each frame gets a new Bgr24
        /// bitmap of its own size, stretched over the canvas.
        /// </summary>
        private void m_LiveTopView_StreamTopViewEvent(object sender, CreateRectEventArgs e)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                try
                {
                    var frame = e.CameraImage;
                    m_WriteableBitmap = new WriteableBitmap(frame.Width, frame.Height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null);
                    frame.ToWriteableBitmap(m_WriteableBitmap);
                    canvasImageView.Background = new ImageBrush(m_WriteableBitmap);
                    // The first frame after a restart re-enables Next and the camera list, which a
                    // camera change disabled.
                    if (btnNext.IsEnabled == false)
                    {
                        UI_Control_Enable(true);
                    }

                    // Markers are added only while the canvas has no children. Nothing here
                    // removes them, so they are laid out from the first frame received.
                    if (canvasImageView.Children.Count == 0)
                    {
                        PlaceCornerMarkers(e.RectPoint, e.Width, e.Height);
                    }
                    
                }
                catch (Exception ex)
                {
                    // A corner list with fewer than four points, or any other failure, is logged
                    // and the frame is skipped.
                    Console.WriteLine(ex.ToString());
                }
            }));
        }
        /// <summary>
        /// Turns the four corner points into marker positions. The differences read pointSet as
        /// top-left, top-right, bottom-right and bottom-left, giving the top width, left height,
        /// bottom width and right height.
        /// </summary>
        private void PlaceCornerMarkers(List<OpenCvSharp.Point> pointSet, int width, int height)
        {
            //UI Canvas에 출력
            var canvasScaleX = canvasImageView.ActualWidth / width;
            // The ImageBrush fills the canvas, so these ratios are canvas units per image pixel on
            // each axis.
            var canvasScaleY = canvasImageView.ActualHeight / height;
            double leftTopX = 0;
            double leftTopY = 0;
            double rightTopX = 0;
            double rightTopY = 0;
            double rightBottomX = 0;
            double rightBottomY = 0;
            double leftBottomX = 0;
            double leftBottomY = 0;

            if (m_LiveTopFineView != null)
            {


                double topWidth = pointSet[1].X - pointSet[0].X;
                double leftHeight = pointSet[3].Y - pointSet[0].Y;

                double bottomWidth = pointSet[2].X - pointSet[3].X;
                double rightHeight = pointSet[2].Y - pointSet[1].Y;
                // Each position is a 10-unit inset along an edge, scaled by image size over edge
                // length. With width 640 and a top edge of 400, the left inset is 10 × 640 / 400 =
                // 16 and the right one is 390 × 640 / 400 = 624.
                var imageLeftTopX = 10 * (width / topWidth);
                var imageLeftTopY = 10 * (height / leftHeight);

                var imageRightTopX = (topWidth - 10) * (width / topWidth);
                var imageRightTopY = 10 * (height / rightHeight);
                var imageRightBottomY = (rightHeight - 10) * (height / rightHeight);

                var imageRightBottomX = (bottomWidth - 10) * (width / bottomWidth);
                var imageLeftBottomX = 10 * (width / bottomWidth);
                var imageLeftBottomY = (leftHeight - 10) * (height / leftHeight);


                // Positions are scaled to the canvas and moved back 7.5, half the 15-pixel marker,
                // so each marker is centred on its point. On a 640-wide canvas the example gives
                // 8.5 and 616.5.
                leftTopX = imageLeftTopX * canvasScaleX - 7.5;
                leftTopY = imageLeftTopY * canvasScaleY - 7.5;
                rightTopX = imageRightTopX * canvasScaleX - 7.5;
                rightTopY = imageRightTopY * canvasScaleY - 7.5;
                rightBottomX = imageRightBottomX * canvasScaleX - 7.5;
                rightBottomY = imageRightBottomY * canvasScaleY - 7.5;
                leftBottomX = imageLeftBottomX * canvasScaleX - 7.5;
                leftBottomY = imageLeftBottomY * canvasScaleY - 7.5;
            }
            // Without a view, every position stays 0, so all four markers land at the canvas
            // origin.
            AddCornerMarker(leftTopX, leftTopY, 0);
            AddCornerMarker(rightTopX, rightTopY, 1);
            AddCornerMarker(rightBottomX, rightBottomY, 2);
            AddCornerMarker(leftBottomX, leftBottomY, 3);
        }

        /// <summary>
        /// Creates one 15 × 15 marker tagged "rect". imageSeq 0 to 3 picks each corner's icon;
        /// other values leave it without a source.
        /// </summary>
        private void AddCornerMarker(double x, double y, int imageSeq)
        {
            System.Windows.Controls.Image marker = new System.Windows.Controls.Image() { Width = 15, Height = 15, Tag = "rect" };
            
            if (imageSeq == 0)
            {
                marker.Source = LoadBitmap(CameraModule.Properties.Resources.CrossLT);
            }
            else if (imageSeq == 1)
            {
                marker.Source = LoadBitmap(CameraModule.Properties.Resources.CrossRT);
            }
            else if (imageSeq == 2)
            {
                marker.Source = LoadBitmap(CameraModule.Properties.Resources.CrossRB);
            }
            else if (imageSeq == 3)
            {
                marker.Source = LoadBitmap(CameraModule.Properties.Resources.CrossLB);
            }
            Canvas.SetLeft(marker, x);
            Canvas.SetTop(marker, y);
            // Each new marker requests mouse capture; the window's left-button-up handler releases
            // it.
            marker.CaptureMouse();

            canvasImageView.Children.Add(marker);
        }

        /// <summary>
        /// GetHbitmap makes a new GDI handle on every call. The finally block deletes it even if
        /// the conversion throws, so no handle outlives this call.
        /// </summary>
        public BitmapSource LoadBitmap(System.Drawing.Bitmap source)
        {
            IntPtr ip = source.GetHbitmap();
            BitmapSource bs = null;
            try
            {
                bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                     System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(ip);
            }
            return bs;
        }

        /// <summary>
        /// Next follows enabled; the camera list follows only when nextOnly is 0.
        /// </summary>
        private void UI_Control_Enable(bool enabled, int nextOnly = 0)
        {
            btnNext.IsEnabled = enabled;
            if (nextOnly == 0)
            {
                cmbCameraList.IsEnabled = enabled;
            }
        }

        /// <summary>
        /// Clears the reference so the handlers see no stream, then forces a garbage collection.
        /// </summary>
        public void Release()
        {
            if(m_LiveTopFineView != null)
            {
                m_LiveTopFineView.Release();
                m_LiveTopFineView = null;
            }
            GC.Collect();
        }
        private void WpfWindowMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The exception DragMove throws once the button is already up is ignored.
            try
            {
                DragMove();
            }

            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The four arrow handlers serve every corner group. Tag holds the corner index, and each
        /// press moves that corner by 0.5, negative for up or left.
        /// </summary>
        private void btnYmP1_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            int tag;
            if (btn != null && Int32.TryParse(btn.Tag.ToString(), out tag))
            {
                m_LiveTopFineView.ChangePointRange(tag, 0, -0.5f);
            }
        }
        private void btnYpP1_Click(object sender, RoutedEventArgs e)
        {

            var btn = sender as System.Windows.Controls.Button;
            int tag;
            if (btn != null && Int32.TryParse(btn.Tag.ToString(), out tag))
            {
                m_LiveTopFineView.ChangePointRange(tag, 0, 0.5f);
            }
        }
        private void btnXmP1_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            int tag;
            if (btn != null && Int32.TryParse(btn.Tag.ToString(), out tag))
            {
                m_LiveTopFineView.ChangePointRange(tag, -0.5f, 0);
            }
        }
        private void btnXpP1_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            int tag;
            if (btn != null && Int32.TryParse(btn.Tag.ToString(), out tag))
            {
                m_LiveTopFineView.ChangePointRange(tag, 0.5f, 0);
            }
        }

        /// <summary>
        /// The saved point calibration and CameraData, after its size is copied from app settings,
        /// go to the new view.
        /// </summary>
        private void Calibration()
        {
            List<Point2f> pointCalData = SaveFileJSON.ReadPointCalFile();
            App.CameraData.Width = App.AppData.Width;
            App.CameraData.Height = App.AppData.Height;

            // Next stays disabled until the first frame arrives.
            UI_Control_Enable(false, 1);
            m_LiveTopFineView = new LiveTopFineView(App.RefeshDpi, 0, App.CameraData, pointCalData);

            // Removing the handler first keeps it attached only once.
            m_LiveTopFineView.StreamTopViewEvent -= m_LiveTopView_StreamTopViewEvent;
            m_LiveTopFineView.StreamTopViewEvent += m_LiveTopView_StreamTopViewEvent;

            btnNext.Content = App.Localization.Apply;
        }

    }
}
