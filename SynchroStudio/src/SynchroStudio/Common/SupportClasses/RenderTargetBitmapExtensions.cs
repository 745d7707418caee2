using System.IO;
using System.Windows.Media.Imaging;

namespace SynchroStudio.Common.SupportClasses
{
    // RenderTargetBitmap.ToBitmapImage() (the report images call it): the rendered bitmap as a frozen
    // BitmapImage (PNG encoded), which the print context can keep after the target is drawn again.
    public static class RenderTargetBitmapExtensions
    {
        public static BitmapImage ToBitmapImage(this RenderTargetBitmap bmp)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            var image = new BitmapImage();
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the MemoryStream is disposed below.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // Freezing makes the image read-only, so other threads can use it.
            image.Freeze();
            return image;
        }
    }
}
