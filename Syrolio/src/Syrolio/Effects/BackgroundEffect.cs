/*
 * Base class for pixel-shader effects that sample both the rendered element, through sampler
 * register 0, and a background image, through register 1. Each subclass passes its shader's URI to
 * InitBackgroundEffect in its constructor, which loads the shader and pushes the current values of
 * both samplers to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Syrolio.Effects {
    public abstract class BackgroundEffect : ShaderEffect {
        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(BackgroundEffect), 0);
        public static readonly DependencyProperty BackgroundImageProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("BackgroundImage", typeof(BackgroundEffect), 1);

        public Brush Input {
            get { return ((Brush)this.GetValue(InputProperty)); }
            set { this.SetValue(InputProperty, value); }
        }

        public ImageBrush BackgroundImage {
            get { return ((ImageBrush)(this.GetValue(BackgroundImageProperty))); }
            set { this.SetValue(BackgroundImageProperty, value); }
        }

        protected void InitBackgroundEffect(Uri pixelShaderUri) {
            PixelShader = new PixelShader();
            PixelShader.UriSource = pixelShaderUri;
            // UpdateShaderValue binds each sampler even when its property keeps the default value
            // and so never raises a change notification.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(BackgroundImageProperty);
        }
    }
}
