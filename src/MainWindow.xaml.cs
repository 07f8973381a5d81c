/*
 * Runs a tray-resident WPF window that takes framed packets from a HID dongle, reassembles them in
 * a 65536-byte unmanaged ring buffer, decodes them and acts on them: typing or pasting text,
 * collecting pen strokes into a signature image, downloading shared files and tracking the phone's
 * connection state. Each HID window message queues a raw pointer and size, and a new
 * BackgroundWorker copies those bytes into the ring under a named mutex. When four 0xFE bytes
 * close a package, it is queued for DecodePackage, which runs on the UI thread from that worker's
 * completion. Stroke points pile up in g_SignPointList and are drawn into strokesPath only when a
 * DRAWINGAREA packet arrives; a PPCommand packet then renders the path plus optional text to a PNG
 * and pastes or sends it to the focused target application. Initial wires timers, workers and
 * handlers before the window hook starts delivering messages, and Window_Closing releases the tray
 * icon, device handle and temp folder.
 */
using Microsoft.Win32;
using FoneSign.Setting;
using FoneSign.Class;
using FoneSign.Tutorial;
using dorriTo;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Resources;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Concurrent;
using System.Xml.Linq;
using System.Threading;


namespace FoneSign
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>

    public partial class MainWindow : Window
    {
            /// <summary>
            /// Vendor and product IDs that InitHID passes to PPHIDReporter.Open to choose which
            /// device to open.
            /// </summary>
            public const int MeldeRel_Dongle_VID = 0x0451;
            public const int MeldeRel_Dongle_PID = 0x16B4;

        /// <summary>
        /// Set true once PPHIDReporter.Open returns a handle and cleared on suspend and on removal
        /// of this device; a device arrival reopens only while it is false, so an open device is
        /// not reopened.
        /// </summary>
        public bool g_IsInit = false;

        /// <summary>
        /// Capacity in bytes of the unmanaged ring buffer that reassembles HID reports; the wrap
        /// arithmetic in WriteToRingBuffer, CheckTerminal and ReadFromRingBuffer all uses this
        /// constant.
        /// </summary>
        const int g_BufferSize = 65536;
        byte[] g_PPackage = null;
        /// <summary>
        /// Compared with byte 0 of every decoded package in DecodePackage; a smaller
        /// nonzero-product value there leads to the upgrade-phone dialog.
        /// </summary>
        const int g_ProtocolVersion_PC = 2;
        /// <summary>
        /// Allocation size for g_HidBuffer: one byte times g_BufferSize, so 65536.
        /// </summary>
        int g_iMaxBytes;

        /// <summary>
        /// Window message IDs taken from PPSignature so WndProc can recognise focus-change messages
        /// and transparent-signature result messages.
        /// </summary>
        const uint UDM_CB_MSG_FOR_RX_FOCUS_APP = PPSignature.UDM_CB_MSG_FOR_RX_FOCUS_APP;
        const uint UDM_CB_MSG_FOR_RX_SendTransSigImage = PPSignature.UDM_CB_MSG_FOR_RX_SendTransSigImage;

        AppConfig g_config;
        public StringManager g_StringManager;

        /// <summary>
        /// Registered when the window is constructed; RegisterWindowMessageW returns the same ID
        /// for the same string in every process, and InitHID passes it to PPHIDReporter.Open so
        /// WndProc can spot data messages by this value.
        /// </summary>
        private uint g_NotifyForHID = Win32Func.RegisterWindowMessageW("Msg_PPHIDReporter");
        /// <summary>
        /// Handle returned by PPHIDReporter.Open, or IntPtr.Zero while no device is open; InitHID
        /// and UnInitHID both set it back to Zero after closing.
        /// </summary>
        IntPtr g_DevHandle = IntPtr.Zero;
        /// <summary>
        /// Tray icon and its three-item context menu, built in TrayIconInitial and relabelled by
        /// UpdateTrayIconLang.
        /// </summary>
        System.Windows.Forms.NotifyIcon trayIcon = new System.Windows.Forms.NotifyIcon();
        System.Windows.Forms.ContextMenu trayIconMenu = new System.Windows.Forms.ContextMenu();
        System.Windows.Forms.MenuItem wizardMenuItem = new System.Windows.Forms.MenuItem();
        System.Windows.Forms.MenuItem settingMenuItem = new System.Windows.Forms.MenuItem();
        System.Windows.Forms.MenuItem exitMenuItem = new System.Windows.Forms.MenuItem();
       
        public enum Status { CLOSE = 0, OPEN };
        /// <summary>
        /// Values match byte 3 of a ConnectStatus package: 0 means disconnected and 1 connected.
        /// </summary>
        public enum ConnectStatus{ DISCONNECT = 0,CONNECT  = 1};
        public enum UILangId { CHT = 1, CHS, ENG, JP };

        /// <summary>
        /// Shared application resource that supplies every localized tray, tip and dialog string
        /// used in this window.
        /// </summary>
        BindingProperty g_BProperty = (BindingProperty)Application.Current.FindResource("BProperty");

        /// <summary>
        /// Non-null only while the settings dialog is open, which keeps another tray click from
        /// opening a second copy.
        /// </summary>
        AboutDlg g_AboutDlg = null;

        
        /// <summary>
        /// WndProc enqueues each HID pointer and size into these two queues in the same order, and
        /// WriteToRingBuffer dequeues them as a pair, so entry N of one always belongs with entry N
        /// of the other.
        /// </summary>
        ConcurrentQueue<IntPtr> g_RawDataPointerQueue = new ConcurrentQueue<IntPtr>();
        ConcurrentQueue<Int32> g_RawDataSizeQueue = new ConcurrentQueue<Int32>();
        /// <summary>
        /// Complete packages, with the 0xFE terminator already removed, waiting for
        /// g_CopyRawDataAndDecode_RunWorkerCompleted to decode them.
        /// </summary>
        ConcurrentQueue<byte[]> g_DecodePackage = new ConcurrentQueue<byte[]>();

        /// <summary>
        /// Base address of the ring buffer allocated in Initial.
        /// </summary>
        IntPtr g_HidBuffer = IntPtr.Zero;
        /// <summary>
        /// Address where the next report byte is written; CheckTerminal may move it back onto the
        /// start of a terminator it found.
        /// </summary>
        IntPtr g_WritePtr = IntPtr.Zero;
        /// <summary>
        /// First byte not yet handed to the decoder; only ReadFromRingBuffer advances it.
        /// </summary>
        IntPtr g_ReadPtr = IntPtr.Zero;
        /// <summary>
        /// End of a complete package found by CheckTerminal, or Zero when none is pending;
        /// ReadFromRingBuffer consumes it and resets it to Zero.
        /// </summary>
        IntPtr g_CheckBreakPointPtr = IntPtr.Zero;

        /// <summary>
        /// Strings waiting for SendWordAction, which takes one per call.
        /// </summary>
        Queue<string> g_ReadyToSendWord = new Queue<string>();
        /// <summary>
        /// Started in TimerInitial; its single tick runs the update check ten seconds after
        /// startup.
        /// </summary>
        DispatcherTimer g_CheckAPVersionTimer = new DispatcherTimer();
        /// <summary>
        /// One-shot 600 ms timer restarted after SendWordAction types a string; its tick sends an
        /// empty string through g_SendWord.
        /// </summary>
        DispatcherTimer g_SendAgain = new DispatcherTimer();

        PPSendWord g_SendWord = new PPSendWord();
        String g_SendWordString = "";

        
        /// <summary>
        /// Shared PhoneInfo resource, fetched again in every decode branch that fills or clears it.
        /// </summary>
        PhoneInfo g_PhoneInfo;
        /// <summary>
        /// Link from the last accepted CloudSharedLink package, read by g_DownLoadThread_DoWork on
        /// its worker thread.
        /// </summary>
        String g_CurrentSharedLink;
        /// <summary>
        /// Filled by the download call through its ref argument and possibly replaced by the
        /// converted PDF path; a null or empty value stops the download, convert and open chain.
        /// </summary>
        String g_DownLoadFilePath;
        String g_PDFFilePath;
        /// <summary>
        /// Path of the latest signature PNG; SavePathToImage picks a new numbered name on every
        /// call.
        /// </summary>
        String g_PNGFilePath;
        /// <summary>
        /// Download and PDF conversion run as a chain: the download's completion starts the
        /// conversion worker, and the conversion's completion opens the file.
        /// </summary>
        BackgroundWorker g_DownLoadThread = new BackgroundWorker();
        BackgroundWorker g_ConvertToPDFThread = new BackgroundWorker();
        /// <summary>
        /// Has no DoWork handler, so RunWorkerAsync just posts RunWorkerCompleted back to the
        /// starting thread's context, the UI thread here, which is where strokesPath and the
        /// clipboard must be used.
        /// </summary>
        BackgroundWorker g_SaveStrokesToPNGThread = new BackgroundWorker();
        /// <summary>
        /// Storage type of the last accepted link; it stays Unkown until one of the three accepted
        /// types arrives, and g_DownLoadThread_DoWork does nothing while it is Unkown.
        /// </summary>
        CloudStorageType g_CurrentCSType = CloudStorageType.Unkown;


        /// <summary>
        /// Ten-second one-shot timer that re-arms the signing tray tip by clearing g_bIsShow.
        /// </summary>
        DispatcherTimer g_ShowCollectonStrokes = new DispatcherTimer();
        /// <summary>
        /// True while the signing tip has been shown within the last ten seconds.
        /// </summary>
        bool g_bIsShow = false;
        /// <summary>
        /// Set when a target reports a failed signature; while true every PPCommand package clears
        /// the canvas and repeats g_strLastErrorMsg instead of signing, until a focus change into
        /// the supported range while connected clears it.
        /// </summary>
        bool g_bIsError = false;
        /// <summary>
        /// Guards the modal upgrade message boxes, so packages decoded while one is open return
        /// instead of opening another.
        /// </summary>
        private bool g_bIsShowUpdateDialog = false;


        //Signature Reletive
        List<PointEx> g_SignPointList = new List<PointEx>();
        /// <summary>
        /// Brush used for strokes and dots; black until a PENSTYLE package replaces it.
        /// </summary>
        private System.Windows.Media.Brush g_PenBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
        /// <summary>
        /// Turns replayed down, move and up points into SDHStroke outlines that DrawPath converts
        /// to geometry.
        /// </summary>
        PPSignDrawing g_drawingObj = new PPSignDrawing();
        PPSignature g_PPSig = new PPSignature();
        /// <summary>
        /// Text drawn into the signature image; an empty string means no text is drawn.
        /// </summary>
        String g_SignatureString = "";
        /// <summary>
        /// Bounding box of the collected points in device coordinates, computed in
        /// DrawPathByPointList and zeroed by ClearInkCanvas.
        /// </summary>
        public struct SignatureRect
        {
            public int iLeft;
            public int iTop;
            public int iRight;
            public int iBottom;
        };
        /// <summary>
        /// One stroke sample in device coordinates; (-1, -1) marks a pen-up.
        /// </summary>
        public struct PointEx
        {
            public Int16 sPosX;
            public Int16 sPosY;
        };
        /// <summary>
        /// Last decoded point; stroke deltas are added to it, and a pen-up sets it to (-1, -1).
        /// </summary>
        PointEx g_FirstPoint;
        SignatureRect g_SignRect;
        private const int g_iOffset = 5;
        /// <summary>
        /// True only while the focused target is TID_ACROBAT_PDF_READER_V11_0x_SIGN_WITH_CERT;
        /// WndProc recomputes it on each focus message.
        /// </summary>
        bool g_bNeedToConvertPDF = false;
        /// <summary>
        /// Incremented by each SavePathToImage call, so images are named Strokes1.png, Strokes2.png
        /// and so on.
        /// </summary>
        private uint g_uiFileCount = 0;
        private System.Windows.FlowDirection g_FlowDirection = System.Windows.FlowDirection.LeftToRight;
        /// <summary>
        /// Single-point strokes that DrawPath cannot express as a path with area; SavePathToImage
        /// drains this queue and draws each point as an ellipse.
        /// </summary>
        Queue<System.Windows.Point> g_SinglePointList = new Queue<System.Windows.Point>();
        bool g_CollectingSign = false;
        /// <summary>
        /// Target application from the last accepted focus message; it decides the canvas scale,
        /// the text layout, the dot size and whether the image is pasted or sent.
        /// </summary>
        PPSignature.TargetAPId g_CurrentTargetAP = PPSignature.TargetAPId.TID_OTHER;
        /// <summary>
        /// Pen width after the PENSTYLE mapping, used both as pen thickness and as dot radius.
        /// </summary>
        int g_iPenWidth = 1;
        /// <summary>
        /// Device canvas size from the last DRAWINGAREA package; 100 by 100 until one arrives.
        /// </summary>
        int g_iCanvasWidth = 100;
        int g_iCanvasHeight = 100;
        /// <summary>
        /// Text box from a PPCommand package, already multiplied by g_CanvasRescaleRatio.
        /// </summary>
        Rect g_rtPrintText;
        int g_iPrintTextSize = 8;
        ConnectStatus g_ConnectStaus;
        string g_strLastErrorMsg = "";
        /// <summary>
        /// Bit set from a PPCommand package combining FontStyle_Underline, FontStyle_Bold and
        /// FontStyle_Italic.
        /// </summary>
        int g_iFontStyle = 0;
        /// <summary>
        /// Multiplier from device coordinates to image pixels: the chosen maximum width divided by
        /// the device canvas width.
        /// </summary>
        float g_CanvasRescaleRatio = 1.000f;
        /// <summary>
        /// Target image widths: 250 for most applications, 500 for the PDF reader targets other
        /// than the DC one, and 200 for TID_ACROBAT_PDF_READER_DC.
        /// </summary>
        const int g_iCanvasMaxWidth = 250;
        const int g_iCanvasMaxWidthForPDF = 500;
        const int g_iCanvasMaxWidthForDC = 200;
        public enum StrokesDataIndex { DATASTARTINDEX = 0 };
        /// <summary>
        /// Sub-types carried in byte 3 of a StrokesData package: 0 point data, 1 clear, 2 pen
        /// style, 3 drawing area.
        /// </summary>
        public enum StrokesDataEncodingType { NORMALSTROKES = 0, CLEAR, PENSTYLE, DRAWINGAREA };
        /// <summary>
        /// Offset of the first delta byte pair in a point package; bytes 6 to 9 hold the first
        /// point and byte 10 the header checksum.
        /// </summary>
        public enum NomalStrokes { SECONDPOINT = 19 };
        Rect g_InkRect;
        /// <summary>
        /// Size of the last string measured by FindFontSize, used to place the rotated text.
        /// </summary>
        System.Drawing.SizeF g_PrintTextSizef;

        /// <summary>
        /// Compared with byte 0 of a package: 1 is dropped, and only 2 is decoded further.
        /// </summary>
        public enum PPProduct { VIATALK = 1, FONESIGN };

        /// <summary>
        /// Byte offsets inside a framed package: version, product, category, encoding, a two-byte
        /// little-endian data size at 4 and 5, and the payload from 6.
        /// </summary>
        public enum PPProtolIndex { PROTOCOLVERSION = 0, PRODUCTID, CATEGORY, DATAENCODINGTYPE, DATASIZE, DATASTARTINDEX = 6 };


        /// <summary>
        /// Category codes read from byte 2, numbered 1 to 10 in declaration order.
        /// </summary>
        public enum PPProtocol_Category
        {
            ApplicationInfo = 1,
            DeviceInfo,
            LanguageCommand,
            TextData,
            Debug,
            ConnectStatus,
            MediaCommand,
            StrokesData,
            CloudSharedLink,
            PPCommand
        };

        /// <summary>
        /// Text encodings: 1 and 3 are both decoded as UTF-16 little-endian, 2 as UTF-8.
        /// </summary>
        public enum PPProtocol_TextData_EncodingType { Unicode = 1, UTF8, UTF16 };


        /// <summary>
        /// Bits of the font-style byte in a PPCommand package.
        /// </summary>
        const int FontStyle_Underline = 0x01;
        const int FontStyle_Bold = 0x02;
        const int FontStyle_Italic = 0x04;

        public enum PPCommand_Alignment { LeftBottom = 1, RightBottom, LeftTop, RightTop };
        /// <summary>
        /// Byte offsets of the text box fields in a PPCommand package; the decoder reads the same
        /// offsets as DATASIZE + 3, + 5, + 7 and + 9.
        /// </summary>
        public enum PPCommand_PrintTextRect { LEFT = 7, TOP = 9, RIGHT = 11, BOTTOM = 13 };
        public enum PPCommand_EncodeingType { SendStrokes_UTF8 = 1, SendStrokes_UTF16 };
        /// <summary>
        /// Offsets inside pen-style data: type at 0, width at 1, and an ARGB colour in the four
        /// bytes from 2.
        /// </summary>
        public enum PenStyleIndex { PENTYPE = 0, PENWIDTH, PENCOLOR };



        public MainWindow()
        {
            
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the window has a native handle, which Initial needs for the HID open, device
        /// notification, PPSignature and the message hook.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[Window_Loaded]...");
            
            // Opacity is raised to 1 only when App.bShowWindow is set.
            if (App.bShowWindow)
            {
                DebugWriter.WriteLog("Get -showwindow command!");
                this.Opacity = 1;
            }
            
            Initial();
            // Subscribed after Initial, so a suspend or resume only ever reaches HID code that has
            // been set up.
            Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            DebugWriter.WriteLog("{MainWindow}[Window_Loaded]...done");
        }

        /// <summary>
        /// Closes the device before suspend and reopens it after resume, with g_IsInit following
        /// the result of InitHID.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[SystemEvents_PowerModeChanged]...");
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend)
            {
                DebugWriter.WriteLog("PowerModes.Suspend!");
                UnInitHID();
                g_IsInit = false;
            }
            else if(e.Mode == Microsoft.Win32.PowerModes.Resume)
            {
                DebugWriter.WriteLog("PowerModes.Resume!");
                g_IsInit = InitHID();
            }
            DebugWriter.WriteLog("{MainWindow}[SystemEvents_PowerModeChanged]...");
        }




        //Initial APP

        void Initial()
        {

            // Builds everything in a fixed order: settings folders, ring buffer, device, strings,
            // config, tray, sizes, autostart, timers, workers, signature helper, drawing object,
            // temp folder, window hook, then the wizard. AppConfigInitial must precede
            // CheckAutoRun because that reads g_config, and SetHookProc comes after the handlers
            // and workers are wired so the first HID message finds them ready.
            DebugWriter.WriteLog("{MainWindow}[Initial]...");

            if (!CheckSettingFile())
            {
                DebugWriter.WriteLog("CheckSettingFile() return false, and close application!");
                Close();
            }

            DebugWriter.WriteLog("Alloc Ring Buffer...");
            // Marshal.SizeOf(byte) is 1, so this is 1 * 65536 = 65536 bytes.
            g_iMaxBytes = Marshal.SizeOf(typeof(byte)) * g_BufferSize;

            // AllocHGlobal memory is unmanaged and never moved by the garbage collector, so the
            // raw addresses kept in g_WritePtr and g_ReadPtr stay valid for the life of the
            // window.
            g_HidBuffer = Marshal.AllocHGlobal(g_iMaxBytes);
            DebugWriter.WriteLog("Buffer Size(" + g_iMaxBytes + "), Buffer Ptr(" + g_HidBuffer.ToInt32() + "), Max Ptr(" + (g_HidBuffer.ToInt32() + g_iMaxBytes) + ")");

            if (g_HidBuffer == IntPtr.Zero)
            {
                DebugWriter.WriteLog("Marshal.AllocHGlobal failed!, IntPtr is Zero, and return!");
                return;
            }

            // Read and write pointers start together at the base; equal pointers mean the ring
            // holds no unread bytes.
            g_WritePtr = g_HidBuffer;
            g_ReadPtr = g_HidBuffer;
            DebugWriter.WriteLog("Alloc Ring Buffer...done");

            // The result is not checked here; a later device arrival retries InitHID while
            // g_IsInit is still false.
            InitHID();
            RegisterDeviceNotify();

            InitialStringManager();

            AppConfigInitial();

            TrayIconInitial();

            DpiSettingInitial();

            CheckAutoRun();

            TimerInitial();

            BKThreadInitial();

            PPSignatureInitial();

            g_drawingObj.Initial();

            // Empties the image and download folder left from the previous session before any new
            // file is written to it.
            DeleteTempFolder();

            SetHookProc();

            // Last because ShowDialog blocks until the tutorial closes; the hook is already
            // installed, so messages keep being handled while the dialog is open.
            ShowWizardWindow();

            DebugWriter.WriteLog("{MainWindow}[Initial]...done");
        }

        void ShowWizardWindow()
        {
            // Shows the tutorial when Setting.ini does not exist yet, or when its Wizard/FirstRun
            // value is 0 or cannot be converted to a number.
            DebugWriter.WriteLog("{MainWindow}[ShowWizardWindow]...");

            if (IsFirstRun() == true)
            {
                TutorialWindow tutorialWindow = new TutorialWindow();
                tutorialWindow.Owner = this;
                tutorialWindow.ShowDialog();
                return;
            }
            else
            {
                String cfgPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                            "\\SollaNo\\FoneSign\\Setting.ini";
                INIFile ini = new INIFile(cfgPath);
                int iFirstRun = 0;

                try
                {
                    // A conversion failure is logged and leaves iFirstRun at 0, which shows the
                    // tutorial.
                    iFirstRun = Convert.ToInt32(ini.Read("Wizard", "FirstRun"));
                }
                catch (Exception e)
                {
                    DebugWriter.WriteLog("Exception : " + e.Message);
                }
                if (iFirstRun == 0)
                {
                    TutorialWindow tutorialWindow = new TutorialWindow();
                    tutorialWindow.Owner = this;
                    tutorialWindow.ShowDialog();
                }
            }
            DebugWriter.WriteLog("{MainWindow}[ShowWizardWindow]...done");
        }

        void PPSignatureInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[PPSignatureInitial]...");
            // The native handle lets PPSignature address this window; a failed Init is only logged
            // and startup continues.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            if (g_PPSig.Init(hwnd) == false)
            {
                DebugWriter.WriteLog("g_PPSig.Init() failed!");
                return;
            }
            DebugWriter.WriteLog("{MainWindow}[PPSignatureInitial]...done");
        }
        void PPSignatureUninitial()
        {
            DebugWriter.WriteLog("{MainWindow}[PPSignatureUninitial]...");
            if (g_PPSig != null)
            {
                g_PPSig.Uninit();
            }
            DebugWriter.WriteLog("{MainWindow}[PPSignatureUninitial]...done");
        }

        void ClearInkCanvas()
        {

            DebugWriter.WriteLog("{MainWindow}[ClearInkCanvas]...");
            // Resets all per-signature state: the bounding box, the collected points, the text and
            // the drawn geometry, so the next DrawPath call starts a fresh PathGeometry.
            // g_SinglePointList is not touched here because SavePathToImage empties it.
            g_SignRect.iLeft = g_SignRect.iTop = g_SignRect.iRight = g_SignRect.iBottom = 0;
            for(int i=0;i<g_SignPointList.Count;i++)
                g_SignPointList.RemoveAt(i);
            g_SignPointList.Clear();
            g_SignatureString = "";
            strokesPath.Data = null;
            strokesPath.UpdateLayout();                
            DebugWriter.WriteLog("{MainWindow}[ClearInkCanvas]...done");
        }

        void BKThreadInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[BKThreadInitial]...");

            DebugWriter.WriteLog("g_DownLoadThread...");
            // Completion handlers run on the UI thread while DoWork handlers run on pool threads;
            // the chain passes its file path between them through g_DownLoadFilePath.
            g_DownLoadThread.DoWork += new DoWorkEventHandler(g_DownLoadThread_DoWork);
            g_DownLoadThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(g_DownLoadThread_RunWorkerCompleted);
            DebugWriter.WriteLog("g_DownLoadThread...done");

            DebugWriter.WriteLog("g_ConvertToPDFThread...");
            g_ConvertToPDFThread.DoWork += new DoWorkEventHandler(g_ConvertToPDFThread_DoWork);
            g_ConvertToPDFThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(g_ConvertToPDFThread_RunWorkerCompleted);
            DebugWriter.WriteLog("g_ConvertToPDFThread...done");

            DebugWriter.WriteLog("g_SaveStrokesToPNGThread...");
            // Only a completion handler is attached; the saving itself happens there, on the UI
            // thread.
            g_SaveStrokesToPNGThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(g_SaveStrokesToPNGThread_RunWorkerCompleted);
            DebugWriter.WriteLog("g_SaveStrokesToPNGThread...done");

            DebugWriter.WriteLog("{MainWindow}[BKThreadInitial]...done");
        }

        private void g_SaveStrokesToPNGThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_SaveStrokesToPNGThread_RunWorkerCompleted]...");

            // The image is saved from the current path first, because ClearInkCanvas wipes the
            // points and geometry it is built from.
            SavePathToImage();
            ClearInkCanvas();

            // TID_OTHER and TID_ACROBAT_PDF_READER_DC get the image through the clipboard, which
            // SavePathToImage filled, followed by a paste key sequence; every other target gets
            // the PNG path through PPSignature, and WndProc's UDM_CB_MSG_FOR_RX_SendTransSigImage
            // branch is where result codes for those targets become tray tips.
            if (g_CurrentTargetAP == PPSignature.TargetAPId.TID_OTHER ||
                g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_DC)
            {
                // Send ctrl + v keys
                DebugWriter.WriteLog("OtherAP using Copy&Paste(Win32Func.SendKeys)...");
                Win32Func.SendKeys("{PASTE}", 1);
                DebugWriter.WriteLog("OtherAP using Copy&Paste(Win32Func.SendKeys)...done");
            }
            else
            {
                DebugWriter.WriteLog("SendTransparentSignature..." + g_PNGFilePath + ", AutoFit : " + g_config.AutoFit);
                g_PPSig.SendTransparentSignature(g_PNGFilePath, g_config.AutoFit);
                DebugWriter.WriteLog("SendTransparentSignature...done");
            }
                DebugWriter.WriteLog("{MainWindow}[g_SaveStrokesToPNGThread_RunWorkerCompleted]...done");
        }

        /// <summary>
        /// Searches downward from 100 in steps of 0.05 for the largest Verdana size whose measured
        /// string is strictly smaller than RWidth by RHeight, which is at most about 1998
        /// measurements. The last measurement is left in g_PrintTextSizef as a side effect that
        /// SavePathToImage uses to place rotated text. Measuring is done at regular style, so
        /// callers that add bold or italic shrink the result, and if nothing fits the loop ends
        /// near 0.1.
        /// </summary>
        public float FindFontSize(System.Drawing.Graphics g, string sFontString,
         string drawString, float RWidth, float RHeight)
        {

            DebugWriter.WriteLog("{MainWindow}[FindFontSize]...");
            float endFont = 100.0f;
            Font tempFont = null;
            System.Drawing.SizeF sizef = new System.Drawing.SizeF();

            while (endFont > 0.1f)
            {
                tempFont = new Font("Verdana", endFont);
                sizef = g.MeasureString(drawString, tempFont);
                tempFont.Dispose();
                g_PrintTextSizef = sizef;
                
                if (sizef.Width < RWidth && sizef.Height < RHeight)
                {
                    break;
                }
                else
                {
                    endFont -= 0.05f;
                }
            }
            DebugWriter.WriteLog("{MainWindow}[FindFontSize]...done");
            return endFont;
        }
        
        void SavePathToImage()
        {
            DebugWriter.WriteLog("{MainWindow}[SavePathToImage]...");

            // Builds the signature image in two passes: GDI+ draws only the optional text on a
            // white bitmap and saves it as the PNG, then WPF loads that PNG as a background, draws
            // the stroke geometry and dots on top, and overwrites the same file. Both bitmaps are
            // strokesPath.Width by strokesPath.Height as set by the last DRAWINGAREA package, and
            // the final bitmap also goes to the clipboard for paste-based targets.
            String szSaveDir = Environment.GetFolderPath(
                    System.Environment.SpecialFolder.Personal) + "\\FoneSign";

            if (!Directory.Exists(szSaveDir)) //not exist folder
                Directory.CreateDirectory(szSaveDir);
            // The counter gives every call a new file name inside the folder that Initial emptied.
            g_uiFileCount++;
            g_PNGFilePath = szSaveDir + "\\Strokes" + g_uiFileCount + ".png";

            System.Drawing.Image image = new System.Drawing.Bitmap((int)strokesPath.Width, (int)strokesPath.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
            
            g.FillRectangle(System.Drawing.Brushes.White,0, 0, (int)strokesPath.Width, (int)strokesPath.Height);

            Boolean bNeedToDrawText = true;
            DebugWriter.WriteLog("g_SignatureString : " + g_SignatureString);
            // With no text the GDI+ bitmap is never saved, so the WPF pass below finds no file and
            // paints a white background instead.
            if (g_SignatureString == "")
            {
                bNeedToDrawText = false;
                DebugWriter.WriteLog("g_SignatureString is NULL!!!");
            }


            float FontSize = 1.000f;


            if (bNeedToDrawText)
            {
                // PDF reader targets get bold grey text fitted to the whole image and tilted,
                // while all other targets get black text inside the box sent by the phone.
                if (g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER ||
                    g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_V11_0x_SIGN_WITH_CERT ||
                    g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_DC ||
                    g_CurrentTargetAP == PPSignature.TargetAPId.TID_FOXIT_PDF_READER)
                {
                    DebugWriter.WriteLog("g_SignRect Width : " + (g_SignRect.iRight - g_SignRect.iLeft) + ", g_SignRect Height : " + 
                        (g_SignRect.iBottom - g_SignRect.iTop));
                    FontSize = FindFontSize(g, "", g_SignatureString, (int)strokesPath.Width, (int)strokesPath.Height);
                    // Shrinks the fitted size by 10 percent, leaving some margin around the text.
                    FontSize *= 0.9f;
                    DebugWriter.WriteLog("FontSize : " + FontSize);
                    Font f = new Font("Verdana", FontSize, System.Drawing.FontStyle.Bold);
                    System.Drawing.Drawing2D.GraphicsState state = g.Save();
                    g.ResetTransform();
                    // The tilt grows as the image gets squarer: for 500 by 250, 250 / 750 * 90
                    // gives 30, minus 10 is 20, so the text is rotated by -20 degrees; a square
                    // image would give 45 - 10 = 35.
                    double dRotateRadio = Math.Min(strokesPath.Width, strokesPath.Height) / (strokesPath.Width + strokesPath.Height) * 90;
                    DebugWriter.WriteLog("dRotateRadio : " + (dRotateRadio - 10));
                    g.RotateTransform((float)((dRotateRadio - 10) * -1));
                    // Appended after the rotation, this translation moves the rotated text origin
                    // down to the left edge at image height minus half the measured text height
                    // minus 10.
                    g.TranslateTransform(0, (int)(strokesPath.Height - g_PrintTextSizef.Height / 2 - 10), System.Drawing.Drawing2D.MatrixOrder.Append);
                    g.DrawString(g_SignatureString, f, System.Drawing.Brushes.Gray, new System.Drawing.PointF(0, 0));
                    // Restoring the saved state drops the rotation before the image is saved.
                    g.Restore(state);
                    image.Save(g_PNGFilePath, System.Drawing.Imaging.ImageFormat.Png);
                    f.Dispose();
                }
                else
                {
                    // Fits the text to the phone-supplied box, which is already scaled into image
                    // pixels, measured at regular style.
                    FontSize = FindFontSize(g, "", g_SignatureString, (int)g_rtPrintText.Width, (int)g_rtPrintText.Height);

                    System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
                    if ((g_iFontStyle & FontStyle_Underline) > 0)
                    {
                        DebugWriter.WriteLog("fTextSize: Underline");
                        style |= System.Drawing.FontStyle.Underline;
                    }

                    if ((g_iFontStyle & FontStyle_Bold) > 0)
                    {
                        DebugWriter.WriteLog("fTextSize: Bold");
                        style |= System.Drawing.FontStyle.Bold;
                    }

                    if ((g_iFontStyle & FontStyle_Italic) > 0)
                    {
                        DebugWriter.WriteLog("fTextSize: Italic");
                        style |= System.Drawing.FontStyle.Italic;
                    }

                    // Bold or italic cuts the fitted size by 10 percent because the size was
                    // measured at regular style; underline alone keeps the size.
                    if (((g_iFontStyle & FontStyle_Bold) > 0) ||
                        ((g_iFontStyle & FontStyle_Italic) > 0))
                        FontSize = FontSize * 0.9f;
                    DebugWriter.WriteLog("fstyle: " + style);

                    Font f = new Font("Verdana", FontSize, style);
                    DebugWriter.WriteLog("DrawString...");
                    // The text starts at the box's top-left corner, converted to whole pixels.
                    PointF drawPoint = new PointF(Convert.ToInt32(g_rtPrintText.X), Convert.ToInt32(g_rtPrintText.Y));
                    DebugWriter.WriteLog("DrawString.X : " + drawPoint.X + ", Y : " + drawPoint.Y);
                    try
                    {
                        g.DrawString(g_SignatureString, f, System.Drawing.Brushes.Black, drawPoint);
                    }
                    catch(Exception e)
                    {
                        DebugWriter.WriteLog(e.Message);
                    }
                        
                    DebugWriter.WriteLog("DrawString...done");
                    image.Save(g_PNGFilePath, System.Drawing.Imaging.ImageFormat.Png);
                    f.Dispose();
                }
            }
            g.Dispose();
            image.Dispose();


            // Renders at 96 DPI, so one pixel equals one device-independent unit of strokesPath.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)strokesPath.Width, (int)strokesPath.Height, 96, 96, PixelFormats.Default);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                Rect r = new Rect(0, 0, strokesPath.Width, strokesPath.Height);
                if (File.Exists(g_PNGFilePath))
                {
                    BitmapFrame bitmapFrame;
                    DebugWriter.WriteLog("g_PNGFilePath is Exist!!!");
                    // BitmapCacheOption.OnLoad reads the whole file and releases it, which lets
                    // File.Open below overwrite the same path.
                    bitmapFrame = BitmapDecoder.Create(new Uri(g_PNGFilePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames.First();
                    drawingContext.DrawImage(bitmapFrame, r);
                }
                else
                {
                    DebugWriter.WriteLog("g_PNGFilePath is not Exist!!!");
                    drawingContext.DrawRectangle(System.Windows.Media.Brushes.White, null, r);
                }

                // The geometry from DrawPath is both filled and outlined with the pen brush, and
                // round joins smooth the corners where segments meet.
                PathGeometry pg = (PathGeometry)strokesPath.Data;
                System.Windows.Media.Pen pen = new System.Windows.Media.Pen(g_PenBrush, g_iPenWidth);
                pen.LineJoin = PenLineJoin.Round;
                drawingContext.DrawGeometry(g_PenBrush, pen, pg);
                DebugWriter.WriteLog("g_SinglePointList.Count : " + g_SinglePointList.Count);
                // Dots queued by DrawPath are drawn as ellipses with radius equal to the pen width
                // for the two non-DC Acrobat targets and half of it otherwise; the halving is
                // integer division, so width 3 gives radius 1 and width 1 gives radius 0 with only
                // the pen outline visible.
                while (g_SinglePointList.Count > 0)
                {
                    System.Windows.Point pt = g_SinglePointList.Dequeue();
                    DebugWriter.WriteLog("pt.X : " + pt.X + ", pt.Y : " + pt.Y);
                    if (g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER ||
                        g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_V11_0x_SIGN_WITH_CERT)
                    {
                        drawingContext.DrawEllipse(g_PenBrush, pen, pt, g_iPenWidth, g_iPenWidth);
                    }
                    else
                    {
                        drawingContext.DrawEllipse(g_PenBrush, pen, pt, g_iPenWidth / 2, g_iPenWidth / 2);
                    }
                }
                drawingContext.Close();
            }

            bmp.Render(drawingVisual);
            // Only paste-based targets get the image on the clipboard; Clear first removes any
            // other formats left there.
            if (g_CurrentTargetAP == PPSignature.TargetAPId.TID_OTHER ||
                g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_DC)
            {
                Clipboard.Clear();
                Clipboard.SetImage(bmp);
            }

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));

            DebugWriter.WriteLog("PNG Path : " + g_PNGFilePath);
            // Overwrites the text-only PNG with the combined image; this is the file
            // SendTransparentSignature receives afterwards.
            FileStream fs = File.Open(g_PNGFilePath, FileMode.Create);
            encoder.Save(fs);
            fs.Close();

            DebugWriter.WriteLog("{MainWindow}[SavePathToImage]...done");

        }

        private void g_ConvertToPDFThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_ConvertToPDFThread_RunWorkerCompleted]...");
            // Runs on the UI thread after conversion; g_DownLoadFilePath now names the PDF if
            // conversion succeeded, or the original file if it did not.
            if (g_DownLoadFilePath.Length == 0)
            {
                return;
            }


            // A non-PDF extension here means conversion did not succeed, so nothing is opened.
            if (!String.Equals(System.IO.Path.GetExtension(g_DownLoadFilePath), ".pdf", StringComparison.OrdinalIgnoreCase))
            {
                DebugWriter.WriteLog("Downloaded file is not a pdf, not launched : " + g_DownLoadFilePath);
                return;
            }

            DebugWriter.WriteLog("Launch pdf... " + g_DownLoadFilePath);
            IntPtr hWnd = new WindowInteropHelper(this).Handle;

            // Opens the file with its associated handler; 0x1f is the only return value that shows
            // the no-PDF-reader tip, and every other result is only logged.
            IntPtr ret = Win32Func.ShellExecute(hWnd, "open", g_DownLoadFilePath, "", "", Win32Func.ShowCommands.SW_SHOWNORMAL);
            DebugWriter.WriteLog("ShellExecute return : " + ret.ToInt32());

            if (ret.ToInt32() == 0x1f)
            {
                ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                g_BProperty.Local_Status_Not_Install_PDFReader, System.Windows.Forms.ToolTipIcon.Warning, 10);
            }
            DebugWriter.WriteLog("Launch pdf...done");
            DebugWriter.WriteLog("{MainWindow}[g_ConvertToPDFThread_RunWorkerCompleted]...done");
        }

        private void g_ConvertToPDFThread_DoWork(object sender, DoWorkEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_ConvertToPDFThread_DoWork]...");
            // A file whose extension is .pdf, compared without case, passes through unchanged.
            if (!String.Equals(System.IO.Path.GetExtension(g_DownLoadFilePath), ".pdf", StringComparison.OrdinalIgnoreCase))
            {
                // An image becomes a PDF beside it, and that PDF is what RunWorkerCompleted opens.
                g_PDFFilePath = System.IO.Path.ChangeExtension(g_DownLoadFilePath, ".pdf");
                ConvertToPDF convertObj = new ConvertToPDF();
                // On failure g_DownLoadFilePath keeps the image path, which RunWorkerCompleted
                // then declines to open.
                if (convertObj.ConvertImageToPDF(g_DownLoadFilePath, g_PDFFilePath) == (int)ConvertToPDF.ERR_CONVERTTOPDF.SUCCESS)
                {
                    g_DownLoadFilePath = g_PDFFilePath;
                }
            }
            DebugWriter.WriteLog("{MainWindow}[g_ConvertToPDFThread_DoWork]...done");
        }
        private void g_DownLoadThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_DownLoadThread_RunWorkerCompleted]...");

            // The DoWork catch sets the path to null on failure, which ends the chain here.
            if ((g_DownLoadFilePath == null) || (g_DownLoadFilePath.Length == 0))
            {
                return;
            }

            // Starting from the completion means conversion begins only after the download has
            // finished; if the conversion worker is still busy with an earlier link,
            // RunWorkerAsync throws InvalidOperationException.
            g_ConvertToPDFThread.RunWorkerAsync();
            DebugWriter.WriteLog("{MainWindow}[g_DownLoadThread_RunWorkerCompleted]...done");
        }
        private void g_DownLoadThread_DoWork(object sender, DoWorkEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_DownLoadThread_DoWork]...");



            // Needs a known storage type and a non-empty link, both set by the CloudSharedLink
            // branch of DecodePackage before this worker is started.
            if ((g_CurrentCSType == CloudStorageType.Unkown) || (g_CurrentSharedLink.Length == 0))
            {
                DebugWriter.WriteLog("g_CurrentCSType : " + g_CurrentCSType);
                return;
            }

            String szSaveDir = System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Personal) + "\\FoneSign";

            try
            {
                 DownLoadFromShareLink downloadObj = new DownLoadFromShareLink();
                 // Files land in the Documents subfolder that DeleteTempFolder removes at startup
                 // and on close, so downloads do not carry over between sessions.
                 downloadObj.DownLoad(g_CurrentCSType, g_CurrentSharedLink, szSaveDir, ref g_DownLoadFilePath);

            }
            catch (Exception ex)
            {
                // Null makes the completion handler stop without converting or opening anything.
                g_DownLoadFilePath = null;
                ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                g_BProperty.Local_Status_Internet_Error, System.Windows.Forms.ToolTipIcon.Error, 10);
                DebugWriter.WriteLog("Exception : " + ex.Message);
            }
            DebugWriter.WriteLog("{MainWindow}[g_DownLoadThread_DoWork]...done");
        }
        
        
        void PPSendWordInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[PPSendWordInitial]...");
            g_SendWord.Init();
            DebugWriter.WriteLog("{MainWindow}[PPSendWordInitial]...done");
        }

        void PPSendWordUninitial()
        {
            DebugWriter.WriteLog("{MainWindow}[PPSendWordUninitial]...");
            g_SendWord.Unit();
            DebugWriter.WriteLog("{MainWindow}[PPSendWordUninitial]...done");
        }

        void TimerInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[TimerInitial]...");
            g_SendAgain.Tick += new EventHandler(g_SendAgain_Tick);
            // 600 ms after SendWordAction finishes, g_SendAgain_Tick sends one empty string.
            g_SendAgain.Interval = new TimeSpan(0, 0, 0, 0, 600);

            g_ShowCollectonStrokes.Tick += new EventHandler(g_ShowCollectonStrokes_Tick);
            // Ten seconds for both the signing-tip re-arm and the one-shot update check.
            g_ShowCollectonStrokes.Interval = new TimeSpan(0, 0, 10);

            g_CheckAPVersionTimer.Tick += new EventHandler(g_CheckAPVersionTimer_Tick);
            g_CheckAPVersionTimer.Interval = new TimeSpan(0, 0, 10);
            // Only this timer starts here; the other two start on demand.
            g_CheckAPVersionTimer.Start();
            DebugWriter.WriteLog("{MainWindow}[TimerInitial]...done");
        }

        void g_ShowCollectonStrokes_Tick(object sender, EventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_ShowCollectionStrokes_Tick]...");
            // Stopping it makes the timer one-shot; the next point package may show the signing
            // tip again.
            g_ShowCollectonStrokes.Stop();
            g_bIsShow = false;
            DebugWriter.WriteLog("{MainWindow}[g_ShowCollectionStrokes_Tick]...done");
        }
        void g_SendAgain_Tick(object sender, EventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_SendAgain_Tick]...");
            // Stopped first so it fires only once; SendWordAction restarts it after the next
            // string.
            g_SendAgain.Stop();
            g_SendWord.SendWord("", true);
            DebugWriter.WriteLog("{MainWindow}[g_SendAgain_Tick]...done");
        }

        void g_CheckAPVersionTimer_Tick(object sender, EventArgs e)
        {
            //only execute once 
            DebugWriter.WriteLog("{MainWindow}[g_CheckAPVersionTimer_Tick]...");
            // Disabling before the check means the update check runs once per launch even though
            // the interval would repeat.
            g_CheckAPVersionTimer.IsEnabled = false;
            if (g_config.AutoUpdate == (int)eAutoUpdate.AUTOUPDATE_FLAG_ON)
            {
                AutoUpdater.Check(0);
            }
            DebugWriter.WriteLog("{MainWindow}[g_CheckAPVersionTimer_Tick]...done");
        }

        /// <summary>
        /// Creates the roaming application-data folder and its subfolder when they are missing, and
        /// returns true in every path.
        /// </summary>
        Boolean CheckSettingFile()
        {
           
            DebugWriter.WriteLog("{MainWindow}[CheckSettingFile]...");

            if (!Directory.Exists(Environment.GetFolderPath(
                    System.Environment.SpecialFolder.ApplicationData) + "\\SollaNo"))
            {
                DebugWriter.WriteLog("...\\AppData\\Roaming\\SollaNo folder not exist");
                Directory.CreateDirectory(Environment.GetFolderPath(
                    System.Environment.SpecialFolder.ApplicationData) + "\\SollaNo");
                DebugWriter.WriteLog("create ...\\AppData\\Roaming\\SollaNo folder");
            }

            if (!Directory.Exists(Environment.GetFolderPath(
                    System.Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\FoneSign"))
            {
                DebugWriter.WriteLog("...\\AppData\\Roaming\\PenpPwer\\FoneSign folder not exist");
                Directory.CreateDirectory(Environment.GetFolderPath(
                    System.Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\FoneSign");
                DebugWriter.WriteLog("create ...\\AppData\\Roaming\\SollaNo\\FoneSign folder");
            }

            DebugWriter.WriteLog("{MainWindow}[CheckSettingFile]...done");
            
            return true;
        }

        bool IsFirstRun()
        {
            // First run means Setting.ini does not exist yet; nothing in this method creates it.
            DebugWriter.WriteLog("{MainWindow}[IsFirstRun]...");
            bool bIsFirstRun = false;

            String path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                "\\SollaNo\\FoneSign\\Setting.ini";
            DebugWriter.WriteLog("Check Setting.ini Exists , Path : " + path);
            if (File.Exists(path) == false)
            {
                bIsFirstRun = true;
                DebugWriter.WriteLog("First Run!");
            }
            DebugWriter.WriteLog("{MainWindow}[IsFirstRun]...done");
            return bIsFirstRun;


        }

        public void CheckAutoRun()
        {
            DebugWriter.WriteLog("{MainWindow}[CheckAutoRun]...");
            // On first run the autostart entry is always written; after that it is made to match
            // g_config.AutoRun, added when the flag is on and the entry is missing, removed when
            // the flag is off and the entry exists. The entry quotes the exe path and appends
            // -autoRun.
            String exePath = System.Windows.Forms.Application.StartupPath + "\\FoneSign.exe";
            DebugWriter.WriteLog("exePath : " + exePath);
            if (IsFirstRun())
            {
                Win32Func.SetAutoStart("FoneSign", "\"" + exePath + "\" -autoRun");
                DebugWriter.WriteLog("IsFirstRun is true, and SetAutoStart");
            }
            else
            {
                if (g_config.AutoRun == (int)eAutoRun.AUTORUN_FLAG_ON)
                {
                    DebugWriter.WriteLog("config AutoRun is true");
                    if (Win32Func.IsAutoStartEnabled("FoneSign", "\"" + exePath + "\" -autoRun") == false)
                    {
                        Win32Func.SetAutoStart("FoneSign", "\"" + exePath + "\" -autoRun");
                        DebugWriter.WriteLog("Config.AutoRun is true, and SetAutoStart");
                    }
                }
                else
                {
                    DebugWriter.WriteLog("config AutoRun is false");
                    if (Win32Func.IsAutoStartEnabled("FoneSign", "\"" + exePath + "\" -autoRun") == true)
                    {
                        Win32Func.UnSetAutoStart("FoneSign");
                        DebugWriter.WriteLog("Config.AutoRun is false, and unSetAutoStart");
                    }
                }
            }
            DebugWriter.WriteLog("{MainWindow}[CheckAutoRun]...done");
        }
              
        void DpiSettingInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[DpiSettingInitial]...");
            // Fixed sizes written into the window's DpiSetting resource, overwriting whatever it
            // held.
            ScreenDpiSettingParam dpisetting = (ScreenDpiSettingParam)this.FindResource("DpiSetting");
            dpisetting.ButtonTextSize = 12;
            dpisetting.CandidateFontSize = 24;
            dpisetting.IconHeight = 20;
            dpisetting.IconWidth = 20;
            dpisetting.SignatureIconHeight = 24;
            dpisetting.SignatureIconWidth = 24;
            dpisetting.LeftRighArrowIconSize = 16;
            dpisetting.TitleFontSize = 14;
            dpisetting.TitleIconWidthHeight = 16;
            dpisetting.TutorialTitleFontSize = 20;
            dpisetting.TutorialContentFontSize = 12;
            dpisetting.TutorialWindowHeight = 600;
            dpisetting.TutorialWindowWidth = 800;
            dpisetting.HotKeyNumberSize = 12;
            DebugWriter.WriteLog("{MainWindow}[DpiSettingInitial]...done");
        }

        void InitialStringManager()
        {
            DebugWriter.WriteLog("{MainWindow}[InitialStringManager]...");
            g_StringManager = new StringManager();
            if (g_StringManager != null)
            {
                g_StringManager.SetLang();
            }
            DebugWriter.WriteLog("{MainWindow}[InitialStringManager]...done");
        }

        void AppConfigInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[AppConfigInitial]...");
            if (g_config != null)
            {
                g_config = null;
            }
            // Takes the shared AppConfig resource, so g_config is the same object that other code
            // gets from FindResource.
            g_config = (AppConfig)Application.Current.FindResource("AppConfig");
            DebugWriter.WriteLog("{MainWindow}[AppConfigInitial]...done");
        }

        void TrayIconInitial()
        {
            DebugWriter.WriteLog("{MainWindow}[TrayIconInitial]...");
            // The icon comes from a resource packed with the application, not from a file on disk.
            Uri uri = new Uri("Images/FoneSign-PC-Icon.ico", UriKind.Relative);
            StreamResourceInfo info = Application.GetResourceStream(uri);
            Stream iconStream = info.Stream;
            trayIcon.Icon = new System.Drawing.Icon(iconStream);
            trayIcon.Text = g_BProperty.TrayIcon_Application_String;
            trayIcon.ContextMenu = trayIconMenu;
            // Both a left click and a left double-click open the context menu; a right click keeps
            // the NotifyIcon default.
            trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(trayIcon_MouseDoubleClick);
            trayIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(ni_MouseClick);
            trayIcon.Visible = true;

            wizardMenuItem.Text = g_BProperty.TrayIcon_Wizard_String;
            wizardMenuItem.Click += new EventHandler(wizardMenuItem_Click);

            settingMenuItem.Text = g_BProperty.TrayIcon_Setting_String;
            settingMenuItem.Click += new EventHandler(settingMenuItem_Click);

            exitMenuItem.Text = g_BProperty.TrayIcon_Exit_String;
            exitMenuItem.Click += new EventHandler(exitMenuItem_Click);

            // Menu order is wizard, settings, exit.
            trayIconMenu.MenuItems.Add(this.wizardMenuItem);
            trayIconMenu.MenuItems.Add(this.settingMenuItem);
            trayIconMenu.MenuItems.Add(this.exitMenuItem);

            DebugWriter.WriteLog("{MainWindow}[TrayIconInitial]...done");
        }


        /// <summary>
        /// Called after a language change to copy the current strings from g_BProperty into the
        /// tray texts, which are plain strings and do not update by themselves.
        /// </summary>
        public void UpdateTrayIconLang()
        {
            DebugWriter.WriteLog("{MainWindow}[UpdateTrayIconLang]...");
            trayIcon.Text = g_BProperty.TrayIcon_Application_String;
            wizardMenuItem.Text = g_BProperty.TrayIcon_Wizard_String;
            settingMenuItem.Text = g_BProperty.TrayIcon_Setting_String;
            exitMenuItem.Text = g_BProperty.TrayIcon_Exit_String;
            DebugWriter.WriteLog("{MainWindow}[UpdateTrayIconLang]...done");
        }


        void trayIcon_MouseDoubleClick(object sender,
        System.Windows.Forms.MouseEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[trayIcon_MouseDoubleClick]...");
            try
            {
                // NotifyIcon opens its menu only on a right click, so its non-public
                // ShowContextMenu method is invoked through reflection; if the method cannot be
                // found, mi is null and the exception is caught.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    MethodInfo mi = typeof(System.Windows.Forms.NotifyIcon).GetMethod("ShowContextMenu",
                               BindingFlags.Instance | BindingFlags.NonPublic);

                    mi.Invoke(trayIcon, null);
                }
            }
            catch (Exception ex)
            {
                Win32Func.OutputDebugString("Exception : " + ex.ToString());
            }
            DebugWriter.WriteLog("{MainWindow}[trayIcon_MouseDoubleClick]...done");
        }

        void exitMenuItem_Click(object sender, EventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[exitMenuItem_Click]...");
            // Closing the window runs Window_Closing, which tears down the tray icon, device and
            // temp folder.
            Close();
            DebugWriter.WriteLog("{MainWindow}[exitMenuItem_Click]...done");
        }

        void settingMenuItem_Click(object sender, EventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[settingMenuItem_Click]...");
            // ShowDialog blocks here, yet tray clicks still arrive while it is open; the null
            // check lets only one dialog open at a time.
            if (g_AboutDlg == null)
            {
                g_AboutDlg = new AboutDlg();
                g_AboutDlg.Owner = this;
                g_AboutDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                g_AboutDlg.ShowDialog();
                g_AboutDlg = null;
            }
            DebugWriter.WriteLog("{MainWindow}[settingMenuItem_Click]...done");
        }
        void wizardMenuItem_Click(object sender, EventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[wizardMenuItem_Click]...");
            // Unlike ShowWizardWindow, the tray item opens the tutorial unconditionally.
            TutorialWindow tutorialWindow = new TutorialWindow();
            tutorialWindow.Owner = this;
            tutorialWindow.ShowDialog();
            DebugWriter.WriteLog("{MainWindow}[wizardMenuItem_Click]...done");
        }

        void ni_MouseClick(object sender,
        System.Windows.Forms.MouseEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[ni_MouseClick]...");
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    MethodInfo mi = typeof(System.Windows.Forms.NotifyIcon).GetMethod("ShowContextMenu",
                               BindingFlags.Instance | BindingFlags.NonPublic);

                    mi.Invoke(trayIcon, null);
                }
            }
            catch (Exception ex)
            {
                Win32Func.OutputDebugString("Exception : " + ex.Message);
            }
            DebugWriter.WriteLog("{MainWindow}[ni_MouseClick]...done");
        }

        void RegisterDeviceNotify()
        {
            DebugWriter.WriteLog("{MainWindow}[RegisterDeviceNotify]...");
            // Registers this window for arrival and removal messages for the device-interface
            // class in hidGuid, which WndProc then receives as WM_DEVICECHANGE.
            IntPtr hWnd = new WindowInteropHelper(this).Handle;

            Win32Func.DEV_BROADCAST_DEVICEINTERFACE deviceInterface = new Win32Func.DEV_BROADCAST_DEVICEINTERFACE();
            Guid hidGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");
            deviceInterface.dbcc_classguid = hidGuid;
            // dbcc_size must hold the structure size so the system can read the filter correctly.
            deviceInterface.dbcc_size = Marshal.SizeOf(typeof(Win32Func.DEV_BROADCAST_DEVICEINTERFACE));
            deviceInterface.dbcc_devicetype = (int)Win32Func.DBT.DEVTYP_DEVICEINTERFACE;

            IntPtr notificationHandle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Win32Func.DEV_BROADCAST_DEVICEINTERFACE)));
            Marshal.StructureToPtr(deviceInterface, notificationHandle, false);

            IntPtr retValue = Win32Func.RegisterDeviceNotification(hWnd, notificationHandle, (uint)Win32Func.DEVICE_NOTIFY.DEVICE_NOTIFY_WINDOW_HANDLE);

            if (retValue == IntPtr.Zero)
            {
                DebugWriter.WriteLog("RegisterDeviceNotification failed, return IntPtr.Zero!");
            }

            // The filter buffer is freed once the call returns.
            Marshal.FreeHGlobal(notificationHandle);
            DebugWriter.WriteLog("{MainWindow}[RegisterDeviceNotify]...done");

        }

        Boolean InitHID()
        {
            // Closes any open handle before opening, so a second call after resume or re-plugging
            // does not leave two handles open. The window and registered message ID go to
            // PPHIDReporter.Open, and WndProc matches incoming messages against that ID. Returns
            // true and sets g_IsInit only when a handle comes back; on failure g_IsInit is left
            // for the caller to assign.
            DebugWriter.WriteLog("{MainWindow}[InitHID]...");
            Boolean bRet = false;
            IntPtr hWnd = new WindowInteropHelper(this).Handle;

            if (g_DevHandle != IntPtr.Zero)
            {
                DebugWriter.WriteLog("PPHIDReporter.Close...");
                PPHIDReporter.Close(g_DevHandle);
                DebugWriter.WriteLog("PPHIDReporter.Close...done");
                g_DevHandle = IntPtr.Zero;
            }

            DebugWriter.WriteLog("PPHIDReporter.Open...");
            g_DevHandle = PPHIDReporter.Open(MeldeRel_Dongle_VID, MeldeRel_Dongle_PID, hWnd, (int)g_NotifyForHID);

            if (g_DevHandle != IntPtr.Zero)
            {
                DebugWriter.WriteLog("PPHIDReporter.Open Success");
                g_IsInit = true;
                bRet = true;
            }
            DebugWriter.WriteLog("PPHIDReporter.Open...done");
            DebugWriter.WriteLog("{MainWindow}[InitHID]...done");
            return bRet;

        }

        void UnInitHID()
        {
            // Closes only when a handle is open and then clears it, so repeated calls do nothing.
            DebugWriter.WriteLog("{MainWindow}[UnInitHID]...");
            if (g_DevHandle != IntPtr.Zero)
            {
                DebugWriter.WriteLog("PPHIDReporter.Close...");
                PPHIDReporter.Close(g_DevHandle);
                DebugWriter.WriteLog("PPHIDReporter.Close...done");
                g_DevHandle = IntPtr.Zero;
            }
            DebugWriter.WriteLog("{MainWindow}[UnInitHID]...done");
        }

        void SetHookProc()
        {
            DebugWriter.WriteLog("{MainWindow}[SetHookProc]...");
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            // Installs WndProc on this window's HwndSource, so raw Win32 messages reach it before
            // WPF processes them.
            HwndSource hWndSource = HwndSource.FromHwnd(hWnd);
            hWndSource.AddHook(WndProc);
            DebugWriter.WriteLog("{MainWindow}[SetHookProc]...done");

        }

        /// <summary>
        /// Handles four kinds of messages: HID data, focus changes, signature results and device
        /// changes. It never sets handled and always returns Zero, so WPF still processes every
        /// message after this hook.
        /// </summary>
        IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {

            //Get HID package
            if ((uint)msg == g_NotifyForHID)
            {
                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : g_NotifyForHID)...");

                // For HID data, wParam is the byte count and lParam points at the bytes; either
                // being zero means there is nothing to copy.
                if ((lParam == IntPtr.Zero) || (wParam.ToInt32() == 0))
                {
                    DebugWriter.WriteLog("lp or wp is null");
                    return IntPtr.Zero;
                }
                    
                // Any data message counts as a live connection, even before a ConnectStatus
                // package arrives.
                if (g_ConnectStaus != ConnectStatus.CONNECT)
                {
                    g_ConnectStaus = ConnectStatus.CONNECT;
                }

                // Only the pointer and size are queued here; a fresh BackgroundWorker per message
                // copies the bytes off the UI thread, and its completion, back on the UI thread,
                // decodes at most one finished package.
                g_RawDataPointerQueue.Enqueue(lParam);
                g_RawDataSizeQueue.Enqueue((Int32)wParam);

                //Copy DataToBuffer
                try
                {
                    BackgroundWorker bCopyRawDataAndDecodeThread = new BackgroundWorker();
                    bCopyRawDataAndDecodeThread.DoWork += new DoWorkEventHandler(g_CopyRawDataAndDecode_DoWork);
                    bCopyRawDataAndDecodeThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(g_CopyRawDataAndDecode_RunWorkerCompleted);
                    bCopyRawDataAndDecodeThread.RunWorkerAsync();

                }
                catch (Exception ex)
                {
                    DebugWriter.WriteLog("g_CopyRawDataAndDecode Exception : " + ex.Message);
                }

                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : g_NotifyForHID)...done");
            }

            if ((uint)msg == UDM_CB_MSG_FOR_RX_FOCUS_APP)
            {
                //AP focus
                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : UDM_CB_MSG_FOR_RX_FOCUS_APP)...");
                // wParam 0 means the focused application is not a known target.
                if (wParam == IntPtr.Zero)
                {
                    g_CurrentTargetAP = PPSignature.TargetAPId.TID_OTHER;
                    DebugWriter.WriteLog("g_CurrentTargetAP : " + g_CurrentTargetAP);
                    return IntPtr.Zero;
                }
                else
                {
                    PPSignature.TargetAPId targetAPId = (PPSignature.TargetAPId)(int)wParam;
                    DebugWriter.WriteLog("TargetAPId : " + targetAPId);

                    // Repeated focus on the same target is ignored, so the tip below appears only
                    // on a change.
                    if (g_CurrentTargetAP == targetAPId)
                    {
                        return IntPtr.Zero;
                    }

                    // Only ids from TID_MSWORD through TID_LIBREOFFICE are stored; any other
                    // nonzero id keeps the previous target.
                    if (((int)targetAPId >= (int)PPSignature.TargetAPId.TID_MSWORD) &&
                    ((int)targetAPId <= (int)PPSignature.TargetAPId.TID_LIBREOFFICE))
                    {
                        try
                        {
                            g_CurrentTargetAP = targetAPId;

                            if (g_ConnectStaus == ConnectStatus.CONNECT)
                            {
                                ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                                g_BProperty.Protocol_Status_Support_Application, System.Windows.Forms.ToolTipIcon.Info, 1);
                                // Focusing a supported target while connected clears an earlier
                                // signing error, which lets PPCommand packages sign again.
                                g_bIsError = false;
                            }

                        }
                        catch (Exception e)
                        {
                            DebugWriter.WriteLog("Exception : " + e.Message);
                        }
                    }

                    // Computed from the stored target, so an out-of-range id leaves this flag
                    // matching the previous target.
                    if (g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_V11_0x_SIGN_WITH_CERT)
                    {
                        g_bNeedToConvertPDF = true;
                    }
                    else
                    {
                        g_bNeedToConvertPDF = false;
                    }

                    DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : UDM_CB_MSG_FOR_RX_FOCUS_APP)...done");
                }

            }
            else if ((uint)msg == UDM_CB_MSG_FOR_RX_SendTransSigImage)
            {
                //CloseTransSigImage
                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : UDM_CB_MSG_FOR_RX_SendTransSigImage)...");
                DebugWriter.WriteLog("wParam : " + wParam + ", lParam : " + lParam);
                bool bSignSuccess = false;
                if (g_CollectingSign == true)
                {
                    g_CollectingSign = false;
                }

                // lParam carries the target's result code and wParam the target id; what counts as
                // success differs per target.
                Int32 iWRet = (Int32)lParam;
                PPSignature.TargetAPId targetAPId = (PPSignature.TargetAPId)(int)wParam;
                switch (targetAPId)
                {
                    // For TID_MSWORD, TID_MSEXCEL and TID_MSPOWERPOINT, 0 means success and any
                    // other value failure; a failure also sets g_bIsError, which blocks later
                    // PPCommand packages.
                    case PPSignature.TargetAPId.TID_MSWORD:
                        if (iWRet != 0)
                        {
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                             g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                            g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                            g_bIsError = true;
                        }
                        else
                        {
                            bSignSuccess = true;
                        }
                        break;
                    case PPSignature.TargetAPId.TID_MSEXCEL:
                        if (iWRet != 0)
                        {
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                             g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                            g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                            g_bIsError = true;
                        }
                        else
                        {
                            bSignSuccess = true;
                        }
                        break;
                    case PPSignature.TargetAPId.TID_MSPOWERPOINT:
                        if (iWRet != 0)
                        {
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                             g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                            g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                            g_bIsError = true;
                        }
                        else
                        {
                            bSignSuccess = true;
                        }
                        break;
                    // For TID_MSONENOTE, TID_MSPAINT and TID_MSSTICKYNOTES the meaning is
                    // reversed: 0 is failure and any nonzero value success.
                    case PPSignature.TargetAPId.TID_MSONENOTE:
                        if (iWRet == 0)
                        {
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                            g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                            g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                            g_bIsError = true;
                        }
                        else
                        {
                            bSignSuccess = true;                                
                        }
                        break;
                    case PPSignature.TargetAPId.TID_MSPAINT:
                        if (iWRet == 0)
                        {
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                            g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                            g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                            g_bIsError = true;
                        }
                        else
                        {
                            bSignSuccess = true;
                        }
                        break;
                    case PPSignature.TargetAPId.TID_MSSTICKYNOTES:
                        if (iWRet == 0)
                        {
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                            g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                            g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                            g_bIsError = true;
                        }
                        else
                        {
                            bSignSuccess = true;
                        }
                        break;
                    case PPSignature.TargetAPId.TID_ACROBAT_PDF_READER:
                        {
                            // The result is an AcrobatPDFRdr_ErrorID: the five listed errors are
                            // failures that set g_bIsError, the version and secured-PDF errors
                            // only show their own tip and leave g_bIsError alone, and unlisted
                            // values show nothing.
                            PPSignature.AcrobatPDFRdr_ErrorID errID = (PPSignature.AcrobatPDFRdr_ErrorID)iWRet;
                            switch (errID)
                            {
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_NOERROR:
                                    bSignSuccess = true;
                                    break;
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_NotFoundV11Dot0xPlaceSignatureDlg:
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_FindOpenFileDlgOpenFileButton:
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_UserAbortOrWaitingTimeExpired:
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_AccessibleObjectFromWindow:
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_GetFolderPath:
                                    {
                                        ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                            g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                                        g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                                        g_bIsError = true;
                                    }
                                    break;
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_ONLY_SUPPORT_V11Dot0xAndAboveVersion:
                                    {
                                        ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                            g_BProperty.Local_Status_AcrobatReader_Version_Notsupport, System.Windows.Forms.ToolTipIcon.Error, 10);                                        
                                    }
                                    break;
                                case PPSignature.AcrobatPDFRdr_ErrorID.ABPDFR_EID_NotSupportSignatureDueToSecuredPDF:
                                    {
                                        ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                            g_BProperty.Local_Status_Notsupport_SignToSecuredPDF, System.Windows.Forms.ToolTipIcon.Error, 10);   
                                    }
                                    break;
                            }
                        }

                        break;
                    case PPSignature.TargetAPId.TID_FOXIT_PDF_READER:
                        // FoxitPDFRdr_ErrorID codes follow the same pattern with four failure ids;
                        // unlisted values show nothing.
                        PPSignature.FoxitPDFRdr_ErrorID errFoxitID = (PPSignature.FoxitPDFRdr_ErrorID)iWRet;
                        switch (errFoxitID)
                        {
                            case PPSignature.FoxitPDFRdr_ErrorID.FIPDFR_EID_GetFolderPath:
                            case PPSignature.FoxitPDFRdr_ErrorID.FIPDFR_EID_AccessibleObjectFromWindow:
                            case PPSignature.FoxitPDFRdr_ErrorID.FIPDFR_EID_UserAbortOrWaitingTimeExpired:
                            case PPSignature.FoxitPDFRdr_ErrorID.FIPDFR_EID_FindOpenFileDlgOpenFileButton:
                                {
                                    ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                     g_BProperty.Protocol_Status_Sign_Failed, System.Windows.Forms.ToolTipIcon.Error, 10);
                                    g_strLastErrorMsg = g_BProperty.Protocol_Status_Sign_Failed;
                                    g_bIsError = true;

                                }
                                break;
                            case PPSignature.FoxitPDFRdr_ErrorID.FIPDFR_EID_NOERROR:
                                bSignSuccess = true;
                                break;
                        }
                        break;
                    // No result handling for these two targets, so neither success nor failure is
                    // reported.
                    case PPSignature.TargetAPId.TID_OPENOFFICE:
                        break;
                    case PPSignature.TargetAPId.TID_LIBREOFFICE:
                        break;
                }

                // Every success path above ends in this single success tip.
                if (bSignSuccess == true)
                {
                    ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                                    g_BProperty.Protocol_Status_Sign_Success, System.Windows.Forms.ToolTipIcon.Info, 1);
                }
                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : UDM_CB_MSG_FOR_RX_SendTransSigImage)...done");
                
            }
            else if (msg == Win32Func.WM_DEVICECHANGE)
            {
                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : WM_DEVICECHANGE)...");
                // Any device arrival triggers an open attempt while nothing is open; InitHID
                // returns false when Open finds no matching device.
                if (wParam.ToInt32() == Win32Func.DBT_DEVICEARRIVAL)
                {
                    DebugWriter.WriteLog("DBT_DEVICEARRIVAL!");
                    if (g_IsInit == false)
                    {
                        g_IsInit = InitHID();
                    }
                }
                else if (wParam.ToInt32() == Win32Func.DBT_DEVICEREMOVECOMPLETE)
                {
                    DebugWriter.WriteLog("DBT_DEVICEREMOVECOMPLETE");
                    try
                    {
                        // lParam points to a broadcast header; only headers of type 6 go on to
                        // CompareDevice, and a result of 1 treats the removed device as the one
                        // held in g_DevHandle.
                        Win32Func.DEV_BROADCAST_HDR devHdr = (Win32Func.DEV_BROADCAST_HDR)Marshal.PtrToStructure(
                                                            lParam, typeof(Win32Func.DEV_BROADCAST_HDR));

                        DebugWriter.WriteLog("dbch_DeviceType : " + devHdr.dbch_DeviceType);
                        if (devHdr.dbch_DeviceType == 6)
                        {
                            //ignore that the remove device is other kind of HID
                            DebugWriter.WriteLog("PPHIDReporter.CompareDevice");
                            if (PPHIDReporter.CompareDevice(g_DevHandle, lParam) == 1)
                            {
                                g_ConnectStaus = ConnectStatus.DISCONNECT;
                                ShowTrayIconTip(g_BProperty.Protocol_Status_Disconnect,
                                    g_BProperty.Protocol_Status_CheckConnect, System.Windows.Forms.ToolTipIcon.Info, 1);
                                // Closing and clearing g_IsInit lets the next arrival reopen the
                                // device.
                                UnInitHID();
                                g_IsInit = false;                                
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugWriter.WriteLog("Exception : " + ex.Message);
                    }
                }
                DebugWriter.WriteLog("{MainWindow}[WndProc](Msg : WM_DEVICECHANGE)...done");
            }

            
            return IntPtr.Zero;
        }

        private void g_CopyRawDataAndDecode_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread and touches only the ring buffer and queues, never WPF
            // objects.
            DebugWriter.WriteLog("{MainWindow}[g_CopyRawDataAndDecode_DoWork]...");
            WriteToRingBuffer();
            DebugWriter.WriteLog("{MainWindow}[g_CopyRawDataAndDecode_DoWork]...done");
        }

        private void g_CopyRawDataAndDecode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[g_CopyRawDataAndDecode_RunWorkerCompleted]...");
            // Completions run on the UI thread, so decoding may use WPF elements and the
            // clipboard. All workers share one queue, so a completion may decode a package that
            // another worker produced; each completion takes at most one.
            if (g_DecodePackage.Count > 0)
            {
                g_DecodePackage.TryDequeue(out byte[] package);
                try
                {
                    DecodePackage(package);

                }
                catch (Exception ex)
                {
                    // Any decode exception, for example an index past the end of a short package,
                    // is caught here and the whole package is logged in hex.
                    DebugWriter.WriteLog("DecodePackage Exception:" + ex.Message);

                    String ex_package = "";
                    for (int i = 0; i < package.Length; i++)
                    {
                        ex_package += String.Format("{0:X2}", package[i] & 0xFF);
                    }
                    DebugWriter.WriteLog("DecodePackage : " + ex_package);

                }
            }
            DebugWriter.WriteLog("{MainWindow}[g_CopyRawDataAndDecode_RunWorkerCompleted]...done");
        }


        private void bSendWorkThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Returns at once when nothing is queued; SendWordAction checks the queue again under its
        /// mutex.
        /// </summary>
        private void bSendWorkThread_DoWork(object sender, DoWorkEventArgs e)
        {
            DebugWriter.WriteLog("{MainWindow}[bSendWorkThread_DoWork]...");
            if (g_ReadyToSendWord.Count == 0)
            {
                return;
            }
            SendWordAction();
            DebugWriter.WriteLog("{MainWindow}[bSendWorkThread_DoWork]...done");
        }

        void SendWordAction()
        {
            // Takes one queued string under a system-wide named mutex, strips control characters
            // except line feed, and types it line by line through g_SendWord.SendWord with an
            // Enter key press between lines; "ab\ncd" becomes ab, Enter, cd. Pauses of 150 ms
            // around each line and 200 ms around each Enter space out the inputs.
            DebugWriter.WriteLog("{MainWindow}[SendWordAction]...");
            string sCriticalSection = "SendWordCritialSection";
            bool ownership;
            // Creating the mutex with initial ownership either grants it at once or, when another
            // holder exists, leaves ownership false so WaitOne blocks until it is released.
            Mutex m = new Mutex(true, sCriticalSection, out ownership);

            if (ownership == false)
            {
                m.WaitOne();
            }

            try
            {
                if (g_ReadyToSendWord.Count == 0)
                {
                    m.ReleaseMutex();
                    DebugWriter.WriteLog("g_ReadyToSendWord.Count is null");
                    return;
                }
                DebugWriter.WriteLog("g_ReadyToSendWord.Dequeue...");

                g_SendWordString = g_ReadyToSendWord.Dequeue();

                DebugWriter.WriteLog("g_SendWordString : " + g_SendWordString);
                DebugWriter.WriteLog("g_ReadyToSendWord.Dequeue...done");
                if (g_SendWordString.Length > 0)
                {
                    // Stopped before typing so the empty resend cannot fire in the middle of this
                    // string; it is restarted after the last line.
                    g_SendAgain.Stop();
                    DebugWriter.WriteLog("SendWordWithCommandFilter...");
                    g_SendWordString = SendWordWithCommandFilter(g_SendWordString);
                    DebugWriter.WriteLog("SendWordWithCommandFilter...done");

                    DebugWriter.WriteLog("Convert 0A00...");
                    // Decoding the bytes 0A 00 as UTF-16 little-endian yields the single line-feed
                    // character used as the line separator.
                    byte[] bTemp = new byte[2];
                    bTemp[0] = 0x0A;
                    bTemp[1] = 0x00;
                    char[] chars = new char[Encoding.Unicode.GetCharCount(bTemp, 0, bTemp.Length)];
                    Encoding.Unicode.GetChars(bTemp, 0, bTemp.Length, chars, 0);
                    String sss = new String(chars);
                    String[] seperators = { sss };
                    DebugWriter.WriteLog("Convert 0A00...done");

                    DebugWriter.WriteLog("Split...");
                    // StringSplitOptions.None keeps empty lines, so "a\n\nb" types a, Enter, an
                    // empty string, Enter, b.
                    String[] words = g_SendWordString.Split(seperators, StringSplitOptions.None);
                    DebugWriter.WriteLog("Split...done");

                    DebugWriter.WriteLog("SendWord...");

                    for (int i = 0; i < words.Length; ++i)
                    {

                        Thread.Sleep(150);
                        DebugWriter.WriteLog("SendWord : " + words[i]);
                        g_SendWord.SendWord(words[i], true);
                        Thread.Sleep(150);
                        if (i != (words.Length - 1))
                        {
                            Thread.Sleep(200);
                            Win32Func.SendKeys("{ENTER}", 1);
                            Thread.Sleep(200);
                        }

                    }

                    DebugWriter.WriteLog("SendWord...done");
                    g_SendAgain.Start();
                }
            }
            catch (Exception ex)
            {
                m.ReleaseMutex();
                DebugWriter.WriteLog("Exception : " + ex.Message);
            }
            m.ReleaseMutex();
            DebugWriter.WriteLog("{MainWindow}[SendWordAction]...done");
        }

        String SendWordWithCommandFilter(String rawString)
        {
            // Removes every character from U+0000 to U+001F except U+000A, one Replace per
            // character, so line feeds survive for SendWordAction to split on; "a\tb\r\nc" becomes
            // "ab\nc".
            DebugWriter.WriteLog("{MainWindow}[SendWordWithCommandFilter]...");
            DebugWriter.WriteLog("before : " + rawString);
            rawString = rawString.Replace("\x0000", "");
            rawString = rawString.Replace("\x0001", "");
            rawString = rawString.Replace("\x0002", "");
            rawString = rawString.Replace("\x0003", "");
            rawString = rawString.Replace("\x0004", "");
            rawString = rawString.Replace("\x0005", "");
            rawString = rawString.Replace("\x0006", "");
            rawString = rawString.Replace("\x0007", "");
            rawString = rawString.Replace("\x0008", "");
            rawString = rawString.Replace("\x0009", "");
            rawString = rawString.Replace("\x000B", "");
            rawString = rawString.Replace("\x000C", "");
            rawString = rawString.Replace("\x000D", "");
            rawString = rawString.Replace("\x000E", "");
            rawString = rawString.Replace("\x000F", "");
            rawString = rawString.Replace("\x0010", "");
            rawString = rawString.Replace("\x0011", "");
            rawString = rawString.Replace("\x0012", "");
            rawString = rawString.Replace("\x0013", "");
            rawString = rawString.Replace("\x0014", "");
            rawString = rawString.Replace("\x0015", "");
            rawString = rawString.Replace("\x0016", "");
            rawString = rawString.Replace("\x0017", "");
            rawString = rawString.Replace("\x0018", "");
            rawString = rawString.Replace("\x0019", "");
            rawString = rawString.Replace("\x001A", "");
            rawString = rawString.Replace("\x001B", "");
            rawString = rawString.Replace("\x001C", "");
            rawString = rawString.Replace("\x001D", "");
            rawString = rawString.Replace("\x001E", "");
            rawString = rawString.Replace("\x001F", "");
            DebugWriter.WriteLog("after : " + rawString);
            DebugWriter.WriteLog("{MainWindow}[SendWordWithCommandFilter]...done");
            return rawString;
        }

        //[{FE}]x4
        void WriteToRingBuffer()
        {
            // Runs on a pool thread under a system-wide named mutex, so only one worker moves the
            // ring pointers at a time. It takes one pointer and size pair, copies the report,
            // drops its first byte, appends the rest at g_WritePtr with wrap-around, then asks
            // CheckTerminal whether a four-0xFE terminator has arrived; if so, ReadFromRingBuffer
            // moves the finished package to g_DecodePackage.
            DebugWriter.WriteLog("{MainWindow}[WriteToRingBuffer]...");

            
            string sCriticalSection = "WriteToRingBufferCritialSection";
            bool ownership;
            Mutex m = new Mutex(true, sCriticalSection, out ownership);

            if (ownership == false)
            {
                m.WaitOne();
            }



            try
            {
                
                // Another worker may already have taken the pair queued for this one; the mutex is
                // released and closed before returning.
                if ((g_RawDataPointerQueue.Count == 0) || (g_RawDataSizeQueue.Count == 0))
                {
                    m.ReleaseMutex();
                    m.Close();
                    DebugWriter.WriteLog("RawData Pointer Queue is null or Size Queue is null");
                    return;
                }

                g_RawDataPointerQueue.TryDequeue(out IntPtr rawDataPtr);
                g_RawDataSizeQueue.TryDequeue(out Int32 rawDataSize);
                DebugWriter.WriteLog("RawData Pointer :" + rawDataPtr + ", RawData Size : " + rawDataSize);

                
                if (g_HidBuffer != IntPtr.Zero)
                {

                    // The report is copied into managed memory before any processing.
                    byte[] rawData = new byte[rawDataSize];

                    Marshal.Copy(rawDataPtr, rawData, 0, rawDataSize);

                    String ss = "";
                    for (int i = 0; i < rawData.Length; i++)
                    {
                        ss += String.Format("{0:X2}", rawData[i] & 0xFF);
                    }
                    DebugWriter.WriteLog("HID 的 Raw Data : " + ss);

                    int newMaxValue = 0;
                    //ignore 0 at the begining of package
                    byte[] setPackage = new byte[rawDataSize];

                    // i always stays below rawDataSize, so i % rawDataSize is zero only at i = 0:
                    // the loop drops the first byte and keeps the rest, and a 65-byte report
                    // yields 64 bytes with newMaxValue 64.
                    for (int i = 0; i < rawDataSize; i++)
                    {
                        //first package is error 					
                        if ((i % rawDataSize) != 0)
                        {
                            setPackage[newMaxValue] = rawData[i];
                            newMaxValue++;
                        }
                    }

                    ss = "";
                    for (int i = 0; i < newMaxValue; i++)
                    {
                        ss += String.Format("{0:X2}", setPackage[i] & 0xFF);
                    }
                    DebugWriter.WriteLog("處理過的 Raw Data : " + ss);

                    // Wrap-around with the 65536-byte ring: a write offset of 65500 plus 64 bytes
                    // overruns the end by 28, so 36 bytes go to the tail, 28 to the start, and
                    // g_WritePtr ends at base + 28.
                    if ((g_WritePtr.ToInt32() + newMaxValue) > (g_HidBuffer.ToInt32() + g_BufferSize))
                    {
                        int remainSize = g_WritePtr.ToInt32() + newMaxValue - (g_HidBuffer.ToInt32() + g_BufferSize);
                        Marshal.Copy(setPackage, 0, g_WritePtr, newMaxValue - remainSize);
                        g_WritePtr = g_HidBuffer;
                        Marshal.Copy(setPackage, newMaxValue - remainSize, g_WritePtr, remainSize);
                        g_WritePtr = g_WritePtr + remainSize;
                    }
                    else
                    {
                        Marshal.Copy(setPackage, 0, g_WritePtr, newMaxValue);
                        g_WritePtr = g_WritePtr + newMaxValue;
                    }

                    //Check if the package is terminal with 4xFE
                    if (CheckTerminal() == true)
                    {
                        //Get package for decode
                        ReadFromRingBuffer();
                    }
                    else
                    {
                        // No terminator yet: the bytes stay in the ring between g_ReadPtr and
                        // g_WritePtr, and the next report continues the same package.
                        g_PPackage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the mutex is still released below.
                DebugWriter.WriteLog("WriteToRingBuffer Exception : " + ex.Message);
            }
            m.ReleaseMutex();
            m.Close();
            DebugWriter.WriteLog("{MainWindow}[WriteToRingBuffer]...done");
        }

        Boolean CheckTerminal()
        {
            // Copies the unread bytes from g_ReadPtr to g_WritePtr, joining the two pieces when
            // they wrap, and scans them from the end for four consecutive 0xFE bytes. When found,
            // the index of the earliest of those four becomes the package end:
            // g_CheckBreakPointPtr points there and g_WritePtr moves back onto it, so the
            // terminator is dropped and later writes overwrite it. With read at offset 0 and 20
            // unread bytes ending in FE FE FE FE, the count reaches 4 at index 16, so the package
            // is bytes 0 to 15.
            DebugWriter.WriteLog("{MainWindow}[CheckTerminal]...");
            Boolean bRet = false;

            g_CheckBreakPointPtr = g_WritePtr;
            IntPtr CheckPtr = g_ReadPtr;
            int iSize = 0;
            byte[] package = null;

            if (g_CheckBreakPointPtr.ToInt32() < CheckPtr.ToInt32())
            {
                // Wrapped case: the unread size is the distance to the end plus diff bytes from
                // the base; read at 65530 and write at base + 10 give 6 + 10 = 16 bytes, copied as
                // 6 from the tail and then 10 from the start.
                iSize = g_CheckBreakPointPtr.ToInt32() + g_BufferSize - CheckPtr.ToInt32();

                if (iSize > 0)
                {
                    int diff = g_CheckBreakPointPtr.ToInt32() - g_HidBuffer.ToInt32();
                    package = new byte[iSize];
                    Marshal.Copy(CheckPtr, package, 0, iSize - diff);
                    CheckPtr = g_HidBuffer;
                    Marshal.Copy(CheckPtr, package, iSize - diff, diff);
                }
            }
            else
            {
                //找出後面data大小
                iSize = g_CheckBreakPointPtr.ToInt32() - CheckPtr.ToInt32();

                if (iSize > 0)
                {
                    package = new byte[iSize];
                    Marshal.Copy(CheckPtr, package, 0, iSize);
                }
            }

            // The count resets on any non-FE byte, so only an unbroken run of four counts, and the
            // run nearest the end is the one found.
            int iCountFE = 0;
            for (int i = iSize - 1; i >= 0; i--)
            {
                string s = String.Format("{0:X2}", package[i] & 0xFF);
                if (s == "FE")
                {
                    iCountFE++;
                }
                else
                {
                    iCountFE = 0;
                }

                if (iCountFE == 4)
                {
                    //Found 4xFE
                    if ((g_ReadPtr.ToInt32() + i) > (g_HidBuffer.ToInt32() + g_BufferSize))
                    {
                        // Converts the scan index back into a ring address, wrapping past the end
                        // of the buffer.
                        int diff = g_ReadPtr.ToInt32() + i - (g_HidBuffer.ToInt32() + g_BufferSize);                            
                        g_CheckBreakPointPtr = g_HidBuffer + diff;
                    }
                    else
                    {
                        g_CheckBreakPointPtr = g_ReadPtr + i;
                    }
                    g_WritePtr = g_CheckBreakPointPtr;
                    bRet = true;
                    break;
                }
                else
                {                    
                    // Until a run is found the pointer is held at Zero, so a scan with no
                    // terminator leaves nothing for ReadFromRingBuffer.
                    g_CheckBreakPointPtr = IntPtr.Zero;
                }
            }

            DebugWriter.WriteLog("{MainWindow}[CheckTerminal]...done");
            return bRet;
        }

        void ReadFromRingBuffer()
        {
            // Copies the bytes from g_ReadPtr up to g_CheckBreakPointPtr, wrapping the same way as
            // CheckTerminal, queues them as one package, moves g_ReadPtr to the break point and
            // clears it. Afterwards the read and write pointers are equal, because CheckTerminal
            // already moved the write pointer to the same place.
            DebugWriter.WriteLog("{MainWindow}[ReadFromRingBuffer]...");

            if (g_CheckBreakPointPtr == IntPtr.Zero)
            {
                DebugWriter.WriteLog("g_CheckBreakPointPtr == IntPtr.Zero");
                return;
            }
            int iSize = 0;
            byte[] package = null;

            if (g_CheckBreakPointPtr.ToInt32() < g_ReadPtr.ToInt32())
            {
                iSize = g_CheckBreakPointPtr.ToInt32() + g_BufferSize - g_ReadPtr.ToInt32();
                int diff = g_CheckBreakPointPtr.ToInt32() - g_HidBuffer.ToInt32();
                if (iSize > 0)
                {
                    package = new byte[iSize];
                    Marshal.Copy(g_ReadPtr, package, 0, iSize - diff);
                    g_ReadPtr = g_HidBuffer;
                    Marshal.Copy(g_ReadPtr, package, iSize - diff, diff);
                    g_ReadPtr = g_ReadPtr + diff;
                }
            }
            else
            {
                //找出後面data大小
                iSize = g_CheckBreakPointPtr.ToInt32() - g_ReadPtr.ToInt32();

                if (iSize > 0)
                {
                    package = new byte[iSize];
                    Marshal.Copy(g_ReadPtr, package, 0, iSize);
                    g_ReadPtr = g_CheckBreakPointPtr;
                }
            }
            // Queued on this pool thread; the worker's completion on the UI thread dequeues it for
            // DecodePackage.
            g_DecodePackage.Enqueue(package);
            g_CheckBreakPointPtr = IntPtr.Zero;

            String ss = "";
            for (int i = 0; i < package.Length; i++)
            {
                ss += String.Format("{0:X2}", package[i] & 0xFF);
            }
            DebugWriter.WriteLog("待解的 Raw Data" + ss);

            

            DebugWriter.WriteLog("{MainWindow}[ReadFromRingBuffer]...done");

        }

        void DecodePackage(byte[] package)
        {
            // Validates a terminator-free package, checks its version byte and dispatches on its
            // category. The last two bytes carry a little-endian size: 0 marks a compact point
            // package checked by XOR over bytes 0 to 9 against byte 10, while any other size
            // selects the last size + 2 bytes as the frame, whose XOR over all but its last three
            // bytes must equal the third-from-last byte. Packages under 8 bytes, failed checksums
            // and non-point packages with size 0 are dropped without notice.
            DebugWriter.WriteLog("{MainWindow}[DecodePackage]...");
            if ((package == null) || (package.Length < 8))
            {
                return;
            }
            String sss = "";
            for (int i = 0; i < package.Length; i++)
            {
                sss += String.Format("{0:X2}", package[i] & 0xFF);
            }

            DebugWriter.WriteLog("正在解的 Raw Data : " + sss);
            

            int iCategory = -1;
            //get valid data without FE
            byte[] fePackage = null;
            
            DebugWriter.WriteLog("Convert TotalSize From Protocol...");
            //because phone don't check totalSize , so we need to get new package with pc's totalSize
            byte[] bDataSize = new byte[4] { package[package.Length - 2], package[package.Length - 1], 0x00, 0x00 };
            // Trailing bytes 0E 00 give 14, so the frame is the last 16 bytes: 13 checked bytes,
            // one checksum byte and the two size bytes.
            int iTotalSizeUintPC = BitConverter.ToInt32(bDataSize, 0) + 2;
            DebugWriter.WriteLog("Convert TotalSize From Protocol...done");
            
            
            Boolean bIsStrokesCommand = false;
            //if TotalSize == 2 , is strokes protocol, or other protocol
            if (iTotalSizeUintPC == 2)
            {
                // Size 0 is accepted only when byte 2 is StrokesData (8) and byte 3 is
                // NORMALSTROKES (0).
                fePackage = package;
                if ((fePackage[(int)PPProtolIndex.CATEGORY] == (int)PPProtocol_Category.StrokesData) && (fePackage[(int)PPProtolIndex.DATAENCODINGTYPE] == (int)StrokesDataEncodingType.NORMALSTROKES))
                {
                    //Checksum[4] -> from buffer[0] to buffer[9] 
                    Byte iCheckSum = 0x00;
                    for (int i = 0; i < 10; i++)
                    {
                        iCheckSum = (Byte)(iCheckSum ^ fePackage[i]);
                    }

                    if (iCheckSum != fePackage[10])
                    {
                        return;
                    }
                    
                    bIsStrokesCommand = true;
                }
                else
                {
                    return;
                }

            }
            else
            {
                //get new package with totalSize from PC
                DebugWriter.WriteLog("Get NewPackage with totalSize...");
                fePackage = new byte[iTotalSizeUintPC];
                // Any bytes in front of the frame are discarded.
                int iStartIndex = package.Length - iTotalSizeUintPC;
                for (int i = 0; i < iTotalSizeUintPC; i++)
                {
                    fePackage[i] = package[i + iStartIndex];
                }
                DebugWriter.WriteLog("Get NewPackage with totalSize...done");

                Byte iCheckSum_2 = 0x00;

                for (int i = 0; i < (fePackage.Length - 3); i++)
                {
                    iCheckSum_2 = (Byte)(iCheckSum_2 ^ fePackage[i]);
                }

                if (iCheckSum_2 != fePackage[fePackage.Length - 3])
                {
                    sss = "";
                    for (int i = 0; i < fePackage.Length; i++)
                    {
                        sss += String.Format("{0:X2}", fePackage[i] & 0xFF);
                    }
                    DebugWriter.WriteLog("Raw Data : " + sss);
                    DebugWriter.WriteLog("CheckSum failediCheckSum : " + iCheckSum_2 + "package checksum : " + fePackage[fePackage.Length - 3]);
                    return;
                }
            }

            // Byte 0 decides what happens: 1 is dropped and 2 continues; above 2 opens the
            // upgrade-PC dialog and 0 opens the upgrade-phone dialog, but only when product byte 1
            // is 2.
            int Product = fePackage[(int)PPProtolIndex.PROTOCOLVERSION];
            DebugWriter.WriteLog("PC : " + g_ProtocolVersion_PC + ", PHONE : " + Product);
            if (Product == (int)PPProduct.VIATALK)
            {
                return;
            }
            else
            {
                if (Product > (int)PPProduct.FONESIGN)
                {
                    int tmpProduct = fePackage[(int)PPProtolIndex.PRODUCTID];
                    if (tmpProduct != (int)PPProduct.FONESIGN)
                    {
                        DebugWriter.WriteLog("Not FoneSign Product , Now :"+ tmpProduct);
                        return;
                    }
                    if (g_bIsShowUpdateDialog == true)
                    {
                        return;
                    }
                    g_bIsShowUpdateDialog = true;
                    System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                    g_bIsShowUpdateDialog = false;
                    return;
                }
                else if (Product < g_ProtocolVersion_PC)
                {
                    int tmpProduct = fePackage[(int)PPProtolIndex.PRODUCTID];
                    if (tmpProduct != (int)PPProduct.FONESIGN)
                    {
                        DebugWriter.WriteLog("Not FoneSign Product , Now :" + tmpProduct);
                        return;
                    }
                    if (g_bIsShowUpdateDialog == true)
                    {
                        return;
                    }
                    g_bIsShowUpdateDialog = true;
                    System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePhone_Text, g_BProperty.TrayIcon_UpgradePhone_Title);
                    g_bIsShowUpdateDialog = false;
                    return;
                }
            }
            
            //Parse package
            if (bIsStrokesCommand == true)
            {
                // The signing tip appears at most once per ten seconds, since g_bIsShow stays true
                // until g_ShowCollectonStrokes ticks.
                if (g_bIsShow == false)
                {
                    ShowTrayIconTip(g_BProperty.TrayIcon_Application_String,
                                    g_BProperty.Protocol_Status_Signing, System.Windows.Forms.ToolTipIcon.Info, 10);
                    g_bIsShow = true;
                    g_ShowCollectonStrokes.Start();
                }

                // Point packages are routed by the flag set during validation rather than by
                // reading byte 2 again.
                iCategory = (int)PPProtocol_Category.StrokesData;
            }
            else
            {
                iCategory = fePackage[(int)PPProtolIndex.CATEGORY];
            }


            DebugWriter.WriteLog("PPProtocol_Category : " + iCategory);

            switch (iCategory)
            {
                case (int)PPProtocol_Category.ApplicationInfo:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.ApplicationInfo...");
                        if ((fePackage == null) || (fePackage.Length == 0))
                        {
                            break;
                        }

                        // The payload is DataSize bytes from offset 6, decoded by the encoding
                        // byte and split on ';' into application name and version; "Sign;1.2" sets
                        // AppName to Sign and AppVerison to 1.2, and fewer than two parts throw an
                        // exception that the caller logs.
                        int DataEncodeType = fePackage[(int)PPProtolIndex.DATAENCODINGTYPE];
                        byte[] iBufferSize = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };

                        int DataSize = BitConverter.ToInt32(iBufferSize, 0);
                        byte[] dataPackage = new byte[DataSize];

                        for (int i = 0; i < DataSize; i++)
                        {
                            dataPackage[i] = fePackage[(int)PPProtolIndex.DATASTARTINDEX + i];
                        }

                        String ss = null;
                        switch (DataEncodeType)
                        {
                            case (int)PPProtocol_TextData_EncodingType.Unicode:
                            case (int)PPProtocol_TextData_EncodingType.UTF16:
                                {
                                    ss = Encoding.Unicode.GetString(dataPackage);
                                }
                                break;
                            case (int)PPProtocol_TextData_EncodingType.UTF8:
                                {
                                    ss = Encoding.UTF8.GetString(dataPackage);
                                }
                                break;
                            // An unknown encoding opens the upgrade-PC dialog and stops decoding.
                            default:
                                if (g_bIsShowUpdateDialog == true)
                                {
                                    return;
                                }
                                g_bIsShowUpdateDialog = true;
                                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                                g_bIsShowUpdateDialog = false;
                                return;

                        }


                        String[] seperators = { ";" };
                        String[] volstate;
                        volstate = ss.Split(seperators, StringSplitOptions.None);

                        g_PhoneInfo = (PhoneInfo)Application.Current.FindResource("PhoneInfo");
                        g_PhoneInfo.AppName = volstate[0];
                        g_PhoneInfo.AppVerison = volstate[1];
                        DebugWriter.WriteLog("AppName : " + g_PhoneInfo.AppName + ", AppVersion : " + g_PhoneInfo.AppVerison);

                        DebugWriter.WriteLog("PPProtocol_Category.ApplicationInfo...done");
                    }
                    break;
                case (int)PPProtocol_Category.DeviceInfo:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.DeviceInfo...");
                        if ((fePackage == null) || (fePackage.Length == 0))
                        {
                            break;
                        }

                        // Same layout as ApplicationInfo, but the text holds three ';'-separated
                        // parts: device, OS and platform.
                        int DataEncodeType = fePackage[(int)PPProtolIndex.DATAENCODINGTYPE];
                        byte[] iBufferSize = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };

                        int DataSize = BitConverter.ToInt32(iBufferSize, 0);
                        byte[] dataPackage = new byte[DataSize];

                        for (int i = 0; i < DataSize; i++)
                        {
                            dataPackage[i] = fePackage[(int)PPProtolIndex.DATASTARTINDEX + i];
                        }

                        String ss = null;
                        switch (DataEncodeType)
                        {
                            case (int)PPProtocol_TextData_EncodingType.Unicode:
                            case (int)PPProtocol_TextData_EncodingType.UTF16:
                                {
                                    ss = Encoding.Unicode.GetString(dataPackage);
                                }
                                break;
                            case (int)PPProtocol_TextData_EncodingType.UTF8:
                                {
                                    ss = Encoding.UTF8.GetString(dataPackage);
                                }
                                break;
                            default:
                                if (g_bIsShowUpdateDialog == true)
                                {
                                    return;
                                }
                                g_bIsShowUpdateDialog = true;
                                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                                g_bIsShowUpdateDialog = false;
                                return;

                        }

                        String[] seperators = { ";" };
                        String[] volstate;
                        volstate = ss.Split(seperators, StringSplitOptions.None);

                        g_PhoneInfo = (PhoneInfo)Application.Current.FindResource("PhoneInfo");
                        g_PhoneInfo.Device = volstate[0];
                        g_PhoneInfo.OS = volstate[1];
                        g_PhoneInfo.Platform = volstate[2];
                        DebugWriter.WriteLog("Device : " + g_PhoneInfo.Device + ", OS : " + g_PhoneInfo.OS + ", PlatForm : " + g_PhoneInfo.Platform);

                        DebugWriter.WriteLog("PPProtocol_Category.DeviceInfo...done");
                    }
                    break;
                case (int)PPProtocol_Category.TextData:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.TextData...");

                        // Decodes the payload the same way, then replaces the clipboard with it as
                        // Unicode text and sends a paste key sequence to whichever window has
                        // focus.
                        int DataEncodeType = fePackage[(int)PPProtolIndex.DATAENCODINGTYPE];
                        byte[] iBufferSize = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };
                        int DataSize = BitConverter.ToInt32(iBufferSize, 0);
                        byte[] dataPackage = new byte[DataSize];
                        for (int i = 0; i < DataSize; i++)
                        {
                            dataPackage[i] = fePackage[(int)PPProtolIndex.DATASTARTINDEX + i];
                        }

                        String ss = null;
                        switch (DataEncodeType)
                        {
                            case (int)PPProtocol_TextData_EncodingType.Unicode:
                            case (int)PPProtocol_TextData_EncodingType.UTF16:
                                {
                                    ss = Encoding.Unicode.GetString(dataPackage);
                                }
                                break;
                            case (int)PPProtocol_TextData_EncodingType.UTF8:
                                {
                                    ss = Encoding.UTF8.GetString(dataPackage);
                                }
                                break;
                            default:
                                if (g_bIsShowUpdateDialog == true)
                                {
                                    return;
                                }
                                g_bIsShowUpdateDialog = true;
                                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                                g_bIsShowUpdateDialog = false;
                                return;
                        }
                        DebugWriter.WriteLog("Data : " + ss);
                        System.Windows.Forms.Clipboard.Clear();
                        System.Windows.Forms.Clipboard.SetText(ss, System.Windows.Forms.TextDataFormat.UnicodeText);
                        Win32Func.SendKeys("{PASTE}", 1);
                        DebugWriter.WriteLog("PPProtocol_Category.TextData...done");
                    }
                    break;
                case (int)PPProtocol_Category.ConnectStatus:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.ConnectStatus...");
                        // The status sits in byte 3, not in the payload: 0 clears all PhoneInfo
                        // fields and shows the disconnect tip, 1 shows the connected tip.
                        int iConnectStatus = fePackage[(int)PPProtolIndex.DATAENCODINGTYPE];

                        switch ((ConnectStatus)iConnectStatus)
                        {
                            case ConnectStatus.DISCONNECT:
                                {
                                    g_ConnectStaus = ConnectStatus.DISCONNECT;
                                    ShowTrayIconTip(g_BProperty.Protocol_Status_Disconnect,
                                     g_BProperty.Protocol_Status_CheckConnect, System.Windows.Forms.ToolTipIcon.Info, 1);
                                    g_PhoneInfo = (PhoneInfo)Application.Current.FindResource("PhoneInfo");
                                    g_PhoneInfo.Device = "";
                                    g_PhoneInfo.OS = "";
                                    g_PhoneInfo.Platform = "";
                                    g_PhoneInfo.AppName = "";
                                    g_PhoneInfo.AppVerison = "";
                                }
                                break;
                            case ConnectStatus.CONNECT:
                                {
                                    g_ConnectStaus = ConnectStatus.CONNECT;
                                    ShowTrayIconTip(g_BProperty.TrayIcon_Tip_Connected_Title,
                                        g_BProperty.TrayIcon_Tip_Connected_Text, System.Windows.Forms.ToolTipIcon.Info, 1);
                                }
                                break;
                            // Unknown status values fall through to the upgrade-PC dialog.
                            default:
                                if (g_bIsShowUpdateDialog == true)
                                {
                                    return;
                                }
                                g_bIsShowUpdateDialog = true;
                                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                                g_bIsShowUpdateDialog = false;
                                break;
                        }
                        
                        DebugWriter.WriteLog("PPProtocol_Category.ConnectStatus...done");
                    }
                    break;
                // These categories are accepted and ignored.
                case (int)PPProtocol_Category.LanguageCommand:
                case (int)PPProtocol_Category.Debug:
                case (int)PPProtocol_Category.MediaCommand:
                    break;
                case (int)PPProtocol_Category.StrokesData:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.StrokesData...");
                        if (bIsStrokesCommand == true)
                        {
                            //normal strokes
                            DebugWriter.WriteLog("NormalStrokes...");
                            // Bytes 6-7 and 8-9 are the first X and Y as little-endian signed
                            // 16-bit values, so FF FF reads as -1, the pen-up marker.
                            byte[] bTempStrokeX = new byte[4] { package[6], package[7], 0x00, 0x00 };
                            Int16 x = BitConverter.ToInt16(bTempStrokeX, 0);
                            if (x == Convert.ToUInt16(0xFFFF))
                            {
                                x = Convert.ToInt16(-1);
                            }

                            g_FirstPoint.sPosX = x;

                            byte[] bTempStrokeY = new byte[4] { package[8], package[9], 0x00, 0x00 };
                            Int16 y = BitConverter.ToInt16(bTempStrokeY, 0);
                            if (y == Convert.ToUInt16(0xFFFF))
                            {
                                y = Convert.ToInt16(-1);
                            }
                            g_FirstPoint.sPosY = y;
                            DebugWriter.WriteLog("First Point ( " + g_FirstPoint.sPosX + ", " + g_FirstPoint.sPosY + ")");
                            //=========================Collect for Sign========================
                            g_SignPointList.Add(g_FirstPoint);

                            // From byte 19 on, each pair of signed bytes is a delta from the
                            // previous point: first point (100, 50) with pairs 03 FE and then FF
                            // FF gives (103, 48) and then a pen-up, because a delta of exactly
                            // (-1, -1) is always read as pen-up. After every nine points, or at a
                            // pen-up, the next byte is an XOR checksum of that group's delta
                            // bytes.
                            int iIndex = 0;

                            Byte iCheckSum = 0x00;

                            for (int i = (int)NomalStrokes.SECONDPOINT; i < package.Length; )
                            {
                                PointEx pt;

                                sbyte sX = (sbyte)package[i];
                                iCheckSum = (Byte)(iCheckSum ^ package[i]);
                                i++;
                                //read y
                                pt.sPosX = (Int16)(g_FirstPoint.sPosX + sX);

                                sbyte sY = (sbyte)package[i];
                                iCheckSum = (Byte)(iCheckSum ^ package[i]);
                                i++;

                                pt.sPosY = (Int16)(g_FirstPoint.sPosY + sY);

                                if ((sX == -1) && (sY == -1))
                                {
                                    pt.sPosX = -1;
                                    pt.sPosY = -1;
                                }

                                DebugWriter.WriteLog("sDX : " + sX + ", sDY : " + sY + ", pt.X : " + pt.sPosX + ", pt.Y : " + pt.sPosY);

                                g_SignPointList.Add(pt);
                                g_FirstPoint = pt;

                                //do checksum
                                iIndex++;
                                // A group ends after nine deltas or at a pen-up, and the byte at i
                                // is then its checksum.
                                if ((iIndex == 9) || ((pt.sPosX == -1) && (pt.sPosY == -1)))
                                {
                                    if (iCheckSum != package[i])
                                    {
                                        DebugWriter.WriteLog("[Checksum failed]iCheckSum : " + iCheckSum + ", package : " + package[i]);
                                        // On a mismatch, entries are removed from the end of the
                                        // list down to, but not including, index Count - iIndex.
                                        int iLastKeepIndex = g_SignPointList.Count - iIndex;
                                        for (int j = g_SignPointList.Count - 1; j > iLastKeepIndex; j--)
                                        {
                                            g_SignPointList.RemoveAt(j);
                                        }
                                    }
                                    // Only a full group steps past its checksum byte; a pen-up
                                    // ends the loop right after its check.
                                    if (iIndex == 9)
                                        i = i + 1;

                                    if ((pt.sPosX == -1) && (pt.sPosY == -1))
                                        break;

                                    iCheckSum = 0;
                                    iIndex = 0;
                                }
                            }
                            DebugWriter.WriteLog("NormalStrokes...done");
                        }
                        else
                        {
                            //other strokes command                               

                            switch (fePackage[(int)PPProtolIndex.DATAENCODINGTYPE])
                            {
                                // Point data arrives through the size-0 path above, so this case
                                // does nothing.
                                case (int)StrokesDataEncodingType.NORMALSTROKES:
                                    {
                                        
                                    }
                                    break;
                                case (int)StrokesDataEncodingType.CLEAR:
                                    {
                                        DebugWriter.WriteLog("StrokesDataEncodingType.CLEAR...");
                                        // CLEAR discards the collected points and the drawn path.
                                        ClearInkCanvas();
                                        DebugWriter.WriteLog("StrokesDataEncodingType.CLEAR...done");
                                    }
                                    break;
                                case (int)StrokesDataEncodingType.PENSTYLE:
                                    {
                                        DebugWriter.WriteLog("StrokesDataEncodingType.PENSTYLE...");
                                        // Width bytes 2, 4 and 6 map to 1, 2 and 3, and other
                                        // values are used unchanged; colour bytes are A, R, G, B
                                        // in that order, so data 00 04 FF 00 00 FF gives width 2
                                        // and opaque blue.
                                        byte[] penStyleIndex = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };
                                        int iDataSize = BitConverter.ToInt32(penStyleIndex, 0);
                                        byte[] dataPackage = new byte[iDataSize];

                                        for (int i = 0; i < iDataSize; i++)
                                        {
                                            dataPackage[i] = fePackage[(int)PPProtolIndex.DATASTARTINDEX + i];
                                        }

                                        int iPenType = dataPackage[(int)PenStyleIndex.PENTYPE];
                                        g_iPenWidth = dataPackage[(int)PenStyleIndex.PENWIDTH];
                                        DebugWriter.WriteLog("g_iPenWidth : " + g_iPenWidth);
                                        switch (g_iPenWidth)
                                        {
                                            case 2: g_iPenWidth = 1; break;
                                            case 4: g_iPenWidth = 2; break;
                                            case 6: g_iPenWidth = 3; break;
                                            default: break;
                                        }                                        
                                        // The drawing object uses the mapped width for new
                                        // strokes, while g_PenBrush takes effect when the image is
                                        // saved.
                                        g_drawingObj.SetStrokeWidth(g_iPenWidth);
                                        DebugWriter.WriteLog("PenWidth : " + g_iPenWidth);

                                        byte[] iArrayBuffer = new byte[4] {dataPackage[(int)(PenStyleIndex.PENCOLOR)],
                                            dataPackage[(int)(PenStyleIndex.PENCOLOR)+1],
                                            dataPackage[(int)(PenStyleIndex.PENCOLOR)+2],
                                            dataPackage[(int)(PenStyleIndex.PENCOLOR)+3]};
                                        g_PenBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(iArrayBuffer[0], iArrayBuffer[1],
                                            iArrayBuffer[2], iArrayBuffer[3]));

                                        DebugWriter.WriteLog("PenColor A : " + iArrayBuffer[0] + ", R : " + iArrayBuffer[1]
                                            + ", G : " + iArrayBuffer[2]
                                            + ", B : " + iArrayBuffer[3]);
                                        DebugWriter.WriteLog("StrokesDataEncodingType.PENSTYLE...done");
                                    }
                                    break;
                                case (int)StrokesDataEncodingType.DRAWINGAREA:
                                    {
                                        DebugWriter.WriteLog("StrokesDataEncodingType.DRAWINGAREA...");
                                        byte[] iSubPackageSize = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };                                        
                                        int iDataSize = BitConverter.ToInt32(iSubPackageSize, 0);
                                        byte[] dataPackage = new byte[iDataSize];
                                        for (int i = 0; i < iDataSize; i++)
                                        {
                                            dataPackage[i] = fePackage[(int)PPProtolIndex.DATASTARTINDEX + i];
                                        }

                                        // Payload bytes 0-1 and 2-3 are the device canvas width
                                        // and height, little-endian.
                                        byte[] iCanvasWidth = new byte[4] { dataPackage[0], dataPackage[1], 0x00, 0x00 };
                                        g_iCanvasWidth = BitConverter.ToInt32(iCanvasWidth, 0);
                                        byte[] iCanvasHeight = new byte[4] { dataPackage[2], dataPackage[3], 0x00, 0x00 };
                                        g_iCanvasHeight = BitConverter.ToInt32(iCanvasHeight, 0);

                                        // For a target outside the PDF readers, width 1000 gives
                                        // 250 / 1000 = 0.25, so a 1000 by 500 canvas becomes a 250
                                        // by 125 path and InitialResolution gets 250.
                                        if ((g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER) ||
                                            (g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_V11_0x_SIGN_WITH_CERT) ||
                                            (g_CurrentTargetAP == PPSignature.TargetAPId.TID_FOXIT_PDF_READER))
                                        {
                                            g_CanvasRescaleRatio = (float)g_iCanvasMaxWidthForPDF / (float)g_iCanvasWidth;
                                        }
                                        else if (g_CurrentTargetAP == PPSignature.TargetAPId.TID_ACROBAT_PDF_READER_DC)
                                        {
                                            g_CanvasRescaleRatio = (float)g_iCanvasMaxWidthForDC / (float)g_iCanvasWidth;
                                        }
                                        else
                                        {
                                            g_CanvasRescaleRatio = (float)g_iCanvasMaxWidth / (float)g_iCanvasWidth;
                                        }
                                        
                                        DebugWriter.WriteLog("RescaleRatio : " + g_CanvasRescaleRatio + ", g_iCanvasWidth : " + g_iCanvasWidth + ", g_iCanvasHeight : " + g_iCanvasHeight);
                                        strokesPath.Width = (float)g_iCanvasWidth * g_CanvasRescaleRatio;
                                        strokesPath.Height = (float)g_iCanvasHeight * g_CanvasRescaleRatio;
                                        g_drawingObj.InitialResolution(Math.Max(Convert.ToInt32((float)g_iCanvasWidth * g_CanvasRescaleRatio), Convert.ToInt32((float)g_iCanvasHeight * g_CanvasRescaleRatio)));
                                        // Drawing happens only here: point packages just add to
                                        // g_SignPointList, and this call replays the whole list at
                                        // the new scale, so the DRAWINGAREA package is what makes
                                        // collected strokes visible.
                                        DrawPathByPointList();
                                        DebugWriter.WriteLog("CanvasWidth : " + g_iCanvasWidth + ", CanvasHeight : " + g_iCanvasHeight 
                                            + ", Width after resacle : " + Convert.ToInt32((float)g_iCanvasWidth * g_CanvasRescaleRatio)
                                            + ", Height after rescale : " + Convert.ToInt32((float)g_iCanvasHeight * g_CanvasRescaleRatio));

                                        DebugWriter.WriteLog("StrokesDataEncodingType.DRAWINGAREA...done");
                                    }
                                    break;
                                default:
                                    {
                                        if (g_bIsShowUpdateDialog == true)
                                        {
                                            return;
                                        }
                                        g_bIsShowUpdateDialog = true;
                                        System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                                        g_bIsShowUpdateDialog = false;
                                    }
                                    break;

                            }
                        }

                        DebugWriter.WriteLog("PPProtocol_Category.StrokesData...done");
                    }
                    break;
                case (int)PPProtocol_Category.CloudSharedLink:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.CloudShardLink...");
                        // Byte 3 selects the storage type, and only DropBox, GoogleDrive and vDisk
                        // are accepted. The payload is the link in UTF-16 little-endian, an empty
                        // link is ignored, and if a download is still running RunWorkerAsync
                        // throws and the exception ends up in the caller's log.
                        CloudStorageType csType = (CloudStorageType)fePackage[(int)PPProtolIndex.DATAENCODINGTYPE];
                        if ((!csType.Equals(CloudStorageType.DropBox)) &&
                             (!csType.Equals(CloudStorageType.GoogleDrive)) &&
                             (!csType.Equals(CloudStorageType.vDisk)))
                        {
                            DebugWriter.WriteLog("unknow CloudStorage Type(" + csType + ")");
                            return;
                        }

                        g_CurrentCSType = csType;

                        byte[] bufferSize = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };
                        int iDataSize = BitConverter.ToInt32(bufferSize, 0);
                        byte[] dataPackage = new byte[iDataSize];

                        for (int i = 0; i < iDataSize; i++)
                        {
                            dataPackage[i] = fePackage[(int)PPProtolIndex.DATASTARTINDEX + i];
                        }

                        String strUrl = Encoding.Unicode.GetString(dataPackage);
                        DebugWriter.WriteLog("strUrl : " + strUrl);


                        if ((strUrl == null) || (strUrl.Length == 0))
                        {
                            return;
                        }

                        g_CurrentSharedLink = strUrl;
                        g_DownLoadThread.RunWorkerAsync();
                        ShowTrayIconTip(g_BProperty.TrayIcon_Application_String, g_BProperty.Protocol_Status_DownloadFile,
                            System.Windows.Forms.ToolTipIcon.Info, 1);
                        DebugWriter.WriteLog("PPProtocol_Category.CloudShardLink...done");
                    }
                    break;

                case (int)PPProtocol_Category.PPCommand:
                    {
                        DebugWriter.WriteLog("PPProtocol_Category.PPCommand...");

                        // While a previous signature has failed, every command clears the canvas
                        // and repeats the stored error, so nothing is sent until WndProc clears
                        // g_bIsError on a focus change.
                        if (g_bIsError == true)
                        {
                            ClearInkCanvas();
                            ShowTrayIconTip(g_BProperty.TrayIcon_Application_String, g_strLastErrorMsg,
                          System.Windows.Forms.ToolTipIcon.Error, 10);
                            return;
                        }
                        // Layout: byte 3 text encoding, 4-5 data size, 6 style bits, 7-8 X, 9-10
                        // Y, 11-12 width, 13-14 height, then the text; the data size counts the
                        // nine bytes from 6 to 14 plus the text, so a size of 13 leaves 4 text
                        // bytes.
                        int iCommandEncodeType = fePackage[(int)PPProtolIndex.DATAENCODINGTYPE];
                        byte[] dataSizeBuffer = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE], fePackage[(int)PPProtolIndex.DATASIZE + 1], 0x00, 0x00 };
                        int iDataSize = BitConverter.ToInt32(dataSizeBuffer, 0);
                        g_iFontStyle = fePackage[(int)PPProtolIndex.DATASIZE + 2];
                        byte[] textX = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE + 3], fePackage[(int)PPProtolIndex.DATASIZE + 4], 0x00, 0x00 };
                        g_rtPrintText.X = BitConverter.ToInt32(textX, 0);
                        DebugWriter.WriteLog("g_rtPrintText.X : " + g_rtPrintText.X);

                        // Box values are scaled into image pixels; at ratio 0.25 an X of 100
                        // becomes 25.
                        g_rtPrintText.X *= g_CanvasRescaleRatio;
                        DebugWriter.WriteLog("g_rtPrintText.X * RescaleRatio: " + g_rtPrintText.X);

                        byte[] textY = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE + 5], fePackage[(int)PPProtolIndex.DATASIZE + 6], 0x00, 0x00 };
                        g_rtPrintText.Y = BitConverter.ToInt32(textY, 0);
                        DebugWriter.WriteLog("g_rtPrintText.Y : " + g_rtPrintText.Y);

                        g_rtPrintText.Y *= g_CanvasRescaleRatio;
                        DebugWriter.WriteLog("g_rtPrintText.Y * RescaleRatio: " + g_rtPrintText.Y);

                        byte[] textW = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE + 7], fePackage[(int)PPProtolIndex.DATASIZE + 8], 0x00, 0x00 };
                        g_rtPrintText.Width = BitConverter.ToInt32(textW, 0);
                        // A width below 1 means no text: the string is cleared and the image is
                        // saved with strokes only, and the height check below does the same.
                        if (g_rtPrintText.Width < 1)
                        {
                            g_rtPrintText.Width = 1;
                            g_rtPrintText.Height = 1;
                            g_SignatureString = "";                            
                            DebugWriter.WriteLog("g_rtPrintText.Width < 1 !!!(" + g_rtPrintText.Width + ")");
                            g_SaveStrokesToPNGThread.RunWorkerAsync();
                            return;
                        }
                        DebugWriter.WriteLog("g_rtPrintText.Width : " + g_rtPrintText.Width);

                        g_rtPrintText.Width *= g_CanvasRescaleRatio;
                        DebugWriter.WriteLog("g_rtPrintText.Width * RescaleRatio: " + g_rtPrintText.Width);

                        byte[] textH = new byte[4] { fePackage[(int)PPProtolIndex.DATASIZE + 9], fePackage[(int)PPProtolIndex.DATASIZE + 10], 0x00, 0x00 };
                        g_rtPrintText.Height = BitConverter.ToInt32(textH, 0);
                        if (g_rtPrintText.Height < 1)
                        {
                            g_rtPrintText.Height = 1;
                            g_SignatureString = "";
                            DebugWriter.WriteLog("g_rtPrintText.Height < 1 !!!(" + g_rtPrintText.Height + ")");
                            g_SaveStrokesToPNGThread.RunWorkerAsync();
                            return;
                        }
                        DebugWriter.WriteLog("g_rtPrintText.Height : " + g_rtPrintText.Height);

                        g_rtPrintText.Height *= g_CanvasRescaleRatio;
                        DebugWriter.WriteLog("g_rtPrintText.Height * RescaleRatio: " + g_rtPrintText.Height);

                        // The text starts at offset 15; for an unknown encoding ss stays null and
                        // the save still runs after the dialog, unless a dialog is already open,
                        // in which case decoding stops.
                        byte[] iBuffer = new byte[iDataSize - 9];

                        for (int i = 0; i < (iDataSize - 9); i++)
                        {
                            iBuffer[i] = fePackage[(int)PPProtolIndex.DATASIZE + 11 + i];
                        }

                        String ss = null;

                        switch (iCommandEncodeType)
                        {
                            case (int)PPCommand_EncodeingType.SendStrokes_UTF8:
                                {
                                    ss = Encoding.UTF8.GetString(iBuffer);
                                }
                                break;
                            case (int)PPCommand_EncodeingType.SendStrokes_UTF16:
                                {
                                    ss = Encoding.Unicode.GetString(iBuffer);
                                }
                                break;
                            default:
                                if (g_bIsShowUpdateDialog == true)
                                {
                                    return;
                                }
                                g_bIsShowUpdateDialog = true;
                                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                                g_bIsShowUpdateDialog = false;
                                break;
                        }

                        g_SignatureString = ss;
                        DebugWriter.WriteLog("PrintText Data : " + g_SignatureString);
                        // The save runs from the worker's completion on the UI thread;
                        // g_SaveStrokesToPNGThread_RunWorkerCompleted decides how the image
                        // reaches the target.
                        g_SaveStrokesToPNGThread.RunWorkerAsync();
                        DebugWriter.WriteLog("PPProtocol_Category.PPCommand...done");
                    }
                    break;
                default:
                    // Unknown categories open the upgrade-PC dialog unless one is already open.
                    if (g_bIsShowUpdateDialog == true)
                    {
                        return;
                    }
                    g_bIsShowUpdateDialog = true;
                    System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form { TopMost = true }, g_BProperty.TrayIcon_UpgradePC_Text, g_BProperty.TrayIcon_UpgradePC_Title);
                    g_bIsShowUpdateDialog = false;
                    break;
                 
            }            
            DebugWriter.WriteLog("{MainWindow}[DecodePackage]...done");
        }

        void DrawPathByPointList()
        {
            // Computes the bounding box of real points, then replays the points into g_drawingObj
            // as mouse events scaled by g_CanvasRescaleRatio: the first point after a start or
            // pen-up is a down, later points are moves, and a (-1, -1) marker is an up at the last
            // position. After every move or up, the current strokes are appended to strokesPath by
            // DrawPath.
            DebugWriter.WriteLog("{MainWindow}[DrawPathByPointList]...");
            if ((g_SignPointList == null) || (g_SignPointList.Count == 0))
            {
                return;
            }
            // Left and top start at the canvas size and shrink; right and bottom start from
            // whatever the rect held, which ClearInkCanvas sets to zero.
            g_SignRect.iLeft = g_iCanvasWidth;
            g_SignRect.iTop = g_iCanvasHeight;
            for (int i = 0; i < g_SignPointList.Count; i++)
            {
                if ((g_SignPointList[i].sPosX != -1) && (g_SignPointList[i].sPosY != -1))
                {
                    g_SignRect.iLeft = Math.Min(g_SignRect.iLeft, g_SignPointList[i].sPosX);
                    g_SignRect.iTop = Math.Min(g_SignRect.iTop, g_SignPointList[i].sPosY);
                    g_SignRect.iRight = Math.Max(g_SignRect.iRight, g_SignPointList[i].sPosX);
                    g_SignRect.iBottom = Math.Max(g_SignRect.iBottom, g_SignPointList[i].sPosY);
                }

            }
            System.Windows.Point point = new System.Windows.Point();
            Boolean bStartPoint = false;
             
                for (int i = 0; i < g_SignPointList.Count; i++)
                {
                    if (bStartPoint == false)
                    {
                        System.Windows.Point pt = new System.Windows.Point();
                        // Point (400, 200) at ratio 0.25 becomes (100, 50) in path coordinates.
                        pt.X = (float)g_SignPointList[i].sPosX * g_CanvasRescaleRatio;
                        pt.Y = (float)g_SignPointList[i].sPosY * g_CanvasRescaleRatio;

                        DebugWriter.WriteLog("Down (" + pt.X + ", " + pt.Y + ")");
                        g_drawingObj.OnMouseDown(pt);
                        point = pt;
                        bStartPoint = true;
                    }
                    else
                    {
                        System.Windows.Point pt = new System.Windows.Point();

                        if ((g_SignPointList[i].sPosX == -1) && (g_SignPointList[i].sPosY == -1))
                        {
                            // An up reuses the last position because the marker carries no
                            // coordinates of its own.
                            pt.X = point.X;
                            pt.Y = point.Y;

                            DebugWriter.WriteLog("Up (" + pt.X + ", " + pt.Y + ")");
                            g_drawingObj.OnMouseUp(pt);
                            point = pt;
                            List<SDHStroke> drawStrokes = g_drawingObj.GetDrawStrokes();
                            DrawPath(drawStrokes);
                            bStartPoint = false;
                        }
                        else
                        {
                            pt.X = (float)g_SignPointList[i].sPosX * g_CanvasRescaleRatio;
                            pt.Y = (float)g_SignPointList[i].sPosY * g_CanvasRescaleRatio;

                            DebugWriter.WriteLog("Move (" + pt.X + ", " + pt.Y + ")");
                            g_drawingObj.OnMouseMove(pt);
                            point = pt;
                            List<SDHStroke> drawStrokes = g_drawingObj.GetDrawStrokes();
                            DrawPath(drawStrokes);
                        }
                    }
                }
            
            DebugWriter.WriteLog("{MainWindow}[DrawPathByPointList]...done");
        }

        System.Windows.Point SDHPoint2Point(SDHPoint pt)
        {
            return new System.Windows.Point(pt.x, pt.y);
        }

        void DrawPath(List<SDHStroke> strokes)
        {
            // Appends one PathFigure per stroke to the PathGeometry in strokesPath, creating it
            // when the canvas was cleared; each stroke uses its segment entries 0 to 3, each with
            // a curve1Point and a curve2Point.
            if ((strokes == null) || (strokes.Count == 0))
            {
                return;
            }
            PathGeometry pg = (PathGeometry)strokesPath.Data;
            if (pg == null)
            {
                pg = new PathGeometry();
                strokesPath.Data = pg;
            }
            // With the Nonzero rule, overlaps between outlines that wind the same way stay filled.
            pg.FillRule = System.Windows.Media.FillRule.Nonzero;

            for (int i = 0; i < strokes.Count; i++)
            {
                PathFigure lineFigure = new PathFigure();

                lineFigure.StartPoint = SDHPoint2Point(strokes[i].segment[0].curve1Point);
                lineFigure.IsFilled = true;

                pg.Figures.Add(lineFigure);

                // A short stroke is a straight line between the curve1Point of segments 0 and 3;
                // when both ends coincide there is no area to draw, so the point goes to
                // g_SinglePointList for SavePathToImage to draw as a dot.
                if (strokes[i].isShortLine)
                {
                    LineSegment line1 = new LineSegment();
                    line1.Point = SDHPoint2Point(strokes[i].segment[0].curve1Point);

                    LineSegment line2 = new LineSegment();
                    line2.Point = SDHPoint2Point(strokes[i].segment[3].curve1Point);
                    DebugWriter.WriteLog("line1.Point.X : " + line1.Point.X + ", line1.Point.Y : " + line1.Point.Y);
                    DebugWriter.WriteLog("line2.Point.X : " + line2.Point.X + ", line2.Point.Y : " + line2.Point.Y);
                    if (line1.Point == line2.Point)
                    {
                        g_SinglePointList.Enqueue(line1.Point);
                    }
                    else
                    {
                        lineFigure.Segments.Add(line1);
                        lineFigure.Segments.Add(line2);
                    }
                }
                else
                {
                    // A long stroke is a closed, filled outline: a Bezier along the curve1 side
                    // from segment 0 to segment 3, a line across to segment 3's curve2 side, and a
                    // Bezier back along the curve2 side to segment 0, using the controls from
                    // segments 1 and 2 in reverse order on the way back.
                    LineSegment line1 = new LineSegment();
                    line1.Point = SDHPoint2Point(strokes[i].segment[0].curve1Point);

                    BezierSegment bs1 = new BezierSegment();
                    bs1.Point3 = SDHPoint2Point(strokes[i].segment[3].curve1Point);
                    bs1.Point1 = SDHPoint2Point(strokes[i].segment[1].curve1Point);
                    bs1.Point2 = SDHPoint2Point(strokes[i].segment[2].curve1Point);

                    LineSegment line2 = new LineSegment();
                    line2.Point = SDHPoint2Point(strokes[i].segment[3].curve2Point);

                    BezierSegment bs2 = new BezierSegment();
                    bs2.Point3 = SDHPoint2Point(strokes[i].segment[0].curve2Point);
                    bs2.Point1 = SDHPoint2Point(strokes[i].segment[2].curve2Point);
                    bs2.Point2 = SDHPoint2Point(strokes[i].segment[1].curve2Point);

                    lineFigure.Segments.Add(bs1);
                    lineFigure.Segments.Add(line2);
                    lineFigure.Segments.Add(bs2);
                    lineFigure.IsClosed = true;
                }
            }
            strokesPath.UpdateLayout();
        }

        void ShowTrayIconTip(String strTitle, String strText, System.Windows.Forms.ToolTipIcon tTipIcon, int iTimeOut)
        {
            DebugWriter.WriteLog("{MainWindow}[ShowTrayIconTip]...");
            DebugWriter.WriteLog("Title : " + strTitle + ", Content : " + strText + "Timeout : " + iTimeOut);
            // Title, text and icon are shared by all tips, so each call replaces the previous tip;
            // callers pass 1 or 10 as the timeout in milliseconds.
            trayIcon.BalloonTipTitle = strTitle;
            trayIcon.BalloonTipText = strText;
            trayIcon.BalloonTipIcon = tTipIcon;

            trayIcon.ShowBalloonTip(iTimeOut);

            DebugWriter.WriteLog("{MainWindow}[ShowTrayIconTip]...done");
        }

        private void DeleteTempFolder()
        {
            DebugWriter.WriteLog("{MainWindow}[DeleteTempFolder]...");
            // Deletes the Documents subfolder holding downloads, converted PDFs and signature
            // images, with all its contents; a locked file makes Delete throw, which is only
            // logged.
            String szSaveDir = Environment.GetFolderPath(
                    System.Environment.SpecialFolder.Personal) + "\\FoneSign";
            DebugWriter.WriteLog("TempFolder : " + szSaveDir);
            if (Directory.Exists(szSaveDir))
            {
                try
                {
                    Directory.Delete(szSaveDir, true);
                    DebugWriter.WriteLog("Delete Folder!");
                }
                catch (Exception e)
                {
                    DebugWriter.WriteLog("Exception : " + e.Message);
                }
            }

            DebugWriter.WriteLog("{MainWindow}[DeleteTempFolder]...done");
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Tears down in order: the tray icon first so it leaves the notification area, then
            // the device handle, the signature helper, the drawing object and finally the temp
            // folder.
            DebugWriter.WriteLog("[MainWindow]Window_Closing...");
            DebugWriter.WriteLog("[MainWindow]trayIcon Dispose...");
            trayIcon.Visible = false;
            trayIcon.Dispose();
            DebugWriter.WriteLog("[MainWindow]trayIcon Dispose...done");

            DebugWriter.WriteLog("[MainWindow]UnInitHID...");
            UnInitHID();
            DebugWriter.WriteLog("[MainWindow]UnInitHID...done");

            DebugWriter.WriteLog("[MainWindow]PPSignatureUninitial...");
            PPSignatureUninitial();
            DebugWriter.WriteLog("[MainWindow]PPSignatureUninitial...done");

            DebugWriter.WriteLog("[MainWindow]g_drawingObj.Uninitial()...");
            g_drawingObj.Uninitial();
            DebugWriter.WriteLog("[MainWindow]g_drawingObj.Uninitial()...done");

            DebugWriter.WriteLog("[MainWindow]DeleteTempFolder...");
            DeleteTempFolder();
            DebugWriter.WriteLog("[MainWindow]DeleteTempFolder...done");
            
            DebugWriter.WriteLog("[MainWindow]Window_Closing...done");
            
        }

        
    }
}
