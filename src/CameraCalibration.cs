/*
 * Computes lens-distortion calibration from live camera frames of a checkerboard. Construction
 * starts a background thread that opens the camera, converts each frame to gray and searches it
 * for the board's inner corners. Each hit stores three things: the frame, a matching grid of flat
 * board points and the subpixel-refined corners. After more than ten hits the thread releases the
 * camera and runs Cv2.CalibrateCamera over all stored pairs. It then raises
 * CalibrationComplateEvet with the camera matrix and distortion coefficients. All working fields
 * are written by that thread, and results reach callers only through the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OpenCvSharp;
using OpenCvSharp.Extensions;

namespace CameraModule
{
    /// <summary>
    /// 체커보드 체크를 통해서 카메라 왜곡을 보정하기 위한 Calibration 값을 계산하는 모듈
    /// </summary>
    public class CameraCalibration
    {
        /// <summary>
        /// Calibration이 완료 된다면 실행 하는 이벤트 핸들러
        /// </summary>
        public event EventHandler<CalibrationSettingEventArgs> CalibrationComplateEvet;

        /// <summary>
        /// Image Checker Boardd 체커 보드 이미지 정밀도 설정
        /// </summary>
        TermCriteria CheckerBoardCriteria = new TermCriteria(CriteriaTypes.Count, 30, 0.001);

        /// <summary>
        /// 카메라 Maxix
        /// </summary>
        Mat cameraMatrix = new Mat();

        /// <summary>
        /// 왜곡 계수
        /// </summary>
        Mat distCoeffs = new Mat();

        /// <summary>
        /// 새로운 카메라 메트릭스
        /// </summary>
        Mat newCameraMatrix = new Mat();
        

        /// <summary>
        /// Calibration 정보값 
        /// </summary>
        List<Mat> CalibrationImages = new List<Mat>();

        /// <summary>
        /// 현재 캘리브레이션을 수행하고 있는지 초기화 
        /// </summary>
        private int CalibrationRunFlag;

        /// <summary>
        /// 이미지 인식 카운트
        /// </summary>
        private int LiveImageCnt;

        /// <summary>
        /// 회색 변환 이미지
        /// </summary>
        Mat grayImage;

        /// <summary>
        /// 이미지 Matrix
        /// </summary>
        Mat ImageMat;

        /// <summary>
        /// 카메라 장치와 연결할 때 사용 변수
        /// </summary>
        VideoCapture cap;

        /// <summary>
        /// Calibration을 수행하는 분들 스레드
        /// </summary>
        Thread CalibrationThread;

        /// <summary>
        /// 칼리브레이션 회전 벡터
        /// </summary>
        Mat[] rvecs = null;

        /// <summary>
        /// 칼리브레이션 이동 벡터
        /// </summary>
        Mat[] tvecs = null;

        /// <summary>
        /// 체커보드 사이즈
        /// </summary>
        Size CheckerSize;

        /// <summary>
        /// 체커보드 체크 포인트
        /// </summary>
        Point2f[] corners;

        /// <summary>
        /// 체커보드 체크 포인트
        /// </summary>
        List<Mat<Point2f>> ChessboradImageList;

        /// <summary>
        /// 체커보드 체크 포인트
        /// </summary>
        List<Mat<Point3f>> objectPoint;
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="colCount">한줄당 열 수</param>
        /// <param name="rowCount">한줄당 행 수</param>
        public CameraCalibration(int colCount,int rowCount)
        {
            // CheckerSize is passed to FindChessboardCorners as the pattern size, so colCount and
            // rowCount are counts of inner corners per row and per column. They also shape the
            // object-point grid.
            CheckerSize = new Size(colCount, rowCount);
            // The capture loop in Calibration runs only while this is 1, so it must be set before
            // the thread starts.
            CalibrationRunFlag = 1;
            StartCalibration();
        }

        /// <summary>
        /// Calibration 시작 함수 
        /// </summary>
        public void StartCalibration() 
        {
            CalibrationThread =new Thread(Calibration);
            // A background thread does not keep the process alive if the program exits
            // mid-calibration.
            CalibrationThread.IsBackground = true;
            CalibrationThread.Start();
          
        }

        /// <summary>
        /// 실질적으로 Calibration을 수행하는 함수 
        /// </summary>
        void Calibration()
        {
            ImageMat = new Mat();
            cap = new VideoCapture();
            // Brightness, contrast and gamma are set after Open, so the opened device takes them,
            // and the frame size after them.
            cap.Open(App.CameraData.CameraIndex);
            cap.Set(VideoCaptureProperties.Brightness, 0);
            cap.Set(VideoCaptureProperties.Contrast, 16);
            cap.Set(VideoCaptureProperties.Gamma, 100);
            cap.FrameWidth = App.ViewImageSize;
            cap.FrameHeight = App.ViewImageSize;
            ChessboradImageList = new List<Mat<Point2f>>();
            objectPoint = new List<Mat<Point3f>>();
            var objectP = Mat<Point3f>.FromArray(CreateCheckerBordPointMat(CheckerSize, 1f));
            
            Thread.Sleep(500);
            while (CalibrationRunFlag == 1)
            {
                // Detection is counted in MakeCalibrationImage. The eleventh successful board
                // (count above 10) ends the loop, frees the camera and runs the calibration once.
                if (LiveImageCnt > 10)
                {
                    
                    Cv2.DestroyAllWindows();
                    CalibrationRunFlag = 0;

                    if (cap.IsOpened())
                    {
                        cap.Release();

                    }
                    SetCalibration();
                }

                // A camera that is missing, busy or already released above gives no frame, so the
                // loop ends there and frees the camera instead of spinning on empty reads.
                if (!cap.Read(ImageMat))
                {
                    cap.Release();
                    break;
                }

                if (!ImageMat.Empty())
                {
                    MakeCalibrationImage(ImageMat);
                }
            }

        }

        /// <summary>
        /// 체커보드 이미지 그리기
        /// </summary>
        /// <param name="inputImage"></param>
        void MakeCalibrationImage(Mat inputImage)
        {
            grayImage = new Mat();

            Cv2.CvtColor(inputImage, grayImage, ColorConversionCodes.BGR2GRAY);

            // A fresh object-point Mat is built on every call because a successful detection
            // transposes it and keeps it in objectPoint.
            Mat<Point3f> objectp = Mat<Point3f>.FromArray(CreateCheckerBordPointMat(CheckerSize, 1f));

            // AdaptiveThresh and NormalizeImage help detection under uneven lighting. On failure
            // nothing is stored and LiveImageCnt stays the same, so only frames with a visible
            // board count.
            var blChccked = Cv2.FindChessboardCorners(grayImage, CheckerSize, out corners, ChessboardFlags.AdaptiveThresh | ChessboardFlags.NormalizeImage);
            if (blChccked)
            {
                CalibrationImages.Add(inputImage);
                // Each stored frame, object-point set and corner set are added together, which
                // keeps CalibrationImages, objectPoint and ChessboradImageList index-aligned for
                // CalibrateCamera.
                objectp.Transpose();
                objectPoint.Add(objectp);

                // Refines each corner inside a search window of 11 pixels on each side (23x23).
                // The criteria use CriteriaTypes.Count only, so refinement stops after 30
                // iterations and the 0.001 epsilon is not used.
                var corners2 = Cv2.CornerSubPix(grayImage, corners, new Size(11, 11), new Size(-1, -1), CheckerBoardCriteria);

                ChessboradImageList.Add(Mat<Point2f>.FromArray(corners2.ToArray()));
                Cv2.DrawChessboardCorners(grayImage, CheckerSize, corners2, blChccked);
                Cv2.WaitKey(300);

                LiveImageCnt++;
            }
        }

        /// <summary>
        /// 체커보드 좌표값 만들기
        /// </summary>
        /// <param name="size"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        IEnumerable<Point3f> CreateCheckerBordPointMat(Size size, float scale)
        {

            // Yields board points row by row at z = 0, spaced by scale. For example, a size of
            // (3,2) with scale 1 gives (0,0,0), (1,0,0), (2,0,0), (0,1,0), (1,1,0), (2,1,0), the
            // same order FindChessboardCorners reports corners in.
            for (var i = 0; i < size.Height; ++i)
            {
                for (var j = 0; j < size.Width; ++j)
                {
                    yield return new Point3f(j * scale, i * scale, 0);
                }
            }
        }

        /// <summary>
        /// Calibration 설정
        /// </summary>
        void SetCalibration()
        {

            // With no stored frames there is nothing to calibrate, so no event is raised.
            if (CalibrationImages.Count != 0) //이미지를 찾았을 때
            {
                var calibrationFlags = CalibrationFlags.FixAspectRatio;

                // The image size comes from the first stored frame. The camera matrix is written
                // into cameraMatrix and the distortion coefficients into distCoeffs. FixAspectRatio
                // keeps the focal-length ratio fixed while solving.
                Cv2.CalibrateCamera
            (
                 objectPoint,
             ChessboradImageList,
              CalibrationImages[0].Size(),
              cameraMatrix,
              distCoeffs,
              out rvecs,
              out tvecs,
              calibrationFlags
            );

                Rect rectVal;
                // An alpha of 0.01 asks for a new matrix that keeps almost only valid undistorted
                // pixels. The result is stored in newCameraMatrix and is not part of the event.
                newCameraMatrix = Cv2.GetOptimalNewCameraMatrix(cameraMatrix, distCoeffs, CalibrationImages[0].Size(), 0.01, CalibrationImages[0].Size(), out rectVal);
                CalibrationSettingEventArgs calibrationSettingEventArgs = new CalibrationSettingEventArgs(cameraMatrix, distCoeffs);

                // The event is raised with a null sender on the calibration thread, so UI handlers
                // must marshal to their own thread.
                CalibrationComplateEvet?.Invoke(null, calibrationSettingEventArgs);
            }
        }
    }
}
