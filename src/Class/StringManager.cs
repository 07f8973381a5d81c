/*
 * Picks the interface language and fills the shared binding object with strings in that language.
 * SetLang reads a saved LangID from Setting.ini under the roaming AppData folder. If that value is
 * missing or invalid, it uses the system's default UI language instead. It then turns the numeric
 * language into a table name, loads a StringTable for it, and copies each needed string into the
 * "BProperty" application resource. Both "BProperty" and "AppConfig" must already exist as WPF
 * application resources, because FindResource throws when a key is missing.
 */
using System;
using System.IO;

namespace FoneSign.Class
{
	public class StringManager
	{
		/// <summary>
		/// Stays null until the first SetLang call. Each later call replaces it with a table for
		/// the newly chosen language.
		/// </summary>
		private StringTable g_StringTable;
		/// <summary>
		/// This lookup runs once, when the object is constructed. Creating a StringManager before
		/// the application's resources are loaded therefore fails here rather than in SetLang.
		/// </summary>
		private AppConfig g_config = (AppConfig)System.Windows.Application.Current.FindResource("AppConfig");

		/// <summary>
		/// Every call rebuilds the table and reassigns every string property, so a later call
		/// switches all bound text to the newly resolved language.
		/// </summary>
		public void SetLang()
		{
			DebugWriter.WriteLog("{StringManager}[SetLang]...");
			BindingProperty bindingProperty = (BindingProperty)System.Windows.Application.Current.FindResource("BProperty");
			// The path is built with backslash separators joined onto the ApplicationData folder.
			string SettingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\FoneSign\\Setting.ini";
			DebugWriter.WriteLog("Setting.ini Path : " + SettingPath);
			INIFile iNIFile = new INIFile(SettingPath);
			// Only an empty string sends control to the system-language fallback. A null result
			// skips both blocks, and Convert.ToInt32(null) then gives 0, which lands in the
			// English default without updating g_config.
			string text = iNIFile.Read("UILang", "LangID");
			DebugWriter.WriteLog("{UILang}[LangID] : " + text);
			// A saved LangID is kept only if it is 1, 2 or 3; an out-of-range, non-numeric or
			// overflowing value is cleared so the system language decides instead.
			if (text != "")
			{
				try
				{
					// Convert.ToInt32 accepts forms such as "02", which parses to 2 and is kept.
					// Text like "abc" throws FormatException, and "99999999999" throws
					// OverflowException.
					int num = Convert.ToInt32(text);
					if (num < 1 || num > 3)
					{
						text = "";
					}
				}
				catch (Exception)
				{
					text = "";
				}
			}
			// g_config.UILang is written only on this fallback path. A valid saved LangID leaves
			// it as it was.
			if (text == "")
			{
				// Both traditional-Chinese language IDs map to CHT. Any ID not listed, including
				// unknown ones, gets English.
				switch (Win32Func.GetSystemDefaultUILanguage())
				{
				case (int)UILanguage.CHT1:
				case (int)UILanguage.CHT2:
					// The text is stored as the enum's number, so the switch below converts it
					// straight back and reaches the matching case.
					text = Convert.ToString((int)AppConfig.Lang.CHT);
					g_config.UILang = (int)AppConfig.Lang.CHT;
					break;
				case (int)UILanguage.CHS:
					text = Convert.ToString((int)AppConfig.Lang.CHS);
					g_config.UILang = (int)AppConfig.Lang.CHS;
					break;
				default:
					text = Convert.ToString((int)AppConfig.Lang.ENG);
					g_config.UILang = (int)AppConfig.Lang.ENG;
					break;
				}
			}
			string StrLang = "ENGLISH";
			// At this point text holds either a saved value that passed the range check or a
			// number produced by the fallback, so this conversion does not throw. Any value that
			// is neither CHT nor CHS, such as ENG, falls through to the English table.
			switch (Convert.ToInt32(text))
			{
			case (int)AppConfig.Lang.CHT:
				StrLang = "CHT";
				break;
			case (int)AppConfig.Lang.CHS:
				StrLang = "CHS";
				break;
			default:
				StrLang = "ENGLISH";
				break;
			}
			// The table is chosen by name. The string IDs below are looked up in whichever
			// language table was just built.
			g_StringTable = new StringTable(StrLang);
			// All assignments go to the single shared BindingProperty resource, so every view
			// bound to it sees the new language. IDC_SETTINGDLG_SETTING feeds both the dialog
			// title and the Setting tab label.
			bindingProperty.TrayIcon_Application_String = g_StringTable.GetStringByID("IDC_PRODUCT_NAME");
			bindingProperty.TrayIcon_Wizard_String = g_StringTable.GetStringByID("IDC_TRAYICONMENUITEM_WIZARD");
			bindingProperty.TrayIcon_Setting_String = g_StringTable.GetStringByID("IDC_TRAYICONMENUITEM_SETTING");
			bindingProperty.TrayIcon_Exit_String = g_StringTable.GetStringByID("IDC_TRAYICONMENUITEM_CLOSE");
			bindingProperty.TrayIcon_Tip_Connected_Title = g_StringTable.GetStringByID("IDC_TRAYICONTIP_CONNECTED_TITLE");
			bindingProperty.TrayIcon_Tip_Connected_Text = g_StringTable.GetStringByID("IDC_TRAYICONTIP_CONNECTED_TEXT");
			bindingProperty.TrayIcon_Tip_TestConnect_Title = g_StringTable.GetStringByID("IDC_TRAYICONTIP_TESTCONNECT_TITLE");
			bindingProperty.TrayIcon_Tip_TestConnect_Text = g_StringTable.GetStringByID("IDC_TRAYICONTIP_TESTCONNECT_TEXT");
			bindingProperty.TrayIcon_UpgradePhone_Title = g_StringTable.GetStringByID("IDC_TRAYICONTIP_UPGRADEPHONE_TITLE");
			bindingProperty.TrayIcon_UpgradePhone_Text = g_StringTable.GetStringByID("IDC_TRAYICONTIP_UPGRADEPHONE_TEXT");
			bindingProperty.TrayIcon_UpgradePC_Title = g_StringTable.GetStringByID("IDC_TRAYICONTIP_UPGRADEPC_TITLE");
			bindingProperty.TrayIcon_UpgradePC_Text = g_StringTable.GetStringByID("IDC_TRAYICONTIP_UPGRADEPC_TEXT");
			bindingProperty.AboutDlg_Title = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING");
			bindingProperty.AboutDlg_BtnOK_Text = g_StringTable.GetStringByID("IDC_SETTINGDLG_BUTTON_OK");
			bindingProperty.AboutDlg_BtnCancel_Text = g_StringTable.GetStringByID("IDC_SETTINGDLG_BUTTON_CANCEL");
			bindingProperty.AboutDlg_TabItem_Setting_Text = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING");
			bindingProperty.AboutDlg_TabItem_About_Text = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT");
			bindingProperty.AboutDlg_Setting_GroupTitle_Favorite = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_GROUPTITLE_FAVORITE");
			bindingProperty.AboutDlg_Setting_CheckBox_AutoRun = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_CHECKBOX_AUTORUN");
			bindingProperty.AboutDlg_Setting_CheckBox_AutoUpdate = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_CHECKBOX_AUTOUPDATE");
			bindingProperty.AboutDlg_Setting_CheckBox_AutoFit = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_CHECKBOX_AUTOFIT");
			bindingProperty.AboutDlg_Setting_GroupTitle_UILang = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_GROUPTITLE_UILANG");
			bindingProperty.AboutDlg_Setting_RadioBtn_CHT = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_RADIOBTN_CHT");
			bindingProperty.AboutDlg_Setting_RadioBtn_CHS = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_RADIOBTN_CHS");
			bindingProperty.AboutDlg_Setting_RadioBtn_ENG = g_StringTable.GetStringByID("IDC_SETTINGDLG_SETTING_RADIOBTN_ENG");
			bindingProperty.AboutDlg_About_Text_SollaNo = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_TEXT_SOLLANO");
			bindingProperty.AboutDlg_About_Text_CompanyRight = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_TEXT_COMPNAYRIGHT");
			bindingProperty.AboutDlg_About_Text_CopyRight = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_TEXT_COPYRIGHT");
			bindingProperty.AboutDlg_About_GroupTitle_HardwareInfo = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_GROUPTITLE_HARDWAREINFO");
			bindingProperty.AboutDlg_About_Button_Manual = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_BUTTON_MANUAL");
			bindingProperty.AboutDlg_About_Button_ErrorReport = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_BUTTON_ERRORREPORT");
			bindingProperty.AboutDlg_About_Phone_Not_Connect = g_StringTable.GetStringByID("IDC_SETTINGDLG_ABOUT_PHONE_NOT_CONNECT");
			// Status messages for the signing protocol and for local checks are also loaded here,
			// so they follow the same language as the menus and dialogs.
			bindingProperty.Protocol_Status_DownloadFile = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_DOWNLOADFILE_TEXT");
			bindingProperty.Protocol_Status_Support_Application = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_SUPPORT_APPLICATION");
			bindingProperty.Protocol_Status_Signing = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_SIGNING");
			bindingProperty.Protocol_Status_Sign_Success = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_SIGN_SUCCESS");
			bindingProperty.Local_Status_Not_Install_PDFReader = g_StringTable.GetStringByID("IDC_LOCAL_STATUS_NOT_INSTALL_PDFREADER");
			bindingProperty.Protocol_Status_Disconnect = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_DISCONNECT");
			bindingProperty.Protocol_Status_Notsupport_Application = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_NOTSUPPORT_APPLICATION");
			bindingProperty.Wizard_Button_Done = g_StringTable.GetStringByID("IDC_WIZARD_BUTTON_DONE");
			bindingProperty.Protocol_Status_Sign_Failed = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_SIGN_FAILED");
			bindingProperty.Local_Status_Internet_Error = g_StringTable.GetStringByID("IDC_LOCAL_STATUS_INTERNET_ERROR");
			bindingProperty.Local_Status_AcrobatReader_Version_Notsupport = g_StringTable.GetStringByID("IDC_LOCAL_STATUS_PDFREADER_VERSION_NOTSUPPORT");
			bindingProperty.Local_Status_Notsupport_SignToSecuredPDF = g_StringTable.GetStringByID("IDC_LOCAL_STATUS_NOTSUPPORT_SIGN_TO_SECURED_PDF");
			bindingProperty.Protocol_Status_CheckConnect = g_StringTable.GetStringByID("IDC_PROTOCOL_STATUS_CHECKCONNECT");
			// This line is written only if every lookup above completed without throwing.
			DebugWriter.WriteLog("{StringManager}[SetLang]...done");
		}
	}
}
