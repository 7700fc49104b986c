/*
 * Supplies the Korean interface text by filling every text property of the shared language base
 * class in the constructor, so creating this class gives a complete Korean set at once. Nothing is
 * loaded from outside: the strings are fixed in code, and changing a wording means editing the
 * matching assignment here and its counterpart in the English class.
 */
namespace CameraModule.Localization
{
    public class LocalizationKor : LocalizationLanguage
    {
        /// <summary>
        /// The assignments do not depend on one another, so their order has no effect; only a
        /// property left out would stay null.
        /// </summary>
        public LocalizationKor()
        {
            CalibrationTitle = "카메라 보정";
            CalNeedSubTitle = "카메라 보정이 필요합니다.";
            CalibrationSubTitle = "카메라 보정을 수행합니다.";
            CameraSelect = "카메라 선택";
            CalibrationStart = "보정 시작";
            // CalibrationStop and Cancel carry the same Korean word but stay separate properties,
            // so each language can word the calibration cancel button apart from the general one.
            CalibrationStop = "취소";
            Before = "이전";
            Next = "다음";
            CalibrationCancel = "카메라 보정을 취소하시겠습니까?";
            // The \r\n pairs split the step text into two numbered lines when the string is shown
            // in a multi-line control.
            CalibrationStep1 = "1. 화면 안에 마킹된 사각형이 표시되는지 확인해 주세요.\r\n2. 사각형이 확인되면 다음 버튼을 눌러주세요.";
            NonContectRectangle = "사각형 영역이 검출되지 않았습니다.";
            CalibrationStep2 = "1. 4개의 붉은색 포인트가 사각형의 모서리에 위치하는지 확인해 주세요. \r\n2. 포인트가 일치하지 않는 경우 마우스/키보드 방향키를 이용하여 각각 수동으로 조정해 주세요.";
            CalibrationStep3 = "1. 화면이 마킹된 영역과 붉은색 테두리가 일치하는지 확인하세요.\r\n2. 영역이 맞지 않는 경우 이전 버튼을 눌러 재조정을 수행하고 맞는 경우 완료 버튼을 눌러주세요.";
            CalibrationComplate = "보정이 완료 되었습니다.";
            NoCameraConnect = "연결된 카메라가 없습니다. 카메라 연결 후 다시 실행해 주세요.";
            CameraChangeTitle = "카메라 선택";
            CameraChangeSubTitle = "카메라를 변경합니다.";
            Apply = "확인";
            Cancel = "취소";
            Warning = "카메라";
            Complate = "완료";
            Yes = "예";
            No = "아니요";
            Close = "닫기";
            Hidden = "숨김";
            CalibrationNeedMessage = "카메라 보정이 수행되지 않았습니다.\r\n 카메라보정을 수행하시겠습니까?";
            PointHeightAdjustment = "소재와의 높이가 맞지 않습니다.";
            PointCalibrationMessage = "포커스 포인트 보정 중입니다...";
            AutoFocusMoving = "오토 포커싱 진행 중입니다...";
            AutoFocus = "오토 포커싱";
            ImageSendPeriod = "전송 주기 설정";
            ImageSendPeriodSub = "이미지 전송 주기를 설정합니다.";
            InputRange = "입력 범위 (3 ~ 30초)";
            Sec = "(초)";
            ScreenSetting = "화면 설정";
            ScreenSettingSub = "카메라의 화면 설정을 변경 합니다.";
            ContrastRangeSetting = "명암비 조정";
            CameraShootingRange = "카메라 영역 변경";
            CameraShootingRangeSub = "카메라의 촬영 영역을 변경 합니다.";
            // The maximum-size sentence is held as a prefix and a suffix; because a Korean
            // sentence ends after the size, the suffix carries the closing words.
            CameraShootingMax1 = "최대 촬영 영역은";
            CameraShootingMax2 = " 입니다.";
            CameraUnit = "(단위: mm)";
            CameraShootingChangeRange = "변경 영역을 입력하세요";
            CorrectionCalibration = "레이저 코랙션 보정";
            CorrectionCalibrationSub = "카메라를 이용한 레이저 코랙션 보정을 수행합니다.";
            ImageCutting = "코랙션 영역 상세 맞춤";
            ContrastAdjustment = "대비";
            GammaAdjustment = "감마";
            Capture = "코랙션 이미지 저장";
            CorrectionCalibrationCapture = "레이저 코랙션 저장";
            CorrectionCalibrationCaptureSub = "카메라를 이용한 레이저 코랙션 저장을 수행합니다.";
            Refresh = "새로고침";
            PointCalibration = "포인트 보정";
            CameraView = "카메라 화면";
            CameraViewSub = "카메라의 출력 화면을 보여줍니다.";
            RaserBright = "레이저 밝기";
            NotAutoFocusManualFocus = "오토포커스를 수행 할 수 없습니다.\r\n 수동으로 포커스를 조정해 주세요.";
            PeriodInputRangeMessage = "주기 입력 범위는 5 ~ 30초 사이입니다.";
            SettingWidthValueMaxSettingMessage = "설정한 너비 값이 최대 설정값 보다 큽니다.";
            SettingWidhtZero = "설정한 너비 값은 0보다 커야 합니다.";
            CameraSelectNotOK = "카메라 선택이 올바르지 않습니다. 카메라 변경 창에서 설정을 변경하여 주세요.";
            GrayMode = "흑백모드";
            PleaseWait = "기다려주세요....";
        }
    }
}
