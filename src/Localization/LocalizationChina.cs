/*
 * Supplies the Chinese interface text by setting each inherited LocalizationLanguage text member
 * in its constructor; the class is internal and also sets PleaseWait. Punctuation is mostly
 * full-width, as in the parenthesised unit and range texts.
 */
namespace CameraModule.Localization
{
    class LocalizationChina  : LocalizationLanguage
    {
        public LocalizationChina()
        {
            CalibrationTitle = " 相机校准";
            CalNeedSubTitle = "需要相机校准";
            CalibrationSubTitle = "执行相机校准";
            CameraSelect = "选择相机";
            CalibrationStart = "开始校准";
            CalibrationStop = "取消";
            Before = "之前的工作";
            Next = "下一个";
            CalibrationCancel = "要取消吗?";
            // Steps one to three each join two numbered instructions with CRLF. They are: check
            // the marked square is shown; align the four red lines to the corners; compare the
            // marked area with the red border and press back to redo or finish.
            CalibrationStep1 = " 1.检查标记的方块是否显示在屏幕上。\r\n2.选中方块后，单击下一步按钮。";
            NonContectRectangle = "未检测到正方形";
            CalibrationStep2 = "1.检查 4 条红线是否正好位于标记矩形的每个角上。\r\n2.如果有任何红线偏离角，请使用鼠标或键盘箭头键将其移动到角上";
            CalibrationStep3 = "1.检查屏幕上标记的区域是否与红色边框匹配。\r\n2.如果区域不匹配，请按返回按钮并再次执行调整。如果正确，请按完成？按钮。";
            CalibrationComplate = "校准完成";
            NoCameraConnect = "找不到连接的相机。请连接并重试。";
            CameraChangeTitle = "相机选择";
            CameraChangeSubTitle = "选择下面激光打标机内置的摄像头";
            Apply = "确认";
            Cancel = "取消";
            Warning = "相机";
            Complate = "完成";
            Yes = "是的";
            No = "不";
            Close = "关闭";
            Hidden = "隐藏";
            // CalibrationNeedMessage and NotAutoFocusManualFocus break with CRLF before their
            // second sentence.
            CalibrationNeedMessage = "尚未执行相机校准。\r\n您要执行相机校准吗？";
            PointHeightAdjustment = "材料高度不匹配。";
            PointCalibrationMessage = "正在进行自动对焦校准。";
            AutoFocusMoving = "正在进行自动对焦";
            AutoFocus = "自动对焦";
            ImageSendPeriod = "设置传输周期";
            ImageSendPeriodSub = "设置图像传输周期。";
            // InputRange states the refresh interval span of 3 to 30 seconds inside full-width
            // parentheses.
            InputRange = "输入范围（3~30秒）";
            Sec = "（秒）";
            ScreenSetting = "屏幕设置";
            ScreenSettingSub = "屏幕设置";
            ContrastRangeSetting = "调整对比度";
            CameraShootingRange = "更改相机区域";
            CameraShootingRangeSub = "改变相机的拍摄区域。";
            // CameraShootingMax1 ends with a colon and CameraShootingMax2 is a single space, as in
            // the French, German and Japanese classes.
            CameraShootingMax1 = "最大拍摄区域:";
            CameraShootingMax2 = " ";
            CameraUnit = "（单位：毫米）";
            CameraShootingChangeRange = "请输入更改区域";
            CorrectionCalibration = "激光校正";
            CorrectionCalibrationSub = "使用相机进行激光校正。";
            ImageCutting = "切";
            ContrastAdjustment = "对比";
            GammaAdjustment = "伽马";
            Capture = "捕获";
            CorrectionCalibrationCapture = "保存激光校正";
            CorrectionCalibrationCaptureSub = "使用相机保存激光校正。";
            Refresh = "刷新";
            PointCalibration = "点修正";
            CameraView = "相机屏幕";
            CameraViewSub = "显示摄像机的输出画面。";
            RaserBright = "激光亮度";
            NotAutoFocusManualFocus = "无法执行自动对焦。\r\n请手动调整对焦。";
            PeriodInputRangeMessage = "频率输入范围在5到30秒之间。";
            SettingWidthValueMaxSettingMessage = "设置宽度值大于最大设置值。";
            SettingWidhtZero = "您设置的宽度必须大于0";
            CameraSelectNotOK = "摄像机选择不正确。请在摄像机更改窗口中更改设置。";
            GrayMode = "黑白模式";
            PleaseWait = "请稍等.....";
        }
    }
}
