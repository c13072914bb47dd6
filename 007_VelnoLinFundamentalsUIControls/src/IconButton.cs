using System.Windows.Controls;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// A button that shows an icon; its look comes from the style.
    /// </summary>
    public class IconButton : Button
    {
    }
}
