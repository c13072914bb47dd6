using System.Windows.Controls.Primitives;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// A toggle button that shows an icon; its look comes from the style.
    /// </summary>
    public class IconToggleButton : ToggleButton
    {
    }
}
