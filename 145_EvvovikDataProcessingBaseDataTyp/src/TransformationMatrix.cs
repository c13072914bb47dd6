/*
 * Wraps a 4x4 Math.NET DenseMatrix of doubles. The matrix starts as the identity or is filled from
 * a 16-element array, and the class offers bounds-checked element access, row and column arrays,
 * and flat arrays in either order. Through IXmlSerializable it writes sixteen child elements, c00
 * to c33 in row-major order. ReadXml reads them back in the same order into the existing matrix.
 * GetMatrix returns the internal matrix reference, so changes made through it show up in this
 * object.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using MathNet.Numerics.LinearAlgebra.Double;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    [XmlRoot(ElementName = "TransformationMatrix")]
    public class TransformationMatrix : IXmlSerializable
    {
        /// <summary>
        /// Always 4x4. Every constructor assigns it and nothing replaces it, so Set and ReadXml
        /// write into this same instance.
        /// </summary>
        private readonly DenseMatrix _matrixData;

        public TransformationMatrix()
        {
            // Fills the matrix with zeros, then sets the diagonal to 1 to make the identity.
            // XmlSerializer creates instances through this constructor before calling ReadXml.
            _matrixData = DenseMatrix.Create(4, 4, (i, k) => 0);
            _matrixData[0, 0] = 1;
            _matrixData[1, 1] = 1;
            _matrixData[2, 2] = 1;
            _matrixData[3, 3] = 1;
        }

        /// <summary>
        /// matData must hold exactly 16 values. Any other length throws IndexOutOfRangeException,
        /// and a null array fails at the Length check. With rowmajor true, element k goes to row
        /// k/4, column k%4; for example, matData[7] lands at (1,3).
        /// </summary>
        public TransformationMatrix(double[] matData, bool rowmajor = true)
        {
            if (matData.Length == 16)
            {
                if (rowmajor)
                {
                    _matrixData = new DenseMatrix(4, 4);
                    _matrixData[0, 0] = matData[0];
                    _matrixData[0, 1] = matData[1];
                    _matrixData[0, 2] = matData[2];
                    _matrixData[0, 3] = matData[3];

                    _matrixData[1, 0] = matData[4];
                    _matrixData[1, 1] = matData[5];
                    _matrixData[1, 2] = matData[6];
                    _matrixData[1, 3] = matData[7];

                    _matrixData[2, 0] = matData[8];
                    _matrixData[2, 1] = matData[9];
                    _matrixData[2, 2] = matData[10];
                    _matrixData[2, 3] = matData[11];

                    _matrixData[3, 0] = matData[12];
                    _matrixData[3, 1] = matData[13];
                    _matrixData[3, 2] = matData[14];
                    _matrixData[3, 3] = matData[15];
                    return;
                }
                // Here the array is taken column by column, so matData[7] lands at (3,1) instead.
                _matrixData = new DenseMatrix(4, 4, matData);
                return;
            }
            throw new IndexOutOfRangeException("Exactly 16 Elements needed for the matrix");
        }

        /// <summary>
        /// Row and column are zero-based and must be 0 to 3. Anything else throws
        /// IndexOutOfRangeException, and the message names the requested pair.
        /// </summary>
        public double Get(int row, int col)
        {
            if (row >= 0 && row < 4 && col >= 0 && col < 4)
            {
                return _matrixData[row, col];
            }
            throw new IndexOutOfRangeException($"({row},{col}) is not an element of a 4x4 Matrix");
        }

        /// <summary>
        /// Returns column col top to bottom. Unlike Get, there is no range check here, so an
        /// invalid index fails inside Math.NET.
        /// </summary>
        public double[] GetColumn(int col)
        {
            return _matrixData.Column(col).ToArray();
        }

        public DenseMatrix GetMatrix()
        {
            return _matrixData;
        }

        public double[] GetRow(int row)
        {
            return _matrixData.Row(row).ToArray();
        }

        /// <summary>
        /// Returns null; the element layout is defined entirely by ReadXml and WriteXml.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Suppose row 0 was built as 1,2,3,4. MatrixDataRowWise then starts 1,2,3,4, while
        /// MatrixDataColWise starts with column 0: (0,0),(1,0),(2,0),(3,0).
        /// </summary>
        public double[] MatrixDataColWise()
        {
            return _matrixData.ToColumnMajorArray();
        }

        public double[] MatrixDataRowWise()
        {
            return _matrixData.ToRowMajorArray();
        }

        /// <summary>
        /// Steps past the wrapper start tag, then expects c00 through c33 in row-major order with
        /// no namespace. A missing or reordered element makes ReadElementContentAsDouble throw.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _matrixData[0, 0] = reader.ReadElementContentAsDouble("c00", string.Empty);
            _matrixData[0, 1] = reader.ReadElementContentAsDouble("c01", string.Empty);
            _matrixData[0, 2] = reader.ReadElementContentAsDouble("c02", string.Empty);
            _matrixData[0, 3] = reader.ReadElementContentAsDouble("c03", string.Empty);

            _matrixData[1, 0] = reader.ReadElementContentAsDouble("c10", string.Empty);
            _matrixData[1, 1] = reader.ReadElementContentAsDouble("c11", string.Empty);
            _matrixData[1, 2] = reader.ReadElementContentAsDouble("c12", string.Empty);
            _matrixData[1, 3] = reader.ReadElementContentAsDouble("c13", string.Empty);

            _matrixData[2, 0] = reader.ReadElementContentAsDouble("c20", string.Empty);
            _matrixData[2, 1] = reader.ReadElementContentAsDouble("c21", string.Empty);
            _matrixData[2, 2] = reader.ReadElementContentAsDouble("c22", string.Empty);
            _matrixData[2, 3] = reader.ReadElementContentAsDouble("c23", string.Empty);

            _matrixData[3, 0] = reader.ReadElementContentAsDouble("c30", string.Empty);
            _matrixData[3, 1] = reader.ReadElementContentAsDouble("c31", string.Empty);
            _matrixData[3, 2] = reader.ReadElementContentAsDouble("c32", string.Empty);
            _matrixData[3, 3] = reader.ReadElementContentAsDouble("c33", string.Empty);
            // Consumes the wrapper's end tag so the reader sits after this object.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Uses the same 0 to 3 bounds check as Get. A valid write is also visible through the
        /// matrix that GetMatrix returned.
        /// </summary>
        public void Set(int row, int col, double value)
        {
            if (row >= 0 && row < 4 && col >= 0 && col < 4)
            {
                _matrixData[row, col] = value;
            }
            else
            {
                throw new IndexOutOfRangeException($"({row},{col}) is not an element of a 4x4 Matrix");
            }
        }

        /// <summary>
        /// Uses Math.NET's default matrix formatting; a null format provider means the current
        /// culture.
        /// </summary>
        public override string ToString()
        {
            return _matrixData.ToString(null, (IFormatProvider)null);
        }

        /// <summary>
        /// Writes only the child elements, and the caller writes the enclosing element. The
        /// invariant culture keeps a decimal point, so 0.5 is written as "0.5" even under
        /// comma-decimal cultures, which ReadXml's parser accepts.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("c00", _matrixData[0, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c01", _matrixData[0, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c02", _matrixData[0, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c03", _matrixData[0, 3].ToString(CultureInfo.InvariantCulture));

            writer.WriteElementString("c10", _matrixData[1, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c11", _matrixData[1, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c12", _matrixData[1, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c13", _matrixData[1, 3].ToString(CultureInfo.InvariantCulture));

            writer.WriteElementString("c20", _matrixData[2, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c21", _matrixData[2, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c22", _matrixData[2, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c23", _matrixData[2, 3].ToString(CultureInfo.InvariantCulture));

            writer.WriteElementString("c30", _matrixData[3, 0].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c31", _matrixData[3, 1].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c32", _matrixData[3, 2].ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("c33", _matrixData[3, 3].ToString(CultureInfo.InvariantCulture));
        }
    }
}
