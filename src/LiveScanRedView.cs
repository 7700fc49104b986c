/*
 * Runs a background capture loop that reads camera frames and, while auto focus or laser
 * calibration is active, hands each frame to TwoPointCheckAutoFocus, which returns the detected
 * laser dot centres and a spot width. The first six processed frames only tune laser brightness:
 * the requested level comes back through ChangeRaserLightEvent and leaves as SendLaserHandleEvent.
 * After that, calibration mode averages dot offsets at several heights into
 * App.CameraData.TanThetaValue, while focus mode uses that value to work out how far to lower the
 * height axis. Moves are requested through MoveZEvent and results reported through
 * FocusComplateEvent. Callers drive the focus steps by setting TwoPointCheck and calling
 * ZDownAutoFocusCheck after each move.
 */
using CameraModule.SaveFile;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CameraModule
{
    /// <summary>
    /// 자동 포커싱 계산기
    /// </summary>
    public class LiveScanRedView
    {
        #region 이벤트

        /// <summary>
        /// Raised with a code string as the sender and null args: "ATCA" when calibration ends,
        /// "ATRA" when focus ends, and "Fail" after repeated unreadable frames.
        /// </summary>
        public event EventHandler FocusComplateEvent;
        /// <summary>
        /// Raised to request a height-axis move: calibration and height checks pass true with a
        /// fixed step, and focus passes false with the computed lowering distance.
        /// </summary>
        public event EventHandler<MoveZEventArgs> MoveZEvent;
        /// <summary>
        /// Raised with the chosen brightness level boxed as the sender and null args.
        /// </summary>
        public event EventHandler SendLaserHandleEvent;

        #endregion 이벤트

        #region 프로퍼티

        private VideoCapture Camera { get; set; }

        private Mat Image { get; set; }

        private int ImageWidth { get; set; }

        private int ImageHeight { get; set; }

        /// <summary>
        /// Four image corners, clockwise from the origin, handed to the calculator once in Init.
        /// </summary>
        private List<Point2f> _listCheckPoint = new List<Point2f>();
        /// <summary>
        /// Single-dot centres collected during calibration; ten of them are averaged into
        /// App.CameraData.CenterPoint.
        /// </summary>
        private List<Point2f> _centerPoint = new List<Point2f>();

        /// <summary>
        /// Per-frame horizontal offsets in real units during focus; three are averaged before the
        /// lowering move.
        /// </summary>
        private List<double> _resultValue = new List<double>();
        /// <summary>
        /// One averaged ratio per calibration height; their mean becomes TanThetaValue.
        /// </summary>
        private List<double> _resultPreValue = new List<double>();
        /// <summary>
        /// Up to ten per-frame ratios for the current calibration height, cleared after each
        /// average.
        /// </summary>
        private List<double> _resultPreValueDx = new List<double>();

        /// <summary>
        /// Spot widths from single-dot frames; two are averaged for the final extra lowering.
        /// </summary>
        private List<float> _resultLastDownValue = new List<float>();
        /// <summary>
        /// Guards _resultValue and _resultLastDownValue, which the capture thread fills and the
        /// caller's thread clears.
        /// </summary>
        private readonly object _listLock = new object();

        public TwoPointCheckAutoFocus AutoFocusCalculator;
        private Thread _liveViewThread;
        /// <summary>
        /// Set once ZDownAutoFocusCheck sees two dots again after the lowering move; it enables the
        /// single-dot final step.
        /// </summary>
        private bool _isMoveCenterSearch = false;
        /// <summary>
        /// True from the lowering move until the next ZDownAutoFocusCheck that still sees two dots.
        /// </summary>
        private bool _isZdown = false;

        private bool _isCalibraion = false;

        //--------------------------------------
        public bool TwoPointCheck;

        public float ZHeight;

        public bool IsFirstContect = false;
        public bool AutoFocusStartFlag = false;
        public bool IsHeightContect = false;
        public bool ZHeightCalibration = false;

        /// <summary>
        /// True after any two-dot frame and false only after the final single-dot move;
        /// ZDownAutoFocusCheck reads it through IsTwoCount.
        /// </summary>
        private bool _isTwoCount = false;

        /// <summary>
        /// Counts single-dot frames in the final step: counts 0 and 1 collect samples, 2 triggers
        /// the move, and from 3 on nothing happens.
        /// </summary>
        private int _twoNoContectCount = 0;
        /// <summary>
        /// Single-dot frames seen during first contact; the third one sets MaskChangeFlag.
        /// </summary>
        private int _changeFindShape = 0;
        /// <summary>
        /// Calibration height stage, starting at 1; each completed average advances it, and once it
        /// passes 3 calibration finishes.
        /// </summary>
        private int _calibrationStage = 1;
        /// <summary>
        /// The capture loop runs while this is 1; Release sets it to 0.
        /// </summary>
        private int _liveState;

        /// <summary>
        /// Held around each Camera.Read and around the release in Release, never while an event
        /// is raised.
        /// </summary>
        private readonly object _cameraLock = new object();

        /// <summary>
        /// Counts frames spent on brightness tuning; it is never reset here, so tuning happens once
        /// per instance.
        /// </summary>
        private int _brightCheckCount = 0;
        //--------------------------------------

        #endregion 프로퍼티

        public LiveScanRedView(int dpi, bool isCalibaraion)
        {
            _isCalibraion = isCalibaraion;
            // The side length is dpi scaled by a fixed factor and truncated, and it is used for
            // both width and height, so the working area is square.
            Init((int)(dpi * 3.1496062992125986));
        }

        private void Init(int dpi)
        {
            ImageWidth = dpi;
            ImageHeight = dpi;

            _listCheckPoint.Add(new Point2f(0, 0));
            _listCheckPoint.Add(new Point2f(ImageWidth, 0));
            _listCheckPoint.Add(new Point2f(ImageWidth, ImageHeight));
            _listCheckPoint.Add(new Point2f(0, ImageHeight));

            Image = new Mat();
            AutoFocusCalculator = new TwoPointCheckAutoFocus(_listCheckPoint, ImageWidth, ImageHeight, _isCalibraion);
            AutoFocusCalculator.ChangeRaserLightEvent -= AutoFocusCalculator_ChangeRaserLightEvent;
            AutoFocusCalculator.ChangeRaserLightEvent += AutoFocusCalculator_ChangeRaserLightEvent;
            _centerPoint.Clear();
            // A background thread, so it doesn't keep the process alive.
            _liveViewThread = new Thread(LiveImageThread);
            _liveViewThread.IsBackground = true;
            _liveViewThread.Start();

            _liveState = 1;
        }

        private void AutoFocusCalculator_ChangeRaserLightEvent(object sender, BrightRaserSettingEventArgs e)
        {
            // The level falls as the width grows: below 80 gives 20, 95 falls in the 90 to 99 band
            // and gives 15, and 150 or more gives 5.
            int maxWidth = e.Width;

            int level;
            if (maxWidth < 80)
            {
                level = 20;
            }
            else if (maxWidth < 90)
            {
                level = 18;
            }
            else if (maxWidth < 100)
            {
                level = 15;
            }
            else if (maxWidth < 120)
            {
                level = 12;
            }
            else if (maxWidth < 150)
            {
                level = 8;
            }
            else
            {
                level = 5;
            }

            Console.WriteLine("레이저 밝기 변경 ---------------------------------------->>>>" + level.ToString() + "____들어온 값 ---->>" + maxWidth.ToString());
            SendLaserHandleEvent?.Invoke(level, null);
        }

        private void LiveImageThread()
        {
            // The frame size, then brightness, contrast and gamma, are set after Open;
            // App.ViewImageSize is used for both frame dimensions.
            Camera = new VideoCapture();

            Camera.Open(App.CameraData.CameraIndex);

            Camera.FrameWidth = App.ViewImageSize;
            Camera.FrameHeight = App.ViewImageSize;

            Camera.Set(VideoCaptureProperties.Brightness, 0);
            Camera.Set(VideoCaptureProperties.Contrast, 16);

            Camera.Set(VideoCaptureProperties.Gamma, 100);
            Console.WriteLine("이미지 카메라 생성");
            // Each pass reads a frame and sleeps 10 ms; calculation runs only for non-empty frames
            // while focusing or in calibration mode, and each calculation adds the 300 ms wait in
            // CalculatorStart.
            while (_liveState == 1)
            {
                lock (_cameraLock)
                {
                    if (_liveState != 1)
                        break;
                    Camera.Read(Image);
                }

                Thread.Sleep(10);
                if (!Image.Empty())
                {
                    if (AutoFocusStartFlag || _isCalibraion)
                    {
                        CalculatorStart(Image);
                        GC.Collect(0);
                    }
                }
            }
            if (Camera.IsOpened())
            {
                Camera.Release();
            }
        }

        private void CalculatorStart(Mat image)
        {
            if (AutoFocusCalculator != null)
            {
                // With fewer than four saved points nothing is computed and the WaitKey delay
                // below is skipped, so the loop runs at the 10 ms pace.
                if (App.CameraData.SavePoint.Count < 4)
                {
                    return;
                }

                float spotWidth;
                float topViewWidth;
                // The calculator runs on every frame, and its dot count also feeds
                // RaserBrightCheck during the first six frames.
                List<Point> circleCenter = AutoFocusCalculator.ViewCalculator(image, false, false, out spotWidth, out topViewWidth);

                if (_brightCheckCount > 5)          // 컨텍스탑 5가지가 되어야 시작한다.(레이저 밝기 체크 , 이미지첵이 선행되어야 하기때문에)
                {
                    // Converts pixel distances to real units: topViewWidth 30 with Width 10 and
                    // ZHeight 5 gives 2 pixels per unit, so a 20 pixel offset reads as 10.
                    float imageRatioY = topViewWidth / (App.AppData.Width + ZHeight);
                    if (_isCalibraion)
                    {
                        LaserCalibration(circleCenter, imageRatioY);
                    }
                    else
                    {
                        AutoFocusStart(circleCenter, imageRatioY, spotWidth);
                    }

                    // Counted after the mode handler; the third single-dot frame switches the
                    // calculator's mask, and the count isn't restarted until
                    // EndFirstContect resets it.
                    if (IsFirstContect && TwoPointCheck && circleCenter.Count == 1)
                    {
                        _changeFindShape++;

                        if (_changeFindShape == 3)
                        {
                            AutoFocusCalculator.MaskChangeFlag = true;
                        }
                    }
                }
                else
                {
                    AutoFocusCalculator.RaserBrightCheck(image, circleCenter.Count);
                    _brightCheckCount++;
                }
            }

            // Pauses 300 ms through OpenCV's key wait, which also services any OpenCV windows.
            Cv2.WaitKey(_timeScan);
        }

        private void EndFirstContect()
        {
            IsFirstContect = false;
            _changeFindShape = 0;

            if (AutoFocusCalculator != null)
            {
                AutoFocusCalculator.MaskChangeFlag = false;
            }
        }

        /// <summary>
        /// Turns the calculator's height check result into a move request: 1 moves 6, 999 or 2
        /// moves 12 and clears IsHeightContect, 990 moves 20 and clears it, and any other result
        /// requests nothing.
        /// </summary>
        private void LaserLowSizeCheck(List<Point> circleCenter)
        {
            int result = AutoFocusCalculator.CheckHeightZ(circleCenter, ZHeightCalibration, out uint averageAxis);

            if (result == 1)
            {
                MoveZEventArgs e = new MoveZEventArgs(true, 6);
                MoveZEvent?.Invoke(null, e);
            }
            else if (result == 999 || result == 2)            // 값이 없을때, 추가 움직일때
            {
                MoveZEventArgs e = new MoveZEventArgs(true, 12);
                MoveZEvent?.Invoke(null, e);
                IsHeightContect = false;
                Console.WriteLine("높이 맞음");
            }
            else if (result == 990)
            {
                IsHeightContect = false;
                MoveZEventArgs e = new MoveZEventArgs(true, 20);
                MoveZEvent?.Invoke(null, e);
            }
        }

        /// <summary>
        /// Gates the one-time centre collection; it is never set back to true, so the centre is
        /// measured once per instance.
        /// </summary>
        bool _collectCenter = true;

        private void LaserCalibration(List<Point> circleCenter, float imageRatioY)
        {
            if (circleCenter.Count == 1)                                                             //z축 최대치 - 레이저 최대치
            {
                if (_collectCenter)
                {
                    // The first ten single-dot frames only collect centres; the eleventh averages
                    // them, stores App.CameraData.CenterPoint and requests a move of 8.
                    if (_centerPoint.Count < 10)
                    {
                        _centerPoint.Add((Point2f)circleCenter[0]);
                        return;
                    }
                    else
                    {
                        _collectCenter = false;

                        float averageX = 0;
                        float averageY = 0;

                        for (int i = 0; i < _centerPoint.Count; i++)
                        {
                            averageX += _centerPoint[i].X;
                            averageY += _centerPoint[i].Y;
                        }

                        Point2f centerPoint = new Point2f(averageX / _centerPoint.Count, averageY / _centerPoint.Count);
                        App.CameraData.CenterPoint = centerPoint;
                        MoveZEventArgs e = new MoveZEventArgs(true, 8);
                        MoveZEvent?.Invoke(null, e);
                        // Logs the current frame's dot, not the averaged centre.
                        Console.WriteLine((("X :" + circleCenter[0].X.ToString()) + ", Y :") + circleCenter[0].Y.ToString());
                    }
                }
            }
            else if (circleCenter.Count == 2)
            {
                float centerX = App.CameraData.CenterPoint.X;
                float zHeightValue = ZHeight;

                // A pair is used only when its dots lie within 30 pixels of each other vertically
                // and TwoPointCheck is set; the flag is cleared after each stage's average.
                if (TwoPointCheck && Math.Abs(circleCenter[0].Y - circleCenter[1].Y) < 30)
                {
                    double calculatorValue = 0;
                    // Takes the right-hand dot's X.
                    if (circleCenter[0].X > circleCenter[1].X)
                    {
                        calculatorValue = circleCenter[0].X;
                    }
                    else
                    {
                        calculatorValue = circleCenter[1].X;
                    }

                    // The square root of the square is the absolute offset from the calibrated
                    // centre, in real units: X 420 against centre 400 with ratio 2 gives 10, and
                    // ZHeight 5 then gives rValue 0.5.
                    double resultValue = Math.Sqrt(Math.Pow(calculatorValue - centerX, 2)) / imageRatioY;
                    double rValue = zHeightValue / resultValue;

                    if (_resultPreValueDx.Count < 10)
                    {
                        _resultPreValueDx.Add(rValue);

                        return;
                    }
                    else
                    {
                        // Clearing TwoPointCheck stops sampling at this height until it is set
                        // again.
                        TwoPointCheck = false;

                        double saveValue = _resultPreValueDx.Average();

                        _resultPreValue.Add(saveValue);
                        _resultPreValueDx.Clear();

                        // Stages advance from 1 to 4. The first two averages request moves of 4
                        // and 6. The third saves the mean of the three ratios as TanThetaValue,
                        // writes the point file and raises "ATCA"; it still raises a move of 0,
                        // because no branch matches stage 4.
                        _calibrationStage++;

                        if (_calibrationStage > 3)
                        {
                            App.CameraData.TanThetaValue = _resultPreValue.Average();
                            SaveFileJSON.SavePointFile();
                            FocusComplateEvent?.Invoke("ATCA", null);
                        }

                        float moveValue = 0;
                        if (_calibrationStage == 1)
                        {
                            moveValue = 2;
                        }
                        else if (_calibrationStage == 2)
                        {
                            moveValue = 4;
                        }
                        else if (_calibrationStage == 3)
                        {
                            moveValue = 6;
                        }

                        MoveZEventArgs e = new MoveZEventArgs(true, moveValue);
                        MoveZEvent?.Invoke(null, e);

                        Console.WriteLine(rValue);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 오토포커싱 시작
        /// </summary>
        /// <param name="circleCenter">기준점</param>
        /// <param name="imageRatioY">실제 비율값</param>
        /// <param name="spotWidth">Y 거리값</param>
        private void AutoFocusStart(List<Point> circleCenter, float imageRatioY, float spotWidth)
        {
            // Each two-dot frame resets the single-dot counter and samples and marks two dots as
            // seen, even when TwoPointCheck is off.
            if (circleCenter.Count == 2)
            {
                _twoNoContectCount = 0;
                lock (_listLock) _resultLastDownValue.Clear();
                _isTwoCount = true;

                float centerX = App.CameraData.CenterPoint.X;
                double tanThetValue = App.CameraData.TanThetaValue;
                if (TwoPointCheck)
                {
                    // A looser 45 pixel vertical tolerance than calibration's 30; pairs outside it
                    // count as failures.
                    if (Math.Abs(circleCenter[0].Y - circleCenter[1].Y) < 45)
                    {
                        _findFailCount = 0;
                        double calculatorValue = 0;
                        if (circleCenter[0].X > circleCenter[1].X)
                        {
                            calculatorValue = circleCenter[0].X;
                        }
                        else
                        {
                            calculatorValue = circleCenter[1].X;
                        }

                        double resultValue = Math.Sqrt(Math.Pow(calculatorValue - centerX, 2)) / imageRatioY;

                        // The first three good frames only collect offsets; the fourth averages
                        // them and multiplies by TanThetaValue to get the lowering distance, so an
                        // average of 10 with TanThetaValue 0.5 gives 5.
                        double[] resultValues;
                        lock (_listLock)
                        {
                            resultValues = _resultValue.ToArray();
                            if (resultValues.Length < 3)
                                _resultValue.Add(resultValue);
                        }
                        if (resultValues.Length < 3)
                        {
                            Console.WriteLine("넣었다 넣었다");
                            return;
                        }
                        else
                        {
                            // After lowering, TwoPointCheck is also off, so nothing more is
                            // sampled until ZDownAutoFocusCheck turns it back on.
                            if (!_isZdown)
                            {
                                double realZHeight = resultValues.Average();
                                double calculateZ = tanThetValue * realZHeight;

                                TwoPointCheck = false;

                                _isZdown = true;
                                IsFirstContect = false;
                                MoveZEventArgs e = new MoveZEventArgs(false, (float)calculateZ);
                                MoveZEvent?.Invoke(null, e);
                                Console.WriteLine(calculateZ.ToString() + "오토 내린다.");
                                return;
                            }
                        }
                    }
                    else
                    {
                        FindFailCheck();
                        return;
                    }
                }
            }
            else if (circleCenter.Count == 1)
            {
                // Single-dot frames count only after ZDownAutoFocusCheck has confirmed the
                // lowering; otherwise they count as failures.
                if (!_isZdown && _isMoveCenterSearch)
                {
                    _findFailCount = 0;

                    if (_twoNoContectCount < 2)
                    {
                        lock (_listLock) _resultLastDownValue.Add(spotWidth);
                        _twoNoContectCount++;
                    }
                    else if (_twoNoContectCount == 2)
                    {
                        float[] lastDownValues;
                        lock (_listLock) lastDownValues = _resultLastDownValue.ToArray();
                        // AutoFocusComplate may have emptied the samples on another thread.
                        if (lastDownValues.Length == 0)
                            return;
                        _isTwoCount = false;
                        _isMoveCenterSearch = true;
                        _twoNoContectCount++;

                        // Averages the two spot widths, converts them to real units and passes
                        // them to LastDownPosition; the result is cut to two decimals, so 1.2345
                        // becomes 1.23.
                        float lastDownValue = LastDownPosition.CalculatorLastDownPosition(lastDownValues.Average() / imageRatioY, false, 99999);
                        Console.WriteLine("최종 추가 내림 : " + lastDownValue.ToString());

                        // Resets first contact and the mask before the final move, so shape
                        // counting starts again.
                        EndFirstContect();

                        MoveZEventArgs e = new MoveZEventArgs(false, (float)Math.Truncate(lastDownValue * 100) / 100);
                        MoveZEvent?.Invoke(null, e);
                    }
                }
                else
                {
                    FindFailCheck();
                    return;
                }
            }
            else if (circleCenter.Count > 2 || circleCenter.Count < 1)
            {
                FindFailCheck();
            }
        }

        private int _findFailCount = 0;

        /// <summary>
        /// Raises "Fail" on the 11th failure and on each later one, until a good frame resets the
        /// counter.
        /// </summary>
        private void FindFailCheck()
        {
            _findFailCount++;
            Console.WriteLine("판단불가");
            if (_findFailCount > 10)
            {
                FocusComplateEvent?.Invoke("Fail", null);
            }
        }

        public bool IsTwoCount()
        {
            return _isTwoCount;
        }

        /// <summary>
        /// Clears focus state and samples, resets the calculator, then stops the capture loop and
        /// releases the camera, so this instance can't focus again.
        /// </summary>
        public void AutoFocusComplate()
        {
            _findFailCount = 0;

            AutoFocusStartFlag = false;
            IsHeightContect = false;
            ZHeightCalibration = false;
            TwoPointCheck = false;
            lock (_listLock)
            {
                _resultValue.Clear();
                _resultLastDownValue.Clear();
            }
            if (AutoFocusCalculator != null)
            {
                AutoFocusCalculator.ComplateCalibration();
            }

            Release();
            Console.WriteLine("완료 종료");
        }

        /// <summary>
        /// Called after a move; it first turns two-dot sampling back on. If the axis was lowered
        /// and two dots were seen, it restarts sampling and enables the single-dot step. If that
        /// step is active and the final single-dot move has cleared _isTwoCount, it reports "ATRA".
        /// </summary>
        public void ZDownAutoFocusCheck()
        {
            TwoPointCheck = true;

            if (_isZdown && IsTwoCount())
            {
                lock (_listLock) _resultValue.Clear();
                _isZdown = false;
                _isMoveCenterSearch = true;

                return;
            }
            else if (_isMoveCenterSearch && !IsTwoCount())
            {
                _isMoveCenterSearch = false;
                FocusComplateEvent?.Invoke("ATRA", null);
            }
        }

        /// <summary>
        /// Setting _liveState to 0 ends the capture loop; the camera is freed once a running read
        /// has finished, so it is free when Release returns.
        /// </summary>
        public void Release()
        {
            Cv2.DestroyAllWindows();
            _liveState = 0;
            lock (_cameraLock)
                Camera?.Release();

            Thread.Sleep(100);
        }

        /// <summary>
        /// Milliseconds CalculatorStart waits after each calculated frame.
        /// </summary>
        private int _timeScan = 300;
    }
}
