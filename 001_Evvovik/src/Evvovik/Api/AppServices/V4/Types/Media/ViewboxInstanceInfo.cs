/*
 * Describes one viewbox slot: its width, height, left and top as doubles, an optional associated
 * image id, anatomic region names, a desired media descriptor, a sensor orientation and an order
 * position.
 */
using System;
using Evvovik.Api.AppServices.V4.Types.Media;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewboxInstanceInfo
    {
        private double fic;
        private double fid;
        private double fie;
        private double fif;
        private Guid? fig;
        private string[] fih;
        private DescriptorInfo fii;
        private IntraoralSensorOrientation fij;
        private int fik;

        /// <summary>
        /// Starts AnatomicRegions as an empty array rather than null, so a new instance can be
        /// enumerated at once. The setter still accepts null.
        /// </summary>
        public ViewboxInstanceInfo()
        {
            AnatomicRegions = new string[0];
        }

        public double Width
        {
            get { return fic; }
            set { fic = value; }
        }

        public double Height
        {
            get { return fid; }
            set { fid = value; }
        }

        public double Left
        {
            get { return fie; }
            set { fie = value; }
        }

        public double Top
        {
            get { return fif; }
            set { fif = value; }
        }

        /// <summary>
        /// Nullable, so a slot with no image assigned reports null rather than Guid.Empty.
        /// </summary>
        public Guid? AssociatedImage
        {
            get { return fig; }
            set { fig = value; }
        }

        public string[] AnatomicRegions
        {
            get { return fih; }
            set { fih = value; }
        }

        public DescriptorInfo DesiredMediaDescriptor
        {
            get { return fii; }
            set { fii = value; }
        }

        public IntraoralSensorOrientation SensorOrientation
        {
            get { return fij; }
            set { fij = value; }
        }

        public int OrderPosition
        {
            get { return fik; }
            set { fik = value; }
        }
    }
}
