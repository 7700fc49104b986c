/*
 * Runs a camera calibration window: the live frame view, brightness and gamma sliders, a crop mode
 * with four draggable lines, and a capture that also saves the settings. The constructor loads the
 * stored correction settings. Loaded then creates the CorrectionTopChange viewer, whose
 * SendImageEvent frames are painted as the canvas background. Slider changes are passed to the
 * viewer on the UI thread. Crop mode turns the dragged line positions into a rectangle for
 * ViewSizeChange. Both close buttons release the viewer, but only the capture button writes a
 * still image and saves the slider values.
 */
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Point = System.Windows.Point;
using Window = System.Windows.Window;

namespace CameraModule.Popup
{
    /// <summary>
    /// CorrectionTopView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CorrectionTopView : Window
    {
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
        public event EventHandler CloseViewEvent;
        /// <summary>
        /// Crop area in canvas coordinates, not image pixels; set to the whole canvas by the first
        /// frame and replaced on each crop apply.
        /// </summary>
        private OpenCvSharp.Rect mCutRectangle;
        private CorrectionTopChange mViewer;
        private List<string> mDeviceList;
        private Rectangle cutRect;
        /// <summary>
        /// Mouse position relative to the window when a line drag began; MouseMove measures the
        /// drag from this point.
        /// </summary>
        private Point m_LineMouseDownPoint;
        /// <summary>
        /// The dragged line's Margin when the drag began; the drag delta is added to this, not to
        /// the current margin.
        /// </summary>
        private Thickness m_LineMouseDownThickness;
        /// <summary>
        /// True only between a left press on a line and the window-level button release.
        /// </summary>
        private bool mLeftDownYN;
        /// <summary>
        /// Latest slider values; the worker threads read these fields when they run, so a delayed
        /// update applies the newest value.
        /// </summary>
        private int Brightness;
        private double Gamma;
        private bool mFirstCapture = true;
        public CorrectionTopView()
        {
            InitializeComponent();
            // Stored settings must be read before Loaded, because CorrectionTopView_Loaded reads
            // App.CorrectionDatainfo.
            if (File.Exists(SaveFile.SaveFileJSON.SaveCorrectionPath))
            {
                SaveFile.SaveFileJSON.ReadCorrectionFile();
            }
            SetLocalization();
            // Runs after SetLocalization and replaces the title and subtitle text that
            // SetLocalization set.
            InitMultilingualism();
            mDeviceList = new List<string>();
            GetDevicesFanc();
            this.Loaded += new RoutedEventHandler(CorrectionTopView_Loaded);
            // The line under the mouse holds mouse capture, so its button-up bubbles up to this
            // window-level handler, which ends any drag.
            this.MouseLeftButtonUp += Set_MouseLeftButtonUp;
        }

        private void SetLocalization()
        {
            lblTitle.Content = App.Localization.CorrectionCalibrationCapture;
            lblSubTitle.Content = App.Localization.CorrectionCalibrationCaptureSub;

            btnCreateRectCut.Content = App.Localization.ImageCutting;
            btnCutApply.Content = App.Localization.Apply;
            btnCutCancel.Content = App.Localization.Cancel;
            lblContrast.Content = App.Localization.ContrastAdjustment;
            lblGamma.Content = App.Localization.GammaAdjustment;
            btnClose.Content = App.Localization.Capture;
        }


        private void Set_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mLeftDownYN = false;
            Mouse.Capture(null);
        }


        private void CorrectionTopView_Loaded(object sender, RoutedEventArgs e)
        {
            // The sliders are set only after the viewer exists, so the ValueChanged handlers they
            // raise find mViewer non-null and send the stored values again.
            mViewer = new CorrectionTopChange(App.RefeshDpi, App.CorrectionDatainfo.Bright, App.CorrectionDatainfo.Gamma, false);
            mViewer.SendImageEvent += new EventHandler(OnSendImageEvent);
            sldBright.Value = App.CorrectionDatainfo.Bright;
            sldGamma.Value = App.CorrectionDatainfo.Gamma;
        }

