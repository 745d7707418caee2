// The studio's tool button, a Button that shows an image (Image) and can be shown pressed (Selected).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SynchroStudio.Common.UI.Controls
{
    public class ExtendedButton : Button
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(nameof(Image), typeof(ImageSource), typeof(ExtendedButton),
                new PropertyMetadata(null, ImagePropertyChanged));

        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register(nameof(Selected), typeof(bool), typeof(ExtendedButton),
                new PropertyMetadata(false, SelectedPropertyChanged));

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public bool Selected
        {
            get => (bool)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        private static void ImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ExtendedButton)d;
            if (e.NewValue is ImageSource source && (button.Content == null || button.Content is System.Windows.Controls.Image))
            {
                button.Content = new System.Windows.Controls.Image { Source = source, Stretch = Stretch.None };
            }
        }

        private static void SelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ExtendedButton)d;
            button.BorderThickness = (bool)e.NewValue ? new Thickness(2) : new Thickness(1);
        }
    }
}
