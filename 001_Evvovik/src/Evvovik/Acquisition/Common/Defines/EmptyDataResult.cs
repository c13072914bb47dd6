/*
 * A data result reporting its order result type as the constant "None".
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class EmptyDataResult : DataResult
    {
        public override string OrderResultType
        {
            get { return "None"; }
        }
    }
}
