/*
 * Finds the four corners of a square specimen sheet in a live camera view for perspective
 * correction. Construction sizes a target square from the given dpi. It then starts a background
 * thread that reads frames, runs ImageFilter on each to refresh the shared contours array and,
 * while CalibrationHoldPosition is 0 or 1, hands the frame to ViewImageEvent. GetContoursCount
 * picks qualifying quadrilaterals into ContourIndex, and ContoursDistinction steps through them.
 * NonSrechRectPoint and LastRectPointLoad supply fixed or stored corners instead. Each of these
 * fills WarperPoint and raises GetRectanglePoint with a frame copy. SavePointList or
 * SaveCorrectionList persist WarperPoint, and Release stops the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCvSharp;
using System.Threading;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OpenCvSharp.Extensions;
using CameraModule.SaveFile;

namespace CameraModule
{
    /// <summary>
    /// 코렐 시편 인식 후 워핑에 필요한 좌표를 인식하는 모듈
    /// </summary>
    public class LiveAutoCalibration
    {
        /// <summary>
        /// 이미지를 UI에 전달하는 이벤트 핸들러
        /// </summary>
        public event EventHandler ViewImageEvent;

        /// <summary>
        /// UI에 이미지를 전달하는 핸들러
        /// </summary>
        public event EventHandler<PointEventArgs> GetRectanglePoint;

        /// <summary>
        /// 비디오 캡쳐
        /// </summary>
        private VideoCapture _capture;

        /// <summary>
        /// 비디오 캡쳐
        /// </summary>
        private VideoCapture CapView
        {
            get { return _capture; }
            set { _capture = value; }
        }

        /// <summary>
        /// OpenCV 이미지 
        /// </summary>
        private Mat IndividualImage;

        /// <summary>
        /// OpenCV 이미지 
        /// </summary>
        private Mat ViewIndividualImage
        {
            get { return IndividualImage; }
            set { IndividualImage = value; }
        }

        /// <summary>
        /// 코렐 시편 인식 영역
        /// </summary>
        private List<Point2f> OriginRectangle = new List<Point2f>();

        /// <summary>
        /// 코렐 시편 인식 영역
        /// </summary>
        public List<Point2f> WarperPoint = new List<Point2f>();

        /// <summary>
        /// 조건을 만족하는 윤곽선 번호
        /// </summary>
        private List<int> ContourIndex = new List<int>();

        /// <summary>
        /// 검출된 윤곽선
        /// </summary>
        private Point[][] contours;

        /// <summary>
        /// The contours array that GetContoursCount last indexed into ContourIndex. The camera
        /// thread keeps replacing contours, so ContoursDistinction reads this one.
        /// </summary>
        private Point[][] countedContours;

        /// <summary>
        /// Held while the camera thread reads into ViewIndividualImage, while callers copy it and
        /// while Release frees the capture.
        /// </summary>
        private readonly object frameLock = new object();

        /// <summary>
        /// 코렐 맵 너비
        /// </summary>
        private int _coralSheetImageMapWidth;

        /// <summary>
        /// 코렐 맵 너비
        /// </summary>
        private int CoralSheetImageMapWidth
        {
            get { return _coralSheetImageMapWidth; }
            set { _coralSheetImageMapWidth = value; }
        }

        /// <summary>
        /// 코렐 맵 높이
        /// </summary>
        private int _coralSheetImageMapHeight;

        /// <summary>
        /// 코렐 맵 높이
        /// </summary>
        private int CoralSheetImageMapHeight
        {
            get { return _coralSheetImageMapHeight; }
            set { _coralSheetImageMapHeight = value; }
        }

        /// <summary>
        /// 인식 이미지 너비
        /// </summary>
        private float _calibrationWidth;

        /// <summary>
        /// 인식 이미지 너비
        /// </summary>
        private float CalibrationWidth
        {
            get { return _calibrationWidth; }
            set { _calibrationWidth = value; }
        }

        /// <summary>
        /// 인식 이미지 높이
        /// </summary>
        private float _calibrationHeight;

        /// <summary>
        /// 인식 이미지 높이
        /// </summary>
        private float CalibrationHeight
        {
            get { return _calibrationHeight; }
            set { _calibrationHeight = value; }
        }

        /// <summary>
        /// 카메라 활성화 상태
        /// </summary>
        private int CameraActivation;

        /// <summary>
        /// 서브 스레드
        /// </summary>
        Thread thread;

        /// <summary>
        /// Only the values 0 and 1 let StartCamera forward frames to ViewImageEvent and record the
        /// frame size. Any other value keeps the camera reading and filtering but sends no frames.
        /// </summary>
        public int CalibrationHoldPosition; //이미지 전송 타이밍 (Live)

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="dpi">Dpi</param>
        public LiveAutoCalibration(float dpi)
        {
            // This must run before the thread starts, because it allocates ViewIndividualImage and
            // the OutputImage mats that the camera loop reads into and filters with.
            MakeCoralSheetRectangle(dpi);
            thread = new Thread(StartCamera);
            thread.IsBackground = true;
            thread.Start();

            // StartCamera keeps looping while this is 1, and Release sets it to 0 to end the loop.
            CameraActivation = 1;
        }

        /// <summary>
        /// 코렐 시편 인식 영역 그림
        /// </summary>
        /// <param name="Dpi">실 Dpi</param>
        void MakeCoralSheetRectangle(float Dpi)
        {
            // Both sides use the same factor, so the target is square. For example, a dpi of 100
            // gives 314.96..., which the int cast truncates to 314 pixels.
            CoralSheetImageMapWidth =(int) (Dpi*3.1496062992125986);
            CoralSheetImageMapHeight = (int)(Dpi * 3.1496062992125986);

            // Corners are listed top-left, top-right, bottom-right, bottom-left in image
            // coordinates. This is the same order the corner slots 0 to 3 use in GetContoursCount
            // and ContoursDistinction.
            OriginRectangle.Add(new Point2f(0, 0));
            OriginRectangle.Add(new Point2f(CoralSheetImageMapWidth, 0));
            OriginRectangle.Add(new Point2f(CoralSheetImageMapWidth, CoralSheetImageMapHeight));
            OriginRectangle.Add(new Point2f(0, CoralSheetImageMapHeight));

            ViewIndividualImage = new Mat();

            // OutputImage1 is overwritten in place by each filter step. OutputImage2 receives the
            // gradient image that contours are taken from.
            OutputImage1 = new Mat(); //전처리 Out
            OutputImage2 = new Mat();

        }

        /// <summary>
        /// Calibration 설정
        /// </summary>
        void StartCamera()
        {
            // Clearing WarperPoint at thread start means no corners exist until one of the corner
            // methods fills them.
            WarperPoint.Clear();

            CapView = new VideoCapture();
            // The capture properties are set after Open, so the opened device takes them, while
            // the frame size is set after the short wait below.
            CapView.Open(App.CameraData.CameraIndex);
            CapView.Set(VideoCaptureProperties.Brightness, 0);
            CapView.Set(VideoCaptureProperties.Contrast, 16);
            CapView.Set(VideoCaptureProperties.Gamma, 100);

            //새로운 카메라 설정 적용 대기
            Thread.Sleep(100);

            // The same App.ViewImageSize value is requested for width and height.
            CapView.FrameWidth = App.ViewImageSize;
            CapView.FrameHeight = App.ViewImageSize;

            while (CameraActivation == 1)
            {
                // The 10 ms pause per pass keeps the loop from spinning between reads.
                Thread.Sleep(10);
                // Read refills the same ViewIndividualImage object on every pass. The Mat sent to
                // ViewImageEvent and copied by the corner methods is therefore always the latest
                // frame, and a handler that keeps it must copy it.
                lock (frameLock)
                {
                    if (CameraActivation != 1)
                        break;
                    CapView.Read(ViewIndividualImage);
                }

                if (!ViewIndividualImage.Empty())
                {
                    // Filtering runs on every non-empty frame whatever CalibrationHoldPosition is,
                    // so contours always reflect the most recent frame.
                    ImageFilter(ViewIndividualImage);

                    if (CalibrationHoldPosition == 0 || CalibrationHoldPosition == 1)
                    {
                        // The frame itself is the sender and the event args are null. The event
                        // fires on the camera thread.
                        ViewImageEvent?.Invoke(ViewIndividualImage, null);

                        // The frame size is recorded only while CalibrationWidth is still 0. The
                        // corner methods overwrite it later with the size of each frame they copy.
                        if (CalibrationWidth == 0)
                        {
                            CalibrationWidth = ViewIndividualImage.Width;
                            CalibrationHeight = ViewIndividualImage.Height;
                        }
                    }
                }
            }
            // Also freed here, in case Release ran before the capture existed.
            CapView.Release();
        }

        Mat OutputImage1;

        Mat OutputImage2;

        /// <summary>
        /// 이미지 전처리
        /// </summary>
        /// <param name="input"></param>
        private void ImageFilter(Mat input)
        {
            // A bilateral filter with diameter 5 smooths noise while keeping edges. Gray
            // conversion and an inverse adaptive mean threshold (5x5 block, constant 10) follow,
            // which turn pixels darker than their neighbourhood white.
            Cv2.BilateralFilter(input, OutputImage1, 5, 250, 10, BorderTypes.Reflect101);

            ////회색변환
            Cv2.CvtColor(OutputImage1, OutputImage1, ColorConversionCodes.BGR2GRAY);

            //이진화
            Cv2.AdaptiveThreshold(OutputImage1, OutputImage1, 255, AdaptiveThresholdTypes.MeanC, ThresholdTypes.BinaryInv, 5, 10);

            // Canny uses thresholds 20 and 253 with a 3x3 Sobel aperture and the L1 gradient.
            Cv2.Canny(OutputImage1, OutputImage1, 20, 253, 3, false);

            // An empty kernel makes OpenCV use its default 3x3 rectangle. The gradient (dilation
            // minus erosion) thickens the Canny edges before contour search.
            Cv2.MorphologyEx(OutputImage1, OutputImage2, MorphTypes.Gradient, new Mat());

            HierarchyIndex[] hierarchy;
            // External keeps only outermost contours, and ApproxSimple reduces straight runs to
            // their end points. The hierarchy is discarded. The result replaces the contours field
            // that GetContoursCount and ContoursDistinction read from the caller's thread.
            Cv2.FindContours(OutputImage2, out contours, out hierarchy, RetrievalModes.External, ContourApproximationModes.ApproxSimple);
            Cv2.WaitKey(300);
        }

        /// <summary>
        /// 윤곽선의 정보를 찾고 인식한 윤곽선 정도
        /// </summary>
        /// <returns>건출된 윤곽선 정보</returns>
        public int GetContoursCount()
        {
            //인식하는 윤곽선 번호 초기화
            ContourIndex.Clear();
            countedContours = contours;

            //인식한 화면의 윤곽선을 검출하기위해 Null 체크
            if (countedContours != null)
            {
                //윤곽선의 길이 만큼 반복
                for (int i = 0; i < countedContours.Length; i++)
                {
                    //윤곽선의 길이를 구함
                    double LineLength = Cv2.ArcLength(countedContours[i], true);

                    //윤곽선의 모서리를 찾음
                    Point[] ApproxPoints = Cv2.ApproxPolyDP(countedContours[i], 0.02 * LineLength, true);

                    //윤곽선의 모서리를 4개만 받음

                    if (ApproxPoints.Length == 4)
                    {
                        //찾은 포인트 좌표가 0보다 커야한다
                        bool IsChkContours = true;
                        // A vertex counts as missing only when both X and Y are below 1, that is,
                        // at the image origin. One such vertex rejects the whole contour.
                        for (int j = 0; j < ApproxPoints.Length; j++)
                        {
                            if (ApproxPoints[j].X < 1 && ApproxPoints[j].Y < 1)
                            {
                                IsChkContours = false;
                            }
                        }
                        //예외처리
                        if (IsChkContours) 
                        {
                            // The minimums start very large so the first vertex always replaces
                            // them. This yields the bounding box of the four vertices.
                            float MinX = 100000000f;
                            float MinY = 100000000f;
                            float MaxX = 0;
                            float MaxY = 0;

                            for (int j = 0; j < ApproxPoints.Length; j++)
                            {
                                if (ApproxPoints[j].X > MaxX)
                                {
                                    MaxX = ApproxPoints[j].X;
                                }
                                if (ApproxPoints[j].X < MinX)
                                {
                                    MinX = ApproxPoints[j].X;
                                }
                                if (ApproxPoints[j].Y > MaxY)
                                {
                                    MaxY = ApproxPoints[j].Y;
                                }
                                if (ApproxPoints[j].Y < MinY)
                                {
                                    MinY = ApproxPoints[j].Y;
                                }
                            }
                            //X의 길이가 400보다 커야함
                            if (Math.Abs(MaxX - MinX) > 400)
                            {
                                // Each vertex is sorted by quadrant around the box centre into
                                // slot 0 top-left, 1 top-right, 2 bottom-right or 3 bottom-left.
                                // For example, vertices (100,100), (600,110), (590,500), (110,490)
                                // give width 500, centre (350,300), and land in slots 0, 1, 2, 3.
                                Point[] cornerPoint = new Point[4];
                                float MidX = ((MaxX - MinX) / 2) + MinX;
                                float MidY = ((MaxY - MinY) / 2) + MinY;

                                // There are four vertices and four slots. A vertex lying exactly
                                // on a centre line, or two vertices in one quadrant, leaves some
                                // slot at its default (0,0).
                                for (int j = 0; j < ApproxPoints.Length; j++)
                                {
                                    if (ApproxPoints[j].X < MidX && ApproxPoints[j].Y < MidY)
                                    {
                                        cornerPoint[0] = ApproxPoints[j];
                                    }
                                    else if (ApproxPoints[j].X > MidX && ApproxPoints[j].Y < MidY)
                                    {
                                        cornerPoint[1] = ApproxPoints[j];
                                    }
                                    else if (ApproxPoints[j].X > MidX && ApproxPoints[j].Y > MidY)
                                    {
                                        cornerPoint[2] = ApproxPoints[j];
                                    }
                                    else if (ApproxPoints[j].X < MidX && ApproxPoints[j].Y > MidY)
                                    {
                                        cornerPoint[3] = ApproxPoints[j];
                                    }
                                }
                                // The same origin test as above is applied here to the slots. A
                                // slot still at (0,0) means the quadrilateral was not one corner
                                // per quadrant, so it is not accepted.
                                bool IsChkCornerPoints = true;

                                for (int j = 0; j < cornerPoint.Length; j++)
                                {
                                    if (cornerPoint[j].X < 1 && cornerPoint[j].Y < 1)
                                    {
                                        IsChkCornerPoints = false;
                                    }
                                }
                                if (IsChkCornerPoints)
                                {
                                    // This stores the contour's index into countedContours, not
                                    // its points. ContoursDistinction later recomputes the corners
                                    // from countedContours[ContourIndex[index]].
                                    ContourIndex.Add(i);
                                }

                            }

                        }
                    }
                }
            }

            // This is the count of accepted quadrilaterals. Valid index values for
            // ContoursDistinction run from 0 to this count minus 1, and 0 means none was found.
            return ContourIndex.Count;
        }

        /// <summary>
        /// 기본 윤곽선 좌표값을 설정하고 UI에 전달하는 함수
        /// </summary>
        /// <param name="calX"></param>
        /// <param name="calY"></param>
        public void NonSrechRectPoint(float calX,float calY)
        {

            float MineCalculatorX = 1;
            float MineCalculatorY = 1;
            if (CalibrationWidth != 0)
            {
                MineCalculatorX = calX / CalibrationWidth;
                MineCalculatorY = calY / CalibrationHeight;
            }

            Point2f[] Mine = new Point2f[4];

            // Fixed default corners in frame pixels, in slot order top-left, top-right,
            // bottom-right, bottom-left.
            Mine[0].X = 372.5f;
            Mine[0].Y = 225.75f;
            Mine[1].X = 1074.75f;
            Mine[1].Y = 226.625f;
            Mine[2].X = 1041.875f;
            Mine[2].Y = 868.25f;
            Mine[3].X = 407.43015f;
            Mine[3].Y = 867.7171f;

            // Appends a single 0 to ContourIndex without clearing it, so entries from an earlier
            // GetContoursCount remain in front.
            for (int j = 0; j < 1; j++)
            {
                ContourIndex.Add(j);
            }

            // WarperPoint becomes exactly these four points, so SavePointList and
            // SaveCorrectionList will accept them.
            WarperPoint.Clear();
            WarperPoint.Add(Mine[0]);
            WarperPoint.Add(Mine[1]);
            WarperPoint.Add(Mine[2]);
            WarperPoint.Add(Mine[3]);

            Mat orgImage = new Mat();
            // CopyTo gives the UI its own frame that later camera reads do not overwrite.
            // ViewIndividualImage must already hold a frame, or the copy is empty.
            lock (frameLock) ViewIndividualImage.CopyTo(orgImage);
            CalibrationWidth = orgImage.Width;
            CalibrationHeight = orgImage.Height;

            //UI에 이미지를 넘겨줌
            PointEventArgs RectanglePointEventArgs = new PointEventArgs(orgImage, Mine);

            // The event is raised with a null sender on the caller's thread, not on the camera
            // thread.
            GetRectanglePoint?.Invoke(null, RectanglePointEventArgs);

        }

        /// <summary>
        /// 이전에 저장된 윤곽선 좌표값을 반환
        /// </summary>
        /// <param name="loadPoint"></param>
        public void LastRectPointLoad(List<Point2f> loadPoint)
        {
            // Any count other than four is ignored, leaving WarperPoint and ContourIndex untouched
            // and raising no event.
            if (loadPoint.Count == 4)
            {
                Point2f[] Mine = new Point2f[4];


                // Points keep the order they have in loadPoint, and no quadrant sorting is done.
                for (int i = 0; i < loadPoint.Count; i++)
                {
                    Mine[i].X = loadPoint[i].X;
                    Mine[i].Y = loadPoint[i].Y;
                }
                // As in NonSrechRectPoint, a 0 is appended to ContourIndex without clearing it.
                ContourIndex.Add(0);

                WarperPoint.Clear();
                WarperPoint.Add(Mine[0]);
                WarperPoint.Add(Mine[1]);
                WarperPoint.Add(Mine[2]);
                WarperPoint.Add(Mine[3]);

                Mat orgImage = new Mat();
                lock (frameLock) ViewIndividualImage.CopyTo(orgImage);
                CalibrationWidth = orgImage.Width;
                CalibrationHeight = orgImage.Height;

                PointEventArgs RectanglePointEventArgs = new PointEventArgs(orgImage, Mine);

                GetRectanglePoint?.Invoke(null, RectanglePointEventArgs);

            }
        }

        /// <summary>
        /// 현재 찾은 윤곽선 좌표가 어디에 위치 하는지
        /// </summary>
        /// <param name="index">검출된 윤곽선 인덱스</param>
        /// <param name="isNext">true면 윤곽선 좌표를 새로 구하고 false면 전달된 이전 좌표로 되돌림</param>
        public void ContoursDistinction(int index, bool isNext,List<OpenCvSharp.Point2d> backRefreshPoint=null)
        {

            // Both branches do nothing until ImageFilter has produced contours at least once.
            if (contours != null)//예외처리
            {
                if (isNext)
                {
                    // WarperPoint is cleared before any check. A contour that then fails a check
                    // leaves it empty, and both save methods return false.
                    WarperPoint.Clear();
                    // index selects an entry of ContourIndex, so GetContoursCount or one of the
                    // fixed-point methods must have filled it first. An index outside its range
                    // throws ArgumentOutOfRangeException.
                    int approxindx = ContourIndex[index];//윤곽선 둘러쌓는 인덱스 값

                    // The 2% perimeter approximation and the origin, width and quadrant tests of
                    // GetContoursCount are repeated here on the contours array it counted.
                    double LineLength = Cv2.ArcLength(countedContours[approxindx], true);

                    Point[] approxPoints = Cv2.ApproxPolyDP(countedContours[approxindx], 0.02 * LineLength, true);

                    if (approxPoints.Length == 4 && WarperPoint.Count < 4)
                    {
                        //찾은 포인트 좌표가 0보다 커야한다
                        bool IsChkContours = true;
                        for (int i = 0; i < approxPoints.Length; i++)
                        {
                            if (approxPoints[i].X < 1 && approxPoints[i].Y < 1)
                            {
                                IsChkContours = false;
                            }
                        }
                        //예외처리
                        if (IsChkContours)
                        {
                            float minX = 100000000f;
                            float MinY = 100000000f;
                            float MaxX = 0;
                            float MaxY = 0;

                            for (int i = 0; i < approxPoints.Length; i++)
                            {
                                if (approxPoints[i].X > MaxX)
                                {
                                    MaxX = approxPoints[i].X;
                                }
                                if (approxPoints[i].X < minX)
                                {
                                    minX = approxPoints[i].X;
                                }
                                if (approxPoints[i].Y > MaxY)
                                {
                                    MaxY = approxPoints[i].Y;
                                }
                                if (approxPoints[i].Y < MinY)
                                {
                                    MinY = approxPoints[i].Y;
                                }
                            }
                            //X의 길이가 400보다 커야함

                            if (Math.Abs(MaxX - minX) > 400)
                            {
                                Point2f[] cornerPoint = new Point2f[4];
                                float midX = ((MaxX - minX) / 2) + minX;
                                float midY = ((MaxY - MinY) / 2) + MinY;

                                // Each corner is moved up and left by a fixed offset per slot. For
                                // example, a top-left vertex at (100,100) becomes (93,93), and a
                                // bottom-right vertex at (590,500) becomes (578,488).
                                for (int i = 0; i < approxPoints.Length; i++)
                                {
                                    if (approxPoints[i].X < midX && approxPoints[i].Y < midY)
                                    {
                                        cornerPoint[0].X = approxPoints[i].X-7;
                                        cornerPoint[0].Y= approxPoints[i].Y - 7;
                                    }
                                    else if (approxPoints[i].X > midX && approxPoints[i].Y < midY)
                                    {
                                        cornerPoint[1].X = approxPoints[i].X - 11;
                                        cornerPoint[1].Y = approxPoints[i].Y - 6;
                                    }
                                    else if (approxPoints[i].X > midX && approxPoints[i].Y > midY)
                                    {
                                        cornerPoint[2].X = approxPoints[i].X - 12;
                                        cornerPoint[2].Y = approxPoints[i].Y -12;
                                    }
                                    else if (approxPoints[i].X < midX && approxPoints[i].Y > midY)
                                    {
                                        cornerPoint[3].X = approxPoints[i].X - 6;
                                        cornerPoint[3].Y = approxPoints[i].Y - 10;
                                    }
                                }
                                // As in GetContoursCount, a slot left at (0,0) by two vertices in
                                // one quadrant or one on a centre line rejects the contour.
                                if (cornerPoint.Any(p => p.X == 0 && p.Y == 0))
                                    return;

                                Mat orgImage = new Mat();
                                lock (frameLock) ViewIndividualImage.CopyTo(orgImage);

                                // Slots are added in order 0 to 3, so WarperPoint ends up
                                // top-left, top-right, bottom-right, bottom-left. Each point is
                                // also written to the console.
                                for (int i = 0; i < cornerPoint.Length; i++)
                                {
                                    WarperPoint.Add(cornerPoint[i]);
                                    System.Console.WriteLine(cornerPoint[i].X.ToString() + ", "+cornerPoint[i].Y.ToString());
                                }


                                // The frame size is taken from the copied frame, which matches the
                                // coordinates sent to the UI.
                                CalibrationWidth = orgImage.Width;
                                CalibrationHeight = orgImage.Height;

                                PointEventArgs RectanglePointEventArgs = new PointEventArgs(orgImage, cornerPoint);

                                // This raises GetRectanglePoint with a null sender on the caller's
                                // thread, carrying the copy and the shifted corners.
                                GetRectanglePoint?.Invoke(null, RectanglePointEventArgs);

                            }
                        }
                    }

                }
                else//이전
                {
                    Mat orgImage = new Mat();
                    lock (frameLock) ViewIndividualImage.CopyTo(orgImage);

                    // The array is sized by backRefreshPoint, or by WarperPoint.Count when it is
                    // null, in which case the event carries that many (0,0) points.
                    Point2f[] backRefresh = new Point2f[backRefreshPoint?.Count ?? WarperPoint.Count];
                    if (backRefreshPoint!=null)
                    {
                        for (int i = 0; i < backRefreshPoint.Count; i++)
                        {
                            // Each given point is shifted by 7.5 on both axes, so (100,100)
                            // becomes (92.5,92.5). WarperPoint itself is not changed by this
                            // branch.
                            backRefresh[i].X = (float)(backRefreshPoint[i].X - 7.5);
                            backRefresh[i].Y = (float)(backRefreshPoint[i].Y - 7.5);
                        }
                    }
                    CalibrationWidth = orgImage.Width;
                    CalibrationHeight = orgImage.Height;

                    PointEventArgs RectanglePointEventArgs = new PointEventArgs(orgImage, backRefresh);

                    // The frame copy and the shifted points go to the UI with a null sender.
                    GetRectanglePoint?.Invoke(null, RectanglePointEventArgs);
                }
            }
        }

        /// <summary>
        /// 좌표값 취득후 저장
        /// </summary>
        public bool SavePointList()
        {
            // Only a full set of four points is saved. A copy of WarperPoint is stored, so a later
            // Clear of WarperPoint leaves the saved points as they are.
            if (WarperPoint.Count == 4)
            {
                App.CameraData.SavePoint = new List<Point2f>(WarperPoint);
                SaveFileJSON.SavePointFile();
                return true;
            }
            return false;
        }

        public bool SaveCorrectionList()
        {
            if (WarperPoint.Count == 4)
            {
                // This follows the same four-point rule and copy as SavePointList, but stores into
                // App.CorrectionDatainfo and calls SaveCorrectionFile.
                App.CorrectionDatainfo.SavePoint = new List<Point2f>(WarperPoint);
                SaveFileJSON.SaveCorrectionFile();
                return true;
            }
            return false;
        }



        /// <summary>
        /// 카메라 쓰레드와 View 해제
        /// </summary>
        public void Release()
        {
            OpenCvSharp.Cv2.DestroyAllWindows();
            // Setting this to 0 ends StartCamera's loop; the capture is freed once a running read
            // has finished, so it is free when Release returns.
            CameraActivation = 0;
            lock (frameLock)
                CapView?.Release();
        }
    }
}
