using System.Windows.Controls;

namespace VelnoLin.Fundamentals.UI.Controls.PotiButton
{
    /// <summary>
    /// A slider for a value between Minimum and Maximum (contrast, brightness); its look comes from the style.
    /// </summary>
    public class PotiSlider : Slider
    {
    }
}
