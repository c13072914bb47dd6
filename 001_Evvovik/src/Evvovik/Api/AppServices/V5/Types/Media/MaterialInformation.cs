/*
 * Read-only record of a material: a name, its attenuation at 50 keV, a mean and an optional sigma,
 * all fixed at construction.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
	public class MaterialInformation
	{
		private readonly string? ftk;

		private readonly float ftl;

		private readonly ushort ftm;

		private readonly float? ftn;

		/// <summary>
		/// Leaves every value at its default: a null name and sigma, and zero attenuation and mean.
		/// </summary>
		public MaterialInformation()
		{
		}

		public MaterialInformation(string? developerReadableName, float attenuationAt50KeV, ushort mean, float? sigma)
		{
			ftk = developerReadableName;
			ftl = attenuationAt50KeV;
			ftm = mean;
			ftn = sigma;
		}

		public string? DeveloperReadableName => ftk;

		public float AttenuationAt50KeV => ftl;

		public ushort Mean => ftm;

		public float? Sigma => ftn;
	}
}
