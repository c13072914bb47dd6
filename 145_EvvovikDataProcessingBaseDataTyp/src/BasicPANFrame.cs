/*
 * Extends a projection image with the sensor's up-down frame position and the direction of the ray
 * used for the projection. The copy constructor copies both after the base copy, and the other
 * constructors leave them at their default values.
 */
using Evvovik.DataProcessing.Base.Definitions;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    public class BasicPANFrame<T> : BasicProjectionImage<T>, IPanFrame<T>
    {
        #region constructors

        public BasicPANFrame(int width, int height, T[] imageData)
            : base(width,height,imageData)
        { }

        public BasicPANFrame(int width, int height)
            : base(width, height)
        { }

        /// <summary>
        /// Takes the concrete class, so only BasicPANFrame instances, including subclasses such as
        /// BasicAjatFrame, can be copied this way.
        /// </summary>
        public BasicPANFrame(BasicPANFrame<T> rhs)
            : base (rhs)
        {
            FramePosition = rhs.FramePosition;
            RayDirection = rhs.RayDirection;
        }

        #endregion constructors

        #region IPanImage<T> members

        /// <summary>
        /// up down movement position of the sensor
        /// </summary>
        public float FramePosition
        { 
            get; 
            set; 
        }

        /// <summary>
        /// direction of the acquired ray used for the projection
        /// </summary>
        public Point3D RayDirection
        {
            get;
            set;
        }

        #endregion IPanImage<T> members
    }
}
