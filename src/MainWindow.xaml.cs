/*
 * Runs as a hidden window that gives a host process camera services: it takes commands and sends
 * back replies and live frames of the work material. Commands arrive in two ways. One is a
 * registered window message picked up by a thread message filter; the other is a `TcpModule` read
 * event. Both are marshalled onto the dispatcher and handled by `DecisionMessage`, which opens at
 * most one dialog or focus view at a time. Before opening one it stops the live camera, and each
 * dialog's close event restarts it. While the camera is live, a `DispatcherTimer` grabs a frame
 * and encodes it as PNG. It writes the frame, with the configured size, into a named memory-mapped
 * file under a named mutex, then posts a notification. A separate 200 ms timer ends the process
 * once the host can no longer be found.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using CameraModule.Popup;
using CameraModule.Popup.FineCorrection;
using CameraModule.ToolPath;
using OpenCvSharp;
using DirectShowLib;
using CameraModule.Localization;
using System.Linq;
using System.Resources;
using CameraModule.SaveFile;
using Window = System.Windows.Window;

namespace CameraModule
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region MESSAGE_SEND_AND_READ

        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Standard Win32 broadcast handle: a message posted to it reaches every top-level window,
        /// so replies need no window handle for the host.
        /// </summary>
        public const uint HWND_BROADCAST = 0xFFFF;

        /// <summary>
        /// Raised nowhere in this class; `CameraModuleInit` wires it to `DecisionValueInit`, so
        /// raising it resets `m_DialogGuard` to zero.
        /// </summary>
        public event EventHandler OriginStateEvent;
        /// <summary>
        /// Created in the `Loaded` handler only when `App.isTcpUse` is true;
        /// `SendToMagicartMessageCammct` uses it only on that same condition.
        /// </summary>
        public TcpModule tcpConnection;

        /// <summary>
        /// Gives back the same message id to every process that registers the same string, which is
        /// how this window and the host agree on one message number.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        // ReSharper disable once IdentifierTypo
        public static extern uint RegisterWindowMessage(string lpString);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        /// <summary>
        /// Registered message id used both to recognise incoming commands and to post replies; it
        /// stays 0 until `OnSourceInitialized` has run.
        /// </summary>
        uint m_nUserMessage = 0;
        IntPtr m_hWnd;

        #endregion

        #region TIMER_FOR_DISPATCH
        /// <summary>
        /// Periodic frame-push timer; its interval is `App.CameraData.CameraPeriod` in whole
        /// seconds, and it is started and stopped only through `SetDispatchTimer`.
        /// </summary>
        DispatcherTimer m_DispatcherTimer;
        /// <summary>
        /// Created on "ATTQ" with a 5 s interval and cleared on "ATTS"; the null check keeps a
        /// second "ATTQ" from starting a second timer.
        /// </summary>
        DispatcherTimer m_DispatcherTimerForTwoPointChecker;   // 두점 판단 및 지속 
        #endregion
        
        #region OTHER_VARIABLE
        /// <summary>
        /// Loop condition for the thread that waits for the tool-path temp file; set true before
        /// the thread starts and false once the notification has been sent.
        /// </summary>
        private bool m_IsWaitingToolpathFile = true;
        /// <summary>
        /// Lock object taken around the subview switches of the "TOPV" command.
        /// </summary>
        private object m_DataSynchronization = new object();
        /// <summary>
        /// Set after a power-off disconnect; while true, periodic frames are encoded but not
        /// written to shared memory. "ATTQ" clears it when it restarts the live view.
        /// </summary>
        private bool m_CloseComplate;
        /// <summary>
        /// Temp file path shared between `OnMakeToolPathEvent` and the thread that watches for the
        /// file to exist.
        /// </summary>
        private string m_TempDataSavePath = "";
        /// <summary>
        /// One-dialog-at-a-time guard: most commands that open a dialog require 0 and set it to 1.
        /// `ReleaseView`, `DecisionValueInit` and the dialog close handlers put it back to 0.
        /// </summary>
        private int m_DialogGuard;
        /// <summary>
        /// True while the host has selected scan-autofocus mode through "ROTM" "100"; it blocks
        /// "ATIS", "ATLS" "100" and "MGAT".
        /// </summary>
        private bool m_IsScanAutofocus;
        /// <summary>
        /// True while the autofocus label is shown or after "MGAT"; while set, "TOPV" and every
        /// "COMM" sub-code except 400-range tool-path calibration return early.
        /// </summary>
        private bool m_IsFocusing;
        #endregion
        #region VIEW_VARIABLE
        
        private LiveScanRedView m_LiveScanRedView = null;
        private LiveTopView m_LiveTopView = null;
        private RefreshPeriodView m_RefreshPeriodView = null;
        private SettingImageView m_SettingImageView = null;
        private MessageBoxCalibration m_MessageBoxCalibration = null;
        private CalibrationView m_CalibrationView = null;
        private CameraSelectionView m_CameraSelectionView = null;
        private CameraCalibration m_CameraCalibration = null;
        private MakeToolPath m_MakeToolPath = null;
        private TerritorySizeView m_TerritorySizeView = null;
        private CorrectionView m_CorrectionView = null;
        private CorrectionTopView m_CorrectionTopView = null;
        private TopViewSubView m_TopViewSubView = null;
        private LiveAutoFocus m_LiveAutoFocus = null;
        private TwoPointCheckMessageView m_TwoPointCheckMessageView = null;
        private Thread m_MessageGateThread = null;
        private AutoFoucsMessageView m_AutoFocusMessageLabels = null;
        private CalibrationFocusPointMessage m_CalibrationFocusPointMessage = null;
        /// <summary>
        /// Remembers that the live camera was switched on, so close handlers can restart it;
        /// `ReleaseLiveView` leaves it set on purpose, and only power-off and "COMM" 102 and 400
        /// clear it.
        /// </summary>
        private bool m_IsConnectCameraModule;
        /// <summary>
        /// Read in several branches to choose between keeping and releasing the autofocus view;
        /// nothing in this class assigns it, so it keeps its default of false.
        /// </summary>
        private bool m_FlagOriginFocus;
        private SelectFineCorrectionView m_SelectCorrection = null;
        #endregion

        private System.Windows.Forms.NotifyIcon NotifyIcon;
        public MainWindow()
        {
            // Runs before anything else so the named XAML elements exist before the initialization
            // that follows.
            this.InitializeComponent();
            
            // The old save file is moved first, so that `LoadFileInit` inside `CameraModuleInit`
            // reads from the new location.
            CameraModulefileExistsAndCopyCheck();
            CameraModuleInit();
            
        }
        /// <summary>
        /// 카메라 모듈 초기화
        /// </summary>
        private void CameraModuleInit()
        {
            // Unsubscribing before subscribing keeps the handler attached exactly once, even if
            // this method runs again.
            OriginStateEvent -= DecisionValueInit;
            OriginStateEvent += DecisionValueInit;
            try
            {
                // If loading fails the method shows an error and returns early. In that case the
                // language, the camera index, the frame timer and the window event handlers are
                // all left unset; the process-alive timer is also never started.
                if (LoadFileInit.LoadFileInitData() == false)
                {
                    System.Windows.Forms.MessageBox.Show("Failed to get information from the server.", "Camera Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            
            // Runs outside any try block, so a non-numeric process id after the executable path
            // ends construction with a `FormatException`.
            ProcessIDAndLanguageCheck();            
            try
            {
                // Each step below is wrapped on its own, so a failure in one is written to the
                // console and the next step still runs.
                SetTimerCheckMagicartProcessAliveInit(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            try
            {
                CameraLanguageInit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            Console.WriteLine("__________________________________________________");
            int index;
            // When no matching device is found, `CameraIndex` keeps whatever value the loaded save
            // data held.
            if (CheckCamera(out index))
            {
                App.CameraData.CameraIndex = index;
            }
            m_DispatcherTimer = new DispatcherTimer();
            m_DispatcherTimer.Tick += OnDispatchCamerapModule;
            // The interval comes from `TimeSpan(hours, minutes, seconds)`, so a period of 3 means
            // one frame push every 3 s; a period of 0 gives a zero interval.
            m_DispatcherTimer.Interval = new TimeSpan(0, 0, App.CameraData.CameraPeriod);

            // The TCP module is created on `Loaded` rather than here, after the XAML-declared
            // `Loaded` handler has hidden the window.
            Loaded += OnMainWindowLoadedEvent;
            
            Closing += OnMainWindowClosingEvent;
            Closed += OnMainWindowClosedEvent;
        }


        ///<summary>
        /// 프로세스아이디 언어 체크
        /// </summary>

        private void ProcessIDAndLanguageCheck()
        {
            // `GetCommandLineArgs` puts the executable path at index 0. Counts of 3 and 5 read the
            // process id and language from positions 1 and 2. Counts of 2 and 4 read them from
            // positions 0 and 1 when position 0 holds a number (a launcher that leaves the
            // executable path out of the command line); when it holds the path, both keep their
            // defaults. Any other count leaves `App.ProcessID` and `App.ProgramLanguage`
            // untouched.
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            if (commandLineArgs.Length > 1)
            {
                if (commandLineArgs.Length == 3)
                {
                    Console.WriteLine(commandLineArgs.Length.ToString() + "," + commandLineArgs[1] + "," +
                                      commandLineArgs[2]);
                    App.ProcessID = int.Parse(commandLineArgs[1]);
                    App.ProgramLanguage = commandLineArgs[2].ToString();
                }
                else if (commandLineArgs.Length == 2)
                {
                    Console.WriteLine(commandLineArgs.Length.ToString() + "," + commandLineArgs[0] + "," +
                                      commandLineArgs[1]);
                    if (int.TryParse(commandLineArgs[0], out App.ProcessID))
                        App.ProgramLanguage = commandLineArgs[1].ToString();
                }
                else if (commandLineArgs.Length == 5)
                {
                    Console.WriteLine(commandLineArgs.Length.ToString() + "," + commandLineArgs[1] + "," +
                                      commandLineArgs[2] + "," + commandLineArgs[3] + "," + commandLineArgs[4]);
                    App.ProcessID = int.Parse(commandLineArgs[1]);
                    App.ProgramLanguage = commandLineArgs[2].ToString();
                }
                else if (commandLineArgs.Length == 4)
                {
                    Console.WriteLine(commandLineArgs.Length.ToString() + "," + commandLineArgs[0] + "," +
                                      commandLineArgs[1] + "," + commandLineArgs[2] + "," + commandLineArgs[3]);
                    if (int.TryParse(commandLineArgs[0], out App.ProcessID))
                        App.ProgramLanguage = commandLineArgs[1].ToString();
                }
            }
        }

        /// <summary>
        /// 이전에 저장 파일이 있는 경우 이동 후 삭제
        /// </summary>
        private void CameraModulefileExistsAndCopyCheck()
        {
            // Moves the save file from `oldSavePointPath` to `SavePointPath`, creating the target
            // directory if needed; nothing happens when the old file is absent.
            FileInfo fInfo = new FileInfo(SaveFileJSON.oldSavePointPath);
            if (fInfo.Exists)
            {
                var dirInfo = System.IO.Path.GetDirectoryName(SaveFileJSON.SavePointPath);
                if (Directory.Exists(dirInfo))
                {
                    var newFileInfo = new FileInfo(SaveFileJSON.SavePointPath);
                    // `FileInfo.MoveTo` throws if the destination already exists, so an existing
                    // new file is deleted and the old file wins.
                    if (newFileInfo.Exists)
                    {
                        File.Delete(SaveFileJSON.SavePointPath);
                    }
                    fInfo.MoveTo(SaveFileJSON.SavePointPath);
                }
                else
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(SaveFileJSON.SavePointPath));
                    fInfo.MoveTo(SaveFileJSON.SavePointPath);
                }
                // After a successful move the old path no longer exists; `File.Delete` does not
                // throw on a missing file, so this line has no effect then.
                File.Delete(SaveFileJSON.oldSavePointPath);   
            }            
        }



        /// <summary>
        /// 메인 윈도우 로딩
        /// </summary>
        private void OnMainWindowLoadedEvent(object sender, RoutedEventArgs e)
        {
            // Only in TCP mode does the module open a connection; its read event is the second
            // command entry point beside the window-message filter.
            if (App.isTcpUse)
            {
                tcpConnection = new TcpModule();
                tcpConnection.ReadMessageEvent += TcpConnection_ReadMessageEvent;
            }
        }

        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Hides the window as soon as it loads; it only needs to exist as a message target and
            // a dispatcher owner.
            this.Hide();
        }

        /// <summary>
        /// 카메라 체크
        /// </summary>
        private bool CheckCamera(out int k_index)
        {
            // Counts DirectShow video input devices in enumeration order and returns the position
            // of the first one whose name equals the literal. For example, if that device is
            // enumerated third, `k_index` is 2.
            int index = 0;
            foreach (var device in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
            {
                if (device.Name == "PC Camera")
                {
                    k_index = index;
                    return true;
                }
                index++;
            }
            // When no device matches, the out value is 0 and the result is false; the caller then
            // keeps the saved index.
            k_index = 0;
            return false;            
        }

        /// <summary>
        /// 메인 윈도우 체킹
        /// </summary>
        private void OnMainWindowClosingEvent(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The TCP connection is closed before `ReleaseProgress`, because that call ends the
            // process.
            if (tcpConnection != null)
            {
                tcpConnection.CloseTcp();
            }
            ReleaseProgress();
        }

        protected override void OnStateChanged(EventArgs e)
        {
            // Minimizing hides the window, so it never shows on the taskbar.
            if (WindowState == WindowState.Minimized)
            {
                this.Hide();
            }
            base.OnStateChanged(e);
        }

        /// <summary>
        /// 두점 판단 초기화 
        /// </summary>
        private void DecisionValueInit(object sender, EventArgs e)
        {
            // Clears the dialog guard, so that commands which require `m_DialogGuard == 0` are
            // accepted again.
            m_DialogGuard = 0;
        }

        /// <summary>
        /// 언어번호 체크
        /// </summary>
        private void CameraLanguageInit()
        {
            // Matching ignores case: "KO", "kr" and "Kor" all select Korean, and any unmatched
            // code, such as "en", falls through to the US localization. A null `ProgramLanguage`
            // makes `ToLower` throw; the caller catches that, and `App.Localization` is then left
            // unset.
            if (App.ProgramLanguage.ToLower() == "ko" || App.ProgramLanguage.ToLower() == "kr" ||
                App.ProgramLanguage.ToLower() == "kor")
            {
                App.Localization = new LocalizationKor();
                return;
            }

            if (App.ProgramLanguage.ToLower() == "zh")
            {
                App.Localization = new LocalizationChina();
                return;
            }

            if (App.ProgramLanguage.ToLower() == "de")
            {
                App.Localization = new LocalizationGermany();
                return;
            }

            if (App.ProgramLanguage.ToLower() == "ja")
            {
                App.Localization = new LocalizationJapan();
                return;
            }

            if (App.ProgramLanguage.ToLower() == "fr")
            {
                App.Localization = new LocalizationFrance();
                return;
            }
            App.Localization = new LocalizationEng();
        }
        /// <summary>
        /// 200ms마다 매직아트 살았는지 체크
        /// </summary>
        private void SetTimerCheckMagicartProcessAliveInit(bool k_isAliveCheck)
        {
            if (k_isAliveCheck)
            {
                // The timer is held only by its own dispatcher registration; it is never stopped,
                // and ticks every 200 ms for the life of the process.
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += OnCheckMagicartProcessAliveEvent;
                dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
                dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// 매직아트 프로세스 체크
        /// </summary>
        private void OnCheckMagicartProcessAliveEvent(object sender, EventArgs e)
        {
            try
            {
                bool processCheck = false;
                // Scans every running process on each tick. The host counts as alive if its window
                // title or process name contains one of the literals, or if its id equals
                // `App.ProcessID` when that id is non-zero.
                Process[] ps = System.Diagnostics.Process.GetProcesses();                
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].MainWindowTitle.ToLower().Contains("magicart") || ps[i].MainWindowTitle.Contains("매직아트") || ps[i].ProcessName.ToLower().Contains("magicart") || ps[i].ProcessName.Contains("매직아트"))
                    {
                        processCheck = true;
                        break;
                    }
                    if (App.ProcessID != 0 && App.ProcessID == ps[i].Id)
                    {
                        processCheck = true;
                        break;
                    }
                }
                // If no process matched, the module shuts itself down; `ReleaseProgress` ends the
                // process.
                if (processCheck == false)
                {
                    ReleaseProgress();
                }
                // Forces a collection on every tick, i.e. five times a second, which also frees
                // the `Process` objects created by the scan.
                GC.Collect();
            }
            catch (Exception ex)
            {
                Console.WriteLine("타이머 에러 검출");
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 메인 윈도우 닫혔을 때
        /// </summary>
        private void OnMainWindowClosedEvent(object sender, EventArgs e)
        {
            // The live camera is released here and again in `ReleaseProgress`; the null checks
            // make the second release do nothing.
            if (m_LiveTopView != null)
            {
                m_LiveTopView.Release();
                m_LiveTopView = null;
            }
            if (NotifyIcon != null)
            {
                NotifyIcon.Dispose();
            }
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void ReleaseProgress()
        {
            // The camera is released before `Environment.Exit`, because once the process ends no
            // later cleanup runs.
            if (m_LiveTopView != null)
            {
                m_LiveTopView.Release();
                m_LiveTopView = null;
            }
            Environment.Exit(0); // 이 함수를 통해서 프로그램이 완전 종료됨
            Process.GetCurrentProcess().Kill(); // 전체프로세스 강제 종료
            if (NotifyIcon != null)
            {
                NotifyIcon.Dispose();
            }
            this.Close();
        }

        #region Message



        /// <summary>
        /// Central command handler: it compares `k_messageId` with each four-letter id in turn, and
        /// every matched branch returns. `k_messageData` is the value in decimal text. `k_isPost`
        /// is true for window messages and false for TCP, and only the "COMM" 400 branch passes it
        /// on.
        /// </summary>
        private void DecisionMessage(string k_messageId, string k_messageData, bool k_isPost = false)
        {
            // Any exception inside a branch is swallowed by the empty catch at the end, so a
            // failing command leaves whatever state it had already changed.
            try
            {
                if (k_messageId == MessageInfo.AutoFocusCalRequest)
                {
                    // Starts the scan autofocus only when no scan view exists and no dialog holds
                    // the guard; the focus-point notice is created once and reused.
                    if (m_LiveScanRedView == null && m_DialogGuard == 0)
                    {
                        if (m_CalibrationFocusPointMessage == null)
                        {
                            m_CalibrationFocusPointMessage = new CalibrationFocusPointMessage();
                            m_CalibrationFocusPointMessage.Show();
                        }
                        m_DialogGuard++;
                        CreateScanAutofocus(true);
                    }                    
                    return;
                }

                // Forwards a focus-change start to an existing autofocus view, and takes the
                // dialog guard so that a repeated request is ignored.
                if (k_messageId == MessageInfo.AutoFocusRequest)
                {
                    if (m_LiveAutoFocus != null && m_DialogGuard == 0)
                    {
                        m_DialogGuard++;
                        m_LiveAutoFocus.ChangeFocusStart(true);
                    }
                    return;
                }

                if (k_messageId == MessageInfo.ZCurrentHeightACK)
                {
                    if (m_LiveScanRedView == null)
                    {
                        Console.WriteLine("현재 Z높이는 : " + k_messageData);
                    }
                    return;
                }

                // The host acknowledges that it raised the height, and the acknowledgement goes to
                // whichever focus view is active. The scan view takes priority over the live
                // autofocus view, and with neither present the acknowledgement is dropped.
                if (k_messageId == MessageInfo.ZUpCommandWParamAck)
                {
                    if (m_LiveScanRedView != null)
                    {
                        m_LiveScanRedView.TwoPointCheck = true;
                        Console.WriteLine("높이올림 " + k_messageData + "수신");
                    }
                    else if (m_LiveAutoFocus != null)
                    {
                        m_LiveAutoFocus.TwoPointCheck = true;
                        Console.WriteLine("높이올림 " + k_messageData + "수신");
                    }
                    return;
                }

                // When the host acknowledges that it lowered the height, the live autofocus view
                // first has `MaxAckDown` cleared; only then is its down check run.
                if (k_messageId == MessageInfo.ZDownCommandWParamAck)
                {
                    if (m_LiveScanRedView != null)
                    {
                        m_LiveScanRedView.ZDownAutoFocusCheck();
                        Console.WriteLine("높이 내림" + k_messageData + "수신");
                    }
                    else if (m_LiveAutoFocus != null)
                    {
                        m_LiveAutoFocus.MaxAckDown = false;
                        m_LiveAutoFocus.ZDownAutoFocusCheck();
                        Console.WriteLine("높이 내림" + k_messageData + "수신, LiveFocus");
                    }
                    return;
                }

                // Switches on two-point decision and starts the 5 s checker if it is not already
                // running; it then answers "CMID" with this process id.
                if (k_messageId == MessageInfo.AutoFocusTwoPointDecision)
                {
                    App.IsTwoPointDecision = true;
                    if (m_DispatcherTimerForTwoPointChecker == null)
                    {
                        m_DispatcherTimerForTwoPointChecker = new DispatcherTimer();
                        m_DispatcherTimerForTwoPointChecker.Tick -= OnTwoPointCheckTimerTick;
                        m_DispatcherTimerForTwoPointChecker.Tick += OnTwoPointCheckTimerTick;
                        m_DispatcherTimerForTwoPointChecker.Interval = new TimeSpan(0, 0, 5);
                        m_DispatcherTimerForTwoPointChecker.Start();
                    }
                    Console.WriteLine("ATTQ수신 두점여부 지속 시작");
                    Thread.Sleep(10);
                    // The current process id goes back as the reply value, so the host can pass it
                    // in later and let the alive check match it.
                    SendToMagicartMessageCammct(MessageInfo.MyProcessID, (uint)Process.GetCurrentProcess().Id, 10);

                    // If the saved state says the camera was being monitored and no live view
                    // exists, monitoring resumes and frame output is allowed again.
                    if (App.CameraData.LastCameraMonitoring && m_LiveTopView == null)
                    {
                        SetLiveTopView();
                        m_CloseComplate = false;
                        Console.WriteLine("강제 재 시작으로 자동으로 카메라 다시 연결");
                    }
                    return;
                }

                // Ignored in scan-autofocus mode. Otherwise "100" turns two-point decision on and
                // any other value turns it off, and the choice is saved at once.
                if (k_messageId == MessageInfo.LiveFocusIsUse)
                {                    
                    if (m_IsScanAutofocus == false)
                    {
                        if (k_messageData == "100")
                            App.IsTwoPointDecision = true;
                        else
                            App.IsTwoPointDecision = false;
                        SaveFileJSON.SavePointFile();
                    }
                    Console.WriteLine("ATIS라이브 오토 포커스 사용 여부 설정, 판단 값  : "+ k_messageData);
                    return;
                }
                // Turns off two-point decision; stopping and dropping the timer lets a later
                // "ATTQ" create a fresh one.
                if (k_messageId == MessageInfo.AutoFocusTwoPointStop)
                {
                    App.IsTwoPointDecision = false;
                    if (m_DispatcherTimerForTwoPointChecker != null)
                    {
                        m_DispatcherTimerForTwoPointChecker.Stop();
                        m_DispatcherTimerForTwoPointChecker = null;
                    }
                    Console.WriteLine("ATTS수신 두점여부 지속 중지");
                    return;
                }

                // Checks over five frames whether the laser shows one point or two; the handler
                // answers "ATCA" 100 or 200. Without a live view, one is opened for the check,
                // and the handler releases it after answering.
                if (k_messageId == MessageInfo.AutoFocusControlTwoPoint)
                {
                    if (m_LiveTopView == null)
                    {
                        if (CheckViewEnableState() == false) return;
                        m_LiveTopView = new LiveTopView(App.RefeshDpi, 2, App.CameraData, false, true, null, true, false);
                        SetDispatchTimer(true);
                    }
                    m_LiveTopView.OneCheckTwoPointEvent -= OnTwoPointCheckEvent;
                    m_LiveTopView.OneCheckTwoPointEvent += OnTwoPointCheckEvent;
                    m_LiveTopView.OneCheckCountInit(true);
                    return;
                }

                // Opens the correction view only when none is open. The live camera and any other
                // dialog are released first, because they would otherwise compete for the device.
                if (k_messageId == MessageInfo.CorrectionViewRequest)
                {
                    if (m_CorrectionView == null)
                    {
                        ReleaseLiveView();
                        ReleaseView();
                        m_CorrectionView = new CorrectionView();
                        m_CorrectionView.CorrectionComplateEvent -= OnCorrectionComplateEvent;
                        m_CorrectionView.CorrectionComplateEvent += OnCorrectionComplateEvent;
                        m_CorrectionView.Show();
                        Console.WriteLine("CVRQ코랙션 뷰 시작");
                    }
                    return;
                }

                // Same pattern as the correction view, but for the top-view correction capture;
                // its close event only clears the field, and does not restart the live view.
                if (k_messageId == MessageInfo.CorrectionCaptureRequest)
                {
                    if (m_CorrectionTopView == null)
                    {
                        ReleaseLiveView();
                        ReleaseView();
                        m_CorrectionTopView = new CorrectionTopView();
                        m_CorrectionTopView.CloseViewEvent -= OnCorrectionTopViewSetCloseViewSetEvent;
                        m_CorrectionTopView.CloseViewEvent += OnCorrectionTopViewSetCloseViewSetEvent;
                        m_CorrectionTopView.Show();
                        Console.WriteLine("CVRQ코랙션 캡처 시작");
                    }
                    return;
                }

                // While autofocus owns the camera, top-view subview commands are ignored.
                if (k_messageId == MessageInfo.TopViewSubView)
                {
                    if (m_IsFocusing == true) return;

                    // "100" or "400" opens the subview without a size. "101" closes it and
                    // restores the live view. Any other value is parsed as "width,height";
                    // "640,480", for example, opens a sized subview of 640 by 480.
                    if (k_messageData == "100" || k_messageData == "400")   // 100 은 2020.06.30 이후 버전
                    {
                        if (m_TopViewSubView == null)
                        {
                            ReleaseLiveView();
                            ReleaseView();

                            m_TopViewSubView = new TopViewSubView(false, 0, 0);
                            m_TopViewSubView.CloseViewEvent -= OnTopViewCloseSetEvent;
                            m_TopViewSubView.CloseViewEvent += OnTopViewCloseSetEvent;
                            m_TopViewSubView.Show();

                        }
                    }
                    else if (k_messageData == "101")
                    {
                        // Closing and reopening run under the lock, so that the switch to the live
                        // view happens as one step.
                        lock (m_DataSynchronization)
                        {
                            if (m_TopViewSubView != null)
                            {
                                m_TopViewSubView.CloseView();
                                m_TopViewSubView = null;
                            }
                            Thread.Sleep(0);
                            // The live view comes back only if it was on before the subview took
                            // over.
                            if (m_IsConnectCameraModule)
                            {
                                SetLiveTopView();
                            }
                            
                        }
                    }
                    else if (m_TopViewSubView == null)
                    {
                        // Anything that does not split into exactly two parts is ignored. A part
                        // that fails to parse becomes 0 through `TryParse`, so "abc,480" gives
                        // width 0 and height 480.
                        string[] texts = k_messageData.Split(',');
                        if (texts.Length == 2)
                        {
                            int.TryParse(texts[0], out var width);
                            int.TryParse(texts[1], out var height);

                            lock (m_DataSynchronization)
                            {
                                ReleaseLiveView();
                                ReleaseView();

                                m_TopViewSubView = new TopViewSubView(true, width, height);
                                m_TopViewSubView.CloseViewEvent -= OnTopViewCloseSetEvent;
                                m_TopViewSubView.CloseViewEvent += OnTopViewCloseSetEvent;
                                m_TopViewSubView.Show();
                            }
                        }
                        
                    }
                    Console.WriteLine("TOPV보조 탑뷰 명령 번호 : " + k_messageData);
                    return;
                }

                // ReSharper disable once InvertIf
                if (k_messageId == MessageInfo.ZeroHeightMove)
                {
                    // On the host's "101" reply to a move-to-height request, the autofocus view's
                    // first-move and max-down flags are cleared.
                    if (k_messageData == "101")
                    {
                        if (m_LiveAutoFocus != null)
                        {
                            m_LiveAutoFocus.IsZMoveFirst = false;
                            m_LiveAutoFocus.MaxAckDown = false;
                        }
                        Console.WriteLine("ZHZM해당 높이 이동 응답");
                    }
                    return;
                }

                // "100" starts the live autofocus sequence and "102" stops it; other values do
                // nothing.
                if (k_messageId == MessageInfo.AutoLiveFocusStart)
                {
                    if (k_messageData == "100")
                    {
                        if (m_IsScanAutofocus == false)
                        {
                            // The order matters here. First the camera and dialogs are released
                            // and "RSCR" 90 is sent. Next the two-point prompt closes and the
                            // focus label appears, which sets `m_IsFocusing`. The autofocus view
                            // is then created, and only after that is the host asked to move to
                            // height 0.
                            ReleaseLiveView();
                            Thread.Sleep(15);
                            ReleaseView();
                            SendToMagicartMessageCammct(MessageInfo.RaserBrightControl, 90, 10);
                            App.IsTwoPointDecision = false;
                            if (m_TwoPointCheckMessageView != null)
                            {
                                m_TwoPointCheckMessageView.AutoFocusEvent -= OnAutoFocusEvent;
                                m_TwoPointCheckMessageView.Close();
                                m_TwoPointCheckMessageView = null;
                            }
                            SetFocusLabelStatus(true);
                            CreateAutoFocus(true, false);
                            Thread.Sleep(15);
                            // Sent after the view exists and its `MoveZEvent` is wired, so the
                            // host's height replies always have a handler.
                            SendToMagicartMessageCammct(MessageInfo.ZeroHeightMove, 0, 10);
                            Console.WriteLine("ATLS높이 0으로 요청 ");
                        }
                        return;
                    }
                    // Stops autofocus: the view is released, the live camera is restored if it was
                    // on, the label is cleared, and the host receives "ATRA" 102 after 500 ms.
                    if (k_messageData == "102")
                    {
                        if (m_LiveAutoFocus != null)
                        {
                            m_LiveAutoFocus.Release();
                            m_LiveAutoFocus = null;
                        }
                        Console.WriteLine("포커스 중지 요청 수신 및 응답");
                        if (m_IsConnectCameraModule && m_FlagOriginFocus == false)
                        {
                            SetLiveTopView();
                        }
                        
                        SetFocusLabelStatus(false);
                        SendToMagicartMessageCammct(MessageInfo.AutoFocusACK, 102, 500);

                    }
                    return;
                }

                // ReSharper disable once InvertIf
                if (k_messageId == MessageInfo.MagicArtAutoFocusRequest)
                {
                    // When the host itself requests autofocus, the busy flag is set at once and
                    // the host is asked to start it with "ATLS" 103. This happens only when no
                    // focus label is up and scan mode is off.
                    if (m_AutoFocusMessageLabels == null && m_IsScanAutofocus == false)
                    {
                        m_IsFocusing = true;
                        SendToMagicartMessageCammct(MessageInfo.AutoLiveFocusStart, 103, 1000);
                        Console.WriteLine("매직아트 오토포커싱 요청");
                    }
                    return;
                }

                // ReSharper disable once InvertIf
                if (k_messageId == MessageInfo.RotaryMode)
                {
                    // "100" enters scan-autofocus mode: two-point decision is disabled and any
                    // open two-point prompt is closed. Any other value leaves scan mode and
                    // re-enables two-point decision.
                    if (k_messageData == "100")
                    {
                        App.IsTwoPointDecision = false;
                        m_IsScanAutofocus = true;
                        if (m_TwoPointCheckMessageView != null)
                        {
                            m_TwoPointCheckMessageView.AutoFocusEvent -= OnAutoFocusEvent;
                            m_TwoPointCheckMessageView.Close();
                            m_TwoPointCheckMessageView = null;
                        }
                    }
                    else
                    {
                        App.IsTwoPointDecision = true;
                        m_IsScanAutofocus = false;
                    }
                    return;
                }

                // Opens the fine-correction selector only once. Its close event restarts the live
                // view, and its calibration-autofocus event asks the host for "COMM" 401.
                if (k_messageId == MessageInfo.FineCorrection)
                {
                    if (k_messageData == "100")
                    {
                        if (m_SelectCorrection == null)
                        {
                            ReleaseLiveView();
                            m_SelectCorrection = new SelectFineCorrectionView();
                            m_SelectCorrection.SelectCorrectionCloseEvent -= OnSelectCorrectionCloseEvent;
                            m_SelectCorrection.SelectCorrectionCloseEvent += OnSelectCorrectionCloseEvent;
                            m_SelectCorrection.AutoFocusCalibrationEvent -= OnCalibrationAutoFocusEvent;
                            m_SelectCorrection.AutoFocusCalibrationEvent += OnCalibrationAutoFocusEvent;
                            m_SelectCorrection.Show();
                        }
                    }
                    return;
                }

                // ReSharper disable once InvertIf
                if (k_messageId == MessageInfo.CommonCommand)
                {
                    // All "COMM" sub-codes are ignored while origin focus is flagged.
                    if (m_FlagOriginFocus) return;
                    // Starts live monitoring only if DirectShow lists at least one video input
                    // device; otherwise a warning is shown and nothing changes.
                    if (k_messageData == "100")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        int count = 0;
                        foreach (var device in DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice))
                        {
                            count++;
                        }
                        if (count == 0)
                        {
                            MessageBox.Show(App.Localization.NoCameraConnect, App.Localization.Warning);
                            return;
                        }
                        Console.WriteLine("COMM");
                        SetLiveTopView();
                        // The monitoring state is saved, so that an "ATTQ" after a restart can
                        // resume the camera without another request.
                        App.CameraData.LastCameraMonitoring = true;
                        SaveFileJSON.SavePointFile();
                        return;
                    }
                    // Pushes one frame immediately, outside the timer period.
                    if (k_messageData == "101")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        if (m_LiveTopView != null)
                        {
                            TopViewDataSendToMagicart(true);
                            Console.WriteLine("101번 수신 데이터 전송");
                        }
                        return;
                    }
                    // Stops live monitoring and saves that it is off; here
                    // `m_IsConnectCameraModule` is cleared as well, so dialogs closed later do not
                    // restart the camera.
                    if (k_messageData == "102")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        if (m_LiveTopView != null)
                        {
                            Console.WriteLine(" 102번 수신 카메라 작동 중지");
                            SetDispatchTimer(false);
                            m_LiveTopView.Release();
                            m_LiveTopView = null;
                            m_IsConnectCameraModule = false;
                            App.CameraData.LastCameraMonitoring = false;
                            SaveFileJSON.SavePointFile();
                        }
                        return;
                    }
                    if (k_messageData == "200")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        // Opens the refresh-period dialog with the current period; its event
                        // updates the timer interval.
                        if ((m_RefreshPeriodView == null) && (m_DialogGuard == 0))
                        {
                            m_DialogGuard++;
                            ReleaseLiveView();
                            Console.WriteLine(" 200번 수신 리프레시 설정");
                            m_RefreshPeriodView = new RefreshPeriodView(App.CameraData.CameraPeriod);
                            m_RefreshPeriodView.RefreshPeriodEvent -= OnRefreshPeriodUpdateTimerEvent;
                            m_RefreshPeriodView.RefreshPeriodEvent += OnRefreshPeriodUpdateTimerEvent;
                            m_RefreshPeriodView.Show();
                        }
                        return;
                    }

                    // Opens camera selection. The camera and any dialog are released first, so the
                    // selection view can open devices itself.
                    if (k_messageData == "201")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        if (m_CameraSelectionView == null && (m_DialogGuard == 0))
                        {
                            m_DialogGuard++;
                            ReleaseLiveView();
                            Console.WriteLine(" 201번 카메라변경 설정");
                            System.GC.Collect();
                            ReleaseView();
                            m_CameraSelectionView = new CameraSelectionView();
                            m_CameraSelectionView.CameraSelectionEvent -= OnCameraSelectionEvent;
                            m_CameraSelectionView.CameraSelectionEvent += OnCameraSelectionEvent;
                            m_CameraSelectionView.Show();
                        }
                        return;
                    }
                    // Opens the brightness and gamma dialog; its event saves the values and may
                    // push the dialog's last frame.
                    if (k_messageData == "202")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        if ((m_SettingImageView == null) && (m_DialogGuard == 0))
                        {
                            m_DialogGuard++;
                            ReleaseLiveView();
                            Console.WriteLine(" 202번 밝기 설정");
                            ReleaseView();
                            m_SettingImageView = new SettingImageView();
                            m_SettingImageView.SetImageBrightEvent -= OnSetImageBrightEvent;
                            m_SettingImageView.SetImageBrightEvent += OnSetImageBrightEvent;
                            m_SettingImageView.Show();
                        }
                        return;
                    }
                    // Opens the territory-size dialog; its apply event clears the guard and
                    // restarts the live view.
                    if (k_messageData == "203")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        if ((m_TerritorySizeView == null) && (m_DialogGuard == 0))
                        {
                            m_DialogGuard++;
                            ReleaseLiveView();
                            Console.WriteLine(" 203번 영역 설정");
                            m_TerritorySizeView = new TerritorySizeView();
                            m_TerritorySizeView.SetApplayTerritoryEvent -= OnTerritorySizeSetApplayEvent;
                            m_TerritorySizeView.SetApplayTerritoryEvent += OnTerritorySizeSetApplayEvent;
                            m_TerritorySizeView.Show();
                        }
                        return;
                    }
                    // Calibration needs the camera to itself, so the live view is released and
                    // `m_IsConnectCameraModule` cleared before the dialog opens.
                    if (k_messageData == "400")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        if ((m_CalibrationView == null) && (m_DialogGuard == 0))
                        {
                            if (m_LiveTopView != null)
                            {
                                SetDispatchTimer(false);
                                m_LiveTopView.Release();
                                m_LiveTopView = null;
                                m_IsConnectCameraModule = false;
                            }
                            m_DialogGuard++;
                            ReleaseLiveView();
                            ReleaseView();
                            // `k_isPost` tells the calibration view whether the command came by
                            // window message (true) or by TCP (false).
                            m_CalibrationView = new CalibrationView(k_isPost);
                            m_CalibrationView.CalibrationComplateEvent -=
                                OnCalibrationSetCalibrationComplateEvent;
                            m_CalibrationView.CalibrationComplateEvent += OnCalibrationSetCalibrationComplateEvent;
                            m_CalibrationView.Show();

                        }
                        return;
                    }
                    // Marking Tool Path
                    if (k_messageData == "404")
                    {
                        if (m_IsFocusing == true)
                        {
                            return;
                        }
                        // Builds the marking tool path; its completion event writes the result to
                        // a temp file and notifies the host.
                        if (m_MakeToolPath == null && (m_DialogGuard == 0))
                        {
                            m_DialogGuard++;
                            m_MakeToolPath = new MakeToolPath();
                            m_MakeToolPath.MakeToolPathEvent -= OnMakeToolPathEvent;
                            m_MakeToolPath.MakeToolPathEvent += OnMakeToolPathEvent;
                            m_MakeToolPath.GetMakeMarkingToolPath();
                        }
                    }

                    // Creates the camera-calibration object once, with the arguments 9 and 6; its
                    // completion event stores and saves the matrix and coefficients.
                    if (k_messageData == "500")
                    {
                        if (m_CameraCalibration == null)
                        {
                            m_CameraCalibration = new CameraCalibration(9, 6);
                            m_CameraCalibration.CalibrationComplateEvet -=
                                OnCalibrationEventArgsCalibrationComplateEvet;
                            m_CameraCalibration.CalibrationComplateEvet +=
                                OnCalibrationEventArgsCalibrationComplateEvet;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion


        #region Window Event

        /// <summary>
        /// OnSourceInitialized 이벤트에서 메시지를 처리할 창이 생성되었으므로 메시지를 처리할 hwnd를 가져올 수 있다
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle exists only from this point on, so the message is registered and
            // the filter attached here rather than in the constructor.
            base.OnSourceInitialized(e);

            // Event Procedure를 위한 Handle 참조, 없으면 메시지 처리 안함!!
            m_hWnd = new WindowInteropHelper(this).Handle;

            // 공유 메시지를 등록 한다. 이 시점이 가장 안전한 위치
            m_nUserMessage = RegisterWindowMessage(MessageInfo.HandleMessageName);

            // Win32 메시지를 후킹 하기 위한 HooK 추가
            ComponentDispatcher.ThreadFilterMessage += new ThreadMessageEventHandler(ComponentDispatcher_ThreadFilterMessage);
        }

        #endregion

        #region TCP_READ

        /// <summary>
        /// TCP reads arrive off the UI thread, so they are marshalled onto the dispatcher; unlike
        /// window messages, they bypass the 200 ms gate.
        /// </summary>
        private void TcpConnection_ReadMessageEvent(object sender, TcpReadDataEventArgs e)
        {
            string messageId = e.wParam;
            string messageData = e.lParam;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                DecisionMessage(messageId, messageData, false);
            }));
        }

        #endregion

        #region WINDOW_MASSAGE_READ

        private void ComponentDispatcher_ThreadFilterMessage(ref System.Windows.Interop.MSG msg, ref bool handled)
        {
            // 등록된 메시지가 도착했는지 체크 한다.
            if (msg.message == m_nUserMessage)
            {
                // `wParam` carries the command id, which `DataConvert` turns into text; `lParam`
                // is used as a number and becomes its decimal string, so 100 becomes "100".
                string messageId = DataConvert.ConvertUintToString((uint)(int)msg.wParam);
                String messageData = msg.lParam.ToString();

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // While the gate thread exists, further window messages are dropped. Each
                    // accepted message starts a new 200 ms gate.
                    if (m_MessageGateThread == null)
                    {
                        DecisionMessage(messageId, messageData, true);
                        StartMessageGateThread();
                    }
                }));
            }
        }

        #endregion


        #region AUTOFOCUS_EVENT

        /// <summary>
        /// Asks the host for "COMM" 401 when the fine-correction selector requests a calibration
        /// autofocus.
        /// </summary>
        private void OnCalibrationAutoFocusEvent(object sender, EventArgs e)
        {
            SendToMagicartMessageCammct(MessageInfo.CommonCommand, 401, 10);
        }



        /// <summary>
        /// Shows the focus-point notice if needed and starts a scan autofocus; same steps as
        /// "ATCQ", but without the guard checks.
        /// </summary>
        private void SetCalibrationFocusPoint()
        {
            if (m_CalibrationFocusPointMessage == null)
            {
                m_CalibrationFocusPointMessage = new CalibrationFocusPointMessage();
                m_CalibrationFocusPointMessage.Show();
            }

            CreateScanAutofocus(true);
        }

        #endregion



        #region VIEW_CLOSE_SECTION

        /// <summary>
        /// 초점 보정 닫기
        /// </summary>
        private void OnSelectCorrectionCloseEvent(object sender, EventArgs e)
        {
            // Detaches the close handler before closing, so the close cannot fire it again, then
            // restores the live camera if it was on.
            if (m_SelectCorrection != null)
            {
                m_SelectCorrection.SelectCorrectionCloseEvent -= OnSelectCorrectionCloseEvent;
                m_SelectCorrection.Close();
                m_SelectCorrection = null;
                if (m_IsConnectCameraModule && m_FlagOriginFocus == false)
                {
                    SetLiveTopView();
                }
            }
        }
        /// <summary>
        /// 뷰 끄기
        /// </summary>
        private void ReleaseView()
        {
            // Only the first open dialog in this order is released, because the chain uses `else
            // if`. The guard is reset in every case, even when nothing was open.
            if (m_SettingImageView != null)
            {
                m_SettingImageView.Release();
                m_SettingImageView.Close();
                m_SettingImageView = null;
            }
            else if (m_CalibrationView != null)
            {
                m_CalibrationView.Release();
                m_CalibrationView.Close();
                m_CalibrationView = null;
            }
            else if (m_CameraSelectionView != null)
            {
                m_CameraSelectionView.CameraRelease();
                m_CameraSelectionView.Close();
                m_CameraSelectionView = null;
            }
            else if (m_CorrectionView != null)
            {
                m_CorrectionView.Release();
                m_CorrectionView.Close();
                m_CorrectionView = null;
            }
            else if (m_CorrectionTopView != null)
            {
                m_CorrectionTopView.Release();
                m_CorrectionTopView.Close();
                m_CorrectionTopView = null;
            }
            else if (m_TopViewSubView != null)
            {
                m_TopViewSubView.Release();
                m_TopViewSubView.Close();
                m_TopViewSubView = null;
            }

            m_DialogGuard = 0;
        }

        /// <summary>
        /// 보조 탑뷰 닫기
        /// </summary>
        private void OnTopViewCloseSetEvent(object sender, EventArgs e)
        {
            // The subview has already closed itself, so only the field is cleared. The live camera
            // then restarts if it was on.
            m_TopViewSubView = null;
            Thread.Sleep(0);
            if (m_IsConnectCameraModule)
            {
                SetLiveTopView();
            }
        }

        /// <summary>
        /// The sender's text is parsed as a button number and sent as "RSCR" after a 10 ms pause.
        /// </summary>
        private void OnAutoCalibrationTopSetEvent(object sender, EventArgs e)
        {
            int btnNumber = int.Parse(sender.ToString());
            Thread.Sleep(10);
            TopViewButton(btnNumber);
        }


        private void OnCorrectionTopViewSetCloseViewSetEvent(object sender, EventArgs e)
        {
            m_CorrectionTopView = null;
        }


        private void OnCorrectionComplateEvent(object sender, EventArgs e)
        {
            m_CorrectionView = null;
        }
        #endregion


        #region VIEW_CANCLE

        /// <summary>
        /// 두점 판단 타이머
        /// </summary>
        private void OnTwoPointCheckTimerTick(object sender, EventArgs e)
        {
            // Every 5 s, the two-point prompt is toggled, but only when live view is on, two-point
            // decision is enabled and the live view reports two points.
            if (m_LiveTopView != null && App.IsTwoPointDecision && m_LiveTopView.IsTwoPointCheck)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ToggleTwoPointCheckMessage));
            }
        }

        /// <summary>
        /// 두점 판단
        /// </summary>
        private void ToggleTwoPointCheckMessage()
        {
            // The first call shows the prompt and the next call closes it, so the prompt
            // alternates on successive ticks while the condition holds.
            if (m_TwoPointCheckMessageView == null)
            {
                m_TwoPointCheckMessageView = new TwoPointCheckMessageView();
                m_TwoPointCheckMessageView.AutoFocusEvent -= OnAutoFocusEvent;
                m_TwoPointCheckMessageView.AutoFocusEvent += OnAutoFocusEvent;
                m_TwoPointCheckMessageView.Show();
                return;
            }
            m_TwoPointCheckMessageView.AutoFocusEvent -= OnAutoFocusEvent;
            m_TwoPointCheckMessageView.Close();
            m_TwoPointCheckMessageView = null;
        }
        /// <summary>
        /// 높이 올리는 신호+ 원본 확보함
        /// </summary>
        private void OnAutoFocusEvent(object sender, EventArgs e)
        {
            // Only with the live camera on does the prompt's autofocus button ask the host to
            // start autofocus with "ATLS" 103.
            if (m_LiveTopView != null)
            {
                SendToMagicartMessageCammct(MessageInfo.AutoLiveFocusStart, 103, 1000);
                Console.WriteLine("두점 판단 오토포커싱 요청");
            }
        }

        private void OnTwoPointCheckEvent(object sender, OneCheckResultArgs e)
        {
            // The result goes to the host as "ATCA", with 200 for two points and 100 otherwise.
            if (e.IsTwoPoint)
            {
                SendToMagicartMessageCammct(MessageInfo.AutoFocusControlTwoPointACK, 200, 10);
            }
            else
            {
                SendToMagicartMessageCammct(MessageInfo.AutoFocusControlTwoPointACK, 100, 10);
            }
            // When `IsRun` is set, the live view is released after the result; otherwise it stays
            // and only stops reporting to this handler.
            if (e.IsRun)
            {
                if (m_LiveTopView != null)
                {
                    m_LiveTopView.OneCheckCountInit(false);
                    m_LiveTopView.Release();
                    m_LiveTopView = null;
                }
            }
            else
            {
                if (m_LiveTopView != null)
                {
                    m_LiveTopView.OneCheckCountInit(false);
                    m_LiveTopView.OneCheckTwoPointEvent -= OnTwoPointCheckEvent;
                }
            }
            Console.WriteLine("ATTQ결과 리턴 완료 " + e.IsTwoPoint.ToString());

        }



        /// <summary>
        /// 레이저 스캔
        /// </summary>
        private void CreateScanAutofocus(bool k_isCalibration)
        {
            // Each call replaces `m_LiveScanRedView` with a new view; `OnAutoFocusCompleteEvent`
            // releases it and sets it to null.
            m_LiveScanRedView = new LiveScanRedView(App.RefeshDpi, k_isCalibration);
            m_LiveScanRedView.AutoFocusStartFlag = false;
            m_LiveScanRedView.FocusComplateEvent -= OnAutoFocusCompleteEvent;
            m_LiveScanRedView.FocusComplateEvent += OnAutoFocusCompleteEvent;

            m_LiveScanRedView.MoveZEvent -= OnReflashZCommandAutoFocusEvent;
            m_LiveScanRedView.MoveZEvent += OnReflashZCommandAutoFocusEvent;

            m_LiveScanRedView.SendLaserHandleEvent -= OnSendLaserValueEvent;
            m_LiveScanRedView.SendLaserHandleEvent += OnSendLaserValueEvent;
        }


        /// <summary>
        /// 사후 
        /// </summary>
        private void CreateAutoFocus(bool k_isStart, bool k_isMaxCal)
        {
            // Does nothing if an autofocus view already exists, so repeated starts reuse the
            // current one.
            if (m_LiveAutoFocus == null)
            {
                m_LiveAutoFocus = new LiveAutoFocus(App.RefeshDpi, k_isStart, k_isMaxCal);
                m_LiveAutoFocus.IsFirstContect = true;
                m_LiveAutoFocus.MoveZEvent -= OnMoveZEventArgsEvent;
                m_LiveAutoFocus.MoveZEvent += OnMoveZEventArgsEvent;

                m_LiveAutoFocus.FocusComplateEvent -= OnCompleteLiveAutofocusEvent;
                m_LiveAutoFocus.FocusComplateEvent += OnCompleteLiveAutofocusEvent;

                m_LiveAutoFocus.SendLaserHandleEvent -= OnSendLaserHandelEvent;
                m_LiveAutoFocus.SendLaserHandleEvent += OnSendLaserHandelEvent;

                m_LiveAutoFocus.SendFirstCheckEvent -= FirstCheckTransitions;
                m_LiveAutoFocus.SendFirstCheckEvent += FirstCheckTransitions;

                m_LiveAutoFocus.SendMaxFirstCheckEvent -= MaxFirstCheckTransitions;
                m_LiveAutoFocus.SendMaxFirstCheckEvent += MaxFirstCheckTransitions;


                m_LiveAutoFocus.SendProgressEvent -= OnSendProgressMassgeEvent;
                m_LiveAutoFocus.SendProgressEvent += OnSendProgressMassgeEvent;
            }
        }


        /// <summary>
        /// The sender's text is sent as the "PROG" value; a non-numeric sender makes `uint.Parse`
        /// throw.
        /// </summary>
        private void OnSendProgressMassgeEvent(object sender, EventArgs e)
        {
            uint value = uint.Parse(sender.ToString());
            SendToMagicartMessageCammct(MessageInfo.FocusProgress, value, 500);
        }


        /// <summary>
        /// 위치 처음 값 체크
        /// </summary>
        private void MaxFirstCheckTransitions(object sender, MoveZEventArgs e)
        {
            // Always sends a downward move by `e.ZHeight`, whatever the direction in the event.
            // The first-contact flag is cleared only when the event itself is marked downward.
            ZCommandAutoFocus(m_LiveAutoFocus, e.ZHeight, false);
            if (e.IsUp == false)
            {
                m_LiveAutoFocus.IsFirstContect = false;
            }
        }

        /// <summary>
        /// Forwards the scan view's laser value to the host as "RSCR".
        /// </summary>
        private void OnSendLaserValueEvent(object sender, EventArgs e)
        {
            int value = int.Parse(sender.ToString());
            TopViewButton(value);
        }

        /// <summary>
        ///  스캔 포커스 위치
        /// </summary>
        private void OnReflashZCommandAutoFocusEvent(object sender, MoveZEventArgs e)
        {
            // Height requests from the scan view keep the direction the view asked for.
            ZCommandAutoFocus(m_LiveScanRedView, e.ZHeight, e.IsUp);
        }

        /// <summary>
        /// 스캔 포커스 완료
        /// </summary>
        private void OnAutoFocusCompleteEvent(object sender, EventArgs e)
        {
            // The guard is cleared first, so that a new "ATCQ" is accepted even if the view is
            // already gone.
            m_DialogGuard = 0;
            if (m_LiveScanRedView != null)
            {
                m_LiveScanRedView.AutoFocusComplate();
                m_LiveScanRedView.Release();
                m_LiveScanRedView = null;
                Thread.Sleep(100);
            }

            // The sender's text chooses the reply: "Fail" shows a manual-focus notice on its own
            // thread and sends "ATRA" 101. Any other text is itself sent to the host as the
            // command id, with value 101.
            if (sender != null)
            {

                string resultText = sender.ToString();
                if (resultText == MessageInfo.AutoFocusFail)
                {
                    ShowMessageScanAutoFoucs();
                    SendToMagicartMessageCammct(MessageInfo.AutoFocusACK, 101, 10);
                    Console.WriteLine("오토포커싱 실패");
                }
                else
                {
                    SendToMagicartMessageCammct(resultText, 101, 10);
                    Console.WriteLine("오토포커싱 완료");
                }

                // The focus-point notice is closed through the dispatcher, because this handler
                // may run off the UI thread.
                if (m_CalibrationFocusPointMessage != null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { CloseCalibrationFocusPointMessage(); }));
                }

                if (m_IsConnectCameraModule)
                {
                    SetLiveTopView();
                }
            }
        }

        /// <summary>
        /// 포커스 포인트 메시지 닫기
        /// </summary>
        private void CloseCalibrationFocusPointMessage()
        {
            m_CalibrationFocusPointMessage.Close();
            Thread.Sleep(10);
            m_CalibrationFocusPointMessage = null;
        }


        /// <summary>
        /// The message box runs on a new thread, so this handler and the UI thread are not blocked
        /// waiting for the user.
        /// </summary>
        private void ShowMessageScanAutoFoucs()
        {
            Thread thread = new Thread(ShowMessageScanAutoFoucsThread);
            thread.Start();
        }

        private void ShowMessageScanAutoFoucsThread()
        {
            MessageBox.Show(App.Localization.NotAutoFocusManualFocus);
        }

        /// <summary>
        /// 실패 및 + 원본확보        
        /// </summary>
        private void FirstCheckTransitions(object sender, MoveZEventArgs e)
        {
            // An upward first check moves up by `ZHeight` plus 150; with `ZHeight` 300 the request
            // is "ZRUP" 450. A downward one moves up by a fixed 120.
            if (e.IsUp)
            {
                ZCommandAutoFocus(m_LiveAutoFocus, (e.ZHeight + 150), true);
            }
            else
            {
                ZCommandAutoFocus(m_LiveAutoFocus, 120, true);
            }
            Console.WriteLine("높이를 올리고  isFisrstContect를 false로 변경");
            m_LiveAutoFocus.IsFirstContect = false;
        }

        /// <summary>
        /// The sender's text is parsed as the laser value and sent as "RSCR" after a 300 ms pause.
        /// </summary>
        private void OnSendLaserHandelEvent(object sender, EventArgs e)
        {
            uint value = uint.Parse(sender.ToString());
            Thread.Sleep(300);
            TopViewButtonShot(value);
        }


        /// <summary>
        /// 오토포커싱 완료
        /// </summary>
        private void OnCompleteLiveAutofocusEvent(object sender, EventArgs e)
        {
            // With origin focus flagged, the view is kept and told it has finished. Otherwise it
            // is released after a 300 ms pause and the field cleared.
            if (m_LiveAutoFocus != null)
            {
                if (m_FlagOriginFocus)
                {
                    m_LiveAutoFocus.AutoFocusComplate();
                }
                else
                {
                    Thread.Sleep(300);
                    m_LiveAutoFocus.Release();
                    m_LiveAutoFocus = null;
                }                
            }

            SetFocusLabelStatus(false);
            string resultText = sender.ToString();

            // "ATRA" 101 always goes out. A "Fail" sender also shows a warning; with origin focus
            // flagged, the sender's text is sent as a command as well.
            SendToMagicartMessageCammct(MessageInfo.AutoFocusACK, 101, 10);

            if (sender is string && sender.ToString() == MessageInfo.AutoFocusFail)
            {
                FocusFail();
            }
            else if(m_FlagOriginFocus)
            {
                SendToMagicartMessageCammct(resultText, 101, 1000);
            }


            // The live camera restarts and two-point decision turns back on only when monitoring
            // was on before.
            if (m_IsConnectCameraModule && m_FlagOriginFocus == false)
            {
                Console.WriteLine("포커스완료");
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { OriginFocusAndOriginVision(); }));
            }
        }

        /// <summary>
        /// The warning opens on its own thread and uses `DefaultDesktopOnly`, so it shows without
        /// an owner window and without blocking the caller.
        /// </summary>
        private void FocusFail()
        {
            Thread thread = new Thread(FocusFailThread);
            thread.Start();
        }

        private void FocusFailThread()
        {
           MessageBox.Show(App.Localization.NotAutoFocusManualFocus, App.Localization.Warning, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// 오토포커싱 값 이동
        /// </summary>
        private void OnMoveZEventArgsEvent(object sender, MoveZEventArgs e)
        {
            ZCommandAutoFocus(m_LiveAutoFocus, e.ZHeight, e.IsUp);
        }

        /// <summary>
        /// `k_distance` is sent as a whole number, while the focus view's `ZHeight` records a tenth
        /// of it. For example, 1255.7 gives "ZRUP" or "ZRWN" 1255 and `ZHeight` 125.
        /// </summary>
        private void ZCommandAutoFocus(object focusObj, float k_distance, bool k_isPlus)
        {
            UInt32 distance = (uint)k_distance;
            
            if (focusObj is LiveAutoFocus)
            {
                ((LiveAutoFocus)focusObj).ZHeight = (int)(k_distance / 10);
            }
            else if (focusObj is LiveScanRedView)
            {
                ((LiveScanRedView)focusObj).ZHeight = (int)(k_distance / 10);
            }

            // `k_isPlus` chooses the direction: false sends "ZRWN" and true sends "ZRUP", each
            // after a 500 ms wait in window-message mode.
            if (k_isPlus == false) // 아래
            {
                SendToMagicartMessageCammct(MessageInfo.ZDownCommandWParam, distance, 500);
            }
            else    //위
            {
                SendToMagicartMessageCammct(MessageInfo.ZUpCommandWParam, distance, 500);
            }
        }


        /// <summary>
        /// 해상도 보정 뷰 닫기
        /// </summary>
        private void OnTerritorySizeSetApplayEvent(object sender, EventArgs e)
        {
            // Clears the guard and the field, then restores the live camera if it was on.
            m_DialogGuard = 0;
            m_TerritorySizeView = null;
            if (m_IsConnectCameraModule)
            {
                SetLiveTopView();
            }
        }


        /// <summary>
        /// 캘리브레이션 끝남 보냄
        /// </summary>
        private void OnMakeToolPathEvent(object sender, EventArgs e)
        {
            // The tool path's text is written to a fixed file name in the user temp folder, and
            // the host is then notified to read it.
            string toolpath = sender.ToString();
            string tempPath = Path.GetTempPath() + "CameraRequestToolpath.tmp";
            m_TempDataSavePath = tempPath;
            File.WriteAllText(tempPath, toolpath);
            // Notification runs on a separate thread, which sends "COMM" 405 once the temp file is
            // seen to exist.
            StartToolpathNotifyThread();
            m_DialogGuard = 0;
            m_MakeToolPath = null;
        }

        private void StartToolpathNotifyThread()
        {
            m_IsWaitingToolpathFile = true;
            Thread thread = new Thread(SendToMagicartMessageMaketoolpath);
            thread.Start();
        }

        private void SendToMagicartMessageMaketoolpath()
        {
            // The loop repeats with no pause until the file exists.
            while (m_IsWaitingToolpathFile)
            {
                if (File.Exists(m_TempDataSavePath))
                {
                    SendToMagicartMessageCammct(MessageInfo.CommonCommand, 405, 10);
                    m_IsWaitingToolpathFile = false;
                    return;
                }
            }
        }


        private void StartMessageGateThread()
        {
            // A background thread, so the 200 ms gate never keeps the process alive.
            m_MessageGateThread = new Thread(MessageGateThread);
            m_MessageGateThread.IsBackground = true;
            m_MessageGateThread.Start();
        }

        private void MessageGateThread()
        {
            // After 200 ms the field is cleared, and window messages are accepted again.
            Thread.Sleep(200);
            m_MessageGateThread = null;
        }
        #endregion

        #region CAMMERA_MODULE_METHOD






        /// <summary>
        /// 카메라 모듈 타이머
        /// </summary>
        private void SetLiveTopView()
        {
            // Starts live monitoring only when it is not already running and no dialog holds the
            // camera.
            if (m_LiveTopView == null)
            {
                if (CheckViewEnableState() == false) return;

                // With fewer than 4 saved calibration points, a calibration prompt is shown in
                // place of the live view. While a prompt is already referenced, this check is
                // skipped and the live view starts.
                if (App.CameraData.SavePoint.Count < 4 && m_MessageBoxCalibration == null)//Calibration
                {
                    m_MessageBoxCalibration = new MessageBoxCalibration();
                    m_MessageBoxCalibration.MessageBoxBtnEvent -= OnMessageBoxBtnClickEvent;
                    m_MessageBoxCalibration.MessageBoxBtnEvent += OnMessageBoxBtnClickEvent;
                    m_MessageBoxCalibration.Show();
                    return;
                }

                m_IsConnectCameraModule = true;
                Console.WriteLine("100번 수신 카메라 모듈 시작(Auto)");
                // Reset, so that this new live view sends its first large frame once.
                m_FirstOneSend = 0;
                m_LiveTopView = new LiveTopView(App.RefeshDpi, 2, App.CameraData, false, false, null, true, false);

                m_LiveTopView.FirstDataSendEvent -= OnSendFirstImageFrameEvent;
                m_LiveTopView.FirstDataSendEvent += OnSendFirstImageFrameEvent;
                m_LiveTopView.KillPowerCameraEvent -= OnKillPowerCameraEvent;
                m_LiveTopView.KillPowerCameraEvent += OnKillPowerCameraEvent;

                // Periodic pushes begin only after both event handlers are attached.
                SetDispatchTimer(true);
            }
        }

        /// <summary>
        /// 뷰 체크
        /// </summary>        
        private bool CheckViewEnableState()
        {
            // Returns false while any dialog that uses the camera is open; opening the live view
            // then would compete for the device.
            if (m_SettingImageView != null)
            {
                return false;
            }
            if (m_CalibrationView != null)
            {
                return false;
            }
            if (m_CameraSelectionView != null)
            {
                return false;
            }
            if (m_CorrectionView != null)
            {
                return false;
            }
            if (m_CorrectionTopView != null)
            {
                return false;
            }
            if (m_TopViewSubView != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 전원 껏을 때 카메라 연결 끊기
        /// </summary>
        private void OnKillPowerCameraEvent(object sender, EventArgs e)
        {
            // On power-off the camera is released and periodic output suppressed. "CMOF" is posted
            // by window message directly, even in TCP mode.
            if (m_LiveTopView != null)
            {
                SetDispatchTimer(false);
                m_LiveTopView.Release();
                m_LiveTopView = null;
                m_IsConnectCameraModule = false;
                Thread.Sleep(10);
                PostMessage((IntPtr)HWND_BROADCAST, m_nUserMessage, DataConvert.ConvertStringToUint(MessageInfo.PowerOff), 100);
                m_CloseComplate = true;
                Console.WriteLine("전원 OFF 카메라 모듈 종료 후 매직아트 메시지 전송");
            }
        }

        /// <summary>
        /// Counts first-frame sends for the current live view; only the transition from 0 matters.
        /// </summary>
        private int m_FirstOneSend = 0;
        private void OnSendFirstImageFrameEvent(object sender, EventArgs e)
        {
            // The sender is the frame `Mat`; it is encoded as PNG on the dispatcher thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                byte[] frameData = ((Mat)sender).ToBytes(".png");

                // Frames encoding to 10000 bytes or less are skipped. The first larger one is
                // sent, the handler detaches, and later first-frame events are ignored.
                if (frameData.Length > 10000 && m_FirstOneSend == 0)
                {
                    m_FirstOneSend++;
                    if (m_LiveTopView != null)
                        m_LiveTopView.FirstDataSendEvent -= OnSendFirstImageFrameEvent;
                    SendRawDataToMagicart(frameData, MessageInfo.MemoryMapName);
                    Console.WriteLine("첫 데이터 보냄");
                }
            }));
        }
        /// <summary>
        /// 라이브 카메라 해제
        /// </summary>
        private void ReleaseLiveView()
        {
            // Does nothing unless monitoring is on. `m_IsConnectCameraModule` stays true, so
            // dialog close handlers know to restart the camera.
            if (m_IsConnectCameraModule)
            {
                SetDispatchTimer(false);
                if (m_LiveTopView != null)
                {
                    m_LiveTopView.Release();
                    m_LiveTopView = null;
                }
            }
        }
        /// <summary>
        /// 카메라 선택
        /// </summary>
        private void OnCameraSelectionEvent(object sender, EventArgs e)
        {
            // A returned value of 999 keeps the saved index; any other value becomes the new
            // camera index and is saved.
            m_DialogGuard = 0;
            m_CameraSelectionView = null;
            int index = int.Parse(sender.ToString());
            Thread.Sleep(0);
            if (index != 999)
            {
                App.CameraData.CameraIndex = index;
                SaveFileJSON.SavePointFile();
            }
            if (m_IsConnectCameraModule)
                SetLiveTopView();
        }

        /// <summary>
        /// 리프레시 주기 설정
        /// </summary>
        private void OnRefreshPeriodUpdateTimerEvent(object sender, EventArgs e)
        {
            // 999 keeps the saved period. The timer interval is updated only while monitoring is
            // on; otherwise the new period takes effect at the next start through the saved data.
            m_DialogGuard = 0;
            int period = int.Parse(sender.ToString());
            if (period != 999)
            {
                App.CameraData.CameraPeriod = period;
                SaveFileJSON.SavePointFile();
            }
            m_RefreshPeriodView = null;
            if (m_IsConnectCameraModule && m_DispatcherTimer != null)
            {
                m_DispatcherTimer.Interval = new TimeSpan(0, 0, App.CameraData.CameraPeriod);
                Console.WriteLine("주기변경");
                SetLiveTopView();
            }

        }

        /// <summary>
        /// 캘리브레이션 
        /// </summary>
        private void OnCalibrationSetCalibrationComplateEvent(object sender, EventArgs e)
        {
            m_DialogGuard = 0;
            m_CalibrationView = null;
            int responNumber;
            // Only the codes 401, 402 and 403 are passed on to the host as a "COMM" reply; other
            // or non-numeric results send nothing.
            if (sender != null && int.TryParse(sender.ToString(), out responNumber))
            {
                if (responNumber == 403 || responNumber == 402 || responNumber == 401)
                {
                    SendToMagicartMessageCammct(MessageInfo.CommonCommand, (uint)responNumber, 10);
                }
            }
            if (m_IsConnectCameraModule)
            {
                Console.WriteLine("켈완료");
                SetLiveTopView();
            }
        }



        #region MESSAGEBOX_BUTTON_EVENT

        /// <summary>
        /// The calibration prompt has been answered, so the guard is released and a later
        /// `SetLiveTopView` may create a new prompt.
        /// </summary>
        private void OnMessageBoxBtnClickEvent(object sender, EventArgs e)
        {
            m_DialogGuard = 0;
            m_MessageBoxCalibration = null;
        }

        #endregion


        private void OnSetImageBrightEvent(object sender, SaveCameraSetEventArgs e)
        {
            m_DialogGuard = 0;
            try
            {
                // A brightness of 999 saves nothing. Otherwise brightness and gamma are saved, and
                // the dialog's last frame is pushed to the host if monitoring is on.
                var settingValue = e.Bright;
                if (settingValue != 999)
                {
                    App.CameraData.CameraBright = settingValue;
                    App.CameraData.CameraGamma = e.Gamma;
                    SaveFileJSON.SavePointFile();

                    if (e.LastData != null && m_IsConnectCameraModule)
                    {
                        Mat image = e.LastData;
                            // An empty image is not pushed; the live restart below still runs.
                            if (image != null && image.Width != 0)
                            {
                                byte[] frameData = image.ToBytes(".png");
                                SendRawDataToMagicart(frameData, MessageInfo.MemoryMapName);
                            }
                    }

                }
                // The field is cleared before the restart, because `SetLiveTopView` refuses to
                // start while this dialog is still referenced.
                m_SettingImageView = null;
                if (m_IsConnectCameraModule)
                {
                    Console.WriteLine("밝기완료");
                    SetLiveTopView();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }


        /// <summary>
        /// 타이머 컨트롤
        /// </summary>        
        private void SetDispatchTimer(bool k_isStart)
        {
            // The only place the frame timer is started or stopped.
            if (k_isStart)
                m_DispatcherTimer.Start();
            else
                m_DispatcherTimer.Stop();
        }


        /// <summary>
        /// 주기
        /// </summary>
        private void OnDispatchCamerapModule(object sender, EventArgs e)
        {
            // Each timer tick pushes one frame.
            TopViewDataSendToMagicart();
        }




        /// <summary>
        /// 재료면 카메라 이미지
        /// </summary>
        private void TopViewDataSendToMagicart(bool k_normal = false)
        {
            try
            {
                // Does nothing unless a live view exists. A null frame is logged, and a frame of
                // width 0 is dropped.
                if (m_LiveTopView != null)
                {
                    
                    Mat resultImage;
                    if (k_normal)
                        resultImage = m_LiveTopView.GetTopViewData();
                    else
                        resultImage = m_LiveTopView.GetTopViewData();

                    if (resultImage != null)
                    {
                        if (resultImage.Width == 0)
                        {
                            return;
                        }
                        byte[] frameData = resultImage.ToBytes(".png");
                        // After power-off the frame is still encoded, but it is not sent.
                        if (!m_CloseComplate)
                        {
                            SendRawDataToMagicart(frameData, MessageInfo.MemoryMapName);
                        }                       
                    }
                    else
                    {
                        Console.WriteLine("전달할 데이터가 null임");
                    }
                }
            }
            catch (Exception ex)
            {                
                // A failure in grabbing or encoding shows the camera-selection warning; on a timer
                // tick, that repeats every period.
                MessageBox.Show(App.Localization.CameraSelectNotOK);
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Opens the existing named map; if the host has not created it, the exception is logged
        /// and the frame is dropped.
        /// </summary>
        private void SendRawDataToMagicart(byte[] frameData, string mapName)
        {
            try
            {
                using (MemoryMappedFile MmfDataWrite = MemoryMappedFile.OpenExisting(mapName))
                {                    
                    // A size of 0 maps the view from offset 0 to the end of the mapping.
                    using (MemoryMappedViewAccessor Accessor = MmfDataWrite.CreateViewAccessor(0, 0))
                    {
                        var mutexName = mapName + "_MUTEX";

                        bool mutexCreated;

                        // The mutex shares its name with the map plus a suffix, so the host can
                        // lock the same region before reading it.
                        var mutex = new Mutex(false, mutexName, out mutexCreated);

                        // Waits at most 500 ms; if the mutex is not obtained, this frame is
                        // skipped and only the handle is closed.
                        if (mutex.WaitOne(500))
                        {
                            // Width and height are written as 8-byte doubles and the PNG length as
                            // a 4-byte int, all in machine byte order.
                            byte[] width = ConvertDoubleToByteArray(App.CameraData.Width);
                            byte[] height = ConvertDoubleToByteArray(App.CameraData.Height);
                            byte[] length = BitConverter.GetBytes(frameData.Length);
                            // The layout is width at offset 0, height at 8, length at 16 and PNG
                            // bytes from 20. A 50000-byte PNG therefore gives 50020 bytes in
                            // total.
                            var combineData = new byte[width.Length + height.Length + length.Length + frameData.Length];

                            Buffer.BlockCopy(width, 0, combineData, 0, width.Length);
                            Buffer.BlockCopy(width, 0, combineData, 0, width.Length);
                            Buffer.BlockCopy(height, 0, combineData, width.Length, height.Length);
                            Buffer.BlockCopy(length, 0, combineData, width.Length + height.Length, length.Length);
                            Buffer.BlockCopy(frameData, 0, combineData, width.Length + height.Length + length.Length,
                                frameData.Length);

                            // Writing fails if the data is larger than the mapping; the catch
                            // below logs that and the frame is lost.
                            Accessor.WriteArray(0, combineData, 0, combineData.Length);
                            Console.WriteLine("메모리맵 썻음");
                            // "COMM" 300 is always posted by window message, even in TCP mode, to
                            // tell the host that a frame is ready.
                            PostMessage((IntPtr)HWND_BROADCAST, m_nUserMessage, DataConvert.ConvertStringToUint(MessageInfo.CommonCommand), MessageInfo.UploadImageData);
                            mutex.ReleaseMutex();
                        }
                        mutex.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// `BitConverter` gives 8 bytes in the machine's byte order.
        /// </summary>
        public static byte[] ConvertDoubleToByteArray(double data)
        {
            return BitConverter.GetBytes(data);
        }

        #endregion

        #region MESSAGE_READ_IN_METHOD

        /// <summary>
        /// 매직아트로 레이저 신호 보냄
        /// </summary>
        private void TopViewButtonShot(uint k_value)
        {
            // Every laser command reaches the host as "RSCR", after a 50 ms wait in window-message
            // mode.
            SendToMagicartMessageCammct(MessageInfo.RaserBrightControl, k_value, 50);
        }

        private void TopViewButton(int k_btnNumber)
        {
            TopViewButtonShot((uint)k_btnNumber);
        }

        #endregion



        #region DB_SET_UP
        /// <summary>
        /// Runs through the dispatcher, so it can be called from focus-view events on other
        /// threads. Showing the label sets `m_IsFocusing`, which blocks most top-view and "COMM"
        /// commands; hiding it clears the flag.
        /// </summary>
        private void SetFocusLabelStatus(bool k_isShow)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (k_isShow == true)
                {
                    if (m_AutoFocusMessageLabels == null)
                    {
                        m_IsFocusing = true;
                        m_AutoFocusMessageLabels = new AutoFoucsMessageView();
                        m_AutoFocusMessageLabels.Show();
                    }
                        
                }
                else if (m_AutoFocusMessageLabels != null)
                {
                    m_IsFocusing = false;
                    m_AutoFocusMessageLabels.Close();
                    m_AutoFocusMessageLabels = null;
                }
            }));
        }

        #endregion


        #region ORIGIN_FOCUS_ORIGIN_VISION

        /// <summary>
        /// 포커스가 100일때 오리진 뷰가 완료됐을 때
        /// </summary>
        private void OriginFocusAndOriginVision()
        {
            // Restores the live camera and re-enables two-point decision after live autofocus has
            // finished.
            SetLiveTopView();
            App.IsTwoPointDecision = true;
        }

        #endregion

        #region TCP_COMMAND_SEND




        /// <summary>
        /// Sends a reply by TCP in TCP mode; otherwise it waits `k_timeMilliSec` and then
        /// broadcasts. The wait blocks the calling thread, often the UI thread.
        /// </summary>
        private void SendToMagicartMessageCammct(string k_command, uint k_value, int k_timeMilliSec = 0)
        {
            if (App.isTcpUse)
            {
                tcpConnection.SendTcpMessage(k_command, k_value.ToString());
            }
            else
            {
                // The command text is converted to the `wParam` value by `DataConvert`, and the
                // number goes out unchanged as `lParam`.
                Thread.Sleep(k_timeMilliSec);
                PostMessage((IntPtr)HWND_BROADCAST, m_nUserMessage, DataConvert.ConvertStringToUint(k_command), k_value);
            }
        }



        #endregion

        #region CAMERACALIBRATION

        /// <summary>
        /// 소프트 캘리브레이션
        /// </summary>        
        private void OnCalibrationEventArgsCalibrationComplateEvet(object sender, CalibrationSettingEventArgs e)
        {
            // The new calibration is used from now on through `App` and saved, so it survives a
            // restart. The field is then cleared, so "COMM" 500 can create a new calibration
            // object.
            App.Matrix = e.Matrix;
            App.Coeffs = e.Coeffs;

            SaveFileJSON.MatrixDataSave(e.Matrix, e.Coeffs);
            m_CameraCalibration = null;
        }

        #endregion
    }
}
