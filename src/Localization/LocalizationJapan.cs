/*
 * Supplies the Japanese interface text by setting each inherited LocalizationLanguage text member
 * in its constructor; the class is internal and also sets PleaseWait. Button names quoted inside
 * the step texts use Japanese corner brackets, and step three also wraps 完了 in escaped double
 * quotes.
 */
namespace CameraModule.Localization
{
    class LocalizationJapan : LocalizationLanguage
    {
        public LocalizationJapan()
        {
            CalibrationTitle = " カメラ補正";
            CalNeedSubTitle = "カメラの補正が必要です。";
            CalibrationSubTitle = "カメラの補正を行います。";
            CameraSelect = "内臓カメラ";
            CalibrationStart = "補正開始";
            CalibrationStop = "中止";
            Before = "戻る";
            Next = "次へ";
            CalibrationCancel = "キャンセルしますか?";
            // Each step joins two numbered instructions with CRLF, and the second number follows
            // the break without a space.
            CalibrationStep1 = "1. 画面に正方形が表示されているかどうかを確認します。\r\n2.正方形が表示されたら、「次へ」をクリックします。";
            NonContectRectangle = "正方形が見つかりません。";
            CalibrationStep2 = "1. 4本の赤い線が、マークした正方形の各コーナーに正確に配置されているかどうかを確認します。\r\n2.赤い線が角から外れている場合は、マウスやキーボードの矢印キーを使って角に移動させます。";
            CalibrationStep3 = "1. 画面上のマークされた部分が赤枠と一致していることを確認してください。\r\n2.一致していない場合は、「戻る」ボタンを押して再度調整を行ってください。正しく表示されていれば \"完了\" ボタンを押してください。";
            CalibrationComplate = "補正完了";
            NoCameraConnect = "接続されているカメラが見つかりません。接続してから再度お試しください。";
            CameraChangeTitle = "カメラ選択";
            CameraChangeSubTitle = "レーザーマーキングマシンに内蔵されているカメラを以下から選択してください。";
            Apply = "OK";
            Cancel = "キャンセル";
            Warning = "カメラ";
            Complate = "完了";
            Yes = "はい";
            No = "いいえ";
            Close = "閉じる";
            Hidden = "隠す";
            // Unlike the other languages, CalibrationNeedMessage has no line break, so statement
            // and question stay on one line; it ends with a full-width question mark.
            CalibrationNeedMessage = "カメラ補正が行われていません。カメラ補正を行いますか？";
            PointHeightAdjustment = "レーザーの焦点が合っていません。";
            PointCalibrationMessage = "オートフォーカスの補正を行っています。";
            AutoFocusMoving = "オートフォーカス動作中";
            AutoFocus = "オートフォーカス中";
            ImageSendPeriod = "イメージ自動更新インターバル";
            ImageSendPeriodSub = "イメージ自動更新インターバル設定";
            // The range texts write their spans with a full-width wave dash, as in 3～30 and 5～30.
            InputRange = "更新時刻入力（3～30秒)";
            Sec = "秒";
            ScreenSetting = "イメージ調整";
            ScreenSettingSub = "カメラのイメージを好みの画質に調整してください。";
            ContrastRangeSetting = "コントラスト";
            CameraShootingRange = "カメライメージサイズ";
            CameraShootingRangeSub = "プログラム画面に表示するカメライメージのサイズを設定してください。";
            // CameraShootingMax1 ends with a colon and CameraShootingMax2 is one space; CameraUnit
            // uses a full-width colon.
            CameraShootingMax1 = "最大イメージサイズ:";
            CameraShootingMax2 = " ";
            CameraUnit = "(単位：mm)";
            CameraShootingChangeRange = "ご希望のカメライメージサイズをミリ単位で入力してください。";
            CorrectionCalibration = "レーザー補正設定";
            CorrectionCalibrationSub = "カメラを使用し、レーザー補正の設定を行ってください。";
            ImageCutting = "切断";
            ContrastAdjustment = "コントラスト";
            // GammaAdjustment adds the Latin word GAMMA in parentheses after the katakana.
            GammaAdjustment = "ガンマ(GAMMA)";
            Capture = "キャプチャー";
            CorrectionCalibrationCapture = "補正キャプチャ";
            CorrectionCalibrationCaptureSub = "カメラで補正キャプチャを行う";
            Refresh = "再読込";
            PointCalibration = "オートフォーカスキャリブレーション";
            CameraView = "カメラビューア";
            CameraViewSub = "カメラ映像の表示します。";
            RaserBright = "レーザーの明るさ";
            NotAutoFocusManualFocus = "オートフォーカスに失敗しました。手動での設定が必要です。";
            PeriodInputRangeMessage = "時刻入力範囲は5～30秒です。";
            SettingWidthValueMaxSettingMessage = "幅の設定値が最大設定値を超えています。";
            SettingWidhtZero = "設定した幅は、0より大きくなければなりません。";
            CameraSelectNotOK = "カメラの設定が間違っています。「カメラ補正」で設定を変更してください。";
            GrayMode = "グレースケール";
            PleaseWait = "待ってください。";
        }
    }
}
