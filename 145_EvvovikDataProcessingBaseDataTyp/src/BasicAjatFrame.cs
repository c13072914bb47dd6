/*
 * Extends the pan frame with the bookkeeping of an AJAT panel readout: frame sequence number,
 * exposure, byte layout (depth, pitch, step, total frame size), a packet map with a
 * received-packet count, the reorder state, the frame type and a raw timestamp. Each value sits in
 * a private field behind a property. The depth, exposure, frame number, pitch and step setters
 * pass the value through MiscStaticTools.PropertyCheck with a >= 0 condition, while the other
 * setters store whatever they get. The copy constructor lets the BasicPANFrame copy constructor
 * run first, then copies every field here directly.
 */
using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    using Base.Definitions;
    using Evvovik.DataProcessing.Tools.CommonUtils;

    /// <summary>
    /// Generic image frame acquired from an AJAT panel sensor
    /// </summary>
    /// <typeparam name="T">Datatype of the image: ushort or float</typeparam>
    public class BasicAjatFrame<T> : BasicPANFrame<T>, IAjatFrame<T>
    {
        private int _depthinbytes;
        private int _exposure;
        private int _framenumber;                        
        private int _framesizeinbytes;
        /// <summary>
        /// Backing store for both FrameType and FrameTypeSi, so writing either property changes
        /// what the other returns.
        /// </summary>
        private FFPAjatWrapperDefinitions.AjatReorderFrameStateWrapper _framestate;
        private FFPAjatWrapperDefinitions.AjatFrameTypeWrapper _frametype;
        private ulong _packetsmap;
        private int _packetsreceived;
        private int _pitchinbytes;
        private int _step;

        public BasicAjatFrame(BasicAjatFrame<T> rhs)
            : base(rhs)
        {
            // Fields are assigned directly rather than through the setters, so the source's values
            // are taken as they are, including the size and packet values that no setter checks.
            _step = rhs._step;
            _exposure = rhs._exposure;
            _pitchinbytes = rhs._pitchinbytes;
            _framenumber = rhs._framenumber;
            _depthinbytes = rhs._depthinbytes;
            _packetsmap = rhs._packetsmap;
            _framesizeinbytes = rhs._framesizeinbytes;
            _packetsreceived = rhs._packetsreceived;
            _framestate = rhs._framestate;
            _frametype = rhs._frametype;
            // The timestamp is an auto-property without a range check, so it is copied through its
            // accessor.
            TimeStampAjat = rhs.TimeStampAjat;
        }

        /// <summary>
        /// Leaves every AJAT value at its default: zero numbers, an empty packet map and the
        /// default value of each wrapper type.
        /// </summary>
        public BasicAjatFrame(int width, int height)
            : base(width, height)
        { }

        public BasicAjatFrame(int width, int height, T[] imageData)
            : base(width, height, imageData)
        { }

        /// <summary>
        /// <see cref="IAjatFrame{T}.DepthInBytes"/>
        /// </summary>
        public int DepthInBytes
        {
            get
            {
                return _depthinbytes;
            }
            set
            {
                // Only a value >= 0 satisfies the condition, and PropertyCheck's result becomes
                // the stored value; Exposure, FrameNumber, PitchInBytes and Step follow the same
                // pattern.
                _depthinbytes = MiscStaticTools.PropertyCheck(value, value >= 0,
                    "Invalid Depth Value: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.Exposure"/>
        /// </summary>
        public int Exposure
        {
            get
            {
                return _exposure;
            }
            set
            {
                _exposure = MiscStaticTools.PropertyCheck(value, value >= 0,
                    "Invalid Exposure Value: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.FrameNumber"/>
        /// </summary>
        public int FrameNumber
        {
            get
            {
                return _framenumber;
            }
            set
            {
                _framenumber = MiscStaticTools.PropertyCheck(value, value >= 0,
                    "Invalid Frame Sequence Number: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.FrameSizeInBytes"/>
        /// </summary>
        public int FrameSizeInBytes
        {
            get
            {
                return _framesizeinbytes;
            }
            set
            {
                // Unlike the neighbouring size properties, any int is stored here, negatives
                // included.
                _framesizeinbytes = value;
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.FrameState"/>
        /// </summary>
        public FFPAjatWrapperDefinitions.AjatReorderFrameStateWrapper FrameState
        {
            get
            {
                return _framestate;
            }
            set
            {
                _framestate = value;
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.FrameType"/>
        /// </summary>
        public new FFPAjatWrapperDefinitions.AjatFrameTypeWrapper FrameType
        {
            get
            {
                return _frametype;
            }
            // The property is declared with new, which hides the base FrameType instead of
            // overriding it, so code holding the object as a base type reaches the base member,
            // not this one.
            set
            {
                _frametype = value;
            }
        }

        public override FRAME_TYPE FrameTypeSi
        {
            // Converts by underlying numeric value: a wrapper value of 2 reads back as the
            // FRAME_TYPE member whose value is 2, and the reverse holds on write.
            get { return (FRAME_TYPE)_frametype; }
            set { _frametype = (FFPAjatWrapperDefinitions.AjatFrameTypeWrapper)value; }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.PacketsMap"/>
        /// </summary>
        public ulong PacketsMap
        {
            get
            {
                return _packetsmap;
            }
            set
            {
                // The map and PacketsReceived are stored independently; nothing here keeps the
                // count in step with the bits set in the map.
                _packetsmap = value;
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.PacketsReceived"/>
        /// </summary>
        public int PacketsReceived
        {
            get
            {
                return _packetsreceived;
            }
            set
            {
                _packetsreceived = value;
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.PitchInBytes"/>
        /// </summary>
        public int PitchInBytes
        {
            get
            {
                return _pitchinbytes;
            }
            set
            {
                _pitchinbytes = MiscStaticTools.PropertyCheck(value, value >= 0,
                    "Invalid Pitch Value: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.Step"/>
        /// </summary>
        public int Step
        {
            get
            {
                return _step;
            }
            set
            {
                _step = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    "Invalid Step Value: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatFrame{T}.TimeStampAjat"/>
        /// </summary>
        public ulong TimeStampAjat { get; set; }
    }
}
