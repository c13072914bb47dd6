 /*
  * Holds optional changes for a raster image: a nullable rotation and an anatomic-region update
  * object. Both stay null until set through their setters, since no constructor or validation is
  * declared.
  */
 namespace Evvovik.Api.AppServices.V3.Types.Media
 {
    public class RasterImageUpdateInfo
    {
        private double? rotation;
        private AnatomicRegionsUpdateInfo anatomicRegions;

        public double? Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
            }
        }

        public AnatomicRegionsUpdateInfo AnatomicRegions
        {
            get { return anatomicRegions; }
            set
            {
                anatomicRegions = value;
            }
        }
 
     }

}