        private void OnSendImageEvent(object sender, EventArgs e)
        {
            // Frames are handled through the dispatcher, so the canvas is always updated on the UI
            // thread, whatever thread raises the event.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(delegate ()
            {
                try
                {
                    Mat convertMat = sender as Mat;
                    // A Gray8 bitmap takes only single-channel 8-bit data; a Mat of any other type
                    // throws during the copy, and the catch below drops that frame.
                    WriteableBitmap bmp = new WriteableBitmap(convertMat.Width, convertMat.Height, 96, 96, PixelFormats.Gray8, null);
                    convertMat.ToWriteableBitmap(bmp);

                    canvasImageView.Background = new ImageBrush(bmp);
                    // Only the first frame that paints successfully sets the crop rectangle to the
                    // full canvas, e.g. a 640x480 canvas gives (0, 0, 640, 480).
                    if (mFirstCapture)
                    {
                        mCutRectangle.X = 0;
                        mCutRectangle.Y = 0;
                        mCutRectangle.Width = (int)canvasImageView.ActualWidth;
                        mCutRectangle.Height = (int)canvasImageView.ActualHeight;
                        mFirstCapture = false;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }));
        }

        private void InitMultilingualism()
        {
            lblTitle.Content = App.Localization.CalibrationTitle;
            lblSubTitle.Content = App.Localization.CalibrationSubTitle;
        }

        /// <summary>
        /// 캠장치 가져오기
        /// </summary>
        private void GetDevicesFanc()
        {
            // Counts how many devices report the generic name "PC Camera", so the next loop can
            // tell whether that name is unique.
            int camCnt = 0;
            foreach (DirectShowLib.DsDevice ds in DirectShowLib.DsDevice.GetDevicesOfCat(DirectShowLib.FilterCategory.VideoInputDevice))
            {
                mDeviceList.Add(ds.Name);
                if (ds.Name == "PC Camera")
                {
                    camCnt++;
                }
            }
            int num = 1;
            // Example: devices "PC Camera", "X" and "PC Camera" give camCnt 2 and become
            // "Camera1", "X" and "Camera2". A single "PC Camera" becomes "Camera for " plus the
            // model name, or "Camera for Laser" when the model name is empty.
            for (int index = 0; index < mDeviceList.Count; index++)
            {
                if (camCnt == 1 && mDeviceList[index] == "PC Camera")
                {
                    if (App.AppData.ModelName != "")
                    {
                        mDeviceList[index] = "Camera for " + App.AppData.ModelName;
                    }
                    else
                    {
                        mDeviceList[index] = "Camera for Laser";
                    }

                }
                else if (camCnt != 1 && mDeviceList[index] == "PC Camera")
                {
                    mDeviceList[index] = "Camera" + num.ToString();
                    num++;
                }
            }
         
        }

        /// <summary>
        /// Can be called more than once: the viewer is released once and then set to null, so later
        /// calls do nothing.
        /// </summary>
        public void Release()
        {
            if(mViewer != null)
            {
                mViewer.Release();
                mViewer = null;
            }
        }

