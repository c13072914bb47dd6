/*
 * Describes one device program: a technology, a program identifier, its option identifiers and its
 * preselection parameters. It is shaped for XmlSerializer, so each list item is written as a
 * repeated Option or PreselectionParam element with no wrapper. The constructors start from empty
 * lists, but the two that take an option list keep the caller's list itself. The copy constructor
 * duplicates both lists and clones each preselection parameter. Equality covers all four members,
 * while the hash code reads only technology and program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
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

        public DeviceProgram()
        {
            OptionList = new List<P2K_EO_FCTID_TYPE>();
            PreselectionParamList = new List<PreselectionParam>();
        }

        /// <summary>
        /// Chaining to this() runs the parameterless constructor first, so both lists exist before
        /// Program is set.
        /// </summary>
        public DeviceProgram(P2K_EO_FCTID_TYPE program) : this()
        {
            Program = program;
        }

        /// <summary>
        /// The caller's list is stored by reference, so later AddOption calls also show up in it;
        /// passing null leaves OptionList null until AddOption recreates it.
        /// </summary>
        public DeviceProgram(P2K_EO_FCTID_TYPE program, List<P2K_EO_FCTID_TYPE> optionList) : this()
        {
            Program = program;
            OptionList = optionList;
        }

        public DeviceProgram(DEVICE_TECHNOLOGY_DESCRIPTION technology, P2K_EO_FCTID_TYPE program, List<P2K_EO_FCTID_TYPE> optionList) : this()
        {
            Technology = technology;
            Program = program;
            OptionList = optionList;
        }

        /// <summary>
        /// This constructor does not chain to this(), so a list that is null in the source stays
        /// null in the copy.
        /// </summary>
        public DeviceProgram(DeviceProgram source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            Technology = source.Technology;
            Program = source.Program;

            if (source.OptionList != null)
            {
                // ToList builds a separate list, so adding to or removing from either list leaves
                // the other unchanged.
                OptionList = source.OptionList.ToList();
            }

            if (source.PreselectionParamList != null)
            {
                // Each parameter is cloned through its copy constructor and null entries stay
                // null, so editing Key or Value in the copy does not reach the source.
                PreselectionParamList = source.PreselectionParamList.ConvertAll(x => x == null ? null : new PreselectionParam(x));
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
        /// Technology and the preselection list are not printed; program P with options A and B
        /// gives "Program: P\r\nOptions:\r\nA\r\nB\r\n----------------------".
        /// </summary>
        public override string ToString()
        {
            string ret;

            ret = string.Format("Program: {0}\r\nOptions:", Program);
            string retList = string.Empty;
            if (OptionList == null)
            {
                retList += "(list is null)";
            }
            else
            {
                foreach (P2K_EO_FCTID_TYPE option in OptionList)
                {
                    retList += string.Format("{0}\r\n", option);
                }
            }
            retList += "----------------------";
            ret = string.Format("{0}\r\n{1}", ret, retList);
            return ret;
        }

        /// <summary>
        /// Both bounds are inclusive under the enum ordering, so a Program equal to lowerType or
        /// upperType passes, and with lowerType above upperType nothing passes.
        /// </summary>
        public bool InRange(P2K_EO_FCTID_TYPE lowerType, P2K_EO_FCTID_TYPE upperType)
        {
            if ((lowerType <= Program) && (upperType >= Program))
                return true;
            return false;
        }

        #region Equality functions

        protected bool Equals(DeviceProgram other)
        {
            // Lists match only with the same items in the same order; PreselectionParam defines no
            // Equals override, so its entries match only when they are the same instance.
            return Technology == other.Technology && Program == other.Program && OptionList.SequenceEqual(other.OptionList) && PreselectionParamList.SequenceEqual(other.PreselectionParamList);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means a derived instance is never equal to a plain
            // DeviceProgram, even with identical members.
            if (obj.GetType() != GetType()) return false;
            return Equals((DeviceProgram)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The multiplication wraps silently in the unchecked block; for Technology 1 and
                // Program 2 the hash is (1 * 397) ^ 2 = 399.
                var hashCode = (int)Technology;
                hashCode = (hashCode * 397) ^ (int)Program;
                // The lists are left out, as in 091's copy, so programs that Equals compares item by
                // item as equal share a hash code.
                return hashCode;
            }
        }

        #endregion
    }
}
