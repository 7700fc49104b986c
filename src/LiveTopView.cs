/*
 * Captures camera frames on a background thread and turns each one into a square top view. Each
 * frame is sharpened with a 5x5 kernel, warped from four calibrated corner points, then given a
 * contrast gain and a gamma lookup. Each frame then goes to one of three places, chosen by the
 * view type given to the constructor: the StreamTopViewEvent, an OpenCV window, or
 * FirstDataSendEvent. In the distortion view, the streaming loop stops after the first processed
 * frame, and later frames are pulled one at a time through GetTopViewData. The same per-frame path
 * feeds OneCheckFrame, which counts detected points over consecutive frames to set
 * IsTwoPointCheck and to raise OneCheckTwoPointEvent.
 */
using CameraModule.SaveFile;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;

namespace CameraModule
{
    /// <summary>
    /// 실시간 카메라 이미지를 보여주기 위한 Class
    /// </summary>
    public class LiveTopView
    {

        #region Event Properties
        /// <summary>
        /// 실시간 이미지를 외부에 전달하기 위한 이벤트 (WinFrom 폼에서 PictureBoc 컨트롤에 실시간 이미지를 보여줄 때 사용)
        /// </summary>
        public event EventHandler StreamTopViewEvent;
        /// <summary>
        /// LoadCam 첫 데이터 전달 이벤트 (KillTimer 때문에 만든 이벤트)
        /// </summary>
        public event EventHandler FirstDataSendEvent;
        /// <summary>
        /// LoadCam Stop시 카메라 전원을 내리는 이벤트
        /// </summary>
        public event EventHandler KillPowerCameraEvent;
        /// <summary>
        /// Distortion Check 1회 Code/NoCode 판정 완료후 이미지 이벤트
        /// </summary>
        public event EventHandler<OneCheckResultArgs> OneCheckTwoPointEvent;
        #endregion

        #region Private Properties
        private VideoCapture _capture { get; set; }
        private Mat _srcImage { get; set; }
        /// <summary>
        /// Output width of the warped image; it is also the X of the right-hand target corners in
        /// _initialPoints.
        /// </summary>
        private int _topViewWidth { get; set; }
        /// <summary>
        /// Output height of the warped image; SettingInitialSetting gives it the same value as
        /// _topViewWidth, so the top view is square.
        /// </summary>
        private int _topViewHeight { get; set; }
        /// <summary>
        /// Holds the contrast gain in percent, applied in ProcessFrame as pixel + (pixel - 128) *
        /// _contrastGain * 0.01; it is set from the brightness value and SetVvalueBright.
        /// </summary>
        private int _contrastGain { get; set; }
        private double _gammaValue { get; set; }
        /// <summary>
        /// Passed unchanged into every OneCheckResultArgs so the receiver can tell which page
        /// started the check.
        /// </summary>
        private bool _isOneCheckOff { get; set; }
        #endregion

        Thread _thread;
        /// <summary>
        /// Destination corners of the warp in the order top-left, top-right, bottom-right,
        /// bottom-left; source point lists must use the same order.
        /// </summary>
        List<Point2f> _initialPoints = new List<Point2f>();
        /// <summary>
        /// Reassigned on every frame and handed out by reference through events and GetTopViewData.
        /// </summary>
        Mat _dstImage = new Mat();
        /// <summary>
        /// Maps each 8-bit value to its gamma-corrected value; rebuilt by SetValueGamma and applied
        /// with Cv2.LUT.
        /// </summary>
        byte[] _gammaTable = new byte[256];

        #region Public Properties
        /// <summary>
        /// Wait in milliseconds after each frame in the CalSetting view; the constructor sets it to
        /// 300 for that view and 3000 otherwise.
        /// </summary>
        public int _periodWait = 1000;
        /// <summary>
        /// Becomes true after four frames in a row that each yield exactly two points, and stays
        /// true until a frame yields a different count.
        /// </summary>
        public bool IsTwoPointCheck;
        public TwoPointCheckAutoFocus AutoFocusCalculator;
        /// <summary>
        /// Working copy of the saved corners, each pushed 10 px outward; only created when
        /// calComplateView is true, and used for the warp while that flag is set.
        /// </summary>
        public List<Point2f> PointComplate;
        #endregion

