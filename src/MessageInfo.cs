/*
 * Holds shared message names and codes: integer codes for camera, image and calibration messages,
 * and four-character string codes for focus, height and device commands. The string codes fit the
 * four-byte UInt32 packing in DataConvert. LiveScanRedView reports focus results with the "ATCA",
 * "ATRA" and "Fail" values defined here.
 */
namespace CameraModule
{
    /// <summary>
    /// 매세지에 UINT 데이터 값을 넣어야 받을수 있다.
    /// </summary>
    public class MessageInfo
    {
        //-------SendMemoryImageData--------------
        public const string MemoryMapName = "CAMERAIMAGEDATA";

        //--------HandleMessage
        public const string HandleMessageName = "CameraMessage";

        /// <summary>
        /// Integer codes are grouped by hundreds: camera control in the 100s, view settings in the
        /// 200s, upload at 300, calibration in the 400s and the chessboard at 500. Values repeat
        /// elsewhere in the class, for example 100 is also lParamRequest and
        /// AutoFocusControlAnswerTwoPoint, so context decides the meaning.
        /// </summary>
        public const int StartCamera = 100;
        public const int SendImageData = 101;
        public const int StopCamera = 102;
        public const int RefreshPeriod = 200;
        public const int CameraChange = 201;
        public const int CameraSetting = 202;
        public const int CameraSizeView = 203;
        public const int UploadImageData = 300;

        public const int CalibrationCamera = 400;
        public const int CalibrationComplate = 401;
        public const int CalibrationStop = 402;
        public const int CalibrationBefore = 403;

        public const int CalibrationDataRequest = 404;
        public const int CalibrationMakeAnswer = 405;
        public const int CalibrationChessboard = 500;

        public const string CommonCommand = "COMM";
        //LWPARAM
        /// <summary>
        /// 오토포커싱을 하기 위한 캘리브레이션용되는 값을 구하기위해 Z축을 이동
        /// </summary>
        public const string AutoFocusCalRequest = "ATCQ";
        /// <summary>
        /// Has the same value as AutoFocusControlTwoPointACK, so the two can't be told apart by
        /// value; LiveScanRedView raises it when calibration finishes.
        /// </summary>
        public const string AutoFocusCalACK = "ATCA";
        /// <summary>
        /// Four characters like the other string codes, so it also packs into one UInt32.
        /// </summary>
        public const string AutoFocusFail = "Fail";

        /// <summary>
        /// 오토포커싱을 iOS 에서 요청
        /// </summary>
        public const string AutoFocusRequest = "ATRQ";

        /// <summary>
        /// 오토포커싱을 iOS 에 응담
        /// </summary>
        public const string AutoFocusACK = "ATRA";

        public const string AutoFocusOpenWin = "ATOP";
        public const string AutoFocusCloseWin = "ATCL";
        public const string AutoLiveFocusStart = "ATLS";
        public const string AutoLiveMaxFocus = "ATLM";

        public const string MagicArtAutoFocusRequest = "MGAT";

        public const string AutoFocusControlTwoPoint = "ATCM";
        public const string AutoFocusControlTwoPointACK = "ATCA";

        public const int AutoFocusControlAnswerTwoPoint = 100;
        public const int AutoFocusControlAnswerOnePoint = 200;

        public const string AutoFocusTwoPointDecision = "ATTQ";
        public const string AutoFocusTwoPointStop = "ATTS";

        /// <summary>
        /// ASCII -> UNITCODE16
        /// </summary>
        public const string ZUpCommandWParam = "ZRUP";

        /// <summary>
        /// Each string code is exactly four ASCII characters, which is what DataConvert needs to
        /// fill a UInt32.
        /// </summary>
        public const string ZDownCommandWParam = "ZRWN";

        public const string ZUpCommandWParamAck = "ZAUP";

        public const string ZDownCommandWParamAck = "ZAWN";

        public const string ZCurrentHeightRequest = "ZCRQ";
        public const string ZCurrentHeightACK = "ZCRA";
        /// <summary>
        /// Request, answer and stop use 100, 101 and 102, the same numbers as StartCamera,
        /// SendImageData and StopCamera.
        /// </summary>
        public const int lParamRequest = 100;
        public const int lParamAck = 101;
        public const int lParamStop = 102;

        public const string CorrectionViewRequest = "CVRQ";
        public const string CorrectionCaptureRequest = "CCRQ";

        public const string TopViewSubView = "TOPV";

        public const string LiveFocusIsUse = "ATIS";

        public const string ZeroHeightMove = "ZHZM";

        public const string LEDBrightControl = "LDCR";

        public const string RaserBrightControl = "RSCR";

        public const string FocusProgress = "PROG";

        public const string MyProcessID = "CMID";

        public const string PowerOff = "CMOF";

        public const string RotaryMode = "ROTM";

        public const string FineCorrection = "FCOR";
    }
}
