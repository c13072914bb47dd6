using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace Evvovik.DeviceManager.Common.Controls.Effects
{
    /// <summary>
    /// The pixel shader is loaded from the compiled .ps resource in this assembly. Input is sampler register 0.
    /// </summary>
    internal class PseudoColorsEffect : ShaderEffect
    {
        private static readonly Uri PseudoColorsPixelShaderUri = new Uri("Evvovik.DeviceManager.Common.Controls;component/Effects/Shader/Hlsl/PseudoColorsEffect.ps", UriKind.Relative);

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(PseudoColorsEffect), 0);

        public PseudoColorsEffect()
        {
            this.PixelShader = new PixelShader { UriSource = PseudoColorsPixelShaderUri };

            this.UpdateShaderValue(InputProperty);
        }
    }
}