        #region Check TwoPoint Variable
        private List<List<Point>> _complatePoint { get; set; }    //  센터점 값
        private List<Point> _complatePointItem { get; set; }      //  센터점 값
        private float _widthScailValue { get; set; }
        private float _heightScailValue { get; set; }
        private bool _isOneCheck { get; set; }
        /// <summary>
        /// PlayOn keeps the Streaming loop and HistoryTimerCallback reading frames; Release sets
        /// PlayOff to end them.
        /// </summary>
        private int _playing;
        /// <summary>
        /// The CameraWindowSetType chosen at construction; it decides the loop condition, the
        /// decision step, the crop and where each frame is sent.
        /// </summary>
        private int _viewType;
        /// <summary>
        /// Score of the one-point check: +1 for a frame with exactly one point, -1 otherwise.
        /// </summary>
        private int _noCodeCount { get; set; }
        /// <summary>
        /// Frames seen by the one-point check; the fifth frame produces the result.
        /// </summary>
        private int _count { get; set; }
        /// <summary>
        /// Consecutive frames with exactly two points; reset to 0 on any other count or after it
        /// reaches the limit.
        /// </summary>
        private int _twoPointCount { get; set; }
        private int _cameraIndex = 1;
        private CorrectionData _correctionLoadDB { get; set; }
        /// <summary>
        /// Set by ProcessFrame after the first distortion-view frame; it ends the Streaming loop
        /// for every view other than CalSetting.
        /// </summary>
        private bool _isFirstDataSent { get; set; }
        #endregion

        #region Timer Event CallBack Property
        private System.Timers.Timer _historyTimer { get; set; }      //  Load 이미지 Update String값을 가져오기 위한 타이머
        /// <summary>
        /// Holds the calComplateView argument: when true the warp uses PointComplate and a yellow
        /// crosshair is drawn unless _isFineSelect is set.
        /// </summary>
        private bool _isCalComplateView { get; set; }
        #endregion

        #region Other Check 
        private bool _isGrayUse { get; set; }
        private bool _isFineSelect { get; set; }
        #endregion