        private void Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer pressed, so the exception is
                // swallowed and the window stays where it is.
                DragMove();
            }
            catch (Exception) { }
        }

        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            string SaveDirctory = AppDomain.CurrentDomain.BaseDirectory + "\\CorrectionCapture";
            if (!Directory.Exists(SaveDirctory))
            {
                Directory.CreateDirectory(SaveDirctory);
            }
            // Each capture gets a name with a seconds-resolution timestamp, so two captures in the
            // same second would get the same path.
            string SaveFileName = SaveDirctory + "\\Correction" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

            if (mViewer != null)
            {
                // The capture must run before Release below, because Release sets mViewer to null.
                mViewer.ImageCapture(SaveFileName);
            }

            // Opens the capture folder in the Windows shell so the user can see the saved image.
            Process.Start(SaveDirctory);
            Release();

            App.CorrectionDatainfo.Bright = (int)sldBright.Value;
            // Gamma is stored rounded to two decimals, e.g. 1.2345 becomes 1.23; brightness is
            // truncated to an int.
            App.CorrectionDatainfo.Gamma = Math.Round(sldGamma.Value,2);
            SaveFile.SaveFileJSON.SaveCorrectionFile();

            CloseViewEvent?.Invoke(null, null);
            this.Close();
        }

        private void Slider_Brightness(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Brightness = (int)e.NewValue;
            Set_Brightness();
        }

        private void Set_Brightness()
        {
            // Each slider tick starts a new thread that at once marshals back to the UI thread, so
            // the viewer call runs on the UI thread after the current event returns.
            Thread r_Thread = new Thread(new ThreadStart(ChangeBrightness));
            r_Thread.Start();
        }

        private void ChangeBrightness()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(delegate ()
            {
                if (sldBright != null && mViewer != null)
                {
                    mViewer.SetBrightChange(Brightness);
                }
            }));
        }

        private void Slider_Gamma(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Gamma = e.NewValue;
            Set_Gamma();
        }

        private void Set_Gamma()
        {
            Thread r_Thread = new Thread(new ThreadStart(ChangeGamma));
            r_Thread.Start();
        }

        private void ChangeGamma()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(delegate ()
            {
                if (sldBright != null && mViewer != null)
                {
                    mViewer.SetGammaChange(Gamma);
                }
            }));
        }
        private void btnCreateRectCut_Click(object sender, RoutedEventArgs e)
        {
            Cutting(true);
            CreateCutRectangle();
        }

        private void CreateCutRectangle()
        {
            if (mViewer != null)
            {
                // Sets the viewer's IsSizeChange flag to false on entering crop mode; a cancel
                // does not set it back.
                mViewer.IsSizeChange = false;
            }
            // The blue guide rectangle is inset 20 units on every side of the canvas, and it is
            // not draggable.
            cutRect = new Rectangle();
            cutRect.Width = canvasImageView.ActualWidth - 40;
            cutRect.Height = canvasImageView.ActualHeight - 40;
            cutRect.Stroke = Brushes.Blue;
            Canvas.SetTop(cutRect, 20);
            Canvas.SetLeft(cutRect, 20);
            canvasImageView.Children.Add(cutRect);

            // Tags 0 to 3 mark the top, bottom, left and right lines; the drag and apply code look
            // up each line's role by its Tag. On a 640x480 canvas they sit at y=20, y=460, x=20
            // and x=620.
            for (int i = 0; i < 4; i++)
            {
                Line newLine = new Line();
                newLine.Tag = i;
                newLine.StrokeThickness = 5;
                newLine.Stroke = Brushes.Yellow;
                // Removing each handler before adding it leaves exactly one subscription per
                // event.
                newLine.MouseLeftButtonDown -= NewLine_MouseLeftButtonDown;
                newLine.MouseLeftButtonDown += NewLine_MouseLeftButtonDown;
                newLine.MouseMove -= NewLine_MouseMove;
                newLine.MouseMove += NewLine_MouseMove;
                newLine.MouseEnter -= NewLine_MouseEnter;
                newLine.MouseEnter += NewLine_MouseEnter;
                newLine.MouseLeave -= NewLine_MouseLeave;
                newLine.MouseLeave += NewLine_MouseLeave;
                if (i == 0)
                {
                    newLine.X1 = 0;
                    newLine.X2 = canvasImageView.ActualWidth;
                    newLine.Y1 = 20;
                    newLine.Y2 = 20;
                }
                else if (i == 1)
                {
                    newLine.X1 = 0;
                    newLine.X2 = canvasImageView.ActualWidth;
                    newLine.Y1 = canvasImageView.ActualHeight - 20;
                    newLine.Y2 = canvasImageView.ActualHeight - 20;
                }
                else if (i == 2)
                {
                    newLine.X1 = 20;
                    newLine.X2 = 20;
                    newLine.Y1 = 0;
                    newLine.Y2 = canvasImageView.ActualHeight;
                }
                else
                {
                    newLine.X1 = canvasImageView.ActualWidth - 20;
                    newLine.X2 = canvasImageView.ActualWidth - 20;
                    newLine.Y1 = 0;
                    newLine.Y2 = canvasImageView.ActualHeight;
                }
                canvasImageView.Children.Add(newLine);
            }
        }

        private void NewLine_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        private void NewLine_MouseEnter(object sender, MouseEventArgs e)
        {
            Line line = sender as Line;
            // The top and bottom lines (tags 0 and 1) move only vertically and the left and right
            // lines only horizontally, so the cursor shows the matching resize arrow.
            if (line.Tag.ToString() == "0" || line.Tag.ToString() == "1")
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeNS;
            }
            else
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeWE;
            }
        }

        private void NewLine_MouseMove(object sender, MouseEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(delegate ()
            {
                if (mLeftDownYN)
                {
                    if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
                    {
                        Line currentLine = sender as Line;

                        // Moves the line by shifting its Margin, never its X1/Y1 coordinates;
                        // btnCutApply reads the margin back through the visual offset.
                        Point currentPos = e.GetPosition(this);

                        var dx = (currentPos.X - m_LineMouseDownPoint.X);
                        var dy = (currentPos.Y - m_LineMouseDownPoint.Y);
                        // Only Top changes for the horizontal lines and only Left for the vertical
                        // ones, so each line moves along a single axis.
                        if (currentLine.Tag.ToString() == "0" || currentLine.Tag.ToString() == "1")
                        {
                            currentLine.Margin = new Thickness(m_LineMouseDownThickness.Left,
                                              m_LineMouseDownThickness.Top + dy,
                                              m_LineMouseDownThickness.Right,
                                              m_LineMouseDownThickness.Bottom);
                        }
                        else
                        {
                            currentLine.Margin = new Thickness(m_LineMouseDownThickness.Left + dx,
                                              m_LineMouseDownThickness.Top,
                                              m_LineMouseDownThickness.Right,
                                              m_LineMouseDownThickness.Bottom);
                        }
                    }

                }
            }));
        }

        private void NewLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(delegate ()
            {
                Line currentLine = sender as Line;
                m_LineMouseDownPoint = e.GetPosition(this);
                m_LineMouseDownThickness = currentLine.Margin;
                mLeftDownYN = true;
                // Capturing the mouse keeps MouseMove events coming to this line when the pointer
                // moves past its 5-unit-thick stroke.
                currentLine.CaptureMouse();
            }));

        }

        private void btnCutApply_Click(object sender, RoutedEventArgs e)
        {
            if (mViewer != null)
            {
                List<Line> lineList = canvasImageView.Children.OfType<Line>().ToList();
                int Left = 0, Right = 0, Top = 0, Bottom = 0;
                foreach (Line currentLine in lineList)
                {
                    // The visual offset includes the Margin added while dragging, so the line's
                    // position is its coordinate plus the offset. Example: the top line at Y1=20
                    // dragged down 30 gives offset 30 and Top=50.
                    Vector v = VisualTreeHelper.GetOffset(currentLine);
                    Point CurrentPoint = new Point(v.X, v.Y);
                    if (currentLine.Tag.ToString() == "0")
                    {
                        Top = (int)(currentLine.Y1 + CurrentPoint.Y);
                    }
                    else if (currentLine.Tag.ToString() == "1")
                    {
                        Bottom = (int)(currentLine.Y1 + CurrentPoint.Y);
                    }
                    else if (currentLine.Tag.ToString() == "2")
                    {
                        Left = (int)(currentLine.X1 + CurrentPoint.X);
                    }
                    else if (currentLine.Tag.ToString() == "3")
                    {
                        Right = (int)(currentLine.X1 + CurrentPoint.X);
                    }
                }
                mCutRectangle.X = Math.Min(Left, Right);
                mCutRectangle.Y = Math.Min(Top, Bottom);
                // The origin is the smaller coordinate and Math.Abs keeps the width and height
                // positive, so lines dragged past each other still crop the area between them.
                mCutRectangle.Width = Math.Abs(Right - Left); 
                mCutRectangle.Height = Math.Abs(Bottom - Top);

                // Passes the canvas size with the crop so the viewer can relate canvas coordinates
                // to the frame; the guide shapes are then removed by Cutting(false).
                mViewer.ViewSizeChange(canvasImageView.ActualWidth, canvasImageView.ActualHeight, mCutRectangle);
            }
            Cutting(false);
        }

        private void btnCutCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves mCutRectangle and the viewer's crop unchanged and only removes the
            // guide shapes.
            Cutting(false);
        }

        private void Cutting(bool isCutting)
        {
            if (isCutting)
            {
                defaultView.Visibility = Visibility.Collapsed;
                stlCutView.Visibility = Visibility.Visible;
            }
            else
            {
                defaultView.Visibility = Visibility.Visible;
                stlCutView.Visibility = Visibility.Collapsed;
                // Removes every Rectangle and Line on the canvas, so the guide rectangle and all
                // four lines go away. Each list is copied first because the child collection
                // cannot change while it is being enumerated.
                List<Rectangle> rectList = canvasImageView.Children.OfType<Rectangle>().ToList();
                foreach (Rectangle currentRect in rectList)
                {
                    canvasImageView.Children.Remove(currentRect);
                }
                List<Line> lineList = canvasImageView.Children.OfType<Line>().ToList();
                foreach (Line currentLine in lineList)
                {
                    canvasImageView.Children.Remove(currentLine);
                }

            }

        }

        private void btnNotSave_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing a capture or saving the slider values, so the settings stored
            // on disk stay as they were.
            Release();
            CloseViewEvent?.Invoke(null, null);
            this.Close();
        }
 
    }
}
