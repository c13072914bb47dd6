/*
 * Wraps a compiled pixel shader, loaded from a resource inside this assembly, as a WPF effect. The
 * element's rendered content reaches the shader through sampler register 0, and Brightness and
 * Contrast go to shader constant registers 0 and 1. The constructor has to assign the shader
 * before it pushes the starting values.
 */
using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace Evvovik.DeviceManager.Common.Controls.Effects
{
    internal class BrightnessContrastEffect : ShaderEffect
    {
        /// <summary>
        /// Brightness contrast pixel shader uri
        /// </summary>
        private static readonly Uri BrightnessContrastPixelShaderUri = new Uri("Evvovik.DeviceManager.Common.Controls;component/Effects/Shader/Hlsl/BrightnessContrastEffect.ps", UriKind.Relative);

        /// <summary>
        /// Input property
        /// </summary>
        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(BrightnessContrastEffect), 0);

        /// <summary>
        /// Brightness property
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty = DependencyProperty.Register("Brightness", typeof(double), typeof(BrightnessContrastEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        /// <summary>
        /// Contrast property
        /// </summary>
        public static readonly DependencyProperty ContrastProperty = DependencyProperty.Register("Contrast", typeof(double), typeof(BrightnessContrastEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));

        public BrightnessContrastEffect()
        {
            //Initializes pixel shader effect uniform uri
            var effect = new PixelShader { UriSource = BrightnessContrastPixelShaderUri };
            // PixelShader must be assigned before the UpdateShaderValue calls below, because those
            // calls write into the shader that is currently set.
            this.PixelShader = effect;

            //Update shader values
            this.UpdateShaderValue(InputProperty);
            // Change callbacks only fire when a value changes, so without these calls the defaults
            // (0 brightness, 1 contrast) would never reach the shader's constant registers.
            this.UpdateShaderValue(BrightnessProperty);
            this.UpdateShaderValue(ContrastProperty);
        }

        /// <summary>
        /// Brightness.
        /// Default value: 0
        /// </summary>
        public double Brightness
        {
            // Both properties go through the dependency properties, so bindings, styles and
            // animations also update the shader through the constant callbacks.
            get => (double)GetValue(BrightnessProperty);
            set => SetValue(BrightnessProperty, value);
        }

        /// <summary>
        /// Contrast.
        /// Default value: 1
        /// </summary>
        public double Contrast
        {
            get => (double)GetValue(ContrastProperty);
            set => SetValue(ContrastProperty, value);
        }
    }
}
