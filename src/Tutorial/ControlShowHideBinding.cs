/*
 * Derives which tutorial controls to show from the current page index. Setting CurrentShowPage
 * raises change notifications for the four flags, but not for CurrentShowPage itself.
 */
using System.ComponentModel;
using System.Windows;

namespace FoneSign.Tutorial
{
    class ControlShowHideBinding:INotifyPropertyChanged
    {
        private int _currentShowPage = 0;
        public int CurrentShowPage 
        {
            get 
            {
                return _currentShowPage;
            }
            set 
            {
                _currentShowPage = value;
                Notify("IsShowCheckBox");
                Notify("IsShowPrevButton");
                Notify("IsShowDoneButton");
                Notify("IsShowNextButton");
            }
        }
        /// <summary>
        /// Page 0 shows the check box and Next only; pages 1 and 2 show Previous and Next; page 3
        /// and above show Previous and Done.
        /// </summary>
        public bool IsShowCheckBox 
        {
            get 
            {
                if (CurrentShowPage == 0)
                {
                    return true;
                }
                return false;
            } 
        }
        /// <summary>
        /// Any page other than 0, negative indexes included, shows Previous.
        /// </summary>
        public bool IsShowPrevButton
        {
            get 
            {
                if (CurrentShowPage != 0)
                {
                    return true;
                }
                return false;
            } 
        }
        public bool IsShowDoneButton 
        {
            get 
            {
                // The threshold 3 means Done replaces Next from the page at index 3 onward.
                if (CurrentShowPage >= 3)
                {
                    return true;
                }
                return false;
            } 
        }
        public bool IsShowNextButton 
        {
            get 
            {
                if (CurrentShowPage < 3)
                {
                    return true;
                }
                return false;
            } 
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
