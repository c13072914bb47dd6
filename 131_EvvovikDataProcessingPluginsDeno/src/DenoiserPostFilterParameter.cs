/*
 * Holds the parameters for a denoiser post-filter as an XML-serializable "Params" object. Every
 * setter hands the incoming value, a non-negativity test and a message to
 * MiscStaticTools.PropertyCheck and stores what it returns.
 */
using System;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.DenoiserPostFilter
{
    [Serializable()]
    [XmlRoot(ElementName = "Params")]
    public class DenoiserPostFilterParameter
    {
        /// <summary>
        /// XmlSerializer calls this constructor before assigning values read from XML, so these
        /// defaults remain for any element missing from "Params". They pass through the checked
        /// setters too.
        /// </summary>
        public DenoiserPostFilterParameter()
        {
            ProcessingType = 1;
            Iterations = 1;
            NumElements = 7;
            Sigma = 80f;
            Lambda = 400f;
        }
        private int _iterations;
        public int Iterations
        {
            get { return _iterations; }
            // The test is value >= 0, so zero passes here and in every other setter.
            set { _iterations = MiscStaticTools.PropertyCheck<int>(value, (value >= 0), "Iterations must be >= 0"); }
        }

        private int _processingType;
        public int ProcessingType
        {
            get { return _processingType; }
            set { _processingType = MiscStaticTools.PropertyCheck<int>(value, (value >= 0), "Processing must be >= 0"); }
        }

        private int _nPel;
        public int NumElements
        {
            get { return _nPel; }
            set { _nPel = MiscStaticTools.PropertyCheck<int>(value, (value >= 0), "Number of local pixel/voxel must be >= 0"); }
        }

        private float _sigma;
        public float Sigma
        {
            get { return _sigma; }
            set { _sigma = MiscStaticTools.PropertyCheck<float>(value, (value >= 0), "Standard deviation sigma must be >= 0"); }
        }

        private float _lambda;
        public float Lambda
        {
            get { return _lambda; }
            set { _lambda = MiscStaticTools.PropertyCheck<float>(value, (value >= 0), "Regularization parameter lambda must be >= 0"); }
        }
    }
}
