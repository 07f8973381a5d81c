/*
 * Holds size settings (font sizes, icon and window dimensions) as bindable integers. Each setter
 * stores the value and raises PropertyChanged with the property's own name, so WPF bindings pick
 * up the change. It does so even when the new value equals the old one. Defaults come from the
 * backing fields at the bottom of the class.
 */
using System.ComponentModel;

namespace FoneSign.Setting
{
    public class ScreenDpiSettingParam : INotifyPropertyChanged
    {
        /// <summary>
        /// The string passed to Notify must match the property name exactly, or bound targets will
        /// not refresh.
        /// </summary>
        public int ButtonTextSize
        {
            set
            {
                _ButtonTextSize = value;
                Notify("ButtonTextSize");
            }
            get
            {
                return _ButtonTextSize;
            }
        }
        /// <summary>
        /// Width and height of the signature icon are kept as separate values, though both start at
        /// 20.
        /// </summary>
        public int SignatureIconWidth
        {
            set
            {
                _SignatureIconWidth = value;
                Notify("SignatureIconWidth");
            }
            get
            {
                return _SignatureIconWidth;
            }
        }
        public int SignatureIconHeight
        {
            set
            {
                _SignatureIconHeight = value;
                Notify("SignatureIconHeight");
            }
            get
            {
                return _SignatureIconHeight;
            }
        }
        public int IconWidth
        {
            set
            {
                _IconWidth = value;
                Notify("IconWidth");
            }
            get
            {
                return _IconWidth;
            }
        }
        public int IconHeight
        {
            set
            {
                _IconHeight = value;
                Notify("IconHeight");
            }
            get
            {
                return _IconHeight;
            }
        }
        /// <summary>
        /// LeftRighArrowIconSize is the binding path as spelled; renaming the property also means
        /// changing the string given to Notify.
        /// </summary>
        public int LeftRighArrowIconSize
        {
            set
            {
                _LeftRighArrowIconSize = value;
                Notify("LeftRighArrowIconSize");
            }
            get
            {
                return _LeftRighArrowIconSize;
            }
        }
        public int CandidateFontSize
        {
            set
            {
                _CandidateFontSize = value;
                Notify("CandidateFontSize");
            }
            get
            {
                return _CandidateFontSize;
            }
        }
        public int TitleFontSize
        {
            set
            {
                _TitleFontSize = value;
                Notify("TitleFontSize");
            }
            get
            {
                return _TitleFontSize;
            }
        }
        /// <summary>
        /// A single value serves as both the width and the height of the title icon, starting at
        /// 16.
        /// </summary>
        public int TitleIconWidthHeight
        {
            set
            {
                _TitleIconWidthHeight = value;
                Notify("TitleIconWidthHeight");
            }
            get
            {
                return _TitleIconWidthHeight;
            }
        }
        public int TutorialTitleFontSize
        {
            set
            {
                _TutorialTitleFontSize = value;
                Notify("TutorialTitleFontSize");
            }
            get
            {
                return _TutorialTitleFontSize;
            }
        }
        public int TutorialContentFontSize
        {
            set
            {
                _TutorialContentFontSize = value;
                Notify("TutorialContentFontSize");
            }
            get
            {
                return _TutorialContentFontSize;
            }
        }
        /// <summary>
        /// Starts at 16 like the font sizes, so a bound window height reads 16 until another value
        /// is set.
        /// </summary>
        public int TutorialWindowHeight
        {
            set
            {
                _TutorialWindowHeight = value;
                Notify("TutorialWindowHeight");
            }
            get
            {
                return _TutorialWindowHeight;
            }
        }
        public int TutorialWindowWidth
        {
            set
            {
                _TutorialWindowWidth = value;
                Notify("TutorialWindowWidth");
            }
            get
            {
                return _TutorialWindowWidth;
            }
        }
        public int HotKeyNumberSize
        {
            set
            {
                _HotKeyNumberSize = value;
                Notify("HotKeyNumberSize");
            }
            get
            {
                return _HotKeyNumberSize;
            }
        }

        /// <summary>
        /// Null until something subscribes; Notify checks for that before raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with propName and this object as sender; with no subscribers it
        /// does nothing.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Defaults: 14 for button text, 20 for the icon dimensions, 12 for the arrow icon and
        /// hot-key numbers, and 16 for every other value, the tutorial window width and height
        /// included.
        /// </summary>
        private int _ButtonTextSize = 14;
        private int _SignatureIconWidth = 20;
        private int _SignatureIconHeight = 20;
        private int _IconWidth = 20;
        private int _IconHeight = 20;
        private int _LeftRighArrowIconSize = 12;
        private int _CandidateFontSize = 16;
        private int _TitleFontSize = 16;
        private int _TitleIconWidthHeight = 16;
        private int _TutorialTitleFontSize = 16;
        private int _TutorialContentFontSize = 16;
        private int _TutorialWindowHeight = 16;
        private int _TutorialWindowWidth = 16;
        private int _HotKeyNumberSize = 12;
    }
}
