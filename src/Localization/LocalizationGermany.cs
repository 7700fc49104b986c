/*
 * Supplies the German interface text by setting each inherited LocalizationLanguage text member in
 * its constructor. The class is internal and assigns the same members as the French one, including
 * PleaseWait. Several longer German strings carry CRLF breaks that the same texts in other
 * languages lack, so they show on more lines.
 */
namespace CameraModule.Localization
{
    class LocalizationGermany : LocalizationLanguage
    {
        public LocalizationGermany()
        {
            CalibrationTitle = "Kamera Kalibrierung";
            CalNeedSubTitle = "Kamerakalibrierung erforderlich.";
            CalibrationSubTitle = "Kamera Kalibrierung fortsetzen.";
            CameraSelect = "Eingebaute Kamera";
            CalibrationStart = "Kalibrierung starten";
            // CalibrationStop and Cancel both read Abbrechen, and Apply is OK, as in French and
            // Japanese.
            CalibrationStop = "Abbrechen";
            Before = "Zurück";
            Next = "Weiter";
            CalibrationCancel = "Wollen Sie abbrechen?";
            // Each calibration step pairs two numbered instructions joined by CRLF. Step three
            // adds a third break before the sentence about pressing Fertig.
            CalibrationStep1 = "1. Prüfen Sie, ob das Quadrat auf dem Bildschirm angezeigt wird.\r\n2. Wenn das Quadrat angezeigt wird, klicken Sie auf die Schaltfläche Weiter.";
            NonContectRectangle = "Kein Quadrat erkannt";
            CalibrationStep2 = "1. Überprüfen Sie, ob die 4 roten Linien genau auf jeder Ecke des markierten Rechtecks liegen.\r\n2. Wenn sich eine der roten Linien außerhalb der Ecke befindet, verschieben Sie sie mit der Maus oder den Pfeiltasten der Tastatur auf die Ecke.";
            CalibrationStep3 = "1. prüfen Sie, ob der markierte Bereich auf dem Bildschirm mit dem roten Rand übereinstimmt.\r\n2. Wenn der Bereich nicht übereinstimmt, drücken Sie die Taste Zurück und führen Sie die Einstellung erneut durch.\r\n Wenn die Einstellung korrekt ist, drücken Sie die Taste Fertig.";
            CalibrationComplate = " Kalibrierung abgeschlossen";
            NoCameraConnect = "Die angeschlossene Kamera kann nicht gefunden werden. Bitte verbinden Sie sich und versuchen Sie es erneut";
            CameraChangeTitle = "Kameraauswahl";
            CameraChangeSubTitle = "Wählen Sie unten die im Lasermarkierungsgerät eingebaute Kamera aus.";
            Apply = "OK";
            Cancel = "Abbrechen";
            Warning = "Kamera";
            Complate = "Abgeschlossen";
            Yes = "Ja";
            No = "Nein";
            Close = "Schließen";
            Hidden = "Verstecken";
            // The CRLF starts the question on a new line, and a space precedes the break in the
            // string.
            CalibrationNeedMessage = "Die Kamerakalibrierung wurde noch nicht durchgeführt. \r\nMöchten Sie die Kamerakalibrierung durchführen?";
            PointHeightAdjustment = "Laser ist nicht im Fokus";
            // PointCalibrationMessage, ImageSendPeriodSub, CameraShootingRangeSub,
            // CameraShootingChangeRange and NotAutoFocusManualFocus each embed one CRLF, splitting
            // a single sentence across two lines.
            PointCalibrationMessage = "Die Autofokus-Kalibrierung\r\nwird jetzt durchgeführt.";
            AutoFocusMoving = "Autofokussierung läuft";
            AutoFocus = "Autofokussierung";
            ImageSendPeriod = "Sendezyklus einstellen";
            ImageSendPeriodSub = "Legen Sie das Aktualisierungsintervall\r\nfür das Kamerabild fest";
            // InputRange gives the refresh interval span as 3 to 30 seconds, and Sec is the unit
            // label Sekunde(n).
            InputRange = "Eingabebereich (3 bis 30 Sekunden)";
            Sec = "Sekunde(n)";
            ScreenSetting = "Bildanpassung";
            ScreenSettingSub = "Stellen Sie das Kamerabild auf die gewünschte Qualität ein.";
            ContrastRangeSetting = "Kontrast";
            CameraShootingRange = "Größe des Kamerabildes";
            CameraShootingRangeSub = "Legen Sie die Größe des Kamerabildes fest,\r\ndas auf dem Programmbildschirm angezeigt wird.";
            // CameraShootingMax1 ends with a colon and CameraShootingMax2 holds a single space.
            CameraShootingMax1 = "Maximale Bildgröße:";
            CameraShootingMax2 = " ";
            CameraUnit = "(Einheit: mm)";
            CameraShootingChangeRange = "Geben Sie unten die gewünschte Bildgröße der\r\nKamera in Millimetern ein";
            CorrectionCalibration = "Kalibrierungs-Raser-Korrektur";
            CorrectionCalibrationSub = "Führen Sie die Raser-Korrektur mit der Kamera durch.";
            ImageCutting = "Schneiden";
            ContrastAdjustment = "Kontrast";
            GammaAdjustment = "Gamma";
            Capture = "Erfassen";
            CorrectionCalibrationCapture = "Korrekturerfassung";
            CorrectionCalibrationCaptureSub = "Korrekturaufnahme mit der Kamera durchführen";
            Refresh = "Neu laden";
            PointCalibration = "Autofokus-Kalibrierung";
            CameraView = "Kamera-Betrachter";
            CameraViewSub = "Zeigt das Kamerabild an.";
            RaserBright = "Laser-Helligkeit";
            NotAutoFocusManualFocus = "Autofokus fehlgeschlagen.\r\nManuelle Fokussierung ist erforderlich.";
            PeriodInputRangeMessage = "Der Eingabebereich liegt zwischen 5 und 30 Sekunden.";
            SettingWidthValueMaxSettingMessage = "Der eingestellte Breitenwert ist größer als der maximal eingestellte Wert";
            SettingWidhtZero = "Die eingestellte Breite muss größer als 0 sein";
            CameraSelectNotOK = "Die Kameraeinstellung ist falsch. Bitte ändern Sie die Einstellungen im Einstellungsfenster der Kamera.";
            GrayMode = "Grauskala";
            PleaseWait = "Warten Sie mal....";
        }
    }
}
