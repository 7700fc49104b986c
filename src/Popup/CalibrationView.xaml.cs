/*
 * Runs a three-screen camera calibration wizard in a borderless window: a live camera view, then
 * four draggable corner markers over a still frame, then a corrected top-down view with nudge
 * buttons. CalibrationStepMethod is the single state machine, and _step always holds the branch to
 * run next, so each click runs one branch and then advances. Camera objects raise frame and
 * rectangle events that are handled on the UI thread. There each frame becomes the canvas
 * background, and the first frame after a step change re-enables the buttons that the step
 * disabled. Marker positions are converted from canvas pixels to camera pixels when the marker
 * screen is left, and they are saved before the top view opens.
 */
using OpenCvSharp;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using DirectShowLib;
using System;
using OpenCvSharp.Extensions;
using CameraModule.SaveFile;
using Point = System.Windows.Point;
using Window = System.Windows.Window;

namespace CameraModule.Popup
{
    /// <summary>
    /// CalibrationView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CalibrationView : Window
    {
        /// <summary>
        /// Frees the GDI bitmap handle that LoadBitmap gets from GetHbitmap, which leaves the
        /// caller responsible for it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// The sender is a boxed int status code: 401 on finish or skip, 402 on cancel or with no
        /// camera connected, 403 when stepping back past the first screen. The event args are
        /// always null, so handlers must read the code from the sender.
        /// </summary>
        public event EventHandler CalibrationComplateEvent;

        /// <summary>
        /// Most recent frame converted for display; every stream handler replaces it on each frame.
        /// </summary>
        private WriteableBitmap _bitmap;

        /// <summary>
        /// Centres of the four draggable markers in canvas pixels, written when the marker screen
        /// is left. While it holds four entries, OnPointGetEvening puts the markers back at these
        /// spots instead of at the detected corners, so going back to that screen keeps the user's
        /// placement.
        /// </summary>
        private List<OpenCvSharp.Point2d> _PointCalibrationRectPoints = new List<OpenCvSharp.Point2d>();

        /// <summary>
        /// Auto-detecting live camera for the first two screens, recreated by CalibrationShortInit;
        /// its WarperPoint array receives the marker positions.
        /// </summary>
        private LiveAutoCalibration _camera;
        /// <summary>
        /// Corrected top-down stream for the last screen; while it is null, the nudge buttons do
        /// nothing.
        /// </summary>
        private LiveTopView _camTopView;

        /// <summary>
        /// Display names kept in DirectShow device order, so the combo box SelectedIndex doubles as
        /// the camera index saved to App.CameraData.
        /// </summary>
        private List<string> _camList;

        /// <summary>
        /// Pointer position in window coordinates when a marker was pressed; move deltas are
        /// measured from here.
        /// </summary>
        private Point _ptDrag;
        /// <summary>
        /// Marker margin at press time; a drag offsets this copy instead of adding to the live
        /// margin on every move.
        /// </summary>
        private Thickness _imgThickness;
        
        /// <summary>
        /// Marker last pressed, which the arrow keys nudge. It is null until a marker is pressed
        /// and again after the markers are read or removed.
        /// </summary>
        private Image _img = null;
        /// <summary>
        /// Yellow dot that marks the selected marker; created on the first press and dropped when
        /// the markers are read or removed.
        /// </summary>
        private Ellipse _Circle;

        /// <summary>
        /// Canvas size divided by camera frame size, set by OnPointGetEvening. Multiplying by it
        /// turns camera pixels into canvas pixels, and dividing turns canvas pixels back. Both stay
        /// 0 until the first rectangle event.
        /// </summary>
        private double _resWidth = 0, _resHeight = 0;

        private int _step2Count = 0;

        /// <summary>
        /// Index of the branch CalibrationStepMethod runs next, not of the screen shown: the live
        /// view shows with 1, the marker screen with 2 and the top view with 3.
        /// </summary>
        private int _step = 0;

        /// <summary>
        /// Contours found when the live view is left; zero selects the fallback rectangle built
        /// from the canvas size.
        /// </summary>
        private int _contoursCount;

        /// <summary>
        /// True from a marker press until the window sees the left button released; move events are
        /// ignored otherwise.
        /// </summary>
        private bool _isDrag = false;
        /// <summary>
        /// Becomes 1 once the first top-view frame has placed the reference markers, so later
        /// frames add no more; RemoveRectangle resets it.
        /// </summary>
        private int _feedCount = 0;

        public CalibrationView(bool isPost)
        {
            InitializeComponent();

            TranslateMent();

            // The list is filled before ItemsSource is set and before Loaded is hooked, so Loaded
            // always finds the names in place.
            _camList = new List<string>();

            CameraNames();

            cmbCameraList.ItemsSource = _camList;

            Loaded += CalibrationView_Loaded;

            // Hooked on the window so that a button release bubbling up from any marker ends the
            // drag.
            MouseLeftButtonUp += OnMouseLeftButtonUpEvent;
        }

        //카메라의 이름들을 읽어들였을때 
        private void CameraNames()
        {
            // Devices named exactly "PC Camera" are counted first, because the renaming below
            // depends on whether there is one of them or several.
            int pcCameraCount = 0;

            foreach (DsDevice item in DsDevice.GetDevicesOfCat(DirectShowLib.FilterCategory.VideoInputDevice))
            {
                _camList.Add(item.Name);

                if(item.Name == "PC Camera")
                {
                    ++pcCameraCount;
                }
            }

            // Renaming keeps each name at its position, so indexes still match the device order. A
            // single "PC Camera" becomes "Camera for " plus the model name, or "Camera for Laser"
            // when the model name is empty. Several are numbered in list order: [PC Camera, Other,
            // PC Camera] becomes [Camera1, Other, Camera2]. Other names stay as they are.
            int count = 1;
            for(int i=0;i < _camList.Count;i++)
            {
                if(pcCameraCount == 1 && _camList[i] == "PC Camera")
                {
                    if(App.AppData.ModelName != "")
                        _camList[i] = "Camera for " + App.AppData.ModelName;
                    else
                        _camList[i] = "Camera for Laser";
                }
                else if (pcCameraCount != 1 && _camList[i] == "PC Camera")
                {
                    _camList[i] = "Camera" + count.ToString();
                    count++;
                }
            }
        }

        //텍스트 번역
        private void TranslateMent()
        {
            // The Start button text set here is later compared in StartClickEvent to tell start
            // from stop, so both must come from the same localization entry.
            lblTitle.Content = App.Localization.CalibrationTitle;
            btnRefresh.Content = App.Localization.Refresh;
            btnPassCameraCalibration.Content = App.Localization.PointCalibration;
            lblCameraSelect.Content = App.Localization.CameraSelect;

            btnCalibrationStart.Content = App.Localization.CalibrationStart;
            btnBefore.Content = App.Localization.Before;
            btnNext.Content = App.Localization.Next;
        }

        //켈리브레이션 뷰 로드시 발생하는 이벤트
        private void CalibrationView_Loaded(object sender, RoutedEventArgs e)
        {
            //카메라 갯수가 하나이상일때
            if (_camList.Count > 1 && _camList.Count > App.CameraData.CameraIndex)
            {
                // With more than one camera, a saved index still in range is used as is. Setting
                // SelectedIndex fires CameraComplateEvent, which does nothing here because _camera
                // is still null.
                cmbCameraList.SelectedIndex = App.CameraData.CameraIndex;
            }
            //카메라 갯수가 카메라의 인덱스보다 높을때
            else if (_camList.Count > App.CameraData.CameraIndex)
            {
                // Reached only with at most one camera, so this holds only when the saved index is
                // 0.
                cmbCameraList.SelectedIndex = App.CameraData.CameraIndex;
            }
            //카메라 갯수가 하나일때
            else if (_camList.Count != 0)
            {
                // A saved index past the end falls back to the first entry, which the camera then
                // opens, because the selection handler does nothing yet.
                cmbCameraList.SelectedIndex = 0;
                App.CameraData.CameraIndex = 0;
            }
            else if (_camList.Count == 0)
            {
                // Reported as a cancel, like the X button, so that MainWindow lets go of the
                // window.
                System.Windows.MessageBox.Show(App.Localization.NoCameraConnect);
                CalibrationComplateEvent?.Invoke(MessageInfo.CalibrationStop, null);
                Close();
                return;
            }

            // Arrow-key nudging is hooked only once loading has happened.
            this.KeyDown += CalibrationView_KeyDown;

            // The Start button still shows its start text here, so this call starts the wizard at
            // once instead of waiting for a click.
            StartClickEvent(null, null);
        }

        // (이미지 조금 움직일때) 좌표 마우스로 클릭 한번했을때 이벤트
        private void OnMouseLeftButtonUpEvent(object sender, MouseButtonEventArgs e)
        {
            // Clears the drag flag and releases capture from whichever marker held it.
            _isDrag = false;
            Mouse.Capture(null);
        }

        // 켈리브레이션 할때(책 조정할때) 마우스 클릭했을때 발생하는 이벤트
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                Image img = sender as Image;

                // Press point and margin are stored so that OnMouseMoveEvent can apply the total
                // pointer travel to the original margin.
                _ptDrag = e.GetPosition(this);
                _imgThickness = img.Margin;
                _isDrag = true;

                _img = img;

                // TranslatePoint of the canvas origin into marker coordinates gives the marker
                // offset negated, so its absolute value is the marker's top-left in the canvas.
                // The dot is placed at a fixed offset from that point.
                if(_Circle == null)
                {
                    _Circle = new Ellipse { Width = 7, Height = 7, Fill = new SolidColorBrush(Colors.Yellow) };
                    
                    Point relativeLocation = canvasImageView.TranslatePoint(new Point(0, 0), img);
                    Canvas.SetLeft(_Circle, Math.Abs(relativeLocation.X) + 10);
                    Canvas.SetTop(_Circle, Math.Abs(relativeLocation.Y) - 2.5);

                    canvasImageView.Children.Add(_Circle);
                }
                else
                {
                    Point relativeLocation = canvasImageView.TranslatePoint(new Point(0, 0), img);
                    Canvas.SetLeft(_Circle, Math.Abs(relativeLocation.X) + 10);
                    Canvas.SetTop(_Circle, Math.Abs(relativeLocation.Y) - 2.5);
                }

                
                // Capture keeps move events going to this marker even when the pointer leaves it.
                img.CaptureMouse();
            }));
        }

        //캘리브레이션 할때(책 조정할때) 마그네틱 위치 조정 (마우스 클릭했을때)
        private void OnMouseMoveEvent(object sender, MouseEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (!_isDrag)
                    return;

                Image img = sender as Image;

                // New margin is the press-time margin plus total pointer travel: with left margin
                // 0, a press at x 100 and the pointer now at 112, the left margin becomes 12.
                if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
                {
                    Point point = e.GetPosition(this);

                    double dx = point.X - _ptDrag.X;
                    double dy = point.Y - _ptDrag.Y;

                    img.Margin = new Thickness(_imgThickness.Left + (dx), _imgThickness.Top + (dy), _imgThickness.Right, _imgThickness.Bottom);


                    if(_Circle != null)
                    {
                        Point relativeLocation = canvasImageView.TranslatePoint(new Point(0, 0), img);
                        Canvas.SetLeft(_Circle, Math.Abs(relativeLocation.X) + 10);
                        Canvas.SetTop(_Circle, Math.Abs(relativeLocation.Y) - 2.5);
                    }
                }
            }));
        }

        //좌표 이동시키고(방향키 누를시) 화살표 이동
        private void CalibrationView_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys do nothing while the top view is shown (_step 3), where the nudge buttons
            // adjust the view instead.
            if (_step != 3)
            {
                // Acts only after a marker has been pressed, which sets _img and _Circle together.
                if (_img != null)
                {
                    double x = _img.Margin.Left;
                    double xw = _img.Margin.Right;
                    double y = _img.Margin.Top;
                    double yh = _img.Margin.Bottom;

                    double CircleLeft = 0.0, CircleTop = 0.0;

                    // Each arrow key moves the marker margin by half a pixel; any other key leaves
                    // it in place but still repositions the dot.
                    if (e.Key == Key.Right)
                    {
                        x = x + 0.5;

                        CircleLeft = CircleLeft + 0.5;
                    }
                    else if (e.Key == Key.Left)
                    {
                        x = x - 0.5;

                        CircleLeft = CircleLeft - 0.5;
                    }
                    else if (e.Key == Key.Up)
                    {
                        y = y - 0.5;

                        CircleTop = CircleTop - 0.5;
                    }
                    else if (e.Key == Key.Down)
                    {
                        y = y + 0.5;

                        CircleTop = CircleTop + 0.5;
                    }

                    _img.Margin = new Thickness(x, y, xw, yh);

                    // TranslatePoint reflects the last layout pass, taken before the new margin is
                    // applied, so the half-pixel step is added to the dot position by hand.
                    Point relativeLocation = canvasImageView.TranslatePoint(new Point(0, 0), _img);
                    Canvas.SetLeft(_Circle, Math.Abs(relativeLocation.X) + CircleLeft + 10);
                    Canvas.SetTop(_Circle, Math.Abs(relativeLocation.Y) + CircleTop - 2.5);
                }
            }
        }

        //캘리브레이션 포인트 이미지의 위치를 읽어 저장하고 캔버스에서 삭제
        private void AddImageToCanvasImageAndGetData()
        {
               // Markers are read while still in the canvas and then removed.
               var children = canvasImageView.Children.OfType<Image>().ToList();

            _PointCalibrationRectPoints.Clear();

            foreach (var child in children)
            {
                // Draggable markers carry their boxed int index as Tag and reference markers the
                // literal "rect". This reference comparison separates them because every rect tag
                // is the same interned literal.
                if(child.Tag != "rect")
                {
                    // GetOffset combines Canvas.Left/Top with the drag margin into the marker's
                    // laid-out top-left; adding half of the 15-pixel size gives its centre.
                    Vector v = VisualTreeHelper.GetOffset(child);

                    Point p = new Point(v.X, v.Y);

                    double x = Math.Abs(p.X) + 7.5;
                    double y = Math.Abs(p.Y) + 7.5;

                    _PointCalibrationRectPoints.Add(new Point2d(x, y));

                    // Dividing by the canvas-to-camera ratio maps the centre to camera pixels: a
                    // canvas 800 wide over a frame 640 wide gives 1.25, so a centre at x 400
                    // becomes 320. The Tag index picks the WarperPoint slot.
                    Point2f convertPoint = new Point2f((float)(x * (1 / _resWidth)), (float)(y * ( 1 / _resHeight)));
                    _camera.WarperPoint[int.Parse(child.Tag.ToString())] = convertPoint;

                    canvasImageView.Children.Remove(child);
                }
            }

            // Removes the selection dot, which has no Tag.
            foreach (var child in canvasImageView.Children.OfType<Ellipse>().ToList())
            {
                if (child.Tag != "rect")
                {
                    canvasImageView.Children.Remove(child);
                }
            }

            // With both references cleared, the arrow keys do nothing until a new marker is
            // pressed.
            _Circle = null;

            _img = null;
        }

        //캘리브레이션 스탭을 초기화시킬때 이미지 삭제 (디폴트 값 출력)
        private void ReomoveImageToCanvasImage()
        {
            // Clears every marker, rect markers included, plus the dot, leaving the canvas empty
            // for a new camera session; the saved centres are kept.
            var children = canvasImageView.Children.OfType<Image>().ToList();

            foreach (var child in children)
            {
                canvasImageView.Children.Remove(child);
            }

            foreach (var child in canvasImageView.Children.OfType<Ellipse>().ToList())
            {
                canvasImageView.Children.Remove(child);
            }

            _Circle = null;
            _img = null;
        }

        //마그네틱에 마우스가 오버됬을때
        private void WarperEnterEvent(object sender, MouseEventArgs e)
        {
            // Set through OverrideCursor, so the hand applies to the whole application until the
            // leave handler resets it.
            Mouse.OverrideCursor = Cursors.Hand;
        }

        //마그네틱에 오버된 마우스가 떠날때
        private void WarperLeaveEvent(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        ///<summary>
        /// 스텝을 최초위치부터 진행시키거나 이전으로 되돌아감.
        /// 불린 변수(isNext)가 true일때 다음으로 진행 
        /// 불린 변수(isNext)가 false일때 이전으로 진행
        /// </summary>
        private void CalibrationStepMethod(bool isNext)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {

                // Going back subtracts two because _step already points one past the screen shown.
                // From the marker screen (_step 2) it becomes 0, the live view is rebuilt, and the
                // increment below leaves 1.
                if (!isNext)
                    _step -= 2;

                // Nudge buttons are shown only for the branch that builds the top view and are
                // hidden for every other branch.
                if (_step == 2)
                {
                    ArrowVisibility(true);
                }
                else
                {
                    ArrowVisibility(false);
                }

                // Backing out of the live view (1 minus 2) releases both streams, reports 403 and
                // closes.
                if(_step < 0)
                {
                    Release();

                    CalibrationComplateEvent?.Invoke(MessageInfo.CalibrationBefore, null);

                    Close();

                    return;
                }
                else if (_step == 0)
                {
                    // Buttons stay disabled until OnViewStreamEvening receives the new camera's
                    // first frame.
                    SetButtonsEnabled(false, 1);

                    CalibrationShortInit();
                }
                else if (_step == 1)
                {
                    // When coming back from the top view, its stream is stopped before the camera
                    // analyses again.
                    if (_camTopView != null)
                    {
                        _camTopView.Release();
                        _camTopView = null;
                    }

                    // The contour count is read before Release. The rectangle then comes from the
                    // canvas size when nothing was found, or from contour 0 together with any
                    // saved marker centres. OnPointGetEvening places the markers when
                    // GetRectanglePoint is raised.
                    _contoursCount = _camera.GetContoursCount();

                    _camera.Release();

                    if (_contoursCount == 0)
                    {
                        _camera.NonSrechRectPoint((float)canvasImageView.ActualWidth, (float)canvasImageView.ActualHeight);
                    }
                    else
                    {
                        _camera.ContoursDistinction(0, isNext, _PointCalibrationRectPoints);
                    }

                    // Camera choice is locked from here on; only a new live view re-enables the
                    // combo box.
                    cmbCameraList.IsEnabled = false;
                    lblCalibration.Text = App.Localization.CalibrationStep2;
                    btnNext.Content = App.Localization.Next;

                    // Clears reference markers left from an earlier top view and resets
                    // _feedCount, so the next top view adds them again.
                    RemoveRectangle();
                }
                else if (_step == 2)
                {
                    if (_camera != null)
                    {
                        // Marker centres go into WarperPoint before SavePointList, so the saved
                        // list holds the user's placement. App width and height are copied into
                        // the camera data used by the top view built next.
                        AddImageToCanvasImageAndGetData();

                        App.CameraData.Width = App.AppData.Width;
                        App.CameraData.Height = App.AppData.Height; ;

                        _camera.SavePointList();
                    }

                    // Buttons re-enable when OnTopViewStreamEventing receives the first frame.
                    SetButtonsEnabled(false, 1);

                    _camTopView = new LiveTopView(App.RefeshDpi, 0, App.CameraData, true, false, null, false, false);
                    // Detaching before attaching keeps exactly one handler on the event.
                    _camTopView.StreamTopViewEvent -= OnTopViewStreamEventing;
                    _camTopView.StreamTopViewEvent += OnTopViewStreamEventing;

                    btnNext.Content = App.Localization.Apply;
                }
                else if (_step == 3)
                {
                    // Saves the top-view adjustments, then the point file, releases both streams
                    // and reports 401 before closing.
                    if (_camTopView != null)
                        _camTopView.SaveData();

                    SaveFileJSON.SavePointFile();

                    Release();

                    CalibrationComplateEvent?.Invoke(MessageInfo.CalibrationComplate, null);

                    Close();
                }
            }));
            // Runs after the Invoke, even for branches that closed the window, so _step always
            // ends one past the branch just run, and the camera is given the new value.
            _step += 1;

            if(_camera != null)
                _camera.CalibrationHoldPosition = _step;
        }

        //캘리브레이션 초기화
        private void CalibrationShortInit()
        {
            // Any earlier camera is released first, so only one capture session is open.
            if (_camera != null)
            {
                _camera.Release();
                _camera = null;
            }

            _camera = new LiveAutoCalibration(App.RefeshDpi);
            _camera.CalibrationHoldPosition = 0;

            // Detaching before attaching keeps each handler on the new camera to a single
            // subscription.
            _camera.ViewImageEvent -= OnViewStreamEvening;
            _camera.ViewImageEvent += OnViewStreamEvening;

            _camera.GetRectanglePoint -= OnPointGetEvening;
            _camera.GetRectanglePoint += OnPointGetEvening;

            // Markers and dot from the previous session are removed.
            ReomoveImageToCanvasImage();
        }

        //캘리브레이션 라벨 바꾸고 해당 스탭 레이아웃 보여줌
        private void OnCalibrationLabelSetting()
        {
            // Called on the first frame after a step change. With _step 1 the live view is up, so
            // the image area, instructions and Next appear, and the Start button becomes Stop.
            if (_step == 1)
            {
                grdImageView.Visibility = Visibility.Visible;
                lblCalibration.Visibility = Visibility.Visible;

                lblCalibration.Text = App.Localization.CalibrationStep1;
                btnCalibrationStart.Content = App.Localization.CalibrationStop;
                btnNext.Visibility = Visibility.Visible;
            }
            else if(_step == 3)
            {
                // _step 3 is the top view; any other value leaves the label unchanged.
                lblCalibration.Text = App.Localization.CalibrationStep3;
            }
        }

        //시작버튼 이벤트
        private void StartClickEvent(object sender, RoutedEventArgs e)
        {
            // The button text carries the state: it reads CalibrationStart until the live view's
            // first frame and CalibrationStop afterwards, when a click asks to cancel.
            if (btnCalibrationStart.Content.Equals(App.Localization.CalibrationStart))
            {
                _step = 0;

                CalibrationStepMethod(true);
            }
            else
            {
                // A confirmed cancel resets the wizard and reports 402 before closing.
                if (MessageBox.Show(App.Localization.CalibrationCancel, App.Localization.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    StopCalibrationInit();

                    CalibrationComplateEvent?.Invoke(MessageInfo.CalibrationStop, null);

                    Close();
                }
            }
        }

        //켈리브레이션에서 그림 캔버스 뿌림
        private void OnPointGetEvening(object sender, PointEventArgs e)
        {
            // Shows the still frame; the first call after the marker branch re-enables the buttons
            // but not the combo box (num 1).
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                try
                {
                    Mat image = e.CameraImage;

                    // The buffer is Bgr24 at the frame size, so the frame must be a 3-channel
                    // 8-bit Mat.
                    _bitmap = new WriteableBitmap(image.Width, image.Height, 96, 96, PixelFormats.Bgr24, null);
                    WriteableBitmapConverter.ToWriteableBitmap(image, _bitmap);

                    canvasImageView.Background = new ImageBrush(_bitmap);

                    if (!btnNext.IsEnabled)
                    {
                        SetButtonsEnabled(true, 1);
                    }
                }
                catch (Exception ex)
                {
                    // A failing frame is printed and skipped; the wizard state does not change.
                    Console.WriteLine(ex.ToString());
                }
            }));

            // Scale factors, for example a canvas of 800×600 over a 640×480 frame, give 1.25 in
            // both directions.
            _resWidth = canvasImageView.ActualWidth / e.CameraImage.Width;
            _resHeight = canvasImageView.ActualHeight / e.CameraImage.Height;

            // With four saved centres, markers go back to the user's earlier spots, and
            // subtracting 7.5 turns each centre into the 15-pixel icon's top-left. Otherwise the
            // detected corners, in camera pixels, are scaled to canvas pixels and used as top-left
            // directly.
            if (_PointCalibrationRectPoints.Count == 4)
            {
                for (int i = 0; i < _PointCalibrationRectPoints.Count; i++)
                {
                    AddImageToCanvas(_PointCalibrationRectPoints[i].X - 7.5, _PointCalibrationRectPoints[i].Y - 7.5, i);
                }
            }
            else
            {
                for (int i = 0; i < e.RectPoint.Length; i++)
                {
                    AddImageToCanvas(e.RectPoint[i].X * _resWidth, e.RectPoint[i].Y * _resHeight, i);
                }
            }
        }

        //켈리브레이션에서 이미지 보정 그림 나타내줌
        private void AddImageToCanvas(double x, double y, int num)
        {
            // The Tag index ties the marker to its WarperPoint slot and chooses its icon; indexes
            // 0 to 3 follow the rectangle's point order.
            Image img = new Image
            {
                Width = 15,
                Height = 15,
                Tag = num
            };

            if (num == 0)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossLT);
            }
            else if (num == 1)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossRT);
            }
            else if (num == 2)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossRB);
            }
            else if (num == 3)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossLB);
            }

            Canvas.SetLeft(img, x);
            Canvas.SetTop(img, y);
            img.CaptureMouse();

            // Detaching before attaching keeps each handler to a single subscription.
            img.MouseLeftButtonDown -= OnMouseLeftButtonDownEvent;
            img.MouseLeftButtonDown += OnMouseLeftButtonDownEvent;

            img.MouseMove -= OnMouseMoveEvent;
            img.MouseMove += OnMouseMoveEvent;

            img.MouseLeave -= WarperLeaveEvent;
            img.MouseLeave += WarperLeaveEvent;

            img.MouseEnter -= WarperEnterEvent;
            img.MouseEnter += WarperEnterEvent;

            canvasImageView.Children.Add(img);
        }

        //켈리브레이션에서 사용되는 이미지(rect포인트)
        public BitmapSource LoadBitmap(System.Drawing.Bitmap source)
        {
            // GetHbitmap creates a GDI handle owned by the caller. The finally block frees it even
            // if the conversion throws, so no icon load leaves a handle open.
            IntPtr ip = source.GetHbitmap();
            BitmapSource bs = null;
            try
            {
                bs = Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(ip);
            }

            return bs;
        }

        //켈리브레이션에서 사용되는 포인트(rect포인트)
        private void AddRectImageToCanvasRectPoint(double frameWidth, double frameHeight)
        {
            // frameWidth and frameHeight are the top-view frame size; canvas size divided by
            // them gives the frame-to-canvas scale.
            double resWidth = canvasImageView.ActualWidth / frameWidth;
            double resHeigth = canvasImageView.ActualHeight / frameHeight;

            // Without a top view all eight values stay 0, so the four reference markers sit at the
            // canvas origin.
            double point1X = 0, point1Y = 0, point2X = 0, point2Y = 0, point3X = 0, point3Y = 0, point4X = 0, point4Y = 0;

            if (_camTopView != null)
            {
                // Edge lengths come from the top view's corner points: X between points 0 and 1, Y
                // between 0 and 3, X between 3 and 2, and Y between 1 and 2.
                double widthLenE = _camTopView.PointComplate[1].X - _camTopView.PointComplate[0].X;
                double heigthLenE = _camTopView.PointComplate[3].Y - _camTopView.PointComplate[0].Y;

                double widthLenW = _camTopView.PointComplate[2].X - _camTopView.PointComplate[3].X;
                double heigthLenW = _camTopView.PointComplate[2].Y - _camTopView.PointComplate[1].Y;

                
                //점불러오기에서 내움직이는만큼 구간 빼주는거

                //왼쪽 위
                point1X = 10 * (frameWidth / widthLenE);
                // Each marker sits 10 units in from its corner, scaled to frame pixels by frame
                // size over the length of the edge through that corner. For a frame 640 wide with
                // widthLenE 320, point1X is 10×2 = 20 and point2X is 310×2 = 620.
                point1Y = 10 * (frameHeight / heigthLenE);

                point2X = (widthLenE - 10) * (frameWidth / widthLenE);
                point2Y = 10 * (frameHeight  / heigthLenW);

                point3X = (widthLenW - 10) * (frameWidth / widthLenW);
                point3Y = (heigthLenW - 10) * (frameHeight / heigthLenW);

                point4X = 10 * (frameWidth / widthLenW);
                point4Y = (heigthLenE - 10) * (frameHeight / heigthLenE);

                //rect 캔버스 위치대로 나타내기위해 마지막에 15/2빼줌
                point1X = point1X * resWidth - 7.5;
                // Scaling to canvas pixels and subtracting 7.5 centres the 15-pixel icon on the
                // point: on a canvas 800 wide over 640, 20 becomes 25 − 7.5 = 17.5.
                point1Y = point1Y * resHeigth - 7.5;
                point2X = point2X * resWidth - 7.5;
                point2Y = point2Y * resHeigth - 7.5;
                point3X = point3X * resWidth - 7.5;
                point3Y = point3Y * resHeigth - 7.5;
                point4X = point4X * resWidth - 7.5;
                point4Y = point4Y * resHeigth - 7.5;
            }

            AddRectImageToCanvasRect(point1X, point1Y, 0);
            AddRectImageToCanvasRect(point2X, point2Y, 1);
            AddRectImageToCanvasRect(point3X, point3Y, 2);
            AddRectImageToCanvasRect(point4X, point4Y, 3);
        }

        //켈리브레이션에서 rect 캔버스에 추가
        private void AddRectImageToCanvasRect(double x, double y, int num)
        {
            // Reference markers are tagged "rect" and get no mouse handlers, so they cannot be
            // dragged and are skipped when the markers are read.
            Image img = new Image
            {
                Width = 15,
                Height = 15,
                Tag = "rect"
            };

            if (num == 0)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossLT);
            }
            else if (num == 1)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossRT);
            }
            else if (num == 2)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossRB);
            }
            else if (num == 3)
            {
                img.Source = LoadBitmap(Properties.Resources.CrossLB);
            }

            Canvas.SetLeft(img, x);
            Canvas.SetTop(img, y);
            img.CaptureMouse();

            canvasImageView.Children.Add(img);
        }

        //켈리브레이션에서 rect 포인트 삭제
        private void RemoveRectangle()
        {
            // Removes only the reference markers and keeps the draggable ones.
            var children = canvasImageView.Children.OfType<Image>().ToList();

            foreach (var child in children)
            {
                if (child.Tag == "rect")
                {
                    canvasImageView.Children.Remove(child);
                }
            }

            _feedCount = 0;
        }

        //켈리브레이션에서 화살표 레이아웃 보여줌
        private void ArrowVisibility(bool isVisible)
        {
            // Toggles all sixteen nudge buttons at once, four per corner.
            if (isVisible)
            {
                btn1Lef.Visibility = Visibility.Visible;
                btn1Rig.Visibility = Visibility.Visible;
                btn1Top.Visibility = Visibility.Visible;
                btn1Bot.Visibility = Visibility.Visible;

                btn2Lef.Visibility = Visibility.Visible;
                btn2Rig.Visibility = Visibility.Visible;
                btn2Top.Visibility = Visibility.Visible;
                btn2Bot.Visibility = Visibility.Visible;

                btn3Lef.Visibility = Visibility.Visible;
                btn3Rig.Visibility = Visibility.Visible;
                btn3Top.Visibility = Visibility.Visible;
                btn3Bot.Visibility = Visibility.Visible;

                btn4Lef.Visibility = Visibility.Visible;
                btn4Rig.Visibility = Visibility.Visible;
                btn4Top.Visibility = Visibility.Visible;
                btn4Bot.Visibility = Visibility.Visible;
            }
            else
            {
                btn1Lef.Visibility = Visibility.Hidden;
                btn1Rig.Visibility = Visibility.Hidden;
                btn1Top.Visibility = Visibility.Hidden;
                btn1Bot.Visibility = Visibility.Hidden;

                btn2Lef.Visibility = Visibility.Hidden;
                btn2Rig.Visibility = Visibility.Hidden;
                btn2Top.Visibility = Visibility.Hidden;
                btn2Bot.Visibility = Visibility.Hidden;

                btn3Lef.Visibility = Visibility.Hidden;
                btn3Rig.Visibility = Visibility.Hidden;
                btn3Top.Visibility = Visibility.Hidden;
                btn3Bot.Visibility = Visibility.Hidden;

                btn4Lef.Visibility = Visibility.Hidden;
                btn4Rig.Visibility = Visibility.Hidden;
                btn4Top.Visibility = Visibility.Hidden;
                btn4Bot.Visibility = Visibility.Hidden;
            }
        }
  
        private void StepNext(object sender, RoutedEventArgs e)
        {   
            CalibrationStepMethod(true);
        }

        private void StepBefore(object sender, RoutedEventArgs e)
        {
            // On the live view this closes the window with 403.
            CalibrationStepMethod(false);
        }

        private void OnViewStreamEvening(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                try
                {
                    // The camera passes its frame Mat as the sender.
                    Mat image = sender as Mat;

                    _bitmap = new WriteableBitmap(image.Width, image.Height, 96, 96, PixelFormats.Bgr24, null);
                    WriteableBitmapConverter.ToWriteableBitmap(image, _bitmap);

                    canvasImageView.Background = new ImageBrush(_bitmap);

                    // A disabled Next button means this is the first frame since the buttons were
                    // blocked. That frame shows the screen's layout and re-enables the buttons,
                    // the combo box included (num 0).
                    if (!btnNext.IsEnabled)
                    {
                        OnCalibrationLabelSetting();
                        SetButtonsEnabled(true, 0);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }                
            }));
        }

        private void OnTopViewStreamEventing(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                try
                {
                    Mat image = sender as Mat;

                    _bitmap = new WriteableBitmap(image.Width, image.Height, 96, 96, PixelFormats.Bgr24, null);
                    WriteableBitmapConverter.ToWriteableBitmap(image, _bitmap);

                    canvasImageView.Background = new ImageBrush(_bitmap);

                    // Reference markers are placed only once, on the first frame that has a size,
                    // because their positions depend on the frame dimensions.
                    if (_bitmap.Width != 0)
                    {
                        if (_feedCount == 0)
                        {
                            AddRectImageToCanvasRectPoint(_bitmap.Width, _bitmap.Height);
                            _feedCount++;
                        }
                    }

                    // The first top-view frame sets the final label and enables the buttons,
                    // leaving the combo box locked.
                    if (!btnNext.IsEnabled)
                    {
                        OnCalibrationLabelSetting();
                        SetButtonsEnabled(true, 1);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }               
            }));
        }

        //켈리브레이션 버튼 활성화/비활성화
        private void SetButtonsEnabled(bool isEnabled, int num)
        {
            // The three buttons always toggle together; num 0 also toggles camera selection, and
            // any other value leaves it alone.
            btnCalibrationStart.IsEnabled = isEnabled;
            btnNext.IsEnabled = isEnabled;
            btnBefore.IsEnabled = isEnabled;

            if(num == 0)
                cmbCameraList.IsEnabled = isEnabled;
        }

        private void StopCalibrationInit()
        {        
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Releases both streams and returns the window to its look before Start, with
                // _step 0, so Start begins again at the live view.
                if (_camTopView != null)
                {
                    _camTopView.Release();
                    _camTopView = null;
                }

                if (_camera != null)
                {
                    _camera.Release();
                    _camera = null;
                }

                _step = 0;

                _step2Count = 0;

                grdImageView.Visibility = Visibility.Hidden;
                lblCalibration.Visibility = Visibility.Hidden;
                btnNext.Visibility = Visibility.Hidden;

                btnCalibrationStart.Content = App.Localization.CalibrationStart;
            }));
        }

        public void Release()
        {
            // The null checks let this run more than once; it runs before every close and every
            // camera switch.
            if (_camera != null)
            {
                _camera.Release();
                _camera = null;
            }

            if (_camTopView != null)
            {
                _camTopView.Release();
                _camTopView = null;
            }

            // Forces a collection after the camera objects are dropped.
            GC.Collect();
        }

        private void OnMoveEvent(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Moves the borderless window from its title bar; DragMove throws when the left
                // button is not down, and that exception is ignored.
                DragMove();
            }
            catch (Exception)
            {
                //ignore
            }
        }

        //켈리브레이션 카메라 목록 선택
        private void CameraComplateEvent(object sender, SelectionChangedEventArgs e)
        {
            // Ignored until a camera session exists, so the initial selection made in Loaded does
            // nothing.
            if (_camera != null)
            {
                Console.WriteLine(cmbCameraList.SelectedIndex.ToString() + "카메라 인덱스 저장 수행");

                // The new index is saved to the point file before the old camera is released.
                // After a 50 ms pause a new camera opens, and the buttons stay off until its first
                // frame.
                App.CameraData.CameraIndex = cmbCameraList.SelectedIndex;
                SaveFileJSON.SavePointFile();

                Release();

                System.Threading.Thread.Sleep(50);

                SetButtonsEnabled(false, 0);
                CalibrationShortInit();
            }
                   
        }

        private void RefreshClickEvent(object sender, RoutedEventArgs e)
        {
            LiveAutoCalibration camera = _camera;

            Release();

            // Moving _step back one makes CalibrationStepMethod rerun the branch that built the
            // current screen: from the live view (_step 1) it becomes 0, reopens the camera and
            // ends at 1. The marker screen (_step 2) was built from the camera Release has just
            // dropped, so it goes back two, to a new live view.
            _step -= _step == 2 ? 2 : 1;

            CalibrationStepMethod(true);

            // The top view is rebuilt without the stopped live camera, so its markers are not
            // read again, and then gets it back, because going back reads its last frame.
            if (_step == 3)
                _camera = camera;
        }

        private void PassCalibrationEvent(object sender, RoutedEventArgs e)
        {
            // Skips the wizard and reports 401 without saving any points.
            Release();

            CalibrationComplateEvent?.Invoke(MessageInfo.CalibrationComplate, null);

            Close();
        }

        private void CancelButtonClickEvent(object sender, RoutedEventArgs e)
        {
            // Asks the same question and reports the same 402 as the Stop button.
            if (MessageBox.Show(App.Localization.CalibrationCancel, App.Localization.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                StopCalibrationInit();

                CalibrationComplateEvent?.Invoke(MessageInfo.CalibrationStop, null);

                Close();
            }
        }

        private void CalibrationPointMoveClickEvent(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            int num;

            // Does nothing until the top view exists.
            if(btn != null && _camTopView != null)
            {
                // A tag is a direction prefix plus a corner digit from 1 to 4, and the digit minus
                // one gives the top-view point index. "RIG2" moves point 1 (top-right grid) by
                // −0.5 in X. LEF and RIG change X by +0.5 and −0.5; TOP and BOT change Y by +0.5
                // and −0.5.
                if (btn.Tag.ToString().Contains("LEF"))
                {
                    int.TryParse(btn.Tag.ToString().Substring(3), out num);

                    _camTopView.ChangePointCalData(0.5f, 0.0f, num - 1);
                }
                else if (btn.Tag.ToString().Contains("RIG"))
                {
                    int.TryParse(btn.Tag.ToString().Substring(3), out num);

                    _camTopView.ChangePointCalData(-0.5f, 0.0f, num - 1);
                }
                else if (btn.Tag.ToString().Contains("TOP"))
                {
                    int.TryParse(btn.Tag.ToString().Substring(3), out num);

                    _camTopView.ChangePointCalData(0.0f, 0.5f, num - 1);
                }
                else if (btn.Tag.ToString().Contains("BOT"))
                {
                    int.TryParse(btn.Tag.ToString().Substring(3), out num);

                    _camTopView.ChangePointCalData(0.0f, -0.5f, num - 1);
                }

            }
        }

    }
}
