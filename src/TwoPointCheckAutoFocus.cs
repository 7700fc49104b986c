/*
 * Finds laser spot centres in camera frames after warping each frame to a top view, checks whether
 * the spots have grown too large, and compares the spacing of two spots with a learned baseline.
 * ViewCalculator and RaserBrightCheck both smooth the frame and warp it from
 * App.CameraData.SavePoint onto the constructor's corner list. Both then threshold the HSV value
 * channel and search contours inside a window sized from the warped image. The scratch Mat image
 * and the mask fields are overwritten by every call, so one instance handles one frame at a time.
 * CheckHeightZ takes the points ViewCalculator returns and steps a counter through a calibration
 * phase, and ComplateCalibration winds that counter back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using Rect = OpenCvSharp.Rect;
using Point = OpenCvSharp.Point;

namespace CameraModule
{
    public class TwoPointCheckAutoFocus
    {
        /// <summary>
        /// Raised by RaserBrightCheck with a null sender, the larger spot dimension and the
        /// caller's point count.
        /// </summary>
        public event EventHandler<BrightRaserSettingEventArgs> ChangeRaserLightEvent;

        /// <summary>
        /// Set once CheckHeightZ finishes its calibration count; from then on, a two-point call
        /// with twoPointCheck compares against the baseline. ComplateCalibration does not clear it.
        /// </summary>
        public bool UpZFirst;
        /// <summary>
        /// When true, ViewCalculator skips the AND with mask2, so pixels that match only the hue
        /// range also reach the second pass.
        /// </summary>
        public bool MaskChangeFlag;
        /// <summary>
        /// Cleared after RaserBrightCheck raises its event; ComplateCalibration sets it again.
        /// </summary>
        private bool canChangeLight = true;
        /// <summary>
        /// Destination corners for the perspective transform, in warped-image coordinates;
        /// GetPerspectiveTransform needs four of them, paired with SavePoint.
        /// </summary>
        private List<Point2f> originalCornerPoint;

        private List<Point2f> pointList
        {
            get { return originalCornerPoint; }
            set { originalCornerPoint = value; }
        }

        private int transWidth;
        private int transHeight;
        /// <summary>
        /// When true, both search methods use a fixed window based on the image size instead of one
        /// centred on App.CameraData.CenterPoint.
        /// </summary>
        private bool isCal;

        int warpWidth
        {
            get { return transWidth; }
            set { transWidth = value; }
        }

        int warpHeight
        {
            get { return transHeight; }
            set { transHeight = value; }
        }

        /// <summary>
        /// Scratch image overwritten by each call: filtered, warped, contrast-stretched, then
        /// masked.
        /// </summary>
        private Mat image;
        /// <summary>
        /// Filled once in the constructor and applied right after the contrast step in both search
        /// methods.
        /// </summary>
        byte[] lut = new byte[256];
        /// <summary>
        /// mask1 keeps V 250–255, mask2 keeps S 0–1 and mask3 keeps H 0–10; all three are refilled
        /// on each call.
        /// </summary>
        Mat mask1;
        Mat mask2;
        Mat mask3;
        /// <summary>
        /// Blurred copy of mask1 searched in the first pass; its size equals the warped size, which
        /// isFirst centring relies on.
        /// </summary>
        Mat dst = new Mat();
        /// <summary>
        /// Baseline spot spacing in pixels, averaged from calibration samples.
        /// </summary>
        double baseSpacing = 0;
        private List<double> _upData = new List<double>();
        /// <summary>
        /// Calibration counter: 0–2 collects samples, 3 finalises and moves to 4, and above 3 means
        /// calibration is done.
        /// </summary>
        private int calcomplate = 0;
        /// <summary>
        /// Rises when neither pass finds a spot; most other outcomes reset it to zero.
        /// </summary>
        int errcont = 0;
        /// <summary>
        /// Allocates the reusable mats and stores the warp corners and output size; no frame is
        /// processed here.
        /// </summary>
        public TwoPointCheckAutoFocus(List<Point2f> pointListFullSize, int transWidth, int transHeight, bool isCal)
        {
            image = new Mat();
            mask1 = new Mat();
            mask2 = new Mat();
            mask3 = new Mat();
            this.isCal = isCal;
            pointList = pointListFullSize;
            warpWidth = transWidth;
            warpHeight = transHeight;
            double _cgamma = 1;
            for (int i = 0; i < lut.Length; i++)
            {
                lut[i] = (byte)(System.Math.Pow(i / 255.0, 1.0 / _cgamma) * 255.0);
            }
        }
        /// <summary>
        /// Returns the spot centres found in the warped frame. rectPointSize gets a spot width
        /// estimate and topViewWIdth gets the warped width. isFirst widens the window and accepts
        /// only near-square blobs, and isview shows the annotated frame.
        /// </summary>
        public List<Point> ViewCalculator(Mat image, bool isFirst, bool isview, out float rectPointSize, out float topViewWIdth)
        {
            // Writing into this.image leaves the caller's Mat unchanged; the bilateral filter
            // smooths noise while keeping spot edges.
            Cv2.BilateralFilter(image, this.image, 5, 250, 10, BorderTypes.Reflect101);

            // Maps the saved camera corners onto pointList; released before returning.
            var transform = Cv2.GetPerspectiveTransform(App.CameraData.SavePoint, pointList);
            Cv2.WarpPerspective(this.image, this.image, transform, new Size(warpWidth, warpHeight), flags: InterpolationFlags.Linear, borderMode: BorderTypes.Constant, borderValue: null);

            // Stretches contrast around 128 with saturation at 0 and 255: a pixel at 200 becomes
            // 254, and one at 100 becomes 79.
            Mat oldImage = this.image;
            this.image = this.image + (this.image - new Scalar(128)) * 0.75;
            oldImage.Dispose();
            Cv2.LUT(this.image, lut, this.image);

            #region 보여주기 변수

            // Annotated copy that receives the window lines, rectangles and circles for display
            // only.
            Mat totalView = new Mat();

            this.image.CopyTo(totalView);

            #endregion

            // masks[0], masks[1] and masks[2] are the H, S and V planes; the image is converted
            // back so the later BGR masking and grey conversion still apply.
            Cv2.CvtColor(this.image, this.image, ColorConversionCodes.BGR2HSV);
            Cv2.Split(this.image, out Mat[] masks);
            Cv2.CvtColor(this.image, this.image, ColorConversionCodes.HSV2BGR);

            Cv2.InRange(masks[0], new Scalar(0), new Scalar(10), mask3);
            Cv2.InRange(masks[1], new Scalar(0), new Scalar(1), mask2);
            Cv2.InRange(masks[2], new Scalar(250), new Scalar(255), mask1);
            foreach (Mat plane in masks) plane.Dispose();

            //변수를 초기화 한다
            float leftMin = 99999;
            // Extents start inverted, so the first accepted spot sets them. If no first-pass spot
            // is accepted, leftMin stays 99999 and rightMax stays 0, and no second-pass centre can
            // then fall inside.
            float topMin = 99999;
            float rightMax = 0;
            float botttomMax = 0;

            //중간영역을 탐색한다.
            float ROI_X = this.image.Width / 6f;
            // Window unit: a sixth of the width and an eighth of the height. For 600×800 that is
            // 100 by 100.
            float ROI_Y = this.image.Height / 8f;

            float con_Left;
            float con_Top;
            float con_Right;
            float con_Bottom;

            // Calibration window: x from W/6 to 5W/6 and y from H/4 to 6.5H/8; with 600×800 that
            // is x 100–500 and y 200–650.
            if (isCal)
            {
                con_Left = ROI_X;
                con_Top = 2f * ROI_Y;
                con_Right = ((6.5f - 1.5f) * ROI_X);
                con_Bottom = 6.5f * ROI_Y;
            }
            else
            {
                // First frame: ±2.2 units around the centre, e.g. centre (300,400) with 100-pixel
                // units gives x 80–520 and y 180–620.
                if (isFirst)
                {
                    con_Left = App.CameraData.CenterPoint.X - (ROI_X * 2.2f);
                    con_Top = App.CameraData.CenterPoint.Y - (ROI_Y * 2.2f);
                    con_Right = App.CameraData.CenterPoint.X + (ROI_X * 2.2f);
                    con_Bottom = App.CameraData.CenterPoint.Y + (ROI_Y * 2.2f);
                }
                else
                {
                    // Later frames use ±1.5 units, but the bottom edge extends only 0.8 units
                    // below the centre.
                    con_Left = App.CameraData.CenterPoint.X - (ROI_X * 1.5f);
                    con_Top = App.CameraData.CenterPoint.Y - (ROI_Y * 1.5f);
                    con_Right = App.CameraData.CenterPoint.X + (ROI_X * 1.5f);
                    con_Bottom = App.CameraData.CenterPoint.Y + (ROI_Y * 0.80f);

                }
            }

            // Blurring the bright mask merges nearby speckles into one blob before contours are
            // traced.
            Cv2.GaussianBlur(mask1, dst, new Size(13, 13), 9, 9, BorderTypes.Reflect101);

            float finalERectPointSize = 0;
            Cv2.FindContours(dst, out var contour, out var hierarchy, mode: RetrievalModes.List, method: ContourApproximationModes.ApproxNone);

            int maxWidth = 0;
            int maxHeight = 0;
            List<Point> maxLaserPoint = new List<Point>();
            if (contour != null)
            {
                for (int i = 0; i < contour.Length; i++)
                {
                    // Simplification tolerance is 2% of the open arc length; more than four
                    // vertices keeps rounded shapes and drops slivers.
                    double len = Cv2.ArcLength(contour[i], false);
                    Point[] approx = Cv2.ApproxPolyDP(contour[i], 0.02 * len, false);

                    if (approx.Length > 4)
                    {
                        Rect rect = Cv2.BoundingRect(approx);

                        bool ratioOk = true;
                        if (isFirst)
                        {
                            // Width-to-height ratio must stay within 0.8–1.2 on the first frame,
                            // e.g. 24×20 gives 1.2 and passes.
                            double rationValue = (double)rect.Width / (double)rect.Height;
                            if (rationValue > 1.2 || rationValue < 0.8)
                            {
                                ratioOk = false;
                            }
                        }

                        if (ratioOk)
                        {
                            // Only blobs lying fully inside the window count; each one widens the
                            // union box that gates the second pass.
                            if (rect.Left > con_Left && rect.Right < con_Right && rect.Top > con_Top && rect.Bottom < con_Bottom)
                            {
                                if (leftMin > rect.Left)
                                {
                                    leftMin = rect.Left;
                                }

                                if (rightMax < rect.Right)
                                {
                                    rightMax = rect.Right;
                                }

                                if (topMin > rect.Top)
                                {
                                    topMin = rect.Top;
                                }

                                if (botttomMax < rect.Bottom)
                                {
                                    botttomMax = rect.Bottom;
                                }

                                // The centroid comes from binary moments; a zero-area result is
                                // skipped.
                                Moments mom = Cv2.Moments(approx, true);

                                if (mom.M00 != 0.0)
                                {
                                    int cx = Convert.ToInt32((mom.M10 / mom.M00));
                                    int cy = Convert.ToInt32((mom.M01 / mom.M00));
                                    maxLaserPoint.Add(new Point(cx, cy));
                                }


                                // Grows the box by 15 to the left and top; the right and bottom
                                // edges stay where they were.
                                Rect target = new Rect(rect.Left - 15, rect.Top - 15, rect.Width + 15, rect.Height + 15);

                                Cv2.Rectangle(dst, target, Scalar.White, thickness: -1, lineType: LineTypes.AntiAlias);
                                Cv2.Rectangle(totalView, rect, Scalar.Yellow, 3, lineType: LineTypes.AntiAlias);

                                // Largest first-pass width and height, used as the fallback spot
                                // size and by the aspect test.
                                if (maxWidth < rect.Width)
                                {
                                    maxWidth = rect.Width;
                                }
                                if (maxHeight < rect.Height)
                                {
                                    maxHeight = rect.Height;
                                }
                            }
                        }
                    }
                }
            }
            // Draws the search window on the display copy.
            Cv2.Line(totalView, 0, (int)con_Top, totalView.Width, (int)con_Top, Scalar.Yellow, 3, lineType: LineTypes.Link8);
            Cv2.Line(totalView, 0, (int)con_Bottom, totalView.Width, (int)con_Bottom, Scalar.Yellow, 3, lineType: LineTypes.Link8);

            Cv2.Line(totalView, (int)con_Left, 0, (int)con_Left, totalView.Height, Scalar.Yellow, 3, lineType: LineTypes.Link8);
            Cv2.Line(totalView, (int)con_Right, 0, (int)con_Right, totalView.Height, Scalar.Yellow, 3, lineType: LineTypes.Link8);

            Mat t = new Mat();
            // t starts as mask3 OR mask2.
            Cv2.BitwiseOr(mask3, mask2, t);

            // ANDing with mask2 leaves only mask2's pixels, because t already contains them.
            if (!MaskChangeFlag)
            {
                Cv2.BitwiseAnd(t, mask2, t);
            }
            else
            {
                Console.WriteLine("mask2 안탐");
            }

            // Keeps pixels that are also very bright, then blanks everything else in the image.
            Cv2.BitwiseAnd(t, mask1, t);
            using (Mat tBgr = t.CvtColor(ColorConversionCodes.GRAY2BGR))
                Cv2.BitwiseAnd(this.image, tBgr, this.image);
            t.Dispose();
            Cv2.CvtColor(this.image, this.image, ColorConversionCodes.BGR2GRAY);

            // The grey image is searched directly, and any non-zero pixel counts as foreground.
            Cv2.FindContours(this.image, out var pointParticalContour, out var pointParticalhierarchy,
                mode: RetrievalModes.List, method: ContourApproximationModes.ApproxNone);

            List<Point> LaserPoint = new List<Point>();
            if (pointParticalContour != null)
            {
                for (int i = 0; i < pointParticalContour.Length; i++)
                {
                    // Uses closed arc length here, unlike the first pass.
                    double len = Cv2.ArcLength(pointParticalContour[i], true);
                    Point[] approx = Cv2.ApproxPolyDP(pointParticalContour[i], 0.02 * len, true);

                    if (approx.Length > 4)
                    {
                        Rect rect = Cv2.BoundingRect(approx);

                        Moments mom = Cv2.Moments(approx, true);

                        if (mom.M00 != 0.0)
                        {
                            int cx = Convert.ToInt32((mom.M10 / mom.M00));
                            int cy = Convert.ToInt32((mom.M01 / mom.M00));

                            // A centre must lie inside both the first-pass union box and the
                            // window.
                            if (cx >= leftMin && cx <= rightMax && cy >= topMin && cy <= botttomMax)
                            {
                                if (cx > con_Left && cx < con_Right && cy > con_Top && cy < con_Bottom)
                                {
                                    // A centre whose X is within 10 pixels of an already kept
                                    // point is dropped, so two spots must differ in X.
                                    if (LaserPoint.Count != 0)
                                    {
                                        bool isDuplicate = false;
                                        for (int d = 0; d < LaserPoint.Count; d++)
                                        {
                                            if (LaserPoint[d].X + 10 > cx && cx > LaserPoint[d].X - 10)
                                            {
                                                isDuplicate = true;
                                                break;
                                            }
                                        }
                                        if (!isDuplicate)
                                        {
                                            Point temp = new Point(cx, cy);
                                            LaserPoint.Add(temp);
                                        }
                                    }
                                    else
                                    {
                                        Point temp = new Point(cx, cy);
                                        LaserPoint.Add(temp);
                                    }


                                    // Uses the first pass's largest box, e.g. 30×20 gives 1.5, so
                                    // maxWidth wins. When both are zero the ratio is NaN and the
                                    // rect width decides.
                                    double valrate = (double)maxWidth / (double)maxHeight;

                                    if (rect.Width <= 15 || valrate > 1.2)
                                    {
                                        finalERectPointSize = maxWidth;
                                    }
                                    else
                                    {
                                        finalERectPointSize = rect.Width;
                                    }
                                    Cv2.Rectangle(totalView, rect, Scalar.Blue, 3, lineType: LineTypes.Link8);


                                }
                            }
                        }
                    }
                }
                // If the second pass set no size, the largest first-pass width is used.
                if (finalERectPointSize == 0)
                {
                    finalERectPointSize = maxWidth;
                }

                bool checkFocusisFirstt = false;
                if (isFirst)
                {
                    // Checks for a point within ±150 x and ±100 y of the image centre, e.g.
                    // (400,300) for 800×600. If one exists, points outside the ±150 x band are
                    // dropped.
                    int widthP = dst.Width / 2;
                    int heightP = dst.Height / 2;

                    foreach (Point a in LaserPoint)
                    {
                        if (a.X < widthP + 150 && a.X > widthP - 150 && heightP < a.Y + 100 && heightP > a.Y - 100)
                        {
                            checkFocusisFirstt = true;
                            break;
                        }
                    }
                    if (checkFocusisFirstt)
                    {
                        LaserPoint.RemoveAll(a => (a.X > widthP + 150 || a.X < widthP - 150));
                    }
                }

                // If the second pass found at most one spot while the first found exactly two, the
                // first-pass centres are used instead.
                bool twoPointView = false;
                //두개 지점만 탐지된 영역안의 중심에 포인트 잡기
                if (LaserPoint.Count == 1 && maxLaserPoint.Count == 2)
                {
                    twoPointView = true;
                }
                else if (LaserPoint.Count == 0 && maxLaserPoint.Count == 2)
                {
                    twoPointView = true;
                }

                if (twoPointView)
                {
                    // The swap happens only if the two first-pass centres differ by more than 10
                    // pixels in X; otherwise the second-pass list stays.
                    if (Math.Abs(maxLaserPoint[0].X - maxLaserPoint[1].X) > 10)
                    {
                        Console.WriteLine("데이터 바꿔치기");
                        LaserPoint.Clear();
                        for (int a = 0; a < maxLaserPoint.Count; a++)
                        {
                            LaserPoint.Add(maxLaserPoint[a]);
                        }
                    }

                    errcont = 0;
                }
                else if (LaserPoint.Count == 0 && maxLaserPoint.Count == 1)
                {
                    // A single first-pass spot becomes the only result, with the largest
                    // first-pass width as its size.
                    finalERectPointSize = maxWidth;
                    LaserPoint.Clear();
                    LaserPoint.Add(maxLaserPoint[0]);
                }
                else if (LaserPoint.Count == 0 && maxLaserPoint.Count == 0)
                {
                    errcont++;
                }
                else
                {
                    errcont = 0;
                }

                for (int i = 0; i < LaserPoint.Count; i++)
                {
                    Cv2.Circle(totalView, new Point(LaserPoint[i].X, LaserPoint[i].Y), 5, Scalar.Blue, thickness: -1, lineType: LineTypes.AntiAlias);
                }
            }

            // topViewWIdth is the warped width, because this.image was replaced by the warp
            // output.
            transform.Release();

            topViewWIdth = this.image.Width;
            rectPointSize = finalERectPointSize;
            // Blocks nothing; ImShow only refreshes a named OpenCV window.
            if (isview) Cv2.ImShow("topviewss", totalView);
            totalView.Dispose();
            return LaserPoint;

        }
        /// <summary>
        /// 카메라상에 lazer광의 밝기를 체크하여 lazer광의 크기를 조절 하게 체크 하는 펑션
        /// </summary>
        public bool RaserBrightCheck(Mat image, int getPointCount)
        {
            // Returns false and raises ChangeRaserLightEvent when a bright spot is too large;
            // otherwise returns true. It repeats ViewCalculator's filter, warp and V-channel
            // threshold, with only a first-pass contour search.
            Cv2.BilateralFilter(image, this.image, 5, 250, 10, BorderTypes.Reflect101);

            var transform = Cv2.GetPerspectiveTransform(App.CameraData.SavePoint, pointList);
            Cv2.WarpPerspective(this.image, this.image, transform, new Size(warpWidth, warpHeight), flags: InterpolationFlags.Linear, borderMode: BorderTypes.Constant, borderValue: null);
            transform.Release();

            Mat totalView = new Mat();

            // The display copy is taken before contrast, unlike in ViewCalculator.
            this.image.CopyTo(totalView);
            totalView.Dispose();

            // A weak 0.01 stretch: 200 becomes about 200.7, so spot size reflects raw brightness.
            Mat oldImage = this.image;
            this.image = this.image + (this.image - new Scalar(128)) * 0.01;
            oldImage.Dispose();
            Cv2.LUT(this.image, lut, this.image);

            Cv2.CvtColor(this.image, this.image, ColorConversionCodes.BGR2HSV);
            Cv2.Split(this.image, out Mat[] masks);
            Cv2.CvtColor(this.image, this.image, ColorConversionCodes.HSV2BGR);
            Cv2.InRange(masks[2], new Scalar(250), new Scalar(255), mask1);
            foreach (Mat plane in masks) plane.Dispose();

            //변수를 초기화 한다
            float leftMin = 99999;
            float topMin = 99999;
            float rightMax = 0;
            float botttomMax = 0;

            //중간영역을 탐색한다.
            float ROI_X = this.image.Width / 6f;
            float ROI_Y = this.image.Height / 8f;

            // These fixed values are always replaced by one of the branches below.
            float con_Left = ROI_X * 2;
            float con_Top = ROI_Y * 3;
            float con_Right = ROI_X * 4;
            float con_Bottom = ROI_Y * 4.5f;

            if (isCal)
            {
                con_Left = ROI_X;
                con_Top = 2f * ROI_Y;
                con_Right = ((6.5f - 1.5f) * ROI_X);
                con_Bottom = 6.5f * ROI_Y;
            }
            else
            {
                con_Left = App.CameraData.CenterPoint.X - (ROI_X * 2.2f);
                con_Top = App.CameraData.CenterPoint.Y - (ROI_Y * 2.2f);
                con_Right = App.CameraData.CenterPoint.X + (ROI_X * 2.2f);
                con_Bottom = App.CameraData.CenterPoint.Y + (ROI_Y * 2.2f);
            }


            // Blurs mask1 in place, so it no longer holds the raw threshold after this call.
            Cv2.GaussianBlur(mask1, mask1, new Size(13, 13), 9, 9, BorderTypes.Reflect101);
            Cv2.FindContours(mask1, out var contour, out var hierarchy, mode: RetrievalModes.List, method: ContourApproximationModes.ApproxNone);


            int maxWidth = 0;
            int maxHeight = 0;

            if (contour != null)
            {
                for (int i = 0; i < contour.Length; i++)
                {
                    double len = Cv2.ArcLength(contour[i], false);
                    Point[] approx = Cv2.ApproxPolyDP(contour[i], 0.02 * len, false);

                    if (approx.Length > 4)
                    {
                        Rect rect = Cv2.BoundingRect(approx);

                        // Boxes must be larger than 2 pixels each way, and only their left and top
                        // edges are tested against the window.
                        if (rect.Width > 2 && rect.Height > 2 && rect.Left > con_Left && rect.Left < con_Right && rect.Top > con_Top && rect.Top < con_Bottom)
                        {
                            if (leftMin > rect.Left)
                            {
                                leftMin = rect.Left;
                            }

                            if (rightMax < rect.Right)
                            {
                                rightMax = rect.Right;
                            }

                            if (topMin > rect.Top)
                            {
                                topMin = rect.Top;
                            }

                            if (botttomMax < rect.Bottom)
                            {
                                botttomMax = rect.Bottom;
                            }
                            if (maxWidth < rect.Width)
                            {
                                maxWidth = rect.Width;
                            }

                            if (maxHeight < rect.Height)
                            {
                                maxHeight = rect.Height;
                            }

                        }
                    }
                }
            }

            Console.WriteLine("레이저 크기  :: " + maxWidth.ToString() + "레이져 높이 :: " + maxHeight.ToString());

            // A width or height over 60 triggers only while canChangeLight is true. E.g. 70×40
            // triggers once.
            if ((maxWidth > 60 || maxHeight > 60) && canChangeLight)
            {
                int bigger;
                if (maxWidth > maxHeight)
                {
                    bigger = maxWidth;
                }
                else
                {
                    bigger = maxHeight;
                }

                // The larger of width and height is reported, e.g. 70 for 70×40.
                BrightRaserSettingEventArgs args = new BrightRaserSettingEventArgs(bigger, getPointCount);
                if (ChangeRaserLightEvent != null)
                    ChangeRaserLightEvent(null, args);
                canChangeLight = false;
                return false;
            }
            else
            {
                Console.WriteLine("레이저 크기는 :: " + maxWidth.ToString());
                return true;
            }
        }

        /// <summary>
        /// TwoPoint를 체크하여 ZAxis의 변화량을 픽셀로 계산 (단품,원화)
        /// </summary>
        public int CheckHeightZ(List<Point> getPoint, bool twoPointCheck, out uint upheight)
        {
            // Return codes: 0 while collecting, 1 once a baseline is set, 2 when finalising
            // without samples or with one point, 3 after calibration, 999 or 990 when comparing.
            // Lists with more than two points return 0 and change no state.
            uint scroolpos = 0;
            int retueencode = 0;
            if (getPoint.Count == 2)
            {
                // Spacing uses only the X distance between the two points.
                double pixelLength = Math.Abs(getPoint[1].X - getPoint[0].X);
                if (UpZFirst && twoPointCheck)
                {
                    // Compares against the baseline: 105 against 102 gives 3, so 999; 100 gives
                    // −2, so 990.
                    double spacingDiff = pixelLength - baseSpacing;

                    if (spacingDiff >= 0)
                    {
                        retueencode = 999;
                    }
                    else
                    {
                        Console.WriteLine(Math.Abs(spacingDiff));

                        retueencode = 990;
                    }
                }
                else
                {
                    // Each of the first three calls advances the counter, but only two-point calls
                    // add a sample.
                    if (calcomplate < 3)
                    {
                        calcomplate++;
                        _upData.Add(pixelLength);

                    }
                    else if (calcomplate == 3)
                    {
                        // With no samples the counter stays at 3, so the next two-point call tries
                        // again.
                        if (_upData.Count == 0)
                        {
                            retueencode = 2;
                        }
                        else
                        {
                            // Samples 100, 102 and 104 give a baseline of 102.
                            baseSpacing = _upData.Average();
                            _upData.Clear();

                            UpZFirst = true;
                            calcomplate++;
                            retueencode = 1;
                        }
                    }
                    else
                    {
                        retueencode = 3;
                    }

                }
            }
            else if (getPoint.Count == 1)
            {
                // One point advances the count the same way but adds no sample; finalising here
                // takes the baseline from the two-point samples, and without any the counter
                // stays at 3.
                if (calcomplate < 3)
                {
                    calcomplate++;
                }
                else if (calcomplate == 3)
                {
                    if (_upData.Count > 0)
                    {
                        baseSpacing = _upData.Average();
                        _upData.Clear();
                        UpZFirst = true;
                        calcomplate++;
                    }
                    retueencode = 2;
                }
                else
                {
                    retueencode = 3;
                }

            }
            else if (getPoint.Count == 0)
            {
                // No points while finalising gives 990, the same code as a spacing below the
                // baseline; the baseline comes from the two-point samples as above.
                if (calcomplate < 3)
                {
                    calcomplate++;
                }
                else if (calcomplate == 3)
                {
                    if (_upData.Count > 0)
                    {
                        baseSpacing = _upData.Average();
                        _upData.Clear();
                        UpZFirst = true;
                        calcomplate++;
                    }
                    retueencode = 990;
                }
                else
                {
                    retueencode = 3;
                }
            }
            // upheight is written from scroolpos, which stays 0.
            upheight = scroolpos;
            return retueencode;
        }
        /// <summary>
        /// Restarts calibration sampling and re-enables the brightness event; UpZFirst and the
        /// stored baseline keep their values.
        /// </summary>
        public void ComplateCalibration()
        {
            calcomplate = 0;
            canChangeLight = true;
            _upData.Clear();
        }
    }
}
