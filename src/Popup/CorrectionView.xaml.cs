/*
 * Runs a step-by-step perspective correction with calibrationStep as the shared counter. Step 0
 * starts a LiveAutoCalibration, whose ViewImageEvent paints live frames onto the canvas background
 * and whose GetRectanglePoint event supplies corner positions that are drawn as 15x15 draggable
 * markers. Step 1 stops the detector and has it place points, either from found contours or from a
 * default layout for the canvas size. Step 2 reads the marker positions back from the canvas,
 * converts them to image pixels in WarperPoint, saves the correction list and starts a LiveTopView
 * preview. Step 3 writes the correction file, releases both streams, raises the completion event
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using CameraModule.Properties;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Rect = OpenCvSharp.Rect;
using Size = System.Windows.Size;
using Window = System.Windows.Window;

namespace CameraModule.Popup
{
    public partial class CorrectionView : Window
    {
        /// <summary>
        /// Backing delegate for CorrectionComplateEvent; it is raised with null sender and args
        /// after step 3, after a confirmed cancel, on going back from the first step, and when no
        /// camera is connected.
        /// </summary>
        private EventHandler CorrectionCompleteHandler;
        /// <summary>
        /// 보정 Complete Event
        /// </summary>
        public event EventHandler CorrectionComplateEvent
        {
            add => CorrectionCompleteHandler += value;
            remove => CorrectionCompleteHandler -= value;
        }

        /// <summary>
        /// Live detector; CameraViewStart recreates it and every stop path releases it and sets it
        /// to null, so a null check elsewhere means no detector stream is running.
        /// </summary>
        private LiveAutoCalibration autoCalibration;

        /// <summary>
        /// Top-view preview; it exists only from step 2 until the user goes back to step 1, stops,
        /// or finishes.
        /// </summary>
        private LiveTopView streamTopView;

        /// <summary>
        /// Replaced by a new bitmap sized to the incoming frame on every frame, so a change in
        /// resolution needs no special handling.
        /// </summary>
        private WriteableBitmap byteBitmap;

        /// <summary>
        /// Device names in DirectShow enumeration order; the combo box index is stored as
        /// App.CameraData.CameraIndex, so the list order must stay the same as the device order.
        /// </summary>
        private List<string> cameraList;

        /// <summary>
        /// Drag state: the mouse position relative to the window and the marker Margin at the
        /// moment of the press, the marker that arrow keys move, and one shared yellow dot that
        /// marks the selected marker.
        /// </summary>
        private Point startPoint;
        private Thickness originalPosition;
        private Image selectedRect;
        private Ellipse pointEllipse;

        /// <summary>
        /// Canvas size divided by camera image size, recomputed on every corner callback; with a
        /// 640-wide canvas and a 1280-wide image the ratio is 0.5, so image x 400 is drawn at 200
        /// and read back as 200 / 0.5 = 400.
        /// </summary>
        private double imageWidthRatio;
        private double imageHeightRatio;

        /// <summary>
        /// Marker centres in canvas units, saved at step 2; while it holds four entries the corner
        /// callback draws these instead of the detected points, so the user's adjustment survives
        /// going back a step.
        /// </summary>
        private List<Point2d> markerCentres = new List<Point2d>();

        /// <summary>
        /// Number of the step that CalibrationStepMethod runs next; each call runs that step and
        /// then increments it.
        /// </summary>
        private int calibrationStep;

        /// <summary>
        /// Result of GetContoursCount at step 1; zero selects the default point layout instead of
        /// contour matching.
        /// </summary>
        private int contourCount;

        /// <summary>
        /// True only between a press on a marker and the loss of capture or the mouse leaving the
        /// canvas; while it is false, MouseMove does nothing.
        /// </summary>
        private bool isMove;

        /// <summary>
        /// Frees the GDI bitmap handle that LoadBitmap gets from GetHbitmap.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr a);

        public CorrectionView()
        {
            InitializeComponent();
            // Labels must hold their localized text before CalibrationStart_Click runs, because
            // that method compares the button Content with App.Localization.CalibrationStart.
            SetLocalization();
            cameraList = new List<string>();

            // A plain List gives the combo box no change notifications, so it is filled before it
            // is bound as ItemsSource.
            settingCameraList();

            cmbCameraList.ItemsSource = cameraList;
            Loaded += CorrectionView_Loaded;
        }

        /// <summary>
        /// Setting SelectedIndex here fires SelectionChanged while autoCalibration is still null,
        /// so no stream starts there; the stream starts from the CalibrationStart_Click call at the
        /// end.
        /// </summary>
        private void CorrectionView_Loaded(object sender, RoutedEventArgs e)
        {
            // A saved index that is still in range is reused; for example, a saved index 2 with
            // three cameras selects 2, but with two cameras it falls back to 0, which the detector
            // then opens.
            if (cameraList.Count > App.CameraData.CameraIndex)
            {
                cmbCameraList.SelectedIndex = App.CameraData.CameraIndex;
            }
            else
            {
                if (cameraList.Count != 0)
                {
                    cmbCameraList.SelectedIndex = 0;
                    App.CameraData.CameraIndex = 0;
                }
                else
                {
                    if (cameraList.Count == 0)
                    {
                        // The owner is notified as on the title-bar close button.
                        MessageBox.Show(App.Localization.NoCameraConnect);
                        CorrectionCompleteHandler?.Invoke(null, null);
                        Close();
                        return;
                    }
                }
            }

            // Leaving the canvas ends any drag and releases mouse capture.
            canvasImageView.MouseLeave += RectMouseLeave;

            // Arrow keys are handled on the window, so nudging works whatever element has focus.
            KeyDown += CorrectionView_KeyDown;
            // The start button still shows the start text at this point, so this call takes the
            // start branch and runs step 0 at once.
            CalibrationStart_Click(null, null);
        }

        private void SetLocalization()
        {
            lblTitle.Content = App.Localization.CorrectionCalibration;
            lblSubTitle.Content = App.Localization.CorrectionCalibrationSub;
            lblCameraSelect.Content = App.Localization.CameraSelect;
            btnRefresh.Content = App.Localization.Refresh;
            btnCalibrationStart.Content = App.Localization.CalibrationStart;
            btnBefore.Content = App.Localization.Before;
            btnNext.Content = App.Localization.Next;
        }

        /// <summary>
        /// The first pass counts devices named "PC Camera" and the second pass renames them: a
        /// single one becomes "Camera for " plus App.AppData.ModelName, or "Camera for Laser" when
        /// that name is empty, while two or more become "Camera1", "Camera2" and so on. Other
        /// device names are kept.
        /// </summary>
        private void settingCameraList()
        {
            var pcCameraCount = 0;
            foreach (var dsDevice in DirectShowLib.DsDevice.GetDevicesOfCat(DirectShowLib.FilterCategory.VideoInputDevice
            ))
            {
                cameraList.Add(dsDevice.Name);

                if (dsDevice.Name == "PC Camera")
                {
                    pcCameraCount++;
                }
            }

            var cameraCount = 1;
            for (var i = 0; i < cameraList.Count; i++)
            {
                if (pcCameraCount == 1 && cameraList[i] == "PC Camera")
                {
                    
                    if (App.AppData.ModelName != "")
                        cameraList[i] = "Camera for " + App.AppData.ModelName;
                    else  
                        cameraList[i] = "Camera for Laser";

                }
                else if (pcCameraCount != 1 && cameraList[i] == "PC Camera")
                {
                    cameraList[i] = "Camera" + cameraCount;
                    cameraCount++;
                }
            }
        }

        /// <summary>
        /// 보정 시작
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalibrationStart_Click(object sender, RoutedEventArgs e)
        {
            // The button text serves as the mode flag: the start text means idle, and any other
            // text (ShowStepLayout sets the stop text) means running, so the click asks whether to
            // cancel.
            if (btnCalibrationStart.Content.Equals(App.Localization.CalibrationStart))
            {
                // Resetting to 0 makes CalibrationStepMethod run step 0, which starts the camera.
                calibrationStep = 0;
                CalibrationStepMethod(true);
            }
            else
            {
                if (MessageBox.Show(App.Localization.CalibrationCancel, App.Localization.Warning,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Cancel resets the dialog, still raises the completion event so the owner is
                    // notified, and closes.
                    StopCalibrationInit();
                    CorrectionCompleteHandler?.Invoke(null, null);
                    Close();
                }
            }
        }

        /// <summary>
        /// Repaints the frame carried with the corner points and then draws the corner markers onto
        /// the canvas.
        /// </summary>
        private void OnRectanglePointEvent(object sender, PointEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(delegate
                {
                    try
                    {
                        var streamImage = e.CameraImage;
                        byteBitmap = new WriteableBitmap(streamImage.Width, streamImage.Height, 96, 96,
                            System.Windows.Media.PixelFormats.Bgr24, null);
                        WriteableBitmapConverter.ToWriteableBitmap(streamImage, byteBitmap);

                        canvasImageView.Background = new ImageBrush(byteBitmap);

                        // The first frame after the buttons were disabled enables them again; type
                        // 1 leaves the camera combo box as it is.
                        if (btnNext.IsEnabled == false)
                            SetButtonsEnabled(true, 1);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }));


            // The ratios are taken before the markers are drawn, and saveRectPoint later divides
            // by them to return to image pixels.
            imageWidthRatio = canvasImageView.ActualWidth / e.CameraImage.Width;
            imageHeightRatio = canvasImageView.ActualHeight / e.CameraImage.Height;
            // Saved points are centres, so 7.5 (half the 15-unit marker) is subtracted to get the
            // top-left; a centre of 107.5 draws the marker at 100.
            if (markerCentres.Count == 4)
            {
                for (var i = 0; i < markerCentres.Count; i++)
                {
                    DrawCompletedRect(markerCentres[i].X - 7.5, markerCentres[i].Y - 7.5, i);
                }

                return;
            }

            // Detected points are in image pixels and are scaled into canvas units; they are used
            // directly as the marker's top-left.
            for (var i = 0; i < e.RectPoint.Length; i++)
                DrawCompletedRect(e.RectPoint[i].X * imageWidthRatio, e.RectPoint[i].Y * imageHeightRatio, i);
        }

        /// <summary>
        /// Creates one corner marker whose Tag holds its corner index; saveRectPoint parses that
        /// Tag to choose the WarperPoint slot. The position is set through Canvas.Left and
        /// Canvas.Top, while dragging changes Margin, and saveRectPoint reads the visual offset,
        /// which includes both.
        /// </summary>
        private void DrawCompletedRect(double left, double top, int index)
        {
            var image = new Image()
            {
                Width = 15,
                Height = 15,
                Tag = index
            };

            // Each of the indexes 0 to 3 gets its own image; any other index leaves the marker
            // without a source.
            if (index == 0)
                image.Source = LoadBitmap(Properties.Resources.CrossLT);
            else if (index == 1)
                image.Source = LoadBitmap(Properties.Resources.CrossRT);
            else if (index == 2)
                image.Source = LoadBitmap(Properties.Resources.CrossRB);
            else if (index == 3)
                image.Source = LoadBitmap(Properties.Resources.CrossLB);

            Canvas.SetLeft(image, left);
            Canvas.SetTop(image, top);

            image.CaptureMouse();
            image.MouseLeftButtonDown += Rect_MouseLeftButtonDown;

            // Removing each handler before adding it means a marker never runs the same handler
            // twice.
            image.MouseMove -= Rect_MouseMove;
            image.MouseMove += Rect_MouseMove;
            image.LostMouseCapture += Rect_LostMouseCapture;

            image.MouseLeave -= Rect_MouseLeave;
            image.MouseLeave += Rect_MouseLeave;
            image.MouseEnter -= Rect_MouseEnter;
            image.MouseEnter += Rect_MouseEnter;

            canvasImageView.Children.Add(image);
        }

        private void Rect_MouseLeave(object sender, MouseEventArgs e)
        {
            // Together with Rect_MouseEnter this shows a hand cursor only while the pointer is
            // over a marker.
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void Rect_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void Rect_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // Losing capture ends the drag, so later mouse movement no longer moves the marker.
            isMove = false;
        }

        /// <summary>
        /// Converts a GDI+ Bitmap to a WPF BitmapSource. GetHbitmap creates a separate GDI object,
        /// which the finally block deletes even if the conversion throws.
        /// </summary>
        public BitmapSource LoadBitmap(Bitmap source)
        {
            var ip = source.GetHbitmap();
            BitmapSource bs = null;
            try
            {
                bs = Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(ip);
            }

            return bs;
        }

        /// <summary>
        /// A press on a marker records the drag start, makes the marker the arrow-key target, and
        /// moves the shared yellow dot next to it.
        /// </summary>
        private void Rect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                var image = (Image) sender;
                startPoint = e.GetPosition(this);
                originalPosition = image.Margin;
                isMove = true;

                selectedRect = image;


                // The dot is created on the first press and reused afterwards; saveRectPoint and
                // removeRect set it back to null after removing it.
                if (pointEllipse == null)
                {
                    pointEllipse = new Ellipse
                    {
                        Width = 7,
                        Height = 7,
                        Fill = new SolidColorBrush(Colors.Yellow)
                    };

                    // Translating the canvas origin into the marker gives the negated marker
                    // position, and Abs restores it; for a marker at (100, 50) the point is (-100,
                    // -50), so the dot goes to (110, 47.5).
                    var point =
                        canvasImageView.TranslatePoint(new Point(0, 0), image);

                    Canvas.SetLeft(pointEllipse, Math.Abs(point.X) + 10);
                    Canvas.SetTop(pointEllipse, Math.Abs(point.Y) - 2.5);

                    canvasImageView.Children.Add(pointEllipse);
                }
                else
                {
                    var point =
                        canvasImageView.TranslatePoint(new Point(0, 0), image);

                    Canvas.SetLeft(pointEllipse, Math.Abs(point.X) + 10);
                    Canvas.SetTop(pointEllipse, Math.Abs(point.Y) - 2.5);
                }
            }));
        }

        /// <summary>
        /// Moves the pressed marker by the mouse offset since the press; for example, a press at
        /// (200, 300) with margin 0,0 and a move to (215, 290) gives margin left 15 and top -10.
        /// Positions are taken relative to the window, so the offset does not depend on the moving
        /// marker.
        /// </summary>
        private void Rect_MouseMove(object sender, MouseEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (isMove == false)
                    return;

                // Movement without the left button held does not drag, even while isMove is still
                // true.
                if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
                {
                    var image = (Image) sender;
                    var currentPosition = e.GetPosition(this);

                    var x = currentPosition.X - startPoint.X;
                    var y = currentPosition.Y - startPoint.Y;

                    image.Margin = new Thickness(originalPosition.Left + x, originalPosition.Top + y,
                        originalPosition.Right, originalPosition.Bottom);

                    if (pointEllipse != null)
                    {
                        var point =
                            canvasImageView.TranslatePoint(new Point(0, 0), image);

                        Canvas.SetLeft(pointEllipse, Math.Abs(point.X) + 10);
                        Canvas.SetTop(pointEllipse, Math.Abs(point.Y) - 2.5);
                    }
                }
            }));
        }

        /// <summary>
        /// Ends any drag and frees mouse capture when the pointer leaves the canvas.
        /// </summary>
        private void RectMouseLeave(object sender, MouseEventArgs e)
        {
            isMove = false;
            Mouse.Capture(null);
        }

        /// <summary>
        /// Each arrow key moves the last pressed marker by one unit through its Margin; only one
        /// key is handled per event.
        /// </summary>
        private void CorrectionView_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectedRect != null)
            {
                var left = selectedRect.Margin.Left;
                var right = selectedRect.Margin.Right;
                var top = selectedRect.Margin.Top;
                var bottom = selectedRect.Margin.Bottom;

                double dotStepX = 0;
                double dotStepY = 0;
                if (e.Key == Key.Right)
                {
                    left++;
                    dotStepX = 1;
                }

                if (e.Key == Key.Left)
                {
                    left--;
                    dotStepX = -1;
                }

                if (e.Key == Key.Up)
                {
                    top--;
                    dotStepY = -1;
                }

                if (e.Key == Key.Down)
                {
                    top++;
                    dotStepY = 1;
                }

                selectedRect.Margin = new Thickness(left, top, right, bottom);

                if (pointEllipse != null)
                {
                    var point =
                        canvasImageView.TranslatePoint(new Point(0, 0), selectedRect);

                    // The translated position may not yet include the new Margin before layout
                    // runs, so the one-unit step is added to keep the dot with the marker.
                    Canvas.SetLeft(pointEllipse, Math.Abs(point.X) + dotStepX + 10);
                    Canvas.SetTop(pointEllipse, Math.Abs(point.Y) + dotStepY - 2.5);
                }
            }
        }

        /// <summary>
        /// BtnStatus Change
        /// </summary>
        /// <param name="isEnabled"></param>
        private void SetButtonsEnabled(bool isEnabled, int type)
        {
            btnCalibrationStart.IsEnabled = isEnabled;
            btnNext.IsEnabled = isEnabled;
            btnBefore.IsEnabled = isEnabled;


            if (type == 0)
                cmbCameraList.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Converts each marker's visual offset plus 7.5 into its centre in canvas units, keeps
        /// that in markerCentres, and stores the centre divided by the ratio in WarperPoint at the
        /// Tag index. For example, offset 192.5 with ratio 0.5 gives centre 200 and image x 400.
        /// Markers and dots are then removed from the canvas.
        /// </summary>
        private void saveRectPoint()
        {
            var rectList = canvasImageView.Children.OfType<Image>().ToList();

            markerCentres.Clear();

            foreach (var image in rectList)
            {
                var offset = VisualTreeHelper.GetOffset(image);

                var point = new Point(offset.X, offset.Y);
                var rectX = Math.Abs(point.X) + 7.5;
                var rectY = Math.Abs(point.Y) + 7.5;

                markerCentres.Add(new Point2d(rectX, rectY));

                var imagePoint = new OpenCvSharp.Point2f((float) (rectX * (1.0 / imageWidthRatio)),
                    (float) (rectY * (1.0 / imageHeightRatio)));

                autoCalibration.WarperPoint[int.Parse(image.Tag.ToString())] = imagePoint;

                canvasImageView.Children.Remove(image);
            }

            var dotList = canvasImageView.Children.OfType<Ellipse>().ToList();

            foreach (var ellipse in dotList)
            {
                canvasImageView.Children.Remove(ellipse);
            }

            // Clearing both references makes the next press create a new dot and stops arrow keys
            // from moving a removed marker.
            pointEllipse = null;
            selectedRect = null;
        }

        /// <summary>
        /// Removes all markers and dots; clearing pointEllipse makes the next press create a new
        /// dot, and clearing selectedRect stops arrow keys from moving a removed marker.
        /// </summary>
        private void removeRect()
        {
            var rectList = canvasImageView.Children.OfType<Image>().ToList();

            foreach (var canvasItem in rectList)
            {
                canvasImageView.Children.Remove(canvasItem);
            }

            var dotList = canvasImageView.Children.OfType<Ellipse>().ToList();

            foreach (var ellipse in dotList)
            {
                canvasImageView.Children.Remove(ellipse);
            }

            pointEllipse = null;
            selectedRect = null;
        }

        /// <summary>
        /// Releases any earlier detector first, so only one camera stream runs, then starts a new
        /// one at hold position 0 with both frame handlers attached, and clears markers left from a
        /// previous run.
        /// </summary>
        private void CameraViewStart()
        {
            if (autoCalibration != null)
            {
                autoCalibration.Release();
                autoCalibration = null;
            }

            autoCalibration = new LiveAutoCalibration(App.RefeshDpi);
            autoCalibration.CalibrationHoldPosition = 0;
            autoCalibration.ViewImageEvent -= OnViewImageEvent;
            autoCalibration.ViewImageEvent += OnViewImageEvent;


            autoCalibration.GetRectanglePoint -= OnRectanglePointEvent;
            autoCalibration.GetRectanglePoint += OnRectanglePointEvent;
            removeRect();
        }

        /// <summary>
        /// Called from the frame handlers after CalibrationStepMethod has incremented the counter,
        /// so 1 means step 0 has just run and 3 means step 2 has. At 1 it shows the image area and
        /// the Next button and switches the start button to stop mode.
        /// </summary>
        private void ShowStepLayout()
        {
            if (calibrationStep == 1)
            {
                grdImageView.Visibility = Visibility.Visible;
                lblCalibration.Visibility = Visibility.Visible;
                lblCalibration.Text = App.Localization.CalibrationStep1;
                btnCalibrationStart.Content = App.Localization.CalibrationStop;
                btnNext.Visibility = Visibility.Visible;
            }
            else if (calibrationStep == 3)
            {
                lblCalibration.Text = App.Localization.CalibrationStep3;
            }
        }

        /// <summary>
        /// Runs the step at calibrationStep and then increments it. Going back subtracts 2 first,
        /// so the earlier step runs again: after step 2 the counter is 3, going back makes it 1,
        /// step 1 runs, and the counter ends at 2. Going back from counter 1 gives -1, which
        /// releases and closes.
        /// </summary>
        private void CalibrationStepMethod(bool isNext)
        {
            if (isNext == false)
                calibrationStep -= 2;

            if (calibrationStep < 0)
            {
                Release();
                CorrectionCompleteHandler?.Invoke(null, null);
                Close();
            }
            else if (calibrationStep == 0)
            {
                SetButtonsEnabled(false, 1);
                CameraViewStart();
            }
            else if (calibrationStep == 1)
            {
                // Going back from the preview to step 1 stops the top view before corner editing
                // starts again.
                if (streamTopView != null)
                {
                    streamTopView.Release();
                    streamTopView = null;
                }

                // The contour count is read before the detector stream is released.
                contourCount = autoCalibration.GetContoursCount();
                autoCalibration.Release();

                // With no contours the points are placed from the canvas size; otherwise the
                // contours are matched using the saved markerCentres.
                if (contourCount == 0)
                {
                    autoCalibration.NonSrechRectPoint((float) canvasImageView.ActualWidth,
                        (float) canvasImageView.ActualHeight);
                }
                else
                {
                    autoCalibration.ContoursDistinction(0, isNext, markerCentres);
                }

                cmbCameraList.IsEnabled = false;

                lblCalibration.Text = App.Localization.CalibrationStep2;
                btnNext.Content = App.Localization.Next;
            }
            else if (calibrationStep == 2)
            {
                // saveRectPoint needs the markers still on the canvas and the ratios from the last
                // corner callback, so it runs before anything else in this step.
                if (autoCalibration != null)
                {
                    saveRectPoint();
                    // The dimensions from App.AppData are copied into App.CameraData before the
                    // correction list is saved and before the top view is built from
                    // App.CameraData.
                    App.CameraData.Width = App.AppData.Width;
                    App.CameraData.Height = App.AppData.Height;
                    autoCalibration.SaveCorrectionList();
                }

                // The buttons stay disabled until the first top-view frame arrives and
                // OnStreamTopViewEvent enables them again.
                SetButtonsEnabled(false, 1);

                streamTopView = new LiveTopView(App.RefeshDpi, 0, App.CameraData, false, false,
                    App.CorrectionDatainfo, false, false);
                streamTopView.StreamTopViewEvent -= OnStreamTopViewEvent;
                streamTopView.StreamTopViewEvent += OnStreamTopViewEvent;

                btnNext.Content = App.Localization.Complate;
            }
            else if (calibrationStep == 3)
            {
                // The final step writes the correction file before the streams are released and
                // the owner is notified.
                SaveFile.SaveFileJSON.SaveCorrectionFile();

                Release();

                CorrectionCompleteHandler?.Invoke(null, null);

                Close();
            }

            calibrationStep++;

            // The detector's hold position is kept equal to the counter after each step.
            if (autoCalibration != null)
            {
                autoCalibration.CalibrationHoldPosition = calibrationStep;
            }
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            CalibrationStepMethod(true);
        }

        private void Before_Click(object sender, RoutedEventArgs e)
        {
            CalibrationStepMethod(false);
        }

        /// <summary>
        /// LiveCamera Stream 결과
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewImageEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(delegate
                {
                    try
                    {
                        var srcMat = sender as Mat;

                        byteBitmap = new WriteableBitmap(srcMat.Width, srcMat.Height, 96, 96,
                            System.Windows.Media.PixelFormats.Bgr24, null);

                        WriteableBitmapConverter.ToWriteableBitmap(srcMat, byteBitmap);

                        canvasImageView.Background = new ImageBrush(byteBitmap);
                        if (!btnNext.IsEnabled)
                        {
                            ShowStepLayout();
                            SetButtonsEnabled(true, 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }));
        }

        /// <summary>
        /// Works like OnViewImageEvent for the preview, but type 1 keeps the camera combo box
        /// locked, and ShowStepLayout shows the step 3 text because the counter is then 3.
        /// </summary>
        private void OnStreamTopViewEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(delegate
                {
                    try
                    {
                        var srcMat = sender as Mat;

                        byteBitmap = new WriteableBitmap(srcMat.Width, srcMat.Height, 96, 96,
                            System.Windows.Media.PixelFormats.Bgr24, null);

                        WriteableBitmapConverter.ToWriteableBitmap(srcMat, byteBitmap);

                        canvasImageView.Background = new ImageBrush(byteBitmap);
                        if (!btnNext.IsEnabled)
                        {
                            ShowStepLayout();
                            SetButtonsEnabled(true, 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }));
        }

        /// <summary>
        /// Returns the dialog to idle: both streams are released, the counter is set to 0, the
        /// image area and the Next button are hidden, and the start text is restored, so the next
        /// click starts again.
        /// </summary>
        private void StopCalibrationInit()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(delegate
                {
                    if (streamTopView != null)
                    {
                        streamTopView.Release();
                        streamTopView = null;
                    }

                    if (autoCalibration != null)
                    {
                        autoCalibration.Release();
                        autoCalibration = null;
                    }

                    calibrationStep = 0;

                    grdImageView.Visibility = Visibility.Collapsed;
                    lblCalibration.Visibility = Visibility.Collapsed;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnCalibrationStart.Content = App.Localization.CalibrationStart;
                }));
        }

        /// <summary>
        /// Stops both streams without changing the UI or the step counter; the null checks make
        /// repeated calls harmless.
        /// </summary>
        public void Release()
        {
            if (autoCalibration != null)
            {
                autoCalibration.Release();
                autoCalibration = null;
            }

            if (streamTopView != null)
            {
                streamTopView.Release();
                streamTopView = null;
            }
        }

        /// <summary>
        /// DragMove throws when the left button is no longer pressed, and that exception is
        /// ignored.
        /// </summary>
        private void DragWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Switching cameras restarts only while a detector exists: the index is stored, the old
        /// stream is released, and a new one starts with all controls disabled until its first
        /// frame. The step counter is not reset.
        /// </summary>
        private void CmbCameraList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (autoCalibration != null)
            {
                App.CameraData.CameraIndex = cmbCameraList.SelectedIndex;
                Release();
                System.Threading.Thread.Sleep(50);
                SetButtonsEnabled(false, 0);
                CameraViewStart();
            }
        }

        /// <summary>
        /// Decrementing before the step call runs the last run step again; after step 0 the counter
        /// is 1, becomes 0, and step 0 restarts the camera. During corner editing (counter 2) step
        /// 1 would need the detector that Release drops, so the counter goes back to 0 and the
        /// camera restarts. The preview is rebuilt without the stopped detector, so its markers are
        /// not read again, and then gets it back, because going back reads its last frame.
        /// </summary>
        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            var detector = autoCalibration;
            Release();
            calibrationStep -= calibrationStep == 2 ? 2 : 1;
            CalibrationStepMethod(true);
            if (calibrationStep == 3)
                autoCalibration = detector;
        }

        /// <summary>
        /// Closes without asking and without raising the completion event.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Release();
            Close();
        }

        /// <summary>
        /// The title-bar close button follows the same confirmed-cancel path as the stop button.
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(App.Localization.CalibrationCancel, App.Localization.Warning,
                    MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
            {
                StopCalibrationInit();
                CorrectionCompleteHandler?.Invoke(null, null);
                Close();
            }
        }
    }
}
