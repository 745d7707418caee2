/*
 * A background effect that loads the R2NotShader pixel shader and uses only the two samplers
 * provided by its base class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Syrolio.Effects {
    public class R2NotEffect : BackgroundEffect {
        public R2NotEffect() {
            InitBackgroundEffect(new Uri("pack://application:,,,/Syrolio;component/Effects/Shaders/R2NotShader.ps"));
        }
    }
}
