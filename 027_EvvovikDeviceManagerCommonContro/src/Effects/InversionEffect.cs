using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace Evvovik.DeviceManager.Common.Controls.Effects
{
    /// <summary>
    /// The pixel shader is loaded from the compiled .ps resource in this assembly. Input is sampler register 0.
    /// </summary>
    internal class InversionEffect : ShaderEffect
    {
        private static readonly Uri InversionPixelShaderUri = new Uri("Evvovik.DeviceManager.Common.Controls;component/Effects/Shader/Hlsl/InversionEffect.ps", UriKind.Relative);

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(InversionEffect), 0);

        public InversionEffect()
        {
            this.PixelShader = new PixelShader { UriSource = InversionPixelShaderUri };

            this.UpdateShaderValue(InputProperty);
        }
    }
}
