/*
 * Pairs an LRMark text with the Alignment2D position where it is logically placed.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class OrientationMarker
	{
		private string fua;

		private Alignment2D fub;

		public string LRMark
		{
			get
			{
				return fua;
			}
			set
			{
				fua = value;
			}
		}

		public Alignment2D LogicalPosition
		{
			get
			{
				return fub;
			}
			set
			{
				fub = value;
			}
		}
	}
}
