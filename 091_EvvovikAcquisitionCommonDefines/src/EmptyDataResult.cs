namespace Evvovik.Acquisition.Common.Defines
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// EmptyDataResult is a data result that carries no device data.
	/// Its "OrderResultType" is "None".
	/// </summary>
	[Serializable]
	public class EmptyDataResult : DataResult
	{
        /// <summary>
        /// A constant with no setter, so the type name is the only thing that tells this result
        /// apart.
        /// </summary>
        public override string OrderResultType
        {
            get { return "None"; }
        }
	}
}
