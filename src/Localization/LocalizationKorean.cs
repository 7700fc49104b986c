/*
 * Supplies the Korean interface text by assigning each inherited LocalizationLanguage text member
 * in the constructor; creating the class is enough to fill every text it sets. It is internal and,
 * unlike the French, German, Japanese and Chinese classes, does not assign PleaseWait.
 */
namespace CameraModule.Localization
{
    class LocalizationKorean : LocalizationLanguage
    {
        public LocalizationKorean()
        {
            // Member names such as CalibrationComplate and NonContectRectangle must stay as
            // spelled, since they name members of LocalizationLanguage.
            CalibrationTitle = " 카메라 보정";
            CalNeedSubTitle = "카메라 보정이 필요합니다.";
            CalibrationSubTitle = "카메라 보정을 실행합니다.";
            CameraSelect = "내장 카메라";
            CalibrationStart = "보정 시작";
            CalibrationStop = " 중단";
            Before = "이전";
            Next = "다음";
            CalibrationCancel = "취소 하시겠습니까?";
            // The three calibration steps each hold two numbered instructions split by CRLF. They
            // are: check the square markers appear and press next; align the four red lines to the
            // corners with mouse or arrow keys; check the crossings match and press previous to
            // redo or complete to finish.
            CalibrationStep1 = "1. 각각 네모 표시가 화면에 나타나는지 확인합니다.\r\n2. 네모 표시가 나타나면 다음 버튼을 클릭합니다";
            NonContectRectangle = "네모를 감지하지 못했습니다.";
            CalibrationStep2 = "1. 4개의 붉은 선이 네모의 각각의 모서리에 정확하게 일치하는지 확인합니다.\r\n2. 만약 붉은 선이 모서리에서 벗어나 있다면, 마우스 키보드의 방향키를 이용해 네모의 모서리로 이동 합니다.";
            CalibrationStep3 = "1. 표시된 네모 안에 붉은 직선과 선이 만나는 지점이 서로 일치하는지 확인합니다.\r\n2. 만약 네모 영역과 붉은 직서의 만나는 지점이 서로 일치하지 않으면, 이전 버튼을 누르고 다시 조정을 진행 합니다. 일치한다면 완료 버튼을 누릅니다.";
            CalibrationComplate = "보정이 완료되었습니다.";
            NoCameraConnect = "연결된 카메라를 찾을수 없습니다. 연결 후 다시 시도하십시오.";
            CameraChangeTitle = "카메라 선택";
            CameraChangeSubTitle = "레이저 마킹기 내부에 내장된 카메라를 아래에서 선택해 주세요.";
            Apply = "적용";
            Cancel = "취소";
            Warning = "카메라";
            Complate = "완료 되었습니다.";
            Yes = "예";
            No = "아니오";
            Close = "닫기";
            Hidden = "숨김";
            CalibrationNeedMessage = "카메라 보정을 실행 하지 않았습니다.\r\n카메라 보정을 실행 하시겠습니까?";
            PointHeightAdjustment = "레이저의 초점이 맞지 않습니다.";
            PointCalibrationMessage = "자동포커스 보정중 입니다.";
            AutoFocusMoving = "오토포커스 작동중";
            AutoFocus = "자동포커스";
            ImageSendPeriod = "사진 교체주기";
            ImageSendPeriodSub = "현재 이미지 변경 하기";
            InputRange = "입력범위 (3초 ~ 30초)";
            Sec = "초";
            ScreenSetting = "이미지 조절";
            ScreenSettingSub = "원하는 이미지의 상태를 조절합니다.";
            ContrastRangeSetting = "화면대비";
            CameraShootingRange = "촬영범위변경";
            CameraShootingRangeSub = "카메라의 촬영 범위를 변경 합니다.";
            // CameraShootingMax2 is empty here, while the other language classes use one space.
            CameraShootingMax1 = "최대 촬영범위 ";
            CameraShootingMax2 = "";
            CameraUnit = "(단위: mm)";
            CameraShootingChangeRange = "변경범위를 입력하세요.";
            CorrectionCalibration = "레이저 보정";
            CorrectionCalibrationSub = "카메라로 레이저 보정을 진행합니다.";
            ImageCutting = "절단";
            ContrastAdjustment = "대비";
            GammaAdjustment = "감마";
            Capture = "캡쳐";
            CorrectionCalibrationCapture = "보정 캡쳐";
            CorrectionCalibrationCaptureSub = "카메라로 보정 캡쳐를 진행합니다.";
            Refresh = "새로고침";
            PointCalibration = "포커스 보정";
            CameraView = "카메라 뷰어";
            CameraViewSub = "카메라 영상을 표시합니다.";
            RaserBright = "레이저 밝기";
            NotAutoFocusManualFocus = "자동 포커싱이 실패했습니다. 수동 조정을 진행하십시오.";
            PeriodInputRangeMessage = "입력범위는 5초∼30 초입니다.";
            SettingWidthValueMaxSettingMessage = "설정된 폭의 값이 최대 설정값을 넘었습니다.";
            SettingWidhtZero = "설정된 폭은 0보다 커야 합니다.";
            CameraSelectNotOK = "카메라 설정이 잘못되었습니다.\r\n카메라 변경창에서 설정을 변경해주십시요.";
            GrayMode = "흑백모드";
        }
    }
}
