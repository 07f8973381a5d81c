/*
 * Holds the application's settings and the localized texts its UI binds to. AppConfig exposes four
 * integer settings: UI language, auto update, auto run and auto fit. Each getter rereads an INI
 * file under the roaming application-data folder, and each setter writes that file and then raises
 * PropertyChanged. A failed read falls back to a per-setting default; for the language, the
 * default is derived from the system UI language. The enums supply the integer codes stored there.
 * BindingProperty holds display strings, and only some of its setters raise change notification.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using System.ComponentModel;

namespace FoneSign.Class
{
    /// <summary>
    /// Nothing is cached. Every get opens the INI file again, so changes written by any other
    /// writer show on the next read.
    /// </summary>
    public class AppConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// Lang's numbers, CHT = 1, CHS = 2 and ENG = 3, line up with the first three members of
        /// eLangID.
        /// </summary>
        public enum Lang { CHT = 1, CHS, ENG };
        public enum ON_OFF { OFF = 0, ON };

        /// <summary>
        /// A stored value is returned as is, with no range check against eLangID.
        /// </summary>
        public int UILang
        {
            get
            {
                // Any exception thrown by the read or by Convert.ToInt32 on non-numeric text sends
                // control to the system-language fallback.
                try
                {
                    return GetValueFromINI("UILang", "LangID");
                }
                catch (Exception)
                {
                    // English is the default. For example, a system value of 2052 matches
                    // UILanguage.CHS and yields LANGID_CHS = 2, while an unlisted value such as
                    // 9999 yields LANGID_ENG = 3.
                    int iLang = (int)eLangID.LANGID_ENG;
                    switch (Win32Func.GetSystemDefaultUILanguage())
                    {
                        // Two different system ids both map to traditional Chinese.
                        case (int)UILanguage.CHT1:
                        case (int)UILanguage.CHT2:
                            iLang = (int)eLangID.LANGID_CHT;
                            break;
                        case (int)UILanguage.CHS:
                            iLang = (int)eLangID.LANGID_CHS;
                            break;
                        case (int)UILanguage.JPN:
                            iLang = (int)eLangID.LANGID_JPN;
                            break;
                        default:
                        iLang = (int)eLangID.LANGID_ENG;
                            break;
                    }
                    // The fallback is not written to the INI file, so it is worked out again on
                    // every read until the setter runs.
                    return iLang;
                }
            }
            set
            {
                // The file is written before Notify, so a handler that reads UILang during the
                // event gets the new value.
                SetValueToINI("UILang", "LangID", value);
                Notify("UILang");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is raised only when a handler is attached. propName must match the property
        /// name exactly, or bound controls will not refresh.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        
        public int AutoUpdate
        {
            get
            {
                try
                {
                    return GetValueFromINI("Update", "Auto");
                }
                catch (Exception)
                {
                    // A missing or unreadable auto-update entry counts as ON, which is 1.
                    return (int)eAutoUpdate.AUTOUPDATE_FLAG_ON;
                }
            }
            set
            {
                SetValueToINI("Update", "Auto", value);
                Notify("AutoUpdate");
            }
        }
        public int AutoRun
        {
            get
            {
                try
                {
                    return GetValueFromINI("AutoRun", "Auto");
                }
                catch (Exception)
                {
                    // A missing or unreadable auto-run entry also counts as ON, which is 1.
                    return (int)eAutoRun.AUTORUN_FLAG_ON;
                }
            }
            set
            {
                SetValueToINI("AutoRun", "Auto", value);
                Notify("AutoRun");
            }
        }

        public int AutoFit
        {
            get
            {
                try
                {
                    return GetValueFromINI("AutoFit", "Auto");
                }
                catch (Exception)
                {
                    // AutoFit falls back to OFF, which is 0, unlike AutoUpdate and AutoRun.
                    return (int)eAutoFit.AUTOFIT_FLAG_OFF;
                }
            }
            set
            {
                SetValueToINI("AutoFit", "Auto", value);
                Notify("AutoFit");
            }
        }      

        /// <summary>
        /// Each call builds the full path from the roaming application-data folder plus a fixed
        /// relative path and opens a new INIFile. The integer is stored as decimal text, so 1 is
        /// written as "1".
        /// </summary>
        public void SetValueToINI(string section, string key, int value)
        {
            string strINI = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\SollaNo\FoneSign\Setting.ini";
            INIFile IniFile = new INIFile(strINI);
            IniFile.Write(section, key, value.ToString());
        }

        /// <summary>
        /// Reads the text back and converts it. "2" returns 2, and text such as "on" throws
        /// FormatException, which the properties catch.
        /// </summary>
        public int GetValueFromINI(string section, string key)
        {
            string strINI = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\SollaNo\FoneSign\Setting.ini";
            INIFile IniFile = new INIFile(strINI);
            return Convert.ToInt32(IniFile.Read(section, key));
        }

        /// <summary>
        /// Both methods fail on "1.5" with FormatException. Unlike Convert.ToInt32, int.Parse also
        /// throws on null instead of returning 0.
        /// </summary>
        public int GetValueFromINIWithFloat(string section, string key)
        {
            string strINI = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\SollaNo\FoneSign\Setting.ini";
            INIFile IniFile = new INIFile(strINI);
            return int.Parse(IniFile.Read(section, key));
        }

    }
    /// <summary>
    /// These are the values UILang stores and returns. JPN = 4 is reachable through the
    /// system-language fallback.
    /// </summary>
    public enum eLangID { LANGID_CHT = 1, LANGID_CHS, LANGID_ENG, LANGID_JPN };
    /// <summary>
    /// The system UI language ids that UILang's fallback compares against the value from
    /// GetSystemDefaultUILanguage.
    /// </summary>
    public enum UILanguage { CHT1 = 1028, CHT2 = 3076, CHS = 2052, JPN = 1041 };
    /// <summary>
    /// OFF = 0 and ON = 1 are written to the INI file as "0" and "1". The next two enums follow the
    /// same layout.
    /// </summary>
    public enum eAutoUpdate { AUTOUPDATE_FLAG_OFF = 0, AUTOUPDATE_FLAG_ON };
    public enum eAutoRun { AUTORUN_FLAG_OFF = 0, AUTORUN_FLAG_ON };
    public enum eAutoFit { AUTOFIT_FLAG_OFF = 0, AUTOFIT_FLAG_ON };

    /// <summary>
    /// Holds display texts for data binding. The About dialog and wizard properties raise
    /// PropertyChanged when their text changes. The tray-icon and status properties only store
    /// their text, so controls bound to those will not refresh when the value changes.
    /// </summary>
    public class BindingProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same pattern as AppConfig.Notify: the event is raised only when a handler is attached.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        /// <summary>
        /// Every text starts as "", so bound controls show blank text until the strings are
        /// assigned.
        /// </summary>
        private string _AboutDlg_Title = "";
        private string _AboutDlg_BtnOK_Text= "";
        private string _AboutDlg_BtnCancel_Text= "";
        private string _AboutDlg_TabItem_Setting_Text= "";
        private string _AboutDlg_TabItem_About_Text= "";
        private string _AboutDlg_About_Text_SollaNo = "";
        private string _AboutDlg_About_Text_CompanyRight= "";
        private string _AboutDlg_About_Text_CopyRight= "";
        private string _AboutDlg_About_GroupTitle_HardwareInfo= "";
        private string _AboutDlg_About_Button_Manual = "";
        private string _AboutDlg_About_Button_ErrorReport = "";
        private string _AboutDlg_Setting_GroupTitle_Favorite = "";
        private string _AboutDlg_Setting_CheckBox_AutoRun = "";
        private string _AboutDlg_Setting_CheckBox_AutoUpdate= "";
        private string _AboutDlg_Setting_CheckBox_AutoFit= "";
        private string _AboutDlg_Setting_GroupTitle_UILang= "";
        private string _AboutDlg_Setting_RadioBtn_CHT = "";
        private string _AboutDlg_Setting_RadioBtn_CHS= "";
        private string _AboutDlg_Setting_RadioBtn_ENG= "";
        private string _Wizard_Button_Done= "";
        private string _TrayIcon_Application_String = "";
        private string _TrayIcon_Wizard_Sting = "";
        private string _TrayIcon_Setting_String = "";
        private string _TrayIcon_Exit_String = "";
        private string _TrayIcon_Tip_Connected_Title = "";
        private string _TrayIcon_Tip_Connected_Text = "";
        private string _TrayIcon_Tip_TestConnect_Title = "";
        private string _TrayIcon_Tip_TestConnect_Text = "";
        private string _TrayIcon_UpgradePhone_Title = "";
        private string _TrayIcon_UpgradePhone_Text = "";
        private string _TrayIcon_UpgradePC_Title = "";
        private string _TrayIcon_UpgradePC_Text = "";
        private string _AboutDlg_About_Phone_Not_Connect = "";
        private string _Local_Status_Not_Install_PDFReader = "";
        private string _Protocol_Status_DownloadFile = "";
        private string _Protocol_Status_Support_Application = "";
        private string _Protocol_Status_Signing = "";
        private string _Protocol_Status_Sign_Success = "";
        private string _Protocol_Status_Disconnect= "";
        private string _Protocol_Status_Notsupport_Application = "";
        private string _Protocol_Status_Sign_Failed = "";
        private string _Local_Status_Internet_Error = "";
        private string _Local_Status_AcrobatReader_Version_Notsupport = "";
        private string _Local_Status_Notsupport_SignToSecuredPDF = "";
        private string _Protocol_Status_CheckConnect = "";



        public string AboutDlg_Title
        {
            get
            {
                return _AboutDlg_Title;
            }
            set
            {
                // The value is compared first, so assigning the same text again raises no event.
                if (_AboutDlg_Title != value)
                {
                    _AboutDlg_Title = value;

                    // The string must match the property name exactly. A misspelling compiles, but
                    // bound controls would silently stay stale.
                    Notify("AboutDlg_Title");
                }
            }
        }

        public string AboutDlg_BtnOK_Text
        {
            get
            {
                return _AboutDlg_BtnOK_Text;
            }
            set
            {
                if (_AboutDlg_BtnOK_Text != value)
                {
                    _AboutDlg_BtnOK_Text = value;

                    Notify("AboutDlg_BtnOK_Text");
                }
            }
        }

        public string AboutDlg_BtnCancel_Text
        {
            get
            {
                return _AboutDlg_BtnCancel_Text;
            }
            set
            {
                // Same pattern: the text is stored and the event raised only when the value
                // changes.
                if ( _AboutDlg_BtnCancel_Text != value)
                {
                    _AboutDlg_BtnCancel_Text = value;

                    Notify("AboutDlg_BtnCancel_Text");
                }
            }
        }

        public string AboutDlg_TabItem_Setting_Text
        {
            get
            {
                return _AboutDlg_TabItem_Setting_Text;
            }
            set
            {
                if (_AboutDlg_TabItem_Setting_Text != value)
                {
                    _AboutDlg_TabItem_Setting_Text = value;

                    Notify("AboutDlg_TabItem_Setting_Text");
                }
            }
        }

        public string AboutDlg_TabItem_About_Text
        {
            get
            {
                return _AboutDlg_TabItem_About_Text;
            }
            set
            {
                if (_AboutDlg_TabItem_About_Text != value)
                {
                    _AboutDlg_TabItem_About_Text = value;

                    Notify("AboutDlg_TabItem_About_Text");
                }
            }
        }

        /// <summary>
        /// Notifies under its own property name, like the other About dialog texts.
        /// </summary>
        public string AboutDlg_About_Text_SollaNo
        {
            get
            {
                return _AboutDlg_About_Text_SollaNo;
            }
            set
            {
                if (_AboutDlg_About_Text_SollaNo != value)
                {
                    _AboutDlg_About_Text_SollaNo = value;

                    Notify("AboutDlg_About_Text_SollaNo");
                }
            }
        }

        public string AboutDlg_About_Text_CompanyRight
        {
            get
            {
                return _AboutDlg_About_Text_CompanyRight;
            }
            set
            {
                if (_AboutDlg_About_Text_CompanyRight != value)
                {
                    _AboutDlg_About_Text_CompanyRight = value;

                    Notify("AboutDlg_About_Text_CompanyRight");
                }
            }
        }

        public string AboutDlg_About_Text_CopyRight
        {
            get
            {
                return _AboutDlg_About_Text_CopyRight;
            }
            set
            {
                if (_AboutDlg_About_Text_CopyRight != value)
                {
                    _AboutDlg_About_Text_CopyRight = value;

                    Notify("AboutDlg_About_Text_CopyRight");
                }
            }
        }

        public string AboutDlg_About_GroupTitle_HardwareInfo
        {
            get
            {
                return _AboutDlg_About_GroupTitle_HardwareInfo;
            }
            set
            {
                if (_AboutDlg_About_GroupTitle_HardwareInfo != value)
                {
                    _AboutDlg_About_GroupTitle_HardwareInfo = value;

                    Notify("AboutDlg_About_GroupTitle_HardwareInfo");
                }
            }
        }

        public string AboutDlg_About_Button_Manual
        {
            get
            {
                return _AboutDlg_About_Button_Manual;
            }
            set
            {
                if (_AboutDlg_About_Button_Manual != value)
                {
                    _AboutDlg_About_Button_Manual = value;

                    Notify("AboutDlg_About_Button_Manual");
                }
            }
        }

        public string AboutDlg_About_Button_ErrorReport
        {
            get
            {
                return _AboutDlg_About_Button_ErrorReport;
            }
            set
            {
                if (_AboutDlg_About_Button_ErrorReport != value)
                {
                    _AboutDlg_About_Button_ErrorReport = value;

                    Notify("AboutDlg_About_Button_ErrorReport");
                }
            }
        }

        public string AboutDlg_Setting_GroupTitle_Favorite
        {
            get
            {
                return _AboutDlg_Setting_GroupTitle_Favorite;
            }
            set
            {
                if (_AboutDlg_Setting_GroupTitle_Favorite != value)
                {
                    _AboutDlg_Setting_GroupTitle_Favorite = value;

                    Notify("AboutDlg_Setting_GroupTitle_Favorite");
                }
            }
        }

        /// <summary>
        /// The three check-box captions that follow correspond to AppConfig's AutoRun, AutoUpdate
        /// and AutoFit settings.
        /// </summary>
        public string AboutDlg_Setting_CheckBox_AutoRun
        {
            get
            {
                return _AboutDlg_Setting_CheckBox_AutoRun;
            }
            set
            {
                if (_AboutDlg_Setting_CheckBox_AutoRun != value)
                {
                    _AboutDlg_Setting_CheckBox_AutoRun = value;

                    Notify("AboutDlg_Setting_CheckBox_AutoRun");
                }
            }
        }

        public string AboutDlg_Setting_CheckBox_AutoUpdate
        {
            get
            {
                return _AboutDlg_Setting_CheckBox_AutoUpdate;
            }
            set
            {
                if (_AboutDlg_Setting_CheckBox_AutoUpdate != value)
                {
                    _AboutDlg_Setting_CheckBox_AutoUpdate = value;

                    Notify("AboutDlg_Setting_CheckBox_AutoUpdate");
                }
            }
        }

        public string AboutDlg_Setting_CheckBox_AutoFit
        {
            get
            {
                return _AboutDlg_Setting_CheckBox_AutoFit;
            }
            set
            {
                if (_AboutDlg_Setting_CheckBox_AutoFit != value)
                {
                    _AboutDlg_Setting_CheckBox_AutoFit = value;

                    Notify("AboutDlg_Setting_CheckBox_AutoFit");
                }
            }
        }

        public string AboutDlg_Setting_GroupTitle_UILang
        {
            get
            {
                return _AboutDlg_Setting_GroupTitle_UILang;
            }
            set
            {
                if (_AboutDlg_Setting_GroupTitle_UILang != value)
                {
                    _AboutDlg_Setting_GroupTitle_UILang = value;

                    Notify("AboutDlg_Setting_GroupTitle_UILang");
                }
            }
        }

        /// <summary>
        /// Radio-button captions exist only for CHT, CHS and ENG, matching the three members of
        /// Lang.
        /// </summary>
        public string AboutDlg_Setting_RadioBtn_CHT
        {
            get
            {
                return _AboutDlg_Setting_RadioBtn_CHT;
            }
            set
            {
                if (_AboutDlg_Setting_RadioBtn_CHT != value)
                {
                    _AboutDlg_Setting_RadioBtn_CHT = value;

                    Notify("AboutDlg_Setting_RadioBtn_CHT");
                }
            }
        }

        public string AboutDlg_Setting_RadioBtn_CHS
        {
            get
            {
                return _AboutDlg_Setting_RadioBtn_CHS;
            }
            set
            {
                if (_AboutDlg_Setting_RadioBtn_CHS != value)
                {
                    _AboutDlg_Setting_RadioBtn_CHS = value;

                    Notify("AboutDlg_Setting_RadioBtn_CHS");
                }
            }
        }

        public string AboutDlg_Setting_RadioBtn_ENG
        {
            get
            {
                return _AboutDlg_Setting_RadioBtn_ENG;
            }
            set
            {
                if (_AboutDlg_Setting_RadioBtn_ENG != value)
                {
                    _AboutDlg_Setting_RadioBtn_ENG = value;

                    Notify("AboutDlg_Setting_RadioBtn_ENG");
                }
            }
        }

        /// <summary>
        /// This is the last property in the class that raises PropertyChanged. The properties after
        /// it only store their value.
        /// </summary>
        public string Wizard_Button_Done
        {
            get
            {
                return _Wizard_Button_Done;
            }
            set
            {
                if (_Wizard_Button_Done != value)
                {
                    _Wizard_Button_Done = value;

                    Notify("Wizard_Button_Done");
                }
            }
        }

        /// <summary>
        /// There is no Notify here, so a control bound to this text keeps showing the old value
        /// until it reads the property again.
        /// </summary>
        public string TrayIcon_Application_String
        {
            get
            {
                return _TrayIcon_Application_String;
            }
            set
            {
                if (_TrayIcon_Application_String != value)
                {
                    _TrayIcon_Application_String = value; //do not need notify
                }
            }
        }

        /// <summary>
        /// The property name and the backing field's name are spelled differently. Bindings use the
        /// property name, so the field can be renamed without affecting them.
        /// </summary>
        public string TrayIcon_Wizard_String
        {
            get
            {
                return _TrayIcon_Wizard_Sting;
            }
            set
            {
                if (_TrayIcon_Wizard_Sting != value)
                {
                    _TrayIcon_Wizard_Sting = value; //do not need notify
                }
            }
        }

        public string TrayIcon_Setting_String
        {
            get
            {
                return _TrayIcon_Setting_String;
            }
            set
            {
                if (_TrayIcon_Setting_String != value)
                {
                    _TrayIcon_Setting_String = value; //do not need notify
                }
            }
        }

        public string TrayIcon_Exit_String
        {
            get
            {
                return _TrayIcon_Exit_String;
            }
            set
            {
                if (_TrayIcon_Exit_String != value)
                {
                    _TrayIcon_Exit_String = value; //do not need notify
                }
            }
        }

        /// <summary>
        /// The tooltip title and text pairs below store their values without raising events.
        /// </summary>
        public string TrayIcon_Tip_Connected_Title
        {
            get
            {
                return _TrayIcon_Tip_Connected_Title;
            }
            set
            {
                if (_TrayIcon_Tip_Connected_Title != value)
                {
                    _TrayIcon_Tip_Connected_Title = value; //do not need notify
                }
            }
        }

        public string TrayIcon_Tip_Connected_Text
        {
            get
            {
                return _TrayIcon_Tip_Connected_Text;
            }
            set
            {
                if (_TrayIcon_Tip_Connected_Text != value)
                {
                    _TrayIcon_Tip_Connected_Text = value; //do not need notify
                }
            }
        }

        public string TrayIcon_Tip_TestConnect_Title
        {
            get
            {
                return _TrayIcon_Tip_TestConnect_Title;
            }
            set
            {
                if (_TrayIcon_Tip_TestConnect_Title != value)
                {
                    _TrayIcon_Tip_TestConnect_Title = value; //do not need notify
                }
            }
        }

        public string TrayIcon_Tip_TestConnect_Text
        {
            get
            {
                return _TrayIcon_Tip_TestConnect_Text;
            }
            set
            {
                if (_TrayIcon_Tip_TestConnect_Text != value)
                {
                    _TrayIcon_Tip_TestConnect_Text = value; //do not need notify
                }
            }
        }

        /// <summary>
        /// The upgrade title and text pairs also store their values without raising events.
        /// </summary>
        public string TrayIcon_UpgradePhone_Title
        {
            get
            {
                return _TrayIcon_UpgradePhone_Title;
            }
            set
            {
                if (_TrayIcon_UpgradePhone_Title != value)
                {
                    _TrayIcon_UpgradePhone_Title = value; //do not need notify
                }
            }
        }

        public string TrayIcon_UpgradePhone_Text
        {
            get
            {
                return _TrayIcon_UpgradePhone_Text;
            }
            set
            {
                if (_TrayIcon_UpgradePhone_Text != value)
                {
                    _TrayIcon_UpgradePhone_Text = value; //do not need notify
                }
            }
        }

        public string TrayIcon_UpgradePC_Title
        {
            get
            {
                return _TrayIcon_UpgradePC_Title;
            }
            set
            {
                if (_TrayIcon_UpgradePC_Title != value)
                {
                    _TrayIcon_UpgradePC_Title = value; //do not need notify
                }
            }
        }

        public string TrayIcon_UpgradePC_Text
        {
            get
            {
                return _TrayIcon_UpgradePC_Text;
            }
            set
            {
                if (_TrayIcon_UpgradePC_Text != value)
                {
                    _TrayIcon_UpgradePC_Text = value; //do not need notify
                }
            }
        }

        /// <summary>
        /// Despite its AboutDlg_ prefix, this setter raises no event, unlike the other About dialog
        /// properties.
        /// </summary>
        public string AboutDlg_About_Phone_Not_Connect
        {
            get
            {
                return _AboutDlg_About_Phone_Not_Connect;
            }
            set
            {
                if (_AboutDlg_About_Phone_Not_Connect != value)
                {
                    _AboutDlg_About_Phone_Not_Connect = value; //do not need notify
                }
            }
        }

        /// <summary>
        /// The status texts from here to the end only store their value when it changes. Readers
        /// must fetch them again to see an update.
        /// </summary>
        public string Local_Status_Not_Install_PDFReader
        {
            get
            {
                return _Local_Status_Not_Install_PDFReader;
            }
            set
            {
                if (_Local_Status_Not_Install_PDFReader != value)
                {
                    _Local_Status_Not_Install_PDFReader = value; //do not need notify
                }
            }
        }

        public string Protocol_Status_DownloadFile
        {
            get
            {
                return _Protocol_Status_DownloadFile;
            }
            set
            {
                if (_Protocol_Status_DownloadFile != value)
                {
                    _Protocol_Status_DownloadFile = value; //do not need notify
                }
            }
        }

        public string Protocol_Status_Support_Application
        {
            get
            {
                return _Protocol_Status_Support_Application;
            }
            set
            {
                if (_Protocol_Status_Support_Application != value)
                {
                    _Protocol_Status_Support_Application = value; //do not need notify
                }
            }
        }

        public string Protocol_Status_Signing
        {
            get
            {
                return _Protocol_Status_Signing;
            }
            set
            {
                if (_Protocol_Status_Signing != value)
                {
                    _Protocol_Status_Signing = value; //do not need notify
                }
            }
        }

        public string Protocol_Status_Sign_Success
        {
            get
            {
                return _Protocol_Status_Sign_Success;
            }
            set
            {
                if (_Protocol_Status_Sign_Success != value)
                {
                    _Protocol_Status_Sign_Success = value; //do not need notify
                }
            }
        }

        public string Protocol_Status_Disconnect
        {
            get
            {
                return _Protocol_Status_Disconnect;
            }
            set
            {
                if (_Protocol_Status_Disconnect != value)
                {
                    _Protocol_Status_Disconnect = value; //do not need notify
                }
            }
        }

        public string Protocol_Status_Notsupport_Application
        {
            get
            {
                return _Protocol_Status_Notsupport_Application;
            }
            set
            {
                if (_Protocol_Status_Notsupport_Application != value)
                {
                    _Protocol_Status_Notsupport_Application = value; //do not need notify
                }
            }
        }

        /// <summary>
        /// This setter behaves the same as the status setters above it, even without a trailing
        /// note.
        /// </summary>
        public string Protocol_Status_Sign_Failed
        {
            get
            {
                return _Protocol_Status_Sign_Failed;
            }
            set
            {
                if (_Protocol_Status_Sign_Failed != value)
                {
                    _Protocol_Status_Sign_Failed = value; 
                }
            }
        }

        public string Local_Status_Internet_Error
        {
            get
            {
                return _Local_Status_Internet_Error;
            }
            set
            {
                if (_Local_Status_Internet_Error != value)
                {
                    _Local_Status_Internet_Error = value; 
                }
            }
        }
        /// <summary>
        /// This one stores its value only, with no event.
        /// </summary>
        public string Local_Status_AcrobatReader_Version_Notsupport
        {
            get
            {
                return _Local_Status_AcrobatReader_Version_Notsupport;
            }
            set
            {
                if (_Local_Status_AcrobatReader_Version_Notsupport != value)
                {
                    _Local_Status_AcrobatReader_Version_Notsupport = value;
                }
            }
        }
        public string Local_Status_Notsupport_SignToSecuredPDF
        {
            get
            {
                return _Local_Status_Notsupport_SignToSecuredPDF;
            }
            set
            {
                if (_Local_Status_Notsupport_SignToSecuredPDF != value)
                {
                    _Local_Status_Notsupport_SignToSecuredPDF = value;
                }
            }
        }
        /// <summary>
        /// This is the last status text, and it also raises no event when it changes.
        /// </summary>
        public string Protocol_Status_CheckConnect
        {
            get
            {
                return _Protocol_Status_CheckConnect;
            }
            set
            {
                if (_Protocol_Status_CheckConnect != value)
                {
                    _Protocol_Status_CheckConnect = value; 
                }
            }
        }
    }
}
