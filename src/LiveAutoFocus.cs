/*
 * Runs a background capture loop that reads camera frames and hands each one to
 * TwoPointCheckAutoFocus to locate laser spots. The spots and their distance from the calibrated
 * centre decide which Z move to request through the events. A frame is processed only when at
 * least four saved points exist, IsFocusStart is set and IsZMoveFirst is false. Processing goes
 * through three stages: a short brightness wait, a first-contact stage chosen by IsMaxCalibration,
 * and a two-point stage that issues descending moves until one centred spot remains. The caller
 * reports each finished Z move through ZDownAutoFocusCheck, which either re-arms the two-point
 * stage or raises completion. All state lives in instance fields that the capture thread and the
 * public methods both read and write.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CameraModule
{
    /// <summary>
    /// Events are raised on the capture thread, so handlers run there. Several of them carry their
    /// value in the sender argument with null event args, so subscribers must cast sender.
    /// </summary>
    public class LiveAutoFocus
    {
        /// <summary>
        /// Raised with the string "Fail" or "ATRA" as sender.
        /// </summary>
        public event EventHandler FocusComplateEvent;                   // 최종 포커스 판단 이벤트
        public event EventHandler<MoveZEventArgs> MoveZEvent;           // Z축 이동 이벤트
        /// <summary>
        /// The laser power level is passed as a boxed int in sender.
        /// </summary>
        public event EventHandler SendLaserHandleEvent;                 // 밝기에 따른 레이저값 설정
        public event EventHandler<MoveZEventArgs> SendFirstCheckEvent;  // 처음 포커스 체크 시작 이벤트
        public event EventHandler<MoveZEventArgs> SendMaxFirstCheckEvent;       // 두점 내려다가 정지하여 다시 올라왔을 때
        /// <summary>
        /// The progress percentage is passed as a boxed int in sender.
        /// </summary>
        public event EventHandler SendProgressEvent;                    // 진행률 이벤트


        // 처음 콜발 체킹용 포인트
        List<Point2f> srcPoint = new List<Point2f>();

        // 시작할 때 캘리브레이션 유무
        public TwoPointCheckAutoFocus AutoFocusCalculator;
        /// <summary>
        /// Setting this true moves CalculatorStart into the two-point stage, where every processed
        /// frame goes to AutoFocusStart.
        /// </summary>
        public bool TwoPointCheck;
        public float ZHeight;           // 현재 z축 높이

        // 최초 콜발 체킹 유무 판단
        public bool IsFirstContect;
        /// <summary>
        /// Once true, the max-calibration first-contact block ignores further frames. Nothing in
        /// this class sets it back to false.
        /// </summary>
        public bool MaxAckDown;
        public bool IsZMoveFirst = true;    // Z축이 움직인 다음 바로 체킹을 못하게 처리
        /// <summary>
        /// Remaining travel budget. Each move flagged false subtracts from it, and AutoFocusStart
        /// caps move sizes so they do not exceed it.
        /// </summary>
        public float MaxMoveHeight;         // Max 높이

        // 카메라가 하는 일들
        private VideoCapture cap;       // 카메라 클래스
        /// <summary>
        /// One buffer reused by every cap.Read call.
        /// </summary>
        private Mat srcFrame;           // 이미지 
        private int ImageWidth;         
        private int ImageHeight;        
        /// <summary>
        /// The capture loop runs while this is 1. Release sets it to 0.
        /// </summary>
        private int IsStartCapture;     // 카메라 스타트 유무 0일때 정지
        /// <summary>
        /// Held around each cap.Read and around the release in Release, never while an event is
        /// raised.
        /// </summary>
        private readonly object cameraLock = new object();
        private Thread WorkThread;      // 뷰 띄우는 쓰레드
        List<Point2f> srcAutoPoint = new List<Point2f>();   // 카메라 가상 포인트
        /// <summary>
        /// Spot-to-centre distances after division by pixcelTomm. Two samples are collected before
        /// they are averaged into a move.
        /// </summary>
        private List<double> AutoTanThetaList = new List<double>();     // 오토포커스 두 점 거리 리스트
        /// <summary>
        /// Set once a move has been requested. It blocks further moves until ZDownAutoFocusCheck or
        /// AutoFocusComplate clears it.
        /// </summary>
        private bool IsAutoFocusEnd;                        // 오토포커스 끝
        /// <summary>
        /// True after the latest two-spot frame in AutoFocusStart, false once the final single-spot
        /// move is sent. ZDownAutoFocusCheck uses it to choose between another pass and completion.
        /// </summary>
        private bool isTwoCount;                            // 오토포커스 할 때 두군데 잡았는지 체크
        /// <summary>
        /// Walks 0, 1, 2, 3: two sample frames, then the final move on the third frame, after which
        /// the branch is idle. A two-spot frame resets it to 0.
        /// </summary>
        private int AuotTwoCount;                           // 2 카운트 (2번 체킹하라고 함)
        /// <summary>
        /// Gap or width samples taken while AuotTwoCount is below 2. The final move uses their
        /// minimum or maximum.
        /// </summary>
        private List<float> AuotTwoWidthList = new List<float>();       // 2번 체킹 안의 리스트
        /// <summary>
        /// Counts first-contact frames with fewer than two spots. Only the value 2 triggers
        /// anything, so that reaction happens once.
        /// </summary>
        private int CheckCount;                             // 판단 불가일 때
        private bool IsAutoDown;                            // 오토포커스 일때
        /// <summary>
        /// Consecutive frames that could not be judged. ErrorCountCheck raises "Fail" once it
        /// passes 6.
        /// </summary>
        private int ErrorCount;                             // 판단 불가 횟수
        private int ChangeSpeed = 200;                      // 판단 속도
        /// <summary>
        /// Gates all frame processing. It is set by the constructor and ChangeFocusStart, and
        /// cleared by AutoFocusComplate.
        /// </summary>
        private bool IsFocusStart;
        private bool IsBrightValueCheck = true;             // 밝기 체크 사용
        /// <summary>
        /// Progress value for the descent steps. It starts at 35 and gains 10 on each reported
        /// step, giving 45, 55, 65, 75.
        /// </summary>
        private int DescentProgress = 35;
        private List<double> FirstMoveTempList = new List<double>();    // 처음 내림이라고 판단될 때 리스트
        /// <summary>
        /// Counts aligned two-spot first-contact frames. The first two are sampled and the third
        /// produces the move.
        /// </summary>
        private int FirstCutPassCount;                      // 최초 두 점이 있는지 두점 이상이 있으면
        private int NoContectCount;                         // 컨텍이 없을 때
        private int BrightValueCount;                       // 밝기가 충분한지 체크하는 반복문
        /// <summary>
        /// Progress stage marker: 0→1 at 15%, 1→2 at 30%, 2–5 climb by one per descent step, and
        /// 3–7 jump by 10 at 90%. The jump pushes it out of both ranges so each report fires once.
        /// </summary>
        private int ProgressStage;                          // 밝기 가 충분한지 체크
        private bool IsMaxCalibration;                      // 높은 광축을 초기에 잡았을때

        /// <summary>
        /// dpi sets the square image size, isStart seeds IsFocusStart, and isMaxCal chooses which
        /// first-contact strategy CalculatorStart uses. The worker thread opens the camera before
        /// it checks IsStartCapture, which is set right after Start.
        /// </summary>
        public LiveAutoFocus(int dpi, bool isStart, bool isMaxCal)
        {
            IsFocusStart = isStart;
            IsMaxCalibration = isMaxCal;
            PointSetting(dpi);
            WorkThread = new Thread(LiveImageThread);
            WorkThread.IsBackground = true;
            WorkThread.Start();
            IsStartCapture = 1;
        }
        // 자동 포커스 시작
        public void ChangeFocusStart(bool isStart)
        {
            IsFocusStart = isStart;
        }
        // 가로, 세로 값 설정 3.1496 계산법 mm에서 인치로 계산
        private void PointSetting(int dpi)
        {
            // Example: dpi 100 gives (int)314.96 = 314 pixels per side.
            ImageWidth = (int)(dpi * 3.1496062992125986);
            ImageHeight = (int)(dpi * 3.1496062992125986);
            // The corners are added clockwise from the top-left; this list is passed to
            // TwoPointCheckAutoFocus as srcPoint.
            srcPoint.Add(new Point2f(0, 0));
            srcPoint.Add(new Point2f(ImageWidth, 0));
            srcPoint.Add(new Point2f(ImageWidth, ImageHeight));
            srcPoint.Add(new Point2f(0, ImageHeight));
            srcFrame = new Mat();
            // 포커스 게산기 생성
            AutoFocusCalculator = new TwoPointCheckAutoFocus(srcPoint, ImageWidth, ImageHeight, false);
            // Removing the handler before adding it keeps exactly one subscription on the
            // calculator's event.
            AutoFocusCalculator.ChangeRaserLightEvent -= AutoFocusCalculator_OnChangeRaserLightEvent;
            AutoFocusCalculator.ChangeRaserLightEvent += AutoFocusCalculator_OnChangeRaserLightEvent;
            srcAutoPoint.Clear();
        }
        // 밝기 값에 맞춰 레이저 값 변경
        private void AutoFocusCalculator_OnChangeRaserLightEvent(object sender, BrightRaserSettingEventArgs e)
        {
            // The spot width from the calculator picks a power level: wider spots get less power.
            // With fewer than two spots the higher table (20 down to 5) is used, otherwise the
            // lower one (6 down to 1). Example: width 95 gives 15 with one spot and 3 with two
            // spots.
            int width = e.Width;
            int raserPw;
            if (e.PointCount < 2)
            {
                if (width < 80)
                    raserPw = 20;
                else if (width < 90)
                    raserPw = 18;
                else if (width < 100)
                    raserPw = 15;
                else if (width < 120)
                    raserPw = 12;
                else if (width < 150)
                    raserPw = 8;
                else
                    raserPw = 5;
                SendLaserHandleEvent?.Invoke(raserPw, null);
                return;
            }
            if (width < 80)
                raserPw = 6;
            else if (width < 90)
                raserPw = 5;
            else if (width < 100)
                raserPw = 3;
            else if (width < 160)
                raserPw = 2;
            else
                raserPw = 1;
            SendLaserHandleEvent?.Invoke(raserPw, null);
        }
        // 카메라 보여줌
        private void LiveImageThread()
        {
            // Brightness, contrast and gamma are set before Open and again after it with different
            // contrast and gamma values, so the second set is the one applied to the opened
            // device.
            cap = new VideoCapture();
            cap.Set(VideoCaptureProperties.Brightness, 0);
            cap.Set(VideoCaptureProperties.Contrast, 16);
            cap.Set(VideoCaptureProperties.Gamma, 100);
            cap.Open(App.CameraData.CameraIndex);
            // Frames are requested square, App.ViewImageSize on each side.
            cap.FrameWidth = App.ViewImageSize;
            cap.FrameHeight = App.ViewImageSize;
            cap.Set(VideoCaptureProperties.Brightness, 0);
            cap.Set(VideoCaptureProperties.Contrast, 13);
            cap.Set(VideoCaptureProperties.Gamma, 140);
            Console.WriteLine("이미지 카메라 생성");
            // Exceptions inside one iteration are logged and the loop continues with the next
            // frame.
            while (IsStartCapture == 1)
            {
                try
                {
                    lock (cameraLock)
                    {
                        if (IsStartCapture != 1)
                            break;
                        cap.Read(srcFrame);
                    }
                    // Frames are read but dropped while IsZMoveFirst is true, so processing starts
                    // only after it is set false.
                    if (!srcFrame.Empty() && !IsZMoveFirst)
                    {
                        CalculatorStart(srcFrame);
                        // Forces a generation-0 collection after each processed frame.
                        GC.Collect(0);
                    }
                }catch (AccessViolationException ex)
                {
                    Console.WriteLine("보호 메모리 접근 예외");
                    Console.WriteLine(ex.ToString());
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            if (cap.IsOpened())
                cap.Release();
        }
        // 메인 작업 부분
        private void CalculatorStart(Mat image)
        {
            try
            {
                // Nothing is done until App.CameraData.SavePoint holds at least four points.
                if (App.CameraData.SavePoint.Count < 4)
                    return;
                // 카메라 점검 흰색 상태에서 초점 이동
                if (!IsFocusStart)
                    return;
                if (AutoFocusCalculator != null)
                {
                    // 콜발 인식 부문
                    List<Point> myPoint = AutoFocusCalculator.ViewCalculator(image, IsFirstContect, false, out float width, out float topViewWidth);
                    Console.WriteLine(myPoint.Count);
                    
                    // The first six processed frames only increment BrightValueCount, and the
                    // seventh onward pass, unless IsBrightValueCheck is false.
                    if (BrightValueCount > 5 || !IsBrightValueCheck)                            //밝기 체크
                    {
                        if (ProgressStage == 0)
                        {
                            ProgressStage += 1;
                            SendProgressEvent?.Invoke(15, null);
                        }
                        // Ratio of topViewWidth to App.AppData.Width. Spot-to-centre pixel gaps
                        // are divided by it before being scaled by TanThetaValue. Example:
                        // topViewWidth 400 over Width 40 gives 10, so a 60 px gap becomes 6.
                        float pixcelTomm = topViewWidth / App.AppData.Width;           // 이미지 계산시 현재 좌표를 구하기 위해 계산법
                        if (IsFirstContect)
                        {
                            // 초기에 점이 몇 개 보이는지?
                            if (IsMaxCalibration)
                            {
                                if (!MaxAckDown)
                                {
                                    // Two spots end first contact right away and hand over to the
                                    // two-point stage.
                                    if (myPoint.Count == 2)
                                    {
                                        IsFirstContect = false;
                                        TwoPointCheck = true;
                                    }
                                    else if (myPoint.Count == 1)
                                    {
                                        // A single spot within 40 px of the centre X is sampled
                                        // for the final move. A spot farther out produces a
                                        // correction move.
                                        if (Math.Abs(App.CameraData.CenterPoint.X - myPoint[0].X) < 40)
                                        {
                                            ErrorCount = 0;
                                            if (AuotTwoCount < 2)
                                            {
                                                AuotTwoWidthList.Add(width);
                                                AuotTwoCount++;
                                            }
                                            else if (AuotTwoCount == 2)
                                            {
                                                isTwoCount = false;
                                                if (AutoFocusCalculator != null)
                                                {
                                                    IsAutoDown = true;
                                                }
                                                AuotTwoCount++;
                                                float minWidth = AuotTwoWidthList.Min();
                                                float lastDownValue = 0;
                                                if (minWidth < 18)
                                                    lastDownValue = 0.2f;
                                                else
                                                    lastDownValue = LastDownPosition.CalculatorLastDownPosition(minWidth / pixcelTomm, false);
                                                IsAutoFocusEnd = true;
                                                EndFirstContect();
                                                Thread.Sleep(1);
                                                Console.WriteLine("최종 추가 내림 가변 : " + lastDownValue);
                                                // Truncated to two decimals, for example 0.456
                                                // becomes 0.45.
                                                MoveZEventArgs e = new MoveZEventArgs(false, (float)Math.Truncate(lastDownValue * 100f) / 100f);
                                                MoveZEvent?.Invoke(null, e);
                                            }
                                        }
                                        else
                                        {
                                            // The absolute X gap to the centre is converted by
                                            // pixcelTomm and TanThetaValue. Example: 60 px, ratio
                                            // 10 and TanThetaValue 1.5 give a move of 9, which is
                                            // also taken off MaxMoveHeight.
                                            double dm = Math.Sqrt(Math.Pow(myPoint[0].X - App.CameraData.CenterPoint.X, 2));
                                            double TanThetaNew1 = dm / pixcelTomm;
                                            double TanTheta1 = App.CameraData.TanThetaValue * TanThetaNew1;
                                            MaxAckDown = true;
                                            MoveZEventArgs e = new MoveZEventArgs(true, (float)TanTheta1);
                                            SendMaxFirstCheckEvent?.Invoke(null, e);
                                            MaxMoveHeight -= (float)TanTheta1;
                                        }
                                    }
                                    else if (myPoint.Count == 0)
                                    {
                                        // With no spot, each frame sends a fixed step of 10 and
                                        // subtracts 10 from MaxMoveHeight. When the budget reaches
                                        // 0 or below, the two-point stage is entered. Example: a
                                        // budget of 38 crosses zero on the fourth step.
                                        MaxMoveHeight -= 10f;
                                        if (MaxMoveHeight <= 0f)
                                        {
                                            IsFirstContect = false;
                                            TwoPointCheck = true;
                                        }
                                        MaxAckDown = true;
                                        MoveZEventArgs e = new MoveZEventArgs(true, 10f);
                                        SendMaxFirstCheckEvent?.Invoke(null, e);
                                    }
                                }
                            }
                            else
                            {
                                if (myPoint.Count == 2)
                                {
                                    // The two spots count only when their Y values differ by less
                                    // than 45 px. The X used is the larger of the two.
                                    if (Math.Abs(myPoint[0].Y - myPoint[1].Y) < 45)
                                    {
                                        double iCenterX;
                                        if (myPoint[0].X > myPoint[1].X)
                                            iCenterX = myPoint[0].X;
                                        else
                                            iCenterX = myPoint[1].X;
                                        double dm = Math.Sqrt(Math.Pow(iCenterX - App.CameraData.CenterPoint.X, 2));
                                        double TanThetaNew1 = dm / pixcelTomm;
                                        if (FirstCutPassCount < 2)
                                        {
                                            FirstMoveTempList.Add(TanThetaNew1);
                                        }
                                        else if (FirstMoveTempList.Count == 2)
                                        {
                                            // Third aligned frame: the two samples are averaged
                                            // and scaled, and a margin is added (+8 above 20, +5
                                            // above 15). Example: samples 12 and 12.4 average
                                            // 12.2; with TanThetaValue 1.5 that gives 18.3, plus 5
                                            // is 23.3, and MaxMoveHeight becomes (int)23.3 + 15 =
                                            // 38. The list stays at two entries, so each later
                                            // aligned frame in this stage repeats the event.
                                            double TempTanTheta = FirstMoveTempList.Average();
                                            double TanTheta1 = App.CameraData.TanThetaValue * TempTanTheta;
                                            if (TanTheta1 > 20)
                                                TanTheta1 += 8;
                                            else if (TanTheta1 > 15)
                                                TanTheta1 += 5;
                                            MoveZEventArgs e = new MoveZEventArgs(true, (float)TanTheta1);
                                            SendFirstCheckEvent?.Invoke(null, e);
                                            Thread.Sleep(1);
                                            Console.WriteLine("두점으로 판단되어 탄젠트만큼 올려준다. 값 : " + TanTheta1);
                                            MaxMoveHeight = (int)Math.Round(TanTheta1, 2) + 15;
                                        }
                                        FirstCutPassCount += 1;
                                    }
                                }

                                else if (myPoint.Count == 1 || myPoint.Count == 0)
                                {
                                    // On the third frame with fewer than two spots, a zero-size
                                    // move flagged false is reported and the budget is set to 12.
                                    if (CheckCount == 2)
                                    {
                                        MoveZEventArgs e = new MoveZEventArgs(false, 0);
                                        SendFirstCheckEvent?.Invoke(null, e);
                                        MaxMoveHeight = 12;
                                    }
                                    CheckCount += 1;
                                }
                            }
                        }
                        else if (TwoPointCheck)
                        {
                            // Reports 30% the first time the two-point stage runs.
                            if (ProgressStage == 1)
                            {
                                ProgressStage += 1;
                                SendProgressEvent?.Invoke(30, null);
                            }
                            AutoFocusStart(myPoint, pixcelTomm, width);
                        }
                        // Counts consecutive single-spot frames after first contact. At exactly 3
                        // it only logs, and any other spot count resets it.
                        if (!IsFirstContect && TwoPointCheck)
                        {
                            if (myPoint.Count == 1)
                            {
                                NoContectCount += 1;
                                if (NoContectCount == 3)
                                {
                                    Thread.Sleep(1);
                                    Console.WriteLine("마스크 변경");
                                }
                            }
                            else
                            {
                                NoContectCount = 0;
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(1);
                        Console.WriteLine("밝기 판단");
                        AutoFocusCalculator.RaserBrightCheck(image, myPoint.Count);
                        BrightValueCount += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            // Called after every frame, including frames that were skipped or threw, with
            // ChangeSpeed (200 ms).
            Cv2.WaitKey(ChangeSpeed);
        }
        // 자동 포커싱 동작 부분
        private void AutoFocusStart(List<Point> myPoint, float pixcelTomm, float WidthSize)
        {
            try
            {
                // Near the end of the budget (below 6), spots more than 30 px from the centre Y
                // are dropped. The loop runs backwards so removing an item does not skip the next
                // one.
                if (MaxMoveHeight < 6 && myPoint.Count == 2)
                {
                    for (int i = myPoint.Count - 1; i >= 0; i--)
                    {
                        if (Math.Abs(App.CameraData.CenterPoint.Y - myPoint[i].Y) > 30)
                        {
                            myPoint.Remove(myPoint[i]);
                        }
                    }
                }
                // Any two-spot frame cancels the single-spot sampling (AuotTwoCount 0, samples
                // dropped) and marks isTwoCount.
                if (myPoint.Count == 2)
                {
                    AuotTwoCount = 0;
                    AuotTwoWidthList.Clear();
                    isTwoCount = true;
                    float systemXCenter = App.CameraData.CenterPoint.X;
                    double TAN = App.CameraData.TanThetaValue;
                    if (TwoPointCheck)
                    {
                        // y축 오차 범위 확인(일직선으로 있는지 확인)
                        if (Math.Abs(myPoint[0].Y - myPoint[1].Y) < 40)
                        {
                            ErrorCount = 0;
                            double iCenterX;
                            if (myPoint[0].X > myPoint[1].X)
                                iCenterX = myPoint[0].X;
                            else
                                iCenterX = myPoint[1].X;
                            double dm = Math.Sqrt(Math.Pow(iCenterX - systemXCenter, 2));
                            double TanThetaNew1 = dm / pixcelTomm;
                            // Only positive distances are kept, so a spot exactly on the centre X
                            // is not sampled.
                            if (AutoTanThetaList.Count < 2)
                            {
                                if (TanThetaNew1 > 0)
                                {
                                    AutoTanThetaList.Add(TanThetaNew1);
                                }
                            }
                            else
                            {
                                // The third aligned frame turns the averaged samples into one
                                // descent step. Max calibration takes 0.5 off the step.
                                if (!IsAutoFocusEnd)
                                {
                                    double TanThetaNew = AutoTanThetaList.Average();
                                    double TanTheta = TAN * TanThetaNew;
                                    if (IsMaxCalibration)
                                    {
                                        TanTheta -= 0.5;
                                    }
                                    IsAutoFocusEnd = true;
                                    MoveZEventArgs e;
                                    // A step larger than the remaining MaxMoveHeight is halved
                                    // when half of it still fits; otherwise the overshoot is
                                    // subtracted so the step equals the remaining budget.
                                    if (MaxMoveHeight - TanTheta < 0)
                                    {
                                        if ((MaxMoveHeight - TanTheta / 2) >= 0)
                                            TanTheta /= 2;
                                        else
                                        {
                                            float overshoot = (float)Math.Abs(MaxMoveHeight - TanTheta);
                                            TanTheta = TanTheta - overshoot;
                                        }
                                    }
                                    // The step is then trimmed: 1.5 off at 5 or more, 0.5 off
                                    // above 1, and raised to at least 0.1. Example: average 4 with
                                    // TAN 1.5 gives 6, trimmed to 4.5, so a budget of 20 drops to
                                    // 15.5.
                                    if (TanTheta >= 5)
                                        TanTheta -= 1.5;
                                    else if (TanTheta > 1)
                                        TanTheta -= 0.5;
                                    else if (TanTheta < 0.1)
                                        TanTheta = 0.1;
                                    e = new MoveZEventArgs(false, (float)TanTheta);
                                    MoveZEvent?.Invoke(null, e);
                                    MaxMoveHeight -= (float)TanTheta;
                                    Thread.Sleep(1);
                                    Console.WriteLine(TanTheta + "오토 내린다.");
                                    // Each descent step in progress stages 2–5 reports 10% more,
                                    // starting from 45.
                                    if (ProgressStage >= 2 && ProgressStage <= 5)
                                    {
                                        ProgressStage += 1;
                                        DescentProgress += 10;
                                        SendProgressEvent?.Invoke(DescentProgress, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ErrorCountCheck();
                        }
                    }
                }
                else if (myPoint.Count == 1)
                {
                    // A single spot after a descent (IsAutoDown) is judged for the final move.
                    // With more than 20 px of gap it is treated as another coarse correction
                    // instead.
                    if (!IsAutoFocusEnd && IsAutoDown)
                    {
                        ErrorCount = 0;
                        double width = Math.Abs(myPoint[0].X - App.CameraData.CenterPoint.X);
                        Thread.Sleep(1);
                        Console.WriteLine("최종 여부 판단 갮 = " + width);
                        #region 이상치 조건 만들기
                        if (width > 20)
                        {
                            AutoFirstFocus(pixcelTomm, myPoint[0].X);
                            Thread.Sleep(1);
                            Console.WriteLine("미들탐 미들탐");
                        }
                        else if (AuotTwoCount < 2)
                        {
                            // The first centred sample in stage 3–7 reports 90%.
                            if (ProgressStage >= 3 && ProgressStage <= 7)
                            {
                                ProgressStage += 10;
                                SendProgressEvent?.Invoke(90, null);
                            }
                            AuotTwoWidthList.Add((float)width);
                            AuotTwoCount += 1;
                        }
                        else if (AuotTwoCount == 2)
                        {
                            // Third centred frame: the gap is added again and the largest of the
                            // three samples is used; its square root divided by pixcelTomm is
                            // scaled by TanThetaValue, plus 1. Spot width then adds 0.5–1.6, or
                            // forces 0.1 below 25. Example: gaps 9, 12, 16 and ratio 10 give 0.4;
                            // ×1.5 +1 = 1.6, and width 85 adds 1.2 for 2.8.
                            isTwoCount = false;
                            IsAutoDown = true;
                            AuotTwoCount += 1;
                            AuotTwoWidthList.Add((float)width);
                            double TempWidth = Math.Sqrt(AuotTwoWidthList.Max()) / pixcelTomm;
                            float TanTheta = (float)(App.CameraData.TanThetaValue * TempWidth) + 1;
                            #region 테스트4
                            if (WidthSize > 100)
                                TanTheta += 1.6f;
                            else if (WidthSize > 90)
                                TanTheta += 1.4f;
                            else if (WidthSize > 80)
                                TanTheta += 1.2f;
                            else if (WidthSize > 70)
                                TanTheta += 1;
                            else if (WidthSize > 60)
                                TanTheta += 0.7f;
                            else if (WidthSize > 50)
                                TanTheta += 0.5f;
                            else if (WidthSize < 25)
                                TanTheta = 0.1f;
                            #endregion
                            // If the move exceeds MaxMoveHeight, the overshoot is subtracted so
                            // the move equals the remaining budget, with a floor of 0.1.
                            float Distance = MaxMoveHeight - TanTheta;
                            Thread.Sleep(1);
                            Console.WriteLine("widthSize : " + WidthSize);
                            if (Distance < 0)
                                TanTheta -= Math.Abs(Distance);
                            if (TanTheta < 0.1)
                                TanTheta = 0.1f;
                            EndFirstContect();
                            Thread.Sleep(1);
                            Console.WriteLine("최종 추가 내림 : " + TanTheta);
                            MoveZEventArgs e = new MoveZEventArgs(false, (float)Math.Truncate(TanTheta * 100f) / 100f);
                            MoveZEvent?.Invoke(null, e);
                        }
                        #endregion
                    }
                    else if (!IsAutoFocusEnd && !IsAutoDown)
                    {
                        // A single spot before any descent uses the coarse AutoFirstFocus
                        // correction.
                        AutoFirstFocus(pixcelTomm, myPoint[0].X);
                    }
                    else
                    {
                        ErrorCountCheck();
                    }
                }
                else if (myPoint.Count > 2 || myPoint.Count < 1)
                {
                    // Zero or more than two spots, and any exception in this method, count as an
                    // unjudged frame.
                    ErrorCountCheck();
                }
            }
            catch (Exception ex)
            {
                ErrorCountCheck();
            }
        }
        // 자동 포커스 초기 함수 처음 한번 했을 때
        private void AutoFirstFocus(double PixcelTomm, int myX)
        {
            // The gap is the absolute X distance; the squared-root step returns it unchanged. Gaps
            // of 20 px or less do nothing.
            double width = Math.Abs(myX - App.CameraData.CenterPoint.X);
            double TanThetaNew = Math.Sqrt(Math.Pow(width, 2));
            if (width > 20)
            {
                double gapMm;
                if (AutoTanThetaList.Count < 2)
                {
                    gapMm = TanThetaNew / PixcelTomm;
                    AutoTanThetaList.Add(gapMm);
                }
                else
                {
                    // On the third call with a gap over 20 px, the two samples are averaged and
                    // scaled: 2 is taken off above 2, and the result is raised to at least 0.1.
                    // Example: average 3 with TAN 1.5 gives 4.5, trimmed to 2.5 and subtracted
                    // from MaxMoveHeight.
                    double average = AutoTanThetaList.Average();
                    double TanTheta = App.CameraData.TanThetaValue * average;
                    if (TanTheta > 2)
                        TanTheta -= 2;
                    else if (TanTheta < 0.1)
                        TanTheta = 0.1;
                    IsAutoFocusEnd = true;
                    MoveZEventArgs e = new MoveZEventArgs(false, (float)TanTheta);
                    MoveZEvent?.Invoke(null, e);
                    MaxMoveHeight -= (float)TanTheta;
                    Console.WriteLine(TanTheta + "오토 내린다.");
                }
            }
        }
        // 최초 컨텍 종료 및 마스크 변경 중지
        private void EndFirstContect()
        {
            // Leaves the first-contact stage and turns off mask changes in the calculator.
            IsFirstContect = false;
            NoContectCount = 0;
            if (AutoFocusCalculator != null)
            {
                AutoFocusCalculator.MaskChangeFlag = false;
            }
        }
        // 오토포커스에 필요한 에러 변수
        private void ErrorCountCheck()
        {
            ErrorCount += 1;
            Thread.Sleep(1);
            Console.WriteLine("판단불가");
            // Example: the seventh consecutive failure raises "Fail", and so does every later one
            // until a judged frame resets the count to 0.
            if (ErrorCount > 6)
            {
                FocusComplateEvent?.Invoke("Fail", null);
            }
        }
        // 종료 실행 함수
        public void Release()
        {
            Cv2.DestroyAllWindows();
            // Clearing the flag ends the capture loop. The camera is freed here once a running
            // read has finished, so the next view can open it as soon as this returns.
            IsStartCapture = 0;
            lock (cameraLock)
                cap?.Release();
        }
        public bool IsTwoCount()
        {
            return isTwoCount;
        }
        /// <summary>
        /// Each call decides the next step after a move. If a descent step was sent from a two-spot
        /// frame, it clears the samples and re-arms another pass. If the final single-spot move was
        /// sent (isTwoCount false, IsAutoDown true), it raises "ATRA".
        /// </summary>
        public void ZDownAutoFocusCheck()
        {
            TwoPointCheck = true;
            if (IsAutoFocusEnd && IsTwoCount())
            {
                AutoTanThetaList.Clear();
                IsAutoFocusEnd = false;
                IsAutoDown = true;
            }
            else if (IsAutoDown && !IsTwoCount())
            {
                IsAutoDown = false;
                FocusComplateEvent?.Invoke("ATRA", null);
            }
        }
        /// <summary>
        /// Resets the per-run descent state and clears IsFocusStart, so frames stop being processed
        /// until ChangeFocusStart(true). The brightness wait, first-contact counters, progress
        /// markers, MaxMoveHeight and MaxAckDown keep their values.
        /// </summary>
        public void AutoFocusComplate()
        {
            IsAutoFocusEnd = false;
            isTwoCount = false;
            IsAutoDown = false;
            AuotTwoCount = 0;
            ErrorCount = 0;
            IsFocusStart = false;
            NoContectCount = 0;
            AutoTanThetaList.Clear();
            AuotTwoWidthList.Clear();
            if (AutoFocusCalculator != null)
            {
                AutoFocusCalculator.ComplateCalibration();
            }
            Thread.Sleep(1);
            Console.WriteLine("완료 종료");
        }
    }
}
