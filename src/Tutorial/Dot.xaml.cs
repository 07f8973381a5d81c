/*
 * A page-indicator dot whose IsChecked setter fades the PageBar_A element in or out over 200 ms;
 * the property can only be set, not read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FoneSign.Tutorial
{
    /// <summary>
    /// Dot.xaml 的互動邏輯
    /// </summary>
    public partial class Dot : UserControl
    {
        private Boolean _IsChecked = false;
        public Boolean IsChecked
        {
            set
            {
                // Only a real change starts an animation, so setting false on a fresh dot does
                // nothing and its starting opacity comes from the XAML.
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    if (_IsChecked)
                    {
                        DoubleAnimation AnimationUP = new DoubleAnimation();
                        // Only To is set, so the fade begins from the element's current opacity.
                        AnimationUP.To = 1.0;
                        AnimationUP.Duration = new Duration(TimeSpan.FromMilliseconds(200));
                        this.PageBar_A.BeginAnimation(Image.OpacityProperty, AnimationUP);
                    }
                    else
                    {
                        DoubleAnimation AnimationDown = new DoubleAnimation();
                        AnimationDown.To = 0.0;
                        AnimationDown.Duration = new Duration(TimeSpan.FromMilliseconds(200));
                        this.PageBar_A.BeginAnimation(Image.OpacityProperty, AnimationDown);
                    }
                }
            }
        }
        public Dot()
        {
            InitializeComponent();
        }
    }
}
