/*
 * Supplies the French interface text by setting each inherited LocalizationLanguage text member in
 * the constructor. Unlike the other language classes it is declared public, so code outside this
 * assembly can create it. It assigns the same members as the German, Japanese and Chinese classes,
 * including PleaseWait.
 */
namespace CameraModule.Localization
{
    public class LocalizationFrance : LocalizationLanguage
    {
        public LocalizationFrance()
        {
            // The short labels Before, Next, Apply and Cancel read Retour, Suivant, OK and
            // Annuler; CalibrationStop and Cancel share the word Annuler.
            CalibrationTitle = "Calibration caméra";
            CalNeedSubTitle = "Calibration de la caméra requise.";
            CalibrationSubTitle = "Procéder à la calibration de la caméra";
            CameraSelect = "Caméra interne";
            CalibrationStart = "Démarrage calibration";
            CalibrationStop = "Annuler";
            Before = "Retour";
            Next = "Suivant";
            CalibrationCancel = "Voulez-vous annuler?";
            // Calibration steps one to three each hold two numbered instructions joined by CRLF,
            // so each shows on two lines. They are: check the square is shown and press Suivant;
            // align the four red lines to the rectangle corners; compare the marked zone with the
            // red border and press Retour to redo or Terminé to finish.
            CalibrationStep1 = "1. Vérifiez si le carré est affiché sur l'écran.\r\n2. Quand le carré est affiché, appuyez sur Suivant.";
            NonContectRectangle = "Aucun carré détecté";
            CalibrationStep2 = "1. Vérifiez si les 4 lignes rouges sont positionnées exactement aux coins du rectangle marqué.\r\n2. Si une ligne rouge est en dehors du coin, repositionnez la en utilisant la souris ou bien les flèches du clavier.";
            CalibrationStep3 = "1. Vérifiez que la zone marquée sur l'écran correspond à la bordure rouge.\r\n2. Si la zone ne correspond pas, appuyez sur le bouton Retour et refaite le réglage. Si c'est correct, appuyez sur le bouton Terminé.";
            CalibrationComplate = "Calibration terminée";
            NoCameraConnect = "Caméra non trouvée. Merci de la connecter et réessayer.";
            CameraChangeTitle = "Sélection caméra";
            CameraChangeSubTitle = "Sélectionnez la caméra intégrée au laser ci-dessous.";
            Apply = "OK";
            Cancel = "Annuler";
            Warning = "Caméra";
            Complate = "Terminé";
            Yes = "Oui";
            No = "Non";
            Close = "Fermer";
            Hidden = "Cacher";
            // The CRLF puts the question on its own line after the statement that calibration was
            // not done; the space after the break is part of the text.
            CalibrationNeedMessage = "La calibration de la caméra n'a pas été effectuée.\r\n Voulez-vous faire la calibration?";
            PointHeightAdjustment = "Le laser est hors focus";
            PointCalibrationMessage = "Calibration de l'auto-focus en cours.";
            AutoFocusMoving = "Auto-focus en cours";
            AutoFocus = "Auto-focus";
            // ImageSendPeriod and ImageSendPeriodSub describe the automatic image refresh
            // interval, and InputRange states its span in seconds.
            ImageSendPeriod = "Intervalle de rafraichissement d'image automatique";
            ImageSendPeriodSub = "Réglage de l'intervalle de rafraichissement d'image de la caméra.";
            InputRange = "Plage de valeurs (3 à 30 secondes)";
            Sec = "Seconde(s)";
            ScreenSetting = "Ajustement image";
            ScreenSettingSub = "Ajustez l'image caméra à la qualité souhaitée";
            ContrastRangeSetting = "Constraste";
            CameraShootingRange = "Taille image caméra";
            CameraShootingRangeSub = "Réglez la taille de l'image caméra affichée sur l'écran du programme.";
            // CameraShootingMax1 ends with a colon and CameraShootingMax2 is one space, as in the
            // German and Japanese classes.
            CameraShootingMax1 = "Taille maximale d'image:";
            CameraShootingMax2 = " ";
            CameraUnit = "(Unité: mm)";
            CameraShootingChangeRange = "Entrez la taille d'image caméra désirée en mm ci-dessous.";
            CorrectionCalibration = "Correction calibration Raser";
            CorrectionCalibrationSub = "Faites la calibration de la correction Raser en utilisant la caméra.";
            ImageCutting = "Couper";
            ContrastAdjustment = "Constraste";
            GammaAdjustment = "Gamma";
            Capture = "Capture";
            CorrectionCalibrationCapture = "Correction capture";
            CorrectionCalibrationCaptureSub = "Faites la correction capture en utilisant la caméra.";
            Refresh = "Recharger";
            PointCalibration = "Calibration Auto-focus";
            CameraView = "Afficheur caméra";
            CameraViewSub = "Afficher l'image de la caméra.";
            RaserBright = "Luminosité du laser";
            NotAutoFocusManualFocus = "Echec auto-focus. Réglage manuel de la focale requis.";
            PeriodInputRangeMessage = "La plage de valeurs va de 5 à 30 secondes.";
            SettingWidthValueMaxSettingMessage = "La largeur entrée est plus grande que la valeur maxi.";
            SettingWidhtZero = "La largeur doit être supérieure à 0.";
            CameraSelectNotOK = "Le réglage de la caméra est incorrect. Merci de modifier les réglages de caméra dans la fenêtre de paramètres caméra.";
            GrayMode = "Echelle de gris";
            PleaseWait = "Veuillez patienter.....";
        }
    }
}
