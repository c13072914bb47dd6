/*
 * Describes one device program: its technology, program id, option ids and preselection key/value
 * pairs, serialized to XML as repeated elements. Lists are created in constructors or lazily by
 * AddOption and AddPreselectionParam, and the copy constructor duplicates both lists. Equals
 * compares all four members while GetHashCode uses only Technology and Program.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// DeviceProgram contains its internal program id
    /// and the additional set of options required to activate it
    /// </summary>
    [Serializable]
    public class DeviceProgram
    {
        [XmlElement(ElementName = "Technology")]
        public DEVICE_TECHNOLOGY_DESCRIPTION Technology;
        [XmlElement(ElementName = "Program")]
        public P2K_EO_FCTID_TYPE Program;
        [XmlElement(ElementName = "Option")]
        public List<P2K_EO_FCTID_TYPE> OptionList;

        [XmlElement(ElementName = "PreselectionParam")]
        public List<PreselectionParam> PreselectionParamList;

        /// <summary>
        /// XmlSerializer uses this constructor, so deserialized programs start with two empty
        /// lists.
        /// </summary>
        public DeviceProgram()
        {
            OptionList = new List<P2K_EO_FCTID_TYPE>();
            PreselectionParamList = new List<PreselectionParam>();
        }

        public DeviceProgram(P2K_EO_FCTID_TYPE program)
        {
            Program = program;
            OptionList = new List<P2K_EO_FCTID_TYPE>();
        }

        /// <summary>
        /// The given list is stored by reference, so later changes by the caller show up in this
        /// program.
        /// </summary>
        public DeviceProgram(P2K_EO_FCTID_TYPE program, List<P2K_EO_FCTID_TYPE> optionList)
        {
            Program = program;
            OptionList = optionList;
        }

        public DeviceProgram(DEVICE_TECHNOLOGY_DESCRIPTION technology, P2K_EO_FCTID_TYPE program, List<P2K_EO_FCTID_TYPE> optionList)
        {
            this.Technology = technology;
            this.Program = program;
            this.OptionList = optionList;
        }

        /// <summary>
        /// Makes an independent copy: OptionList becomes a new list of the same ids, and each
        /// preselection entry is cloned through its copy constructor, keeping null entries and null
        /// lists as they are.
        /// </summary>
        public DeviceProgram(DeviceProgram source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            Technology = source.Technology;

            Program = source.Program;

            if (source.OptionList != null)
            {
                OptionList = source.OptionList.ToList();
            }

            if (source.PreselectionParamList != null)
            {
                PreselectionParamList = source.PreselectionParamList.ConvertAll(x => x != null ? new PreselectionParam(x) : null);
            }
        }

        public void AddOption(P2K_EO_FCTID_TYPE option)
        {
            if (OptionList == null)
            {
                OptionList = new List<P2K_EO_FCTID_TYPE>();
            }

            OptionList.Add(option);
        }

        public void AddPreselectionParam(PreselectionParam preselectionParam)
        {
            if (PreselectionParamList == null)
            {
                PreselectionParamList = new List<PreselectionParam>();
            }

            PreselectionParamList.Add(preselectionParam);
        }

        /// <summary>
        /// Only Program and the options appear in the text; Technology and the preselection list
        /// are not printed.
        /// </summary>
        public override string ToString()
        {
            string header = string.Format("Program: {0}\r\nOptions:", Program);
            string options = string.Empty;

            if (OptionList == null)
            {
                options += "(list is null)";
            }
            else
            {
                foreach (var v in OptionList)
                {
                    options += string.Format("{0}\r\n", v);
                }
            }
            options += "----------------------";

            return string.Format("{0}\r\n{1}", header, options);
        }

        public bool InRange(P2K_EO_FCTID_TYPE lowerType, P2K_EO_FCTID_TYPE upperType)
        {
            // Both bounds are inclusive and compared by the enums' underlying numbers, so a
            // Program equal to lowerType or upperType counts as in range.
            if (Program >= lowerType && Program <= upperType)
            {
                return true;
            }

            return false;
        }
    
        #region Equality functions

        protected bool Equals(DeviceProgram other)
        {
            // Lists compare element by element in order, so the same options in another order are
            // unequal; PreselectionParam defines no Equals, so its entries match only when they
            // are the same instances.
            return Technology == other.Technology && Program == other.Program && OptionList.SequenceEqual(other.OptionList) && PreselectionParamList.SequenceEqual(other.PreselectionParamList);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived class never equals a
            // plain DeviceProgram.
            if (obj.GetType() != GetType()) return false;
            return Equals((DeviceProgram)obj);
        }

        /// <summary>
        /// Only Technology and Program are hashed, so programs that Equals finds equal share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                var hashCode = (int)Technology;
                // Example: Technology 2 and Program 5 give (2 * 397) ^ 5 = 794 ^ 5 = 799.
                hashCode = (hashCode * 397) ^ (int)Program;
                return hashCode;
            }
        }

        #endregion
    }
}
