/*
 * Runs the tutorial as horizontally sliding pages inside tutorialContentStackPanel and picks the
 * page images for the UI language. Previous and Next shift the panel's left margin by the summed
 * widths of the preceding pages, move the checked dot, and update the shared
 * ControlShowHideBinding resource that shows or hides the buttons. A timer reactivates the window
 * every second until it closes, and Done records in Setting.ini that the tutorial has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace FoneSign.Tutorial
{
    /// <summary>
    /// TutorialWindow.xaml 的互動邏輯
    /// </summary>
    public partial class TutorialWindow : Window
    {
        DispatcherTimer ActivateTimer;
        FoneSign.Class.AppConfig g_Conig = (FoneSign.Class.AppConfig)Application.Current.FindResource("AppConfig");
        public TutorialWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only CHT, CHS and ENG have page images; for any other language none of these images
            // is made visible.
            switch (g_Conig.UILang)
            {
                case (int)FoneSign.Class.AppConfig.Lang.CHT:
                    PageImgCHT1.Visibility = Visibility.Visible;
                    PageImgCHT2.Visibility = Visibility.Visible;
                    PageImgCHT3.Visibility = Visibility.Visible;
                    PageImgCHT4.Visibility = Visibility.Visible;
                    break;

                case (int)FoneSign.Class.AppConfig.Lang.CHS:
                    PageImgCHS1.Visibility = Visibility.Visible;
                    PageImgCHS2.Visibility = Visibility.Visible;
                    PageImgCHS3.Visibility = Visibility.Visible;
                    PageImgCHS4.Visibility = Visibility.Visible;
                    break;

                case (int)FoneSign.Class.AppConfig.Lang.ENG:
                    PageImgENG1.Visibility = Visibility.Visible;
                    PageImgENG2.Visibility = Visibility.Visible;
                    PageImgENG3.Visibility = Visibility.Visible;
                    PageImgENG4.Visibility = Visibility.Visible;
                    break;
            }

            // Reactivating once a second keeps the window in front while it is open;
            // Window_Closing stops the timer.
            ActivateTimer = new DispatcherTimer();
            ActivateTimer.Tick += new EventHandler(ActivateTimer_Tick);
            ActivateTimer.Interval = TimeSpan.FromMilliseconds(1000);
            ActivateTimer.IsEnabled = true;
        }

        void ActivateTimer_Tick(object sender, EventArgs e)
        {
            this.Activate();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            ControlShowHideBinding iCSHB = (ControlShowHideBinding)this.FindResource("ShowHideControl");
            // Page 0 has no previous page to go back to.
            if (iCSHB.CurrentShowPage - 1 < 0)
            {
                return;
            }
            int PosX = 0;
            // Sums the widths of pages 0 to current-2, which is the left edge of the previous
            // page. For example on page 2 with pages 400 wide, PosX is 400 and the margin -400
            // brings page 1 into view.
            for (int i = 0; i < iCSHB.CurrentShowPage - 1; i++)
            {
                Grid mGrid = (Grid)this.FindName("content" + i.ToString());
                PosX += (int)mGrid.ActualWidth;
            }
            ThicknessAnimation AnimationPos = new ThicknessAnimation();
            AnimationPos.To = new Thickness(PosX * -1, 0, 0, 0);
            CubicEase CE = new CubicEase();
            CE.EasingMode = EasingMode.EaseIn;
            AnimationPos.EasingFunction = CE;
            AnimationPos.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            tutorialContentStackPanel.BeginAnimation(StackPanel.MarginProperty, AnimationPos);

            // The old dot is unchecked before the page changes and the new one is checked after,
            // so the highlight follows the page; changing CurrentShowPage also updates the button
            // flags.
            Dot iDot = (Dot)this.FindName("dot" + iCSHB.CurrentShowPage.ToString());
            iDot.IsChecked = false;
            iCSHB.CurrentShowPage--;
            iDot = (Dot)this.FindName("dot" + iCSHB.CurrentShowPage.ToString());
            iDot.IsChecked = true;
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            ControlShowHideBinding iCSHB = (ControlShowHideBinding)this.FindResource("ShowHideControl");
            // FindName returns null when no element named content{n+1} exists, which marks the
            // last page.
            if (this.FindName("content" + (iCSHB.CurrentShowPage + 1).ToString()) == null)
            {
                return;
            }
            int PosX = 0;
            // Sums the widths of pages 0 to current: from page 0 with a 400-wide content0, the
            // margin becomes -400 and page 1 slides in.
            for (int i = 0; i < iCSHB.CurrentShowPage + 1; i++)
            {
                Grid mGrid = (Grid)this.FindName("content" + i.ToString());
                PosX += (int)mGrid.ActualWidth;
            }
            ThicknessAnimation AnimationPos = new ThicknessAnimation();
            AnimationPos.To = new Thickness(PosX * -1, 0, 0, 0);
            CubicEase CE = new CubicEase();
            CE.EasingMode = EasingMode.EaseIn;
            AnimationPos.EasingFunction = CE;
            AnimationPos.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            tutorialContentStackPanel.BeginAnimation(StackPanel.MarginProperty, AnimationPos);

            Dot iDot = (Dot)this.FindName("dot" + iCSHB.CurrentShowPage.ToString());
            iDot.IsChecked = false;
            iCSHB.CurrentShowPage++;
            iDot = (Dot)this.FindName("dot" + iCSHB.CurrentShowPage.ToString());
            iDot.IsChecked = true;
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            // The FirstRun flag is stored under the user's roaming application data, so it is kept
            // per user.
            string settingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\FoneSign\\Setting.ini";
            FoneSign.Class.INIFile File = new FoneSign.Class.INIFile(settingPath);
            File.Write("Wizard", "FirstRun", "1");
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the reactivation ticks so the closing window is not brought back to the front.
            ActivateTimer.IsEnabled = false;
        }
    }
}