        /// <summary>
        /// TopView 생성자
        /// </summary>
        /// <param name="dpi">Model Dpi 값</param>
        /// <param name="isView">TopView 생성시 WinForm으로 이미지를 내보낼지 아니면 cv2로 무조건 화면을 킬지 설정</param>
        /// <param name="data">카메라 밝기 설정을 갖고있는 CameraSettringData</param>
        /// <param name="calComplateView">Cal완료시 지정 포인트를 포스트맨 변환 시킬지 결정하는 변수 true면 포스트맨 변환</param>
        /// <param name="isOnCheck">Camera Load, Check 페이지를 구분하는 변수</param>
        public LiveTopView(int dpi, int isView, CameraSettringData data, bool calComplateView,bool isOnCheck = false ,CorrectionData correction = null, bool isGrayUse = false , bool isFineSelect = false)
        {
            // Runs before the point lists are built because it fills _initialPoints and creates
            // AutoFocusCalculator, which the frame path needs.
            SettingInitialSetting(dpi, data.CameraBright,data.CameraGamma);

            _isGrayUse = isGrayUse;

            _isCalComplateView = calComplateView;
            _correctionLoadDB = correction;
            _isOneCheckOff = isOnCheck;
            _viewType = isView;
            _isFineSelect = isFineSelect;

            _cameraIndex = data.CameraIndex;
            if(isView == (int)CameraWindowSetType.CalSetting)
            {
                _periodWait = 300;
            }
            else
            {
                _periodWait = 3000;
            }
            
            // Pushes each saved corner 10 px away from the quad's centre, so index 0 (top-left)
            // moves by (-10,-10) and index 2 (bottom-right) by (+10,+10); for example, a saved
            // (100,100) at index 0 becomes (90,90). SaveData undoes this offset.
            if (calComplateView == true)
            {
                PointComplate = new List<Point2f>();
                _complatePoint = new List<List<Point>>();
                _complatePointItem = new List<Point>();

                for (int i = 0; i < App.CameraData.SavePoint.Count; i++)
                {
                    Point2f temptePoint = new Point2f();
                    Point tempCenter = new Point();

                    //  Point별 중심점에서 멀어지도록 - 를 조정
                    //  4각 포인트가 한줄을 쓰는 것을 방지
                    if (i == 0)
                    {
                        temptePoint.X = App.CameraData.SavePoint[i].X - 10;
                        temptePoint.Y = App.CameraData.SavePoint[i].Y - 10;
                    }
                    else if (i == 1)
                    {
                        temptePoint.X = App.CameraData.SavePoint[i].X + 10;
                        temptePoint.Y = App.CameraData.SavePoint[i].Y - 10;
                    }
                    else if (i == 2)
                    {
                        temptePoint.X = App.CameraData.SavePoint[i].X + 10;
                        temptePoint.Y = App.CameraData.SavePoint[i].Y + 10;
                    }
                    else if (i == 3)
                    {
                        temptePoint.X = App.CameraData.SavePoint[i].X - 10;
                        temptePoint.Y = App.CameraData.SavePoint[i].Y + 10;
                    }

                    tempCenter.X = (int)App.CameraData.SavePoint[i].X;
                    tempCenter.Y = (int)App.CameraData.SavePoint[i].Y;
                    PointComplate.Add(temptePoint);
                    _complatePointItem.Add(tempCenter);
                }
                _complatePoint.Add(_complatePointItem);
            }

            // The thread is started last, so every field the frame path reads is already set; it
            // is a background thread, so it does not keep the process alive.
            _playing = (int)PlayingViewType.PlayOn;
            _thread = new Thread(new ThreadStart(Streaming));
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// 실시간 이미지 초기 설정
        /// </summary>
        /// <param name="dpi">카메라 해상도</param>
        /// <param name="brightValue">카메라 밝기</param>
        /// <param name="gammaValue">카메라 Gamma V값</param>
        private void SettingInitialSetting(int dpi, int brightValue , double gammaValue)
        {
            // Scale factors used by the distortion-view crop; the crop only runs when both are at
            // most 1.0.
            _widthScailValue = App.CameraData.Width / App.AppData.Width;
            _heightScailValue = App.CameraData.Height / App.AppData.Height;

            // Output side length in pixels from the model dpi; for example, dpi 100 gives
            // (int)314.96 = 314, a 314x314 top view.
            _topViewWidth = (int)(dpi * 3.1496062992125984);
            _topViewHeight = (int)(dpi * 3.1496062992125984);
            _initialPoints.Add(new Point2f(0, 0));
            _initialPoints.Add(new Point2f(_topViewWidth, 0));
            _initialPoints.Add(new Point2f(_topViewWidth, _topViewHeight));
            _initialPoints.Add(new Point2f(0, _topViewHeight));

            SetValueGamma(gammaValue);

            _contrastGain = brightValue;
            _srcImage = new Mat();
            AutoFocusCalculator = new TwoPointCheckAutoFocus(_initialPoints, _topViewWidth, _topViewHeight,isCal: false);
        }

        /// <summary>
        /// 타점 조정 Change Point 변경
        /// </summary>
        /// <param name="x">X 좌표</param>
        /// <param name="y">Y 좌표</param>
        public void ChangePointCalData(int x, int y)
        {
            // Only valid on an instance built with calComplateView true, because PointComplate is
            // created only then. The new values are rebuilt in a temporary list and copied back
            // into the same list object, so any holder of PointComplate sees the shift.
            if (PointComplate.Count != 0)
            {
                List<Point2f> tempPoint = new List<Point2f>();
                for (int i = 0; i < PointComplate.Count; i++)
                {
                    Point2f addPoints = new Point2f();
                    addPoints.X = PointComplate[i].X + x;
                    addPoints.Y = PointComplate[i].Y + y;
                    tempPoint.Add(addPoints);
                }
                PointComplate.Clear();
                for (int i = 0; i < tempPoint.Count; i++)
                {
                    PointComplate.Add(tempPoint[i]);
                }
            }
        }

        /// <summary>
        /// 타점 조정 Change Point 변경
        /// </summary>
        /// <param name="x">X 값</param>
        /// <param name="y">Y 값</param>
        /// <param name="index">팅겨있는 index</param>
        public void ChangePointCalData(float x, float y, int index)
        {
            // Moves only the corner at index; an index outside 0..Count-1 leaves every point
            // unchanged.
            if (PointComplate.Count != 0)
            {
                List<Point2f> tempPoint = new List<Point2f>();
                for (int i = 0; i < PointComplate.Count; i++)
                {
                    Point2f addPoints = new Point2f();
                    if (i == index)
                    {
                        addPoints.X = PointComplate[i].X + x;
                        addPoints.Y = PointComplate[i].Y + y;
                    }
                    else
                    {
                        addPoints.X = PointComplate[i].X;
                        addPoints.Y = PointComplate[i].Y;
                    }
                    tempPoint.Add(addPoints);
                }
                PointComplate.Clear();
                for (int i = 0; i < tempPoint.Count; i++)
                {
                    PointComplate.Add(tempPoint[i]);
                }
            }
        }

        /// <summary>
        /// 신규 타점을 저장시키는 함수
        /// </summary>
        public void SaveData()
        {
            // Removes the 10 px outward offset added in the constructor, so a corner at (90,90) in
            // slot 0 is stored as (100,100). Shifts made with ChangePointCalData are kept in what
            // is stored.
            List<Point2f> tempPoint = new List<Point2f>();
            for (int j = 0; j < PointComplate.Count; j++)
            {
                Point2f savePoint = new Point2f();

                if(j == 0)
                {
                    savePoint.X = PointComplate[j].X + 10;
                    savePoint.Y = PointComplate[j].Y + 10;
                }
                else if(j == 1)
                {
                    savePoint.X = PointComplate[j].X - 10;
                    savePoint.Y = PointComplate[j].Y + 10;
                }
                else if (j == 2)
                {
                    savePoint.X = PointComplate[j].X - 10;
                    savePoint.Y = PointComplate[j].Y - 10;
                }
                else if (j == 3)
                {
                    savePoint.X = PointComplate[j].X + 10;
                    savePoint.Y = PointComplate[j].Y - 10;
                }

                tempPoint.Add(savePoint);
            }
            // Replaces the global saved corners; later frames of instances without correction data
            // and without calComplateView warp with these points.
            App.CameraData.SavePoint = tempPoint;
        }

        private void Streaming()
        {
            try
            {
                // Brightness, contrast and gamma are set before Open and again after it, with the
                // frame size set in between.
                _capture = new VideoCapture();
                _capture.Set(VideoCaptureProperties.Brightness, 0);
                _capture.Set(VideoCaptureProperties.Contrast, 16);
                _capture.Set(VideoCaptureProperties.Gamma, 100);
                _capture.Open(_cameraIndex);

                _capture.FrameWidth = App.ViewImageSize;
                _capture.FrameHeight = App.ViewImageSize;

                _capture.Set(VideoCaptureProperties.Brightness, 40);
                _capture.Set(VideoCaptureProperties.Contrast, 16);
                _capture.Set(VideoCaptureProperties.Gamma, 100);
                if (_viewType == (int)CameraWindowSetType.CalSetting)
                {
                    // The CalSetting view reads until Release sets PlayOff; each frame is
                    // processed synchronously, so the next Read waits for ProcessFrame to finish.
                    while(_playing == (int)PlayingViewType.PlayOn)
                    {
                        _capture.Read(_srcImage);
                        if (!(_srcImage.Empty()))
                        {
                            ProcessFrame(_srcImage);
                        }
                    }
                }
                else
                {
                    // Other views also stop once _isFirstDataSent is set, which in the distortion
                    // view happens after the first frame, so later frames come from GetTopViewData
                    // instead.
                    while ((_playing == (int)PlayingViewType.PlayOn) && _isFirstDataSent == false)
                    {
                        _capture.Read(_srcImage);
                        if (!(_srcImage.Empty()))
                        {
                            ProcessFrame(_srcImage);
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                // Any failure while opening or reading ends the streaming thread after writing the
                // exception to the console.
                Console.WriteLine(ex.ToString());
            }
        }

        #region Timer
        private void HistoryTimerCallback(object sender, ElapsedEventArgs e)
        {
            HistoryTimerCallback();
        }
        /// <summary>
        /// 타이머 실행함수
        /// </summary>
        /// <param name="argus">이벤트 전달 인수 (TimerCallback 호환을 위해 사용)</param>
        private void HistoryTimerCallback(object argus = null, bool IsAging = false)
        {
            // Reads and processes a single frame on demand, outside the streaming loop.
            if (_playing == (int)PlayingViewType.PlayOn)
            {
                // When called as Aging and both capture properties read back -1, it raises
                // KillPowerCameraEvent and skips the read.
                if (IsAging == true && _capture.Brightness == -1 && _capture.Contrast == -1)
                {
                    KillPowerCameraEvent?.Invoke(null, null);
                    return;
                }
                _capture.Read(_srcImage);
                if (!(_srcImage.Empty()))
                {
                    ProcessFrame(_srcImage);
                }
            }
        }
        #endregion
        /// <summary>
        /// 원본 소스 이미지 Filter 처리
        /// </summary>
        /// <param name="src">수신 정보</param>
        private void ProcessFrame(Mat src)
        {
            Mat perspectiveTransform = new Mat();
            // The warp source is chosen in this order: correction data if given, otherwise
            // PointComplate in the calibration preview, otherwise the saved global corners. With
            // fewer than four saved points the frame is dropped with no output.
            if (_correctionLoadDB != null)
            {
                if (_correctionLoadDB.SavePoint.Count < 4)
                {
                    return;
                }
                perspectiveTransform = Cv2.GetPerspectiveTransform(_correctionLoadDB.SavePoint, _initialPoints);
            }
            else
            {
                if (App.CameraData.SavePoint.Count < 4)
                {
                    return;
                }
                //  Cal에서 미리보기를 위한 것이므로 Cal값을 활성화
                if (_isCalComplateView)
                {
                    perspectiveTransform = Cv2.GetPerspectiveTransform(PointComplate, _initialPoints);
                }
                else
                {
                    perspectiveTransform = Cv2.GetPerspectiveTransform(App.CameraData.SavePoint, _initialPoints);
                }
            }

            // The sharpening kernel, centred on each pixel, is applied to the full camera frame
            // before the warp, so the filter runs at camera resolution.
            float[] floats = FilterData.filterData;
            Mat filterMat = Mat.FromPixelData(5, 5, MatType.CV_32F, floats);
            Cv2.Filter2D(src, _dstImage, src.Type(), filterMat, new Point(-1, -1), borderType: BorderTypes.Reflect101);
            Cv2.WarpPerspective(_dstImage, _dstImage, perspectiveTransform, new Size(_topViewWidth, _topViewHeight), InterpolationFlags.Linear, BorderTypes.Constant);

            // The point decision works on a copy of the unwarped, unfiltered frame, and only while
            // a two-point decision or a one-point check is active.
            if(_viewType == (int)CameraWindowSetType.OneCheckOff)
            {
                if(App.IsTwoPointDecision || _isOneCheck)
                {
                    Mat tempDecision = new Mat();
                    src.CopyTo(tempDecision);
                    OneCheckFrame(tempDecision);
                }
            }

            // Contrast stretch around mid-grey 128, for example a pixel of 178 with gain 20
            // becomes 178 + 50 * 0.2 = 188. The gamma lookup follows, so it sees the stretched
            // values.
            _dstImage = _dstImage + (_dstImage - new Scalar(128)) * (_contrastGain * 0.01);
            Cv2.LUT(_dstImage, _gammaTable, _dstImage);

            if (_viewType == (int)CameraWindowSetType.OneCheckOff)
            {
                // Zooms the image by cropping a centred region and resizing it back. For example,
                // 500x500 with scale 0.8 keeps the 400x400 block starting at (50,50) and scales it
                // back to 500x500.
                if (_widthScailValue <= 1.0 && _heightScailValue <= 1.0)
                {
                    int nomalWidth = _dstImage.Width;
                    int nomalHeight = _dstImage.Height;

                    int inverseWidth = (int)(_dstImage.Width * _widthScailValue);
                    int inverseHeight = (int)(_dstImage.Height * _heightScailValue);

                    int x = (_dstImage.Width - inverseWidth) / 2;
                    int y = (_dstImage.Height - inverseHeight) / 2;

                    _dstImage = _dstImage.SubMat(y, y + inverseHeight, x, x + inverseWidth);
                    Cv2.Resize(_dstImage, _dstImage, new Size(nomalWidth, nomalHeight));
                }
            }

            //  Cal창이면서 포스트맨 OK 이후 십자가 표시를 하지 않기 위한 함수
            if (_isCalComplateView && !_isFineSelect)
            {
                Cv2.Line(_dstImage, _dstImage.Width / 2, 0, _dstImage.Width / 2, _dstImage.Height, Scalar.Yellow, 2);
                Cv2.Line(_dstImage, 0, _dstImage.Height / 2, _dstImage.Width, _dstImage.Height / 2, Scalar.Yellow, 2);
            }

            // Grey conversion comes after the crosshair, so the crosshair is also grey; consumers
            // then receive a one-channel Mat instead of three channels.
            if(App.CameraData.GrayScaleMode && _isGrayUse)
            {
                Cv2.CvtColor(_dstImage, _dstImage, ColorConversionCodes.BGR2GRAY,0);
            }

            //  Live
            if(_viewType == (int)CameraWindowSetType.CalSetting)
            {
                // The processed Mat is passed as the event sender with null event args.
                StreamTopViewEvent?.Invoke(_dstImage, null);
            }
            //  Aging
            else if(_viewType == (int)CameraWindowSetType.CamAging)
            {
                Cv2.ImShow("TopViewWindow", _dstImage);
            }
            //  Distortion
            else if(_viewType == (int)CameraWindowSetType.OneCheckOff)
            {
                // Setting _isFirstDataSent before raising the event ends the Streaming loop once
                // this frame returns.
                _isFirstDataSent = true;
                FirstDataSendEvent?.Invoke(_dstImage, null);
            }
            // CalSetting frames wait _periodWait ms; other views wait 300 ms only while the
            // streaming loop is still running.
            if(_viewType == (int)CameraWindowSetType.CalSetting)
            {
                Cv2.WaitKey(_periodWait);
            }
            else
            {
                if (_isFirstDataSent == false)
                    Cv2.WaitKey(300);
            }
            // The transform is released directly; GC.Collect reclaims the other Mats created per
            // frame (kernel, decision copy, arithmetic results), which own native buffers.
            perspectiveTransform.Release();
            GC.Collect();
        }

        #region OneCheck Set
        private void OneCheckFrame(Mat srcMat)
        {
            if (AutoFocusCalculator != null)
            {
                // The calculator is given the raw camera frame; only the number of returned points
                // is used here.
                List<Point> anglePoint = AutoFocusCalculator.ViewCalculator(srcMat, false, false, out float spotWidth, out float topViewWidth);
                #region Two Point Decision
                if (App.IsTwoPointDecision)
                {
                    //  2점 판정
                    if (anglePoint.Count == 2)
                    {
                        // Needs four frames in a row with two points: counts 0 to 3 on frames one
                        // to three, and the fourth sets IsTwoPointCheck and starts the count
                        // again.
                        if (_twoPointCount < 3)
                        {
                            _twoPointCount++;
                        }
                        else
                        {
                            IsTwoPointCheck = true;
                            _twoPointCount = 0;
                        }
                    }
                    //  Hore 탈락일 경우 카운트가 누적이 되잇으므로 여기랑 default에 초기화
                    else
                    {
                        IsTwoPointCheck = false;
                        _twoPointCount = 0;
                    }
                }
                #endregion
                // Runs over five frames (_count 0 to 4, then the result). Since each frame adds or
                // removes 1, the score is odd, and > 2 means at least four of the five frames had
                // exactly one point (4 - 1 = 3). The check then turns itself off until
                // OneCheckCountInit is called again.
                if (_isOneCheck)
                {
                    if (anglePoint.Count == 1)
                    {
                        _noCodeCount++;
                        //  원핀트 판정
                    }
                    else
                    {
                        _noCodeCount--;
                    }

                    if (_count < 4)
                    {
                        _count++;
                    }
                    else
                    {
                        _isOneCheck = false;
                        bool isTrue = false;
                        if (_noCodeCount > 2)
                        {
                            isTrue = true;
                        }

                        OneCheckResultArgs tempCameraData = new OneCheckResultArgs(isTrue, _isOneCheckOff);
                        OneCheckTwoPointEvent?.Invoke(null, tempCameraData);
                    }
                }
            }

        }

        /// <summary>
        /// OneCheckTwoPoint판정 Count 초기화 함수
        /// </summary>
        public void OneCheckCountInit(bool isStart)
        {
            // Pass true to start a new five-frame one-point check; the two-point counter
            // _twoPointCount is not reset here.
            _isOneCheck = isStart;
            _count = 0;
            _noCodeCount = 0;
        }
        #endregion

        #region Live Brightness, Gamma Change
        /// <summary>
        /// 카메라 밝기 조정
        /// </summary>
        /// <param name="brightvalue">밝기값</param>
        public void SetVvalueBright(int brightvalue)
        {
            // Takes effect on the next processed frame; 0 disables the contrast stretch.
            _contrastGain = brightvalue;
        }

        /// <summary>
        /// 라이브 게임마 조정
        /// </summary>
        /// <param name="gammaValue"></param>
        public void SetValueGamma(double gammaValue)
        {
            // Each entry is (i/255)^(1/gamma) * 255, truncated to a byte. For example, gamma 2.0
            // maps 64 to 127, and gamma 1.0 leaves every value unchanged.
            _gammaValue = gammaValue;

            for (int i = 0; i < _gammaTable.Length; i++)
            {
                _gammaTable[i] = (byte)((Math.Pow(i / 255.0, 1 / _gammaValue)) * 255);
            }
        }
        #endregion

        #region Get Live Image Release
        /// <summary>
        /// Live 이미지를 외부로 보내주기 위한 함수
        /// </summary>
        /// <returns>dstImage 가공된 원본 이미지</returns>
        public Mat GetTopViewData()
        {
            // Processes one new frame through HistoryTimerCallback (Aging mode) before returning,
            // so each call returns the image produced by that read, or the previous one if the
            // read was empty.
            if (_dstImage != null)
            {
                HistoryTimerCallback(null, true);
                return _dstImage;
            }
            return null;
        }

        /// <summary>
        /// Monitor 끈 시점에 모든 Thread 종료 Release를 수행
        /// </summary>
        public void Release()
        {
            try
            {
                // _historyTimer is only stopped and detached when one exists.
                if(_historyTimer != null)
                {
                    _historyTimer.Stop();
                    _historyTimer.Elapsed -= new ElapsedEventHandler(HistoryTimerCallback);
                    _historyTimer.Dispose();
                }
                
                Cv2.DestroyAllWindows();
                // Setting PlayOff ends the Streaming loop; the 100 ms sleep lets that thread
                // finish its current frame before the capture device is released.
                _playing = (int)PlayingViewType.PlayOff;

                if (_capture.IsOpened())
                {
                    Thread.Sleep(100);
                    _capture.Release();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
          
        }
        #endregion

        /// <summary>
        /// 이미지를 내보내기 위한 함수
        /// </summary>
        public void ImageCapture()
        {
            // Writes the latest processed image to Test.png in the working directory, overwriting
            // any earlier file.
            Cv2.ImWrite("Test.png", _dstImage);
        }
    }

    #region Filter CV_32F
    /// <summary>
    /// Sharpening kernel: centre 1, the eight inner neighbours 2/9 each (16/9 in total) and the
    /// sixteen outer cells -1/9 each (-16/9). The weights sum to 1, so flat areas keep their value
    /// while edges are boosted.
    /// </summary>
    public static class FilterData
    {
        public static float[] filterData = new float[]
        {
            -1f / 9, -1f / 9, -1f / 9, -1f / 9, -1f / 9,
            -1f / 9, 2f / 9, 2f / 9, 2f / 9, -1f / 9,
            -1f / 9, 2f / 9, 1, 2f / 9, -1f / 9,
            -1f / 9, 2f / 9, 2f / 9, 2f / 9, -1f / 9,
            -1f / 9, -1f / 9, -1f / 9, -1f / 9, -1f / 9
        };
    }

    #endregion
}
