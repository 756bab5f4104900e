/*
 * Abstract base for array data declarations; subclass constructors fill the elements into m_elt as
 * CApGalleTorScalarData. ToString writes "decl type name{size}:=[elements];", where DataDefinition
 * joins each element's own definition. The static helpers match a definition text against
 * C_REGEX_ARRAY_DATA_DEFINITION and read group 5 and group 6 as the dimensions and group 7 as the
 * element list. Enumeration goes through the nested enumerator, which reads elements by index
 * through GetScalarDataAt.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorArrayData
    //
	public abstract class CApGalleTorArrayData : CApGalleTorData, IEnumerable
    {
        #region Member field

        /// <summary>
        /// Null until a subclass fills it. Count reports 0 while it is null, but the other members
        /// here read it directly, so it must be set before they are used.
        /// </summary>
        protected CApGalleTorScalarData[] m_elt;

        #endregion Member field

        #region Constructor

        public CApGalleTorArrayData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
        }

        public CApGalleTorArrayData(string name, COlpUtilApplicationLayer app, params string[] parameters)
            : base(name, app)
        {
        }

        #endregion Constructor

        ////////////////////////////////////////
        //
        // Public properties
        //

        #region Public properties

        public int Count
        {
            get
            {
                if (m_elt == null)
                    return 0;
                else
                    return m_elt.Length;
            }
        }

        /// <summary>
        /// The default is the element count, so 3 elements give "3" inside the braces that ToString
        /// writes.
        /// </summary>
        public virtual string ArraySizeDefinition
        {
            get
            {
                return m_elt.Length.ToString();
            }
        }

        #endregion Public properties

        ////////////////////////////////////////
        //
        // Public functions
        //

        #region Public functions

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new CApGalleTorArrayDataEnumerator(this);
        }
        public override string ToString()
        {
            // The doubled braces print literal braces. For example, a VAR string array n with 3
            // elements gives "VAR string n{3}:=[...];", with the keyword taken from
            // GetDescription(m_decl).
            return string.Format("{0} {1} {2}{{{3}}}:=[{4}];", COlpUtilMisc.GetDescription(m_decl), DataType, m_name, ArraySizeDefinition, DataDefinition);
        }

        public override string DataDefinition
        {
            get
            {
                string elements = string.Empty;

                // A comma goes before every element except the first. Two string elements "a" and
                // "b", stored with their quotes, join to "a","b".
                foreach (var item in m_elt)
                {
                    if (elements != string.Empty)
                        elements += ",";

                    // a string or listitem value is whole already; a record's value is without its brackets
                    elements += (item is CApGalleTorStringData || item is CApGalleTorListitemData)
                        ? item.DataDefinition : CApGalleTorData.AddSurroundingBrackets(item.DataDefinition);
                }

                return elements;
            }
        }

        /// <summary>
        /// Resizes to the reference length. Old elements at matching indexes are kept and updated
        /// through their own CopyFields, while slots past the old length take the reference's
        /// element objects themselves, so those slots are shared with refArray. For example, 2 old
        /// and 4 reference elements give slots 0 and 1 updated in place and slots 2 and 3 shared.
        /// If the reference is shorter, the extra old elements are dropped.
        /// </summary>
        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorArrayData refArray = refData as CApGalleTorArrayData;
            if (refArray == null)
                return false;

            CApGalleTorScalarData[] oldElt = m_elt;
            m_elt = new CApGalleTorScalarData[refArray.m_elt.Length];

            for (int i = 0; i < m_elt.Length; i++)
            {
                if (oldElt != null && i < oldElt.Length && oldElt[i] != null)
                {
                    m_elt[i] = oldElt[i];
                    m_elt[i].CopyFields(refArray.m_elt[i]);
                }
                else
                    m_elt[i] = refArray.m_elt[i];
            }

            return true;
        }

        /// <summary>
        /// Compares the lengths, then each element in order, and stops at the first mismatch; the
        /// array's own declaration range is not compared here.
        /// </summary>
        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorArrayData refArray = refData as CApGalleTorArrayData;
            if (refArray == null)
                return false;

            if (m_elt.Length != refArray.m_elt.Length)
                return false;

            for (int i = 0; i < m_elt.Length; i++)
            {
                if (!m_elt[i].Equals(refArray.m_elt[i]))
                    return false;
            }
            return true;
        }

        #endregion Public functions

        ////////////////////////////////////////
        //
        // Public static functions
        //

        #region Public static functions

        // Returns string values of all elements in data definition string
        public static StringCollection GetDataElements(string definition)
        {
            StringCollection elements = new StringCollection();
            // When the definition does not match the regex, the result is an empty collection
            // rather than null.
            Match m = C_REGEX_ARRAY_DATA_DEFINITION.Match(definition);
            if (m != null && m.Success)
            {
                elements = CApGalleTorData.ExplodeToParams(m.Groups[7].Value);
            }
            return elements;
        }

        // Returns number of first dimension of the array
        public static int GetFirstArrayDimension(string definition)
        {
            // Group 5 holds the first dimension; a definition that does not match gives
            // C_INT_UNINITIALIZED.
            Match m = C_REGEX_ARRAY_DATA_DEFINITION.Match(definition);
            if (m != null && m.Success && m.Groups[5] != null)
            {
                return COlpUtilMisc.StringToInt(m.Groups[5].Value);
            }
            return COlpUtilMisc.C_INT_UNINITIALIZED;
        }

        // Returns number of second dimension of the array
        public static int GetSecondArrayDimension(string definition)
        {
            // Group 6 holds the second dimension, with the same C_INT_UNINITIALIZED result when
            // nothing matches.
            Match m = C_REGEX_ARRAY_DATA_DEFINITION.Match(definition);
            if (m != null && m.Success && m.Groups[6] != null)
            {
                return COlpUtilMisc.StringToInt(m.Groups[6].Value);
            }
            return COlpUtilMisc.C_INT_UNINITIALIZED;
        }

        #endregion Public static functions

        ////////////////////////////////////////
        //
        // Protected functions
        //

        #region Protected functions

        CApGalleTorScalarData GetScalarDataAt(int idx)
        {
            // Returns null for an out-of-range index instead of throwing. The method is private,
            // and the nested enumerator can call it because nested classes may use private
            // members.
            if (idx < 0 || idx >= Count)
                return null;

            return m_elt[idx];
        }

        #endregion Protected functions

        ////////////////////////////////////////
        //
        // Nested class
        //

        #region Nested class

        public class CApGalleTorArrayDataEnumerator : IEnumerator
        {
            /// <summary>
            /// Starts before the first element, so MoveNext must be called before Current gives an
            /// element.
            /// </summary>
            public CApGalleTorArrayDataEnumerator(CApGalleTorArrayData dataArray)
            {
                m_dataAry = dataArray;
                m_currIdx = -1;
            }

            public object Current
            {
                get
                {
                    // Gives null before the first MoveNext and after the end.
                    if (m_currIdx >= 0 && m_currIdx < m_dataAry.Count)
                        return m_dataAry.GetScalarDataAt(m_currIdx);
                    else
                        return null;
                }
            }

            public bool MoveNext()
            {
                // Count is read on each call, so a replaced m_elt is seen at once; with 2 elements
                // the calls return true, true, then false.
                m_currIdx++;
                if (m_currIdx < m_dataAry.Count)
                    return true;
                else
                    return false;
            }

            public void Reset()
            {
                m_currIdx = -1;
            }

            CApGalleTorArrayData m_dataAry;
            int m_currIdx = -1;
        }

        #endregion Nested class
    }
}
