using System;
using System.Runtime.InteropServices;

namespace FoneSign.Class
{
    /// <summary>
    /// Wraps the native module that places a transparent signature image into the target
    /// application. Init hands it a window handle and two message IDs. Both IDs are above WM_USER
    /// so they stay clear of system messages, and that window later receives them.
    /// </summary>
    class PPSignature
    {
        // ************************* Redefine Win32 windows message *************************
        const UInt32 WM_USER = 0x0400;
        //  This message will be dealt in which application which use this library.  
        //	Dealing procedure : Find specified file type application using FindWindow then changing the input focus to that application	
        public const UInt32 UDM_CB_MSG_FOR_RX_FOCUS_APP = WM_USER + 100;
        //	This message will be dealt in which application which use this library	
        //	Dealing procedure : Do the paste command after calling the callback function of pressing the signature	
        public const UInt32 UDM_CB_MSG_FOR_RX_SendTransSigImage = WM_USER + 101;

        // ************************* Library function prototype *************************
        [DllImport("\\Module\\PPSignature.dll")]
        public static extern int PPSig_Initial(ref UInt32 uiServiceId, IntPtr hWnd,
                                            UInt32 uiMsgFocusApInfo, UInt32 uiMsgSendSignatureInfo);

        /// <summary>
        /// iAutoFit is forwarded unchanged, and SendTransparentSignature defaults it to 1.
        /// </summary>
        [DllImport("\\Module\\PPSignature.dll")]
        public static extern int PPSig_SendTransparentSignature(UInt32 uiServiceId,
                                            [MarshalAs(UnmanagedType.LPWStr)] String lpSignatureFile,
                                            int iAutoFit);

        [DllImport("\\Module\\PPSignature.dll")]
        public static extern void PPSig_Uninitial(UInt32 uiServiceId);


        // ************************* Global variables *************************
        private UInt32 g_uiServiceId;
        const string strFolder = @"\Module\";
        const string strDllPath = @"\Module\PPSignature.dll";

        /// <summary>
        /// Negative values are error codes. -1 to -4 carry matching names in FoxitPDFRdr_ErrorID,
        /// so a raw number alone does not show which enum applies.
        /// </summary>
        public enum AcrobatPDFRdr_ErrorID
        {
            ABPDFR_EID_NOERROR = 0,
            ABPDFR_EID_GetFolderPath = -1,
            ABPDFR_EID_AccessibleObjectFromWindow = -2,
            ABPDFR_EID_UserAbortOrWaitingTimeExpired = -3,
            ABPDFR_EID_FindOpenFileDlgOpenFileButton = -4,
            ABPDFR_EID_NotFoundV11Dot0xPlaceSignatureDlg = -5,   
            ABPDFR_EID_ONLY_SUPPORT_V11Dot0xAndAboveVersion = -6,
            ABPDFR_EID_NotSupportSignatureDueToSecuredPDF = -7,
        };

        public enum FoxitPDFRdr_ErrorID
        {
            FIPDFR_EID_NOERROR = 0,
            FIPDFR_EID_GetFolderPath = -1,
            FIPDFR_EID_AccessibleObjectFromWindow = -2,
            FIPDFR_EID_UserAbortOrWaitingTimeExpired = -3,
            FIPDFR_EID_FindOpenFileDlgOpenFileButton = -4,
        };

        /// <summary>
        /// The native return is cast straight to this enum, so members must keep their implicit
        /// numbers, TID_MSWORD = 1 through TID_LIBREOFFICE = 13. Inserting or reordering a member
        /// shifts every mapping.
        /// </summary>
        public enum TargetAPId
        {
            TID_OTHER = 0,
            TID_MSWORD,
            TID_MSEXCEL,
            TID_MSPOWERPOINT,
            TID_MSOUTLOOK,
            TID_MSONENOTE,
            TID_MSPAINT,
            TID_MSSTICKYNOTES,
            TID_ACROBAT_PDF_READER,
            TID_ACROBAT_PDF_READER_V11_0x_SIGN_WITH_CERT,
            TID_ACROBAT_PDF_READER_DC,
            TID_FOXIT_PDF_READER,
            TID_OPENOFFICE,
            TID_LIBREOFFICE
        };

        // ************************* Member methods *************************
        public bool Init(IntPtr hWnd)
        {
            int iReturn;
            
            DebugWriter.WriteLog("{PPSignature}[Init]...");
            // Both checks matter: a nonzero return with a zero service ID still counts as failure,
            // because every later call would pass 0.
            iReturn = PPSig_Initial(ref g_uiServiceId, hWnd, UDM_CB_MSG_FOR_RX_FOCUS_APP, UDM_CB_MSG_FOR_RX_SendTransSigImage);
            if (0 == iReturn || 0 == g_uiServiceId)
            {
                DebugWriter.WriteLog("PPSign_Initial failed!, return " + iReturn.ToString() + ", ServiceId : " + g_uiServiceId.ToString());
                return false;
            }
            DebugWriter.WriteLog("{PPSignature}[Init]...done");
            return true;

        }

        public TargetAPId SendTransparentSignature(string strFilePath, Int32 iAutoFit = 1)
        {
            // The cast does not validate, so an error code or unknown value comes back as an
            // unnamed TargetAPId that ToString logs as a plain number.
            TargetAPId enumReturn = (TargetAPId) PPSig_SendTransparentSignature(g_uiServiceId, strFilePath, iAutoFit);
            DebugWriter.WriteLog("TargetId : " + enumReturn.ToString());
            return enumReturn;
        }


        public void Uninit()
        {
            PPSig_Uninitial(g_uiServiceId);
        }
    }
}
