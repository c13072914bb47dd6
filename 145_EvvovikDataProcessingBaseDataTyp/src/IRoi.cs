/*
 * Describes a region by X, Y, Width and Height, with its own Equals.
 */
namespace Evvovik.DataProcessing.Base.DataTypes
{
    public interface IRoi
    {
        int Height { get; set; }
        int Width { get; set; }
        int X { get; set; }
        int Y { get; set; }
        bool Equals(IRoi roi);
    }
}
