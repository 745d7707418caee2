/*
 * A background effect for the R2NotXorPen shader that also supplies a third sampler: a 256 by 256
 * image in which the blue byte at row i, column j holds i XOR j.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Syrolio.Effects {
    public class R2NotXorPenEffect : BackgroundEffect {
        /// <summary>
        /// Nearest-neighbour sampling keeps each read on a single table entry, whereas filtering
        /// would blend neighbouring XOR values together.
        /// </summary>
        public static readonly DependencyProperty XorImageProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("XorImage", typeof(R2NotXorPenEffect), 2, SamplingMode.NearestNeighbor);
        private ImageBrush XorImage {
            get { return ((ImageBrush)(this.GetValue(XorImageProperty))); }
            set { this.SetValue(XorImageProperty, value); }
        }

        public R2NotXorPenEffect() {
            InitBackgroundEffect(new Uri("pack://application:,,,/Syrolio;component/Effects/Shaders/R2NotXorPenShader.ps"));

            byte[] pixels = new byte[256 * 256 * 3];
            for (int i = 0; i < 256; i++) {
                for (int j = 0; j < 256; j++) {
                    // xor to mimic the R2_XORPEN logical mode
                    pixels[(i * 256 + j) * 3] = (byte)(i ^ j);
                }
            }
            // The stride of 3*256 = 768 bytes covers exactly one row, with no padding.
            System.Windows.Media.Imaging.BitmapSource bitmap = System.Windows.Media.Imaging.BitmapSource.Create(256, 256, 96, 96, PixelFormats.Bgr24, null, pixels, 3 * 256);

            this.XorImage = new ImageBrush(bitmap);
            // The XOR table reaches the shader only after this push.
            UpdateShaderValue(XorImageProperty);
        }
    }
}
