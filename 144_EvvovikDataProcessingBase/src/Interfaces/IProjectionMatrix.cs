using MathNet.Numerics.LinearAlgebra.Double;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// 3x4 projection matrix of one projection (implemented by DataTypes.ProjectionMatrix).
    /// </summary>
    public interface IProjectionMatrix
    {
        double QualityFactor { get; set; }

        double At(int row, int col);

        void CalcKRT(out double[] matK, out double[] matR, out double[] vecT);

        double[] GetColumn(int col);

        double GetFocusDetectorDistance(float pxSize);

        DenseVector GetFocusPoint();

        DenseMatrix GetMatrix();

        double[] GetRow(int row);

        double[] MatrixDataColWise();

        double[] MatrixDataRowWise();

        void Normalize();

        double[] Project(double[] vector);

        void Scale(float scaleU, float scaleV);

        void Set(int row, int col, double value);

        void Translate(float shiftU, float shiftV);

        void TranslateAndScale(float scaleU, float scaleV, float shiftU, float shiftV);
    }
}
