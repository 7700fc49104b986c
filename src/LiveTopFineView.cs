/*
 * Runs a background camera loop that reads frames from one capture device and turns each frame
 * into a square top-down image. A perspective transform maps the four source corners in
 * ReviseRectData onto the corners in topPointData. Before the warp, a 5x5 filter sharpens the
 * frame; after it, a contrast stretch around 128 and a gamma lookup are applied. View 2 may also
 * centre-crop and re-enlarge the image, and grayscale is optional. Each finished image goes out
 * through StreamTopViewEvent, and the loop then waits _periodWait. Callers move corners with
 * ChangePointCalData and ChangePointRange, store them with SaveData, and stop everything with
 * Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OpenCvSharp;
using CameraModule.SaveFile;


namespace CameraModule
{
    public class LiveTopFineView
    {
        #region 라이브 2d view 객체 이벤트 관련
        /// <summary>
        /// Raised once per processed frame with a null sender, from the camera thread; OnTimerEvent
        /// processes a frame on the caller's thread only when no capture loop runs.
        /// </summary>
        public event EventHandler<CreateRectEventArgs> StreamTopViewEvent;                              //2d뷰 이벤트
        public event EventHandler FirstDataSendEvent;                                                   //데이터 전송
        /// <summary>
        /// Raised from OnTimerEvent, instead of reading a frame, when a checked call finds the
        /// capture reporting -1 for both brightness and contrast.
        /// </summary>
        public event EventHandler KillPowerCameraEvent;                                                 //프로그램 기능실행 
        public event EventHandler<OneCheckResultArgs> OneCheckTwoPointEvent;                            //조명이 2포인트 되어 있어 2번으로 보내는 결과
        public event EventHandler PolyCreateEvent;

        #endregion






        #region 본 클래스 사용변수모음
        private VideoCapture m_capture { get; set; }
        private Mat grab { get; set; }                          //카메라 캡쳐 MAT

        /// <summary>
        /// The capture loop and OnTimerEvent work only while it is 1,
        /// and Release sets it to 0.
        /// </summary>
        private int RunFlag { get; set; }                       //멀티 폴리곤 사용갯수
        private int TopViewWidth { get; set; }                  //top 뷰화면 가로 크기 (카메라 촬영을 실시하기 위한 사이즈 PX)
        private int TopViewHeight { get; set; }                 //top 뷰화면 세로 크기 (카메라 촬영을 실시하기 위한 사이즈 PX)
        private int IlluminBright { get; set; }                 //조명 밝기 조절값
        private double IlluminGamma { get; set; }               //조명 감마 조절값
        private bool IsThreadCamera { get; set; }               //카메라 스레딩 관련

        #endregion

        public bool IsTwoPointCheck = false;                    //2포인트 체크여부
        /// <summary>
        /// Delay passed to Cv2.WaitKey after each published frame; the constructor overrides it
        /// with 300 for view 0 and 3000 for any other view.
        /// </summary>
        public int _periodWait = 1000;                          //화면 refresh 대기시간

        #region 측정에 바운더리 기준
        /// <summary>
        /// Destination corners of the top view, in the order top-left, top-right, bottom-right,
        /// bottom-left; source corner lists must use the same order for the perspective transform.
        /// </summary>
        private List<Point2f> topPointData = new List<Point2f>();
        private Mat dst = new Mat();                            //화면 표시를 위한 2D View Mat정보
        public TwoPointCheckAutoFocus AutoFocusCalculator;      //2르인트 체크
        private Thread camThread;                               //카메라 라이브 전용 쓰레딩
        /// <summary>
        /// Gamma table indexed by the 8-bit pixel value, rebuilt by SetValueGamma and applied with
        /// Cv2.LUT on every frame.
        /// </summary>
        private byte[] lut = new byte[256];                     //Lut테이블 경로
        /// <summary>
        /// Source corners in camera frame pixels, kept 10 px outside the saved points; the two
        /// ChangePoint methods edit it, and SaveData shrinks it back when storing.
        /// </summary>
        private List<Point2f> ReviseRectData;                   //리비전 했을때 사각형 범위 설정 데이터
        /// <summary>
        /// Held while the ChangePoint methods refill ReviseRectData and while the camera thread
        /// builds the transform from it.
        /// </summary>
        private readonly object reviseLock = new object();
        /// <summary>
        /// Held around each read of the capture loop and around the release in Release, never
        /// while an event is raised.
        /// </summary>
        private readonly object cameraLock = new object();
        #endregion

        /// <summary>
        /// 0 selects the 300 ms refresh, and 2 enables the centre crop in CaptureTopCamera.
        /// </summary>
        private int m_isView;                                   //뷰 객체 구분값


        #region 원포인트 체크
        private List<List<Point>> contourList;                  //원포인트 체크시 범위에 사용하는 컨투어 객체
        private List<Point> polyLine;                           //원포인트 체크시 범위에 사용하는 폴리라인
        /// <summary>
        /// Ratio of App.CameraData.Width to App.AppData.Width; view 2 crops only while both this
        /// and calheight are at most 1.
        /// </summary>
        private float calwidth;                                 //1포인트일때 폭으로 계수
        private float calheight;                                //1포인트일때 높이로 계수
        private bool oneCheckPointCount;                        //카운트 체크 시작 및 처리 완료여부 
        private int oneCheckTime;                               //2점 체크 카운팅 변수
        private int oneCheckCount;                              //2점 체크 카운팅 값 
        private int m_cameraIndex = 1;                          //상면검사용 카메라 인덱스값
        private CorrectionData reviseData;                       //리비전 보정값
        private bool reviseMode = false;                        //리비전 상태인지 표시 
        private bool reviseBuffBackground = false;               //리비전 상태 백그라운드로 실행할지 표기
        private System.Timers.Timer cameraChecktimer;           //라카라 체크 타이머
        private bool isSetBackgroundColorChange;                 //이미지 흑백 전환 변수 true 이면 color에서 흑백전환 변경
        private bool isSetBackGroundImage;                       //이미지 리비젼 적용을 받는지에 대한 변수 true 이면 이미지 보정값 변경 적용
        #endregion


        #region 본 클래스 전용 프로퍼티
        private VideoCapture capture
        {
            get { return this.m_capture; }
            set { this.m_capture = value; }
        }
        private Mat frame
        {
            get { return this.grab; }
            set { this.grab = value; }
        }

        private int width
        {
            get { return this.TopViewWidth; }
            set { this.TopViewWidth = value; }
        }
        private int height
        {
            get { return this.TopViewHeight; }
            set { this.TopViewHeight = value; }
        }
        private int contrastGain
        {
            get { return this.IlluminBright; }
            set { this.IlluminBright = value; }
        }
        private double gamma
        {
            get { return this.IlluminGamma; }
            set { this.IlluminGamma = value; }
        }

        private bool cameraStreaming
        {
            get { return this.IsThreadCamera; }
            set { this.IsThreadCamera = value; }
        }

        #endregion


        #region 생성자
        /// <summary>
        /// 상면 검사용 라이브뷰 생성자
        /// </summary>
        /// <param name="dpi">dpi 정보</param>
        /// <param name="isView">뷰 객체 구분자</param>
        /// <param name="data">카메라 설정 데이터</param>
        public LiveTopFineView(int dpi, int isView, CameraSettringData data, List<Point2f> roadPoint)
        {

            // Runs before the capture thread starts, since every frame needs the topPointData
            // corners, the top-view size and the gamma table prepared here.
            InitCameraData(dpi, data.CameraBright, data.CameraGamma);              //카메라 데이터

            m_isView = isView;                                                  //2d view 와 top view의 구분 
            m_cameraIndex = data.CameraIndex;
            if (isView == 0)
            {
                _periodWait = 300;                                              //화면 리프레시 시간
            }
            else
            {
                _periodWait = 3000;                                             //화면 리프레시 시간
            }
            ReviseRectData = new List<Point2f>();                               //리비전 보정 포인트

            contourList = new List<List<Point>>();
            polyLine = new List<Point>();

            // Each saved corner is pushed 10 px outward, away from the square's centre: a saved
            // top-left of (100, 80) becomes (90, 70) in ReviseRectData, while polyLine keeps the
            // integer point (100, 80). Any index past 3 adds a (0, 0) corner.
            for (int i = 0; i < App.CameraData.SavePoint.Count(); i++)          //원포인트 값 적용
            {
                Point2f pointdata;
                pointdata = new Point2f();

                Point point;
                point = new Point();

                if (i == 0)
                {
                    pointdata.X = App.CameraData.SavePoint[i].X - 10f;
                    pointdata.Y = App.CameraData.SavePoint[i].Y - 10f;
                }
                else if (i == 1)
                {
                    pointdata.X = App.CameraData.SavePoint[i].X + 10f;
                    pointdata.Y = App.CameraData.SavePoint[i].Y - 10f;
                }
                else if (i == 2)
                {
                    pointdata.X = App.CameraData.SavePoint[i].X + 10f;
                    pointdata.Y = App.CameraData.SavePoint[i].Y + 10f;
                }
                else if (i == 3)
                {
                    pointdata.X = App.CameraData.SavePoint[i].X - 10f;
                    pointdata.Y = App.CameraData.SavePoint[i].Y + 10f;
                }
                point.X = (int)App.CameraData.SavePoint[i].X;
                point.Y = (int)App.CameraData.SavePoint[i].Y;
                polyLine.Add(point);
                ReviseRectData.Add(pointdata);
            }
            // Only one outline is built, and this same polyLine is sent with every frame event.
            contourList.Add(polyLine);
            RunFlag = 1;
            // Background thread, so it does not keep the process alive; it starts at once, so
            // frames may be published before the caller has subscribed.
            camThread = new Thread(CaptureCamera);
            camThread.IsBackground = true;
            camThread.Start();
           
        }

        /// <summary>
        /// 카메라 객체 초기 정보
        /// </summary>
        /// <param name="dpi">dpi정보</param>
        /// <param name="illuminateBrightness">조명밝기</param>
        /// <param name="illuminateGamma">조명 감마</param>
        private void InitCameraData(int dpi, int illuminateBrightness, double illuminateGamma)
        {
            // With a camera width of 50 and AppData.Width 100, calwidth is 0.5; an AppData width
            // of 0 gives infinity, which turns the crop off.
            calwidth = App.CameraData.Width / App.AppData.Width;
            calheight = App.CameraData.Height / App.AppData.Height;
           
            // The top view is square: both sides come from dpi, so dpi 100 gives 314.96, truncated
            // to 314 px each way.
            TopViewWidth = (int)(dpi * 3.1496062992125986);                  //PX사이즈 구하기
            height = (int)(dpi * 3.1496062992125986);                        //PX사이즈 구하기
            
            topPointData.Add(new Point2f(0, 0));                            //좌상
            topPointData.Add(new Point2f(TopViewWidth, 0));                 //우상
            topPointData.Add(new Point2f(TopViewWidth, height));            //우하
            topPointData.Add(new Point2f(0, height));                       //좌하

            // Builds lut now so the first frame already has a gamma table.
            SetValueGamma(illuminateGamma);                                 //감마 보정01
            contrastGain = illuminateBrightness;                            //밝기 조절
            frame = new Mat();                                              //카메라 캡쳐 이미지

            AutoFocusCalculator = new TwoPointCheckAutoFocus(topPointData, TopViewWidth, height, false); //2점체크 


        }

        #endregion

        #region PickAndPlace 보정 작업

        /// <summary>
        /// 픽 앤 플레이스 위치 변경
        /// </summary>
        /// <param name="x">x가 이동해야되는 값</param>
        /// <param name="y">y가 이동해야되는 값</param>
        public void ChangePointCalData(int x, int y)
        {
            // Shifts every corner by the same offset, so the quadrilateral moves without changing
            // shape; an empty list is left as is. Point2f is a struct, so list elements cannot be
            // edited in place, which is why the list is rebuilt from tmpPoint.
            if (ReviseRectData.Count != 0)
            {
                List<Point2f> tmpPoint = new List<Point2f>();

                for (int i = 0; i < ReviseRectData.Count; i++)
                {
                    Point2f dataPoint;
                    dataPoint = new Point2f();
                    dataPoint.X = (ReviseRectData[i].X + x);
                    dataPoint.Y = (ReviseRectData[i].Y + y);
                    tmpPoint.Add(dataPoint);
                }

                lock (reviseLock)
                {
                    ReviseRectData.Clear();
                    for (int i = 0; i < tmpPoint.Count; i++)
                    {
                        ReviseRectData.Add(tmpPoint[i]);
                    }
                }

            }

        }

        /// <summary>
        /// 수동 리비전
        /// </summary>
        public void ChangePointRange(int index, float x, float y)
        {
            // Moves only the corner at index by (x, y); an index outside 0..Count-1 matches no
            // element, so nothing changes.
            if (ReviseRectData.Count != 0)
            {
                List<Point2f> tmpPoint = new List<Point2f>();

                for (int i = 0; i < ReviseRectData.Count; i++)
                {
                    Point2f dataPoint;
                    dataPoint = new Point2f();
                    if (i == index)
                    {
                        dataPoint.X = ReviseRectData[i].X + x;
                        dataPoint.Y = ReviseRectData[i].Y + y;

                    }
                    else
                    {
                        dataPoint.X = ReviseRectData[i].X;
                        dataPoint.Y = ReviseRectData[i].Y;
                    }

                    tmpPoint.Add(dataPoint);
                }
                lock (reviseLock)
                {
                    ReviseRectData.Clear();
                    for (int i = 0; i < tmpPoint.Count; i++)
                    {
                        ReviseRectData.Add(tmpPoint[i]);
                    }
                }
            }

        }


        /// <summary>
        /// Undoes the constructor's 10 px outward offset, moving each corner back toward the
        /// centre, and stores the result as App.CameraData.SavePoint, so building a new view from
        /// it reproduces the current ReviseRectData. Example: a top-left of (90, 70) is saved as
        /// (100, 80).
        /// </summary>
        public void SaveData(double xGap, double yGap)
        {
            //픽앤 플레이스 정확도용
            float xGapAppend = 10;
            float yGapAppend = 10;


            #region 적용데이터



            List<Point2f> rectPointData = new List<Point2f>();
            for (int i = 0; i < ReviseRectData.Count; i++)
            {
                Point2f dataPoint;
                dataPoint = new Point2f();
                if (i == 0)
                {
                    dataPoint.X = (ReviseRectData[i].X + xGapAppend);
                    dataPoint.Y = (ReviseRectData[i].Y + yGapAppend);
                }
                else if (i == 1)
                {
                    dataPoint.X = (ReviseRectData[i].X - xGapAppend);
                    dataPoint.Y = (ReviseRectData[i].Y + yGapAppend);
                }
                else if (i == 2)
                {
                    dataPoint.X = (ReviseRectData[i].X - xGapAppend);
                    dataPoint.Y = (ReviseRectData[i].Y - yGapAppend);
                }
                else if (i == 3)
                {
                    dataPoint.X = (ReviseRectData[i].X + xGapAppend);
                    dataPoint.Y = (ReviseRectData[i].Y - yGapAppend);
                }
                rectPointData.Add(dataPoint);
            }
            App.CameraData.SavePoint = rectPointData;//저장 
            #endregion
        }

        #endregion

        #region 2d view 와 top view 카메라 화면을 뿌려주기 위한 thread
        private void CaptureCamera()
        {
            try
            {
                capture = new VideoCapture();
                // These first writes happen before Open, on a capture with no device yet;
                // brightness, contrast and gamma are set again after opening.
                capture.Set(VideoCaptureProperties.Brightness, 0); // 밝기값드으 -64~64 까지 지원
                capture.Set(VideoCaptureProperties.Contrast, 16); //contrast 대비 -> 0~95
                capture.Set(VideoCaptureProperties.Gamma, 100); //gamma 감마 72~500까지 지

                capture.Open(m_cameraIndex);
                // Both frame dimensions use App.ViewImageSize, so a square frame is requested.
                capture.FrameWidth = App.ViewImageSize; //ex) 640*480
                capture.FrameHeight = App.ViewImageSize;
                capture.Set(VideoCaptureProperties.Brightness, 40); // 밝기값드으 -64~64 까지 지원
                capture.Set(VideoCaptureProperties.Contrast, 16); //contrast 대비 -> 0~95
                capture.Set(VideoCaptureProperties.Gamma, 100); //gamma 감마 72~500까지 지


                // Runs until Release sets RunFlag to 0; CaptureTopCamera waits _periodWait on
                // each pass, so that wait sets the loop rate.
                while (RunFlag == 1)
                {
                    //Read image : Mat 클래스에 저장
                    lock (cameraLock)
                    {
                        if (RunFlag != 1)
                            break;
                        capture.Read(frame);
                    }

                    // Empty reads are skipped and retried at once, without the wait.
                    if (!frame.Empty())
                    {
                        CaptureTopCamera(frame);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop and the thread, and no further frames are published
                // after it.
                System.Console.WriteLine(ex.ToString());
            }
            // Also freed here, in case Release ran before the capture existed or the loop failed.
            capture?.Release();
        }

        private void OnTimerEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Timer callbacks run without the device check.
            OnTimerEvent(null, false);
        }

        private void OnTimerEvent(object sender, bool isCheck = false)
        {
            if (RunFlag == 1)
            {
                // Only checked calls look at the device properties; if both read -1,
                // KillPowerCameraEvent is raised and the read is skipped.
                if (isCheck && capture.Brightness == -1 && capture.Contrast == -1)
                {
                    KillPowerCameraEvent?.Invoke(null, null);
                    return;
                }
                // While the capture loop runs it reads and processes every frame itself; a second
                // reader here would share the capture, frame and dst with it.
                if (camThread.IsAlive) return;

                capture.Read(frame);

                if (!frame.Empty())
                {
                    CaptureTopCamera(frame);
                }
            }
        }



        #endregion

        #region 보정 image에 출력
        /// <summary>
        /// Top view 카메라 캡쳐
        /// </summary>
        /// <param name="mat"></param>
        private void CaptureTopCamera(Mat mat)
        {
            Mat perspective_matrix = new Mat();                                            //펼쳐진 이미지 Top view 


            if (reviseData != null) //리비전 보정 데이터 : 전체 작업 하지 않을경우 기본값으로
            {
                // With fewer than four corners no transform can be built, so the frame is dropped
                // without an event.
                if (reviseData.SavePoint.Count < 4) return;
                //Top view 이미지
                perspective_matrix = Cv2.GetPerspectiveTransform(reviseData.SavePoint, topPointData);
            }
            else
            {
                // This guard counts App.CameraData.SavePoint while the transform uses
                // ReviseRectData; the constructor built ReviseRectData from SavePoint, so both
                // start with the same count.
                if (App.CameraData.SavePoint.Count < 4) return;
                //Top view 이미지
                lock (reviseLock) perspective_matrix = Cv2.GetPerspectiveTransform(ReviseRectData, topPointData);
            }


            /***********************************/
            //엣지 추출 선명도 향상 필터

            Mat kernel3 = Mat.FromPixelData(5, 5, MatType.CV_32F, FilterData.filterData);
            // Sharpens the whole camera frame into dst before warping, using the 5x5 float kernel
            // from FilterData centred on each pixel, with Reflect101 borders; dst is then both the
            // warp input and its output.
            Cv2.Filter2D(mat, dst, mat.Type(), kernel3,
                         new OpenCvSharp.Point(-1, -1), 0, OpenCvSharp.BorderTypes.Reflect101);

            /** 촬영 */
            Cv2.WarpPerspective(dst, dst, perspective_matrix, new OpenCvSharp.Size(TopViewWidth, height), InterpolationFlags.Linear, BorderTypes.Constant);  //이미지 처리(인자로 넘어오는 perspective_matrix TOP뷰 좌표계대로 펼침)
            // Contrast stretch around 128, scaled by the brightness value in contrastGain: with
            // contrastGain 50, a pixel of 200 becomes 200 + 72 * 0.5 = 236, and contrastGain 0
            // leaves the image unchanged. 8-bit results saturate at 255, and the expression
            // produces a new Mat for dst.
            dst = (dst + (dst - new Scalar(128)) * (contrastGain * 0.01));
            // Gamma from lut: with gamma 2, a value of 64 maps to (64/255)^0.5 * 255, about 127,
            // so a gamma above 1 lifts darker tones.
            Cv2.LUT(dst, lut, dst); // 감마 보정01
            CreateRectEventArgs topViewArgs;
            // Digital zoom for view 2: crops the centre to calwidth by calheight of the image and
            // scales it back to full size. With a 314 px image and calwidth 0.5, the crop is 157
            // px wide starting at x = 78, then enlarged back to 314.
            if (m_isView == 2 && calwidth <= 1 && calheight <= 1)
            {
                int t_i_src_Origin_width = dst.Width;
                int t_i_src_Origin_height = dst.Height;
                int t_i_src_Origin_reImage_width = (int)(dst.Width * calwidth);
                int t_i_src_Origin_reImage_height = (int)(dst.Height * calheight);

                int t_i_offset_x = ((dst.Width - t_i_src_Origin_reImage_width) / 2);
                int t_i_offset_y = ((dst.Height - t_i_src_Origin_reImage_height) / 2);

                dst = dst.SubMat(t_i_offset_y, t_i_offset_y + t_i_src_Origin_reImage_height, t_i_offset_x, t_i_offset_x + t_i_src_Origin_reImage_width);

                Cv2.Resize(dst, dst, new OpenCvSharp.Size(t_i_src_Origin_width, t_i_src_Origin_height), 0, 0, InterpolationFlags.Linear);
            }

            // Both the global grayscale setting and isSetBackgroundColorChange must be true; the
            // published Mat then has one channel instead of BGR.
            if (App.CameraData.GrayScaleMode && isSetBackgroundColorChange)
            {
                Cv2.CvtColor(dst, dst, ColorConversionCodes.BGR2GRAY, 0); //색상 회색으로 변경
            }


            // Listeners get the dst field itself, plus polyLine in camera frame coordinates, not
            // top-view coordinates.
            topViewArgs = new CreateRectEventArgs(dst, polyLine, dst.Width, dst.Height);
            StreamTopViewEvent?.Invoke(null, topViewArgs); //top view 데이터

            // This wait is the per-frame throttle, and it runs on whichever thread called
            // CaptureTopCamera.
            Cv2.WaitKey(_periodWait);
            perspective_matrix.Release();

            // Forces a collection every frame; the kernel and the Mats replaced in dst are not
            // released here, so only the garbage collector reclaims them.
            GC.Collect();

        }

        #endregion



        /// <summary>
        /// 원포인트 체크 초기화.
        /// </summary>
        /// <param name="isStart"></param>        
        public void OneCheckCountInit(bool isStart)
        {
            // Arms or disarms the one-point count and restarts both counters from zero.
            oneCheckPointCount = isStart;
            oneCheckTime = 0;
            oneCheckCount = 0;
        }

        #region 이미지 파라메타 계산 부분

        /// <summary>
        /// 밝기 설정.
        /// </summary>
        /// <param name="brightvalue">밝기값</param>
        public void SetVvalueBright(int brightvalue)
        {
            // Stored in contrastGain, the factor of the contrast step, and used from the next
            // processed frame.
            contrastGain = brightvalue;
        }

        /// <summary>
        /// 감마설정 (Gamma is valid in range(72, 500).)
        /// </summary>
        /// <param name="gammaValue"></param>
        public void SetValueGamma(double gammaValue)
        {
            // Rebuilds all 256 entries; gamma 1 gives an identity table, and the new table applies
            // from the next frame.
            gamma = gammaValue;
            for (int i = 0; i < lut.Length; i++)
                lut[i] = (byte)(Math.Pow(i / 255.0, 1.0 / gamma) * 255.0);

        }

        /// <summary>
        /// 2d 이미지 반환 함수(이미지 정합및 high view view 패턴에서 사용)
        /// </summary>
        /// <returns>반환 타입 Mat</returns>
        public Mat GetTopViewData()
        {
            // dst starts as an empty Mat and is only ever replaced, so this branch is always
            // taken. The call runs the device check on the caller's thread, but reads no frame
            // while the capture loop runs, since that loop keeps dst current. It then returns the
            // shared dst object, or the previous image if the check fired or the loop has stopped.
            if (dst != null)
            {
                OnTimerEvent(null, true);
                return dst;
            }
            return null;
        }



        #endregion

        #region Main 종료부분

        /// <summary>
        /// 본 라이브 클래스 release 함수
        /// </summary>
        public void Release()
        {
            try
            {
                // The timer is stopped and detached only if one exists.
                if (cameraChecktimer != null)
                {
                    cameraChecktimer.Stop();
                    cameraChecktimer.Elapsed -= OnTimerEvent;
                    cameraChecktimer.Dispose();
                }
                Cv2.DestroyAllWindows();
               
                // Clearing the flag ends the capture loop and makes OnTimerEvent do nothing; the
                // capture is freed once a running read has finished.
                RunFlag = 0;
                lock (cameraLock)
                    capture?.Release();


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

        }

        /// <summary>
        /// 현재 Top view 이미지를 파일로 저장
        /// </summary>
        public void ImageCapture()
        {
            // Overwrites Test.png in the current working directory with the latest top view.
            Cv2.ImWrite("Test.png", dst);
        }

        #endregion
    }
}
