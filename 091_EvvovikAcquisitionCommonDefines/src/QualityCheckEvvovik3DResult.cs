using System.Linq;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Adds operator checks to the reconstruction result; these fields are not copied by the copy
    /// constructor.
    /// </summary>
    public class QualityCheckEvvovik3DResult : QualityCheckEvvovik3DRecoResult
    {
        /// <summary>
        /// Test Body artefact was noticed
        /// </summary>
        public bool ArtefactVisible;

        /// <summary>
        /// Diaphragm was visible in the QC projection image
        /// </summary>
        public bool DiaphragmEdgeVisible;

        /// <summary>
        /// Serial number of test body (should take it from service software in the beginning)
        /// </summary>
        public string SerialNoTestBody;

        public QualityCheckEvvovik3DResult()
        {

        }

        /// <summary>
        /// Shallow copy of the base reconstruction fields only; the three fields here keep their
        /// defaults.
        /// </summary>
        public QualityCheckEvvovik3DResult(QualityCheckEvvovik3DRecoResult copyFrom) : base(copyFrom)
        {

        }
    }
}
