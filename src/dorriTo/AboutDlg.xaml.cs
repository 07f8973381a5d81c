/*
 * Shows an About and options dialog. On load it fills the language buttons and on/off checkboxes
 * from the shared AppConfig resource, a version label from Version.ini, and a text box with
 * connected-phone and desktop details. OK writes the choices back to AppConfig and then asks the
 * owning MainWindow to reload its strings, tray icon and autorun, while Cancel closes without
 * writing. Other buttons open a language-specific manual, launch an external error-report tool
 * with the phone details, or open a clicked hyperlink.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Resources;
using System.Threading;
using System.Windows.Interop;
using FoneSign;
using FoneSign.Class;

namespace dorriTo
{
    public partial class AboutDlg : Window
    {
        /// <summary>
        /// FindResource throws when a key is missing, so these application resources must exist
        /// before the dialog is constructed.
        /// </summary>
        private AppConfig       g_config = (AppConfig)Application.Current.FindResource("AppConfig");
        private PhoneInfo       g_phoneinfo = (PhoneInfo)Application.Current.FindResource("PhoneInfo");
        private BindingProperty g_BProperty = (BindingProperty)Application.Current.FindResource("BProperty");

        private String  szComputerInfo;
        
        public AboutDlg()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            INIFile ini;

            // The options show the stored settings, so OK keeps what the user does not change.
            // Each AppConfig read parses Setting.ini again, so the language is read once.
            int iLang = g_config.UILang;
            Btn_LangCHT.IsChecked = (iLang == (int)AppConfig.Lang.CHT);
            Btn_LangCHS.IsChecked = (iLang == (int)AppConfig.Lang.CHS);
            Btn_LangENG.IsChecked = (iLang == (int)AppConfig.Lang.ENG);
            CB_AutoRun.IsChecked = (g_config.AutoRun == (int)AppConfig.ON_OFF.ON);
            CB_AutoUpdate.IsChecked = (g_config.AutoUpdate == (int)AppConfig.ON_OFF.ON);
            CB_AutoFit.IsChecked = (g_config.AutoFit == (int)AppConfig.ON_OFF.ON);

            // The version read from Version.ini beside the executable follows the product name in
            // the label.
            ini = new INIFile(System.Windows.Forms.Application.StartupPath + "\\Version.ini");

            PRODUCTVERSION.Content = g_BProperty.TrayIcon_Application_String + " " + ini.Read("Version", "Main");

            // GetPhoneInfo already ends with a newline, so the extra one leaves an empty line
            // between the phone block and the desktop block.
            szComputerInfo = GetPhoneInfo();
            szComputerInfo += "\n";
            szComputerInfo += GetDestopSystemInfo();

            TB_HardwareInfo.Text = szComputerInfo;
        }

        /// <summary>
        /// An empty Device string counts as no phone, and the localized not-connected text replaces
        /// the five labelled lines; otherwise each field goes on its own line under a [Phone]
        /// header.
        /// </summary>
        String GetPhoneInfo()      
        {
            DebugWriter.WriteLog("[About.xaml]GetPhoneInfo Begin");
            String str="";
            
            if (g_phoneinfo.Device.Length > 0)
            {
                str = "[Phone]\n";
                str += "[Device]:" + g_phoneinfo.Device + "\n";
                str += "[OS]:" + g_phoneinfo.OS + "\n";
                str += "[Platform]:" + g_phoneinfo.Platform + "\n";
                str += "[AppName]:" + g_phoneinfo.AppName + "\n";
                str += "[AppVerison]:" + g_phoneinfo.AppVerison + "\n";                
            }
            else
                str = g_BProperty.AboutDlg_About_Phone_Not_Connect + "\n";
            DebugWriter.WriteLog("[About.xaml]GetPhoneInfo End");
            return str;
        }

        /// <summary>
        /// Each GetComputerInfo call returns a pointer to a UTF-16 string that PtrToStringUni turns
        /// into a managed string, and every value is fetched a second time for its log line. The
        /// monitor entry gives the virtual screen size, which spans all monitors, with the origin
        /// written as a fixed 0, 0. It has no trailing newline, so it ends the text.
        /// </summary>
        string GetDestopSystemInfo()
        {
            DebugWriter.WriteLog("[About.xaml]GetDestopSystemInfo Begin");
            String str = "";

            str += "[Desktop]\n";                
            str += "[OS]:" + Marshal.PtrToStringUni(GetComputerInfo.GetOSVersion()) + "\n";
            DebugWriter.WriteLog("[OS]:" + Marshal.PtrToStringUni(GetComputerInfo.GetOSVersion()));
            str += "[OS Language]:" + Marshal.PtrToStringUni(GetComputerInfo.GetSystemLanguage()) + "\n";
            DebugWriter.WriteLog("[OS Language]:" + Marshal.PtrToStringUni(GetComputerInfo.GetSystemLanguage()));
            str += "[CPU]:" + Marshal.PtrToStringUni(GetComputerInfo.GetProcessor()) + "\n";
            DebugWriter.WriteLog("[CPU]:" + Marshal.PtrToStringUni(GetComputerInfo.GetProcessor()));
            str += "[Memory Load]:" + Marshal.PtrToStringUni(GetComputerInfo.GetMemoryLoad()) + "\n";
            DebugWriter.WriteLog("[Memory Load]:" + Marshal.PtrToStringUni(GetComputerInfo.GetMemoryLoad()));
            str += "[Memory Available]:" + Marshal.PtrToStringUni(GetComputerInfo.GetAvaliableMemory()) + "\n";
            DebugWriter.WriteLog("[Memory Available]:" + Marshal.PtrToStringUni(GetComputerInfo.GetAvaliableMemory()));
            str += "[Memory Total]:" + Marshal.PtrToStringUni(GetComputerInfo.GetTotalMemory()) + "\n";
            DebugWriter.WriteLog("[Memory Total]:" + Marshal.PtrToStringUni(GetComputerInfo.GetTotalMemory()));
            str += "[Monitor]:0, 0, " + System.Windows.Forms.SystemInformation.VirtualScreen.Width.ToString() + ", " + System.Windows.Forms.SystemInformation.VirtualScreen.Height.ToString();
            DebugWriter.WriteLog("[Monitor]:0, 0, " + System.Windows.Forms.SystemInformation.VirtualScreen.Width.ToString() + ", " + System.Windows.Forms.SystemInformation.VirtualScreen.Height.ToString());
            DebugWriter.WriteLog("[About.xaml]GetDestopSystemInfo End");

            return str;
        }


        private void Window_Closed(object sender, EventArgs e)
        {            
        }

        private void Btn_CANCEL_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can be set only when the dialog was opened with ShowDialog; false tells
            // the caller that nothing was saved.
            DialogResult = false;
            this.Close();
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
           MainWindow mainwindow;

            // Only the first checked button, in CHT, CHS, ENG order, is used; if none is checked,
            // UILang keeps its stored value.
            if( Btn_LangCHT.IsChecked == true )
                g_config.UILang = (int)AppConfig.Lang.CHT;
            else if( Btn_LangCHS.IsChecked == true )
                g_config.UILang = (int)AppConfig.Lang.CHS;
            else if( Btn_LangENG.IsChecked == true )
                g_config.UILang = (int)AppConfig.Lang.ENG;

            // IsChecked is a nullable bool, so only true counts as on, and an indeterminate null
            // state is saved as OFF.
            if (CB_AutoUpdate.IsChecked == true)
                g_config.AutoUpdate = (int)AppConfig.ON_OFF.ON;
            else
                g_config.AutoUpdate = (int)AppConfig.ON_OFF.OFF;

            if (CB_AutoRun.IsChecked == true)
                g_config.AutoRun = (int)AppConfig.ON_OFF.ON;
            else
                g_config.AutoRun = (int)AppConfig.ON_OFF.OFF;

            if(CB_AutoFit.IsChecked == true)
                g_config.AutoFit = (int)AppConfig.ON_OFF.ON;
            else
                g_config.AutoFit = (int)AppConfig.ON_OFF.OFF;
 
            // The cast throws for an owner of another type, and a missing owner fails on the next
            // line.
            mainwindow = (MainWindow)Owner;

            // These run after every setting has been written, so each one can read the new values
            // from AppConfig.
            mainwindow.g_StringManager.SetLang();
            mainwindow.UpdateTrayIconLang();
            mainwindow.CheckAutoRun();

            DialogResult = true;
            
            this.Close();
        }

        private void Btn_Manual_Click(object sender, RoutedEventArgs e)
        {
            // Any UILang value outside the three known languages falls back to the English manual.
            string manualFile = "Manual_ENG.url";
            switch (g_config.UILang) {
                case (int)AppConfig.Lang.CHT:
                manualFile = "Manual_CHT.url";
                break;
                case (int)AppConfig.Lang.CHS:
                manualFile = "Manual_CHS.url";
                break;
                case (int)AppConfig.Lang.ENG:
                manualFile = "Manual_ENG.url";
                break;
                default:
                manualFile = "Manual_ENG.url";
                break;
            }

            try {
                // A launch failure, such as a missing file, is caught and only logged.
                string fileName = System.Windows.Forms.Application.StartupPath + "\\Manual\\" + manualFile;
                ProcessStartInfo psi = new ProcessStartInfo(fileName);
                Process.Start(psi);
            } catch (Exception) {
                DebugWriter.WriteLog("Process.Start(Manual) failed");
            }
            
        }

        private void Btn_ErrorReport_Click(object sender, RoutedEventArgs e)
        {
            INIFile ini;
            ini = new INIFile(System.Windows.Forms.Application.StartupPath + "\\Version.ini");

            // Each \\n is a backslash followed by n, two characters rather than a newline, so the
            // whole report stays on a single line.
            string szEmailOption = "--------------- SOFTWARE BOUND ---------------\\n";
            szEmailOption += ("Production Info:" + "FoneSign " + ini.Read("Version", "Main") + "\\n");
            szEmailOption += ("Software bound hardware ID: PID=0x16b4, VID=0x0451\\n");  
            szEmailOption += ("--------------- PHONE INFORMATION ---------------\\n");
            szEmailOption += ("[Phone]\\n");
            szEmailOption += ("[Device]:" + g_phoneinfo.Device + "\\n");
            szEmailOption += ("[OS]:" + g_phoneinfo.OS + "\\n");
            szEmailOption += ("[Platform]:" + g_phoneinfo.Platform + "\\n");
            szEmailOption += ("[AppName]:" + g_phoneinfo.AppName + "\\n");
            szEmailOption += ("[AppVerison]:" + g_phoneinfo.AppVerison + "\\n");
            szEmailOption += ("\\n");
            // The report text follows -softwareInfo and a double quote directly, forming one
            // argument string.
            ProcessStartInfo stInfo = new ProcessStartInfo(System.Windows.Forms.Application.StartupPath + "\\Module\\PPErrorReport.exe", "-softwareInfo\"" + szEmailOption);
            Process.Start(stInfo);
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Handled stops the hyperlink from also navigating inside the dialog after the URI has
            // been started as a new process.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
