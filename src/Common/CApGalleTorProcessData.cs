using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    /// <summary>
    /// Abstract base class for RAPID process data.
    ///
    /// Process data are data used in the RAPID PROC routines ("process"). Here we consider data whose
    /// type is not directly declared, but defined by param names.
    /// It contains its type and name and a list of parameters.
    /// </summary>
    public abstract class CApGalleTorProcessData : CApGalleTorScalarData
    {
        const string C_STR_NESTED_DATA_DEFINITION_FMT = "INLINE nesteddata n := {0};";
        ArrayList m_params;
        ArrayList m_flatParams;

        /// <summary>
        /// Constructor based on a model definition string.
        ///
        /// <example>
        /// <para>nesteddata : Nested process data</para>
        /// <para>nesteddata whole := [ 1, [value1, value2], [abc]];</para>
        /// <para>Should be defined with a nesteddata object having 3 params, one of this being a list of 2 values, and second this being a list of one element.</para>
        /// <para>You must split definition value into [1, [value1, value2], [abc]]</para>
        /// </example>
        /// </summary>
        /// <param name="definition">Process data definition (declaration + init)</param>
        /// <param name="app">Application instance (needed for logging facility)</param>
        /// <param name="module">Module in which the nested process data is declared. Could be null if the data is not declared in a proper module.</param>
        public CApGalleTorProcessData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection sParams = GetDataParams(definition);
                BuildParams(sParams);
                BuildFlatParametersList();
            }
        }

        /// <summary>
        /// Constructor based on a model definition string.
        ///
        /// Definition is checked against a specified number of parameters.
        /// <example>
        /// <para>nesteddata : Nested process data</para>
        /// <para>nesteddata whole := [ 1, [value1, value2], [abc]];</para>
        /// <para>Should be defined with a nesteddata object having 3 params, one of this being a list of 2 values, and second this being a list of one element.</para>
        /// <para>You must split definition value into [1, [value1, value2], [abc]]</para>
        /// </example>
        /// </summary>
        /// <param name="definition">Process data definition (declaration + init)</param>
        /// <param name="app">Application instance (needed for logging facility)</param>
        /// <param name="nbParams">Number of parameters the data shall have.</param>
        /// <param name="module">Module in which the nested process data is declared. Could be null if the data is not declared in a proper module.</param>
        public CApGalleTorProcessData(string definition, string module, int nbParams, COlpUtilApplicationLayer app)
            : this (definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                if (NbParams != nbParams)
                {
                    throw new COlpUtilWrongStringFormatException();
                }
            }
        }

        /// <summary>
        /// Constructor based from a parameter list definition
        /// </summary>
        /// <param name="sParamsDefinition">Definition as such: "value1, value2, nesteddata [ value1, value2]"</param>
        /// <param name="app">Application instance (needed for logging facility)</param>
        public CApGalleTorProcessData(string sParamsDefinition, COlpUtilApplicationLayer app)
            : base(null, app)
        {
            StringCollection sParams = ExplodeToParams(sParamsDefinition);
            BuildParams(sParams);
            BuildFlatParametersList();
        }

        /// <summary>
        /// Constructor base on a predefined list of string values as parameters.
        ///
        /// <example>
        /// <para>nesteddata : Nested process data</para>
        /// <para>nesteddata whole := [ 1, [value1, value2], [abc]];</para>
        /// <para>Should be defined with a nesteddata object having 3 params, one of this being a list of 2 values, and second this being a list of one element.</para>
        /// <para>You must split definition value into [1, [value1, value2], [abc]]</para>
        /// </example>
        /// </summary>
        /// <param name="name">Process data name</param>
        /// <param name="app">Application instance (needed for logging facility)</param>
        /// <param name="parameters">Variable list of string parameters.</param>
        public CApGalleTorProcessData(string name, COlpUtilApplicationLayer app, params string[] parameters)
            : base(name, app)
        {
            m_params = new ArrayList();
            m_params.AddRange(parameters);
            BuildFlatParametersList();
        }

        /// <summary>
        /// Constructor base on a predefined array list of parameters.
        ///
        /// <example>
        /// <para>nesteddata : Nested process data</para>
        /// <para>nesteddata whole := [ 1, [value1, value2], [abc]];</para>
        /// <para>Should be defined with a nesteddata object having 3 params, one of this being a list of 2 values, and second this being a list of one element.</para>
        /// <para>You must split definition value into [1, [value1, value2], [abc]]</para>
        /// </example>
        /// </summary>
        /// <param name="name">Process data name</param>
        /// <param name="app">Application instance (needed for logging facility)</param>
        /// <param name="parameters">Parameter list.</param>
        public CApGalleTorProcessData(string name, COlpUtilApplicationLayer app, ArrayList parameters)
            : base(name, app)
        {
            m_params = new ArrayList();
            m_params.AddRange(parameters);
            BuildFlatParametersList();
        }

        /// <summary>
        /// Retrieve number of parameters.
        /// </summary>
        public int NbParams
        {
            get
            {
                if (m_params == null)
                {
                    return 0;
                }
                return m_params.Count;
            }
        }

        /// <summary>
        /// Retrieve parameter list.
        /// </summary>    
        internal ArrayList AllParams
        {
            get
            {
                ArrayList listOfParams = new ArrayList();
                if (m_params != null)
                {
                    foreach (object param in m_params)
                    {
                        listOfParams.Add(param);
                    }
                }
                return listOfParams;
            }
        }

        /// <summary>
        /// Retrieve the process data definition.
        ///
        /// Declaration, ":=", init part (if needed).
        /// </summary>
        public override string DataDefinition
        {
            get
            {
                string[] strings = new string[m_params.Count];
                int idx = 0;
                foreach (object param in m_params)
                {
                    CApGalleTorNestedProcessData subData = param as CApGalleTorNestedProcessData;
                    if (subData != null)
                    {
                        strings[idx++] = subData.DataDefinition;
                    }
                    else
                    {
                        strings[idx++] = param as string;
                    }
                }
                foreach (int i in GetIndexesOfQuotedParameters())
                {
                    if ((i >= 0) && (i < strings.Length))
                    {
                        strings[i] = "\"" + strings[i] + "\"";
                    }
                }
                return string.Join(",", strings);
            }
        }

        /// <summary>
        /// Copy field values from another data into this one
        /// </summary>
        /// <param name="refData">Data which fields should be replicated</param>
        /// <returns></returns>
        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorProcessData processData = refData as CApGalleTorProcessData;
            if (processData == null)
            {
                return false;
            }

            m_params = processData.AllParams;
            BuildFlatParametersList();
            m_decl = refData.DeclRange;
            return true;
        }

        /// <summary>
        /// Compare another text with this, regarding all texts core content (properties set and values) as done in the constructors.
        /// </summary>
        /// <param name="refData"></param>
        /// <returns></returns>
        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorProcessData processData = refData as CApGalleTorProcessData;
            if (processData == null)
            {
                return false;
            }

            if (IsDefinedByReference != refData.IsDefinedByReference)
            {
                return false;
            }

            if (IsDefinedByReference)
            {
                if (RefVarName != refData.RefVarName)
                {
                    return false;
                }
            }
            else
            {
                ArrayList processDataParams = processData.AllParams;

                if (m_params.Count != processDataParams.Count)
                {
                    return false;
                }

                for (int i = 0; i < m_params.Count; i++)
                {
                    CApGalleTorNestedProcessData thisSubData = m_params[i] as CApGalleTorNestedProcessData;
                    CApGalleTorNestedProcessData processSubData = processDataParams[i] as CApGalleTorNestedProcessData;

                    if ((thisSubData != null) || (processSubData != null))
                    {
                        if ((thisSubData != null) && (processSubData != null))
                        {
                            if (!(thisSubData.Equals(processSubData)))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        double d1, d2; // a number equals its other spellings (3.5, 3.50)
                        if (!m_params[i].Equals(processDataParams[i])
                            && !(double.TryParse(m_params[i] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out d1)
                                && double.TryParse(processDataParams[i] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out d2) && d1 == d2))
                        {
                            return false;
                        }
                    }
                }

                if (m_decl != refData.DeclRange)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Retrieve all the parameter indexes which shall be placed between double quotes.
        /// </summary>
        protected virtual int[] GetIndexesOfQuotedParameters()
        {
            return new int[] { };
        }

        /// <summary>
        /// Builds the array of parameters based on a string array.
        ///
        /// Some of these parameter entry may be complex parameters, and instanciate sub-model elements such as nested process data.
        /// </summary>
        private void BuildParams(StringCollection sParams)
        {
            m_params = new ArrayList();
            foreach (string sParam in sParams)
            {
                if (C_REGEX_DEFINITION_IN_BRACKETS.IsMatch(sParam))
                {
                    string content = string.Format(C_STR_NESTED_DATA_DEFINITION_FMT, sParam);

                    CApGalleTorNestedProcessData subData = new CApGalleTorNestedProcessData(content, m_module, m_app);
                    m_params.Add(subData);
                }
                else
                {
                    m_params.Add(sParam);
                }
            }
        }

        /// <summary>
        /// Special process data have nested process data in their parameter.
        /// This function aims to flat these parameters so that you can get back all the string parameter list.
        /// </summary>
        private void BuildFlatParametersList()
        {
            m_flatParams = new ArrayList();
            foreach (object param in m_params)
            {
                CApGalleTorNestedProcessData subData = param as CApGalleTorNestedProcessData;
                if (subData != null)
                {
                    foreach (object subParam in subData.FlatParametersList)
                    {
                        m_flatParams.Add(subParam);
                    }
                }
                else
                {
                    m_flatParams.Add(param);
                }
            }
        }

        /// <summary>
        /// Retrieve the string value of the specified parameter
        /// </summary>
        /// <param name="idx">Index of parameter</param>
        /// <returns>String value of parameter</returns>
        public string GetParam(int idx)
        {
            if (idx >= m_flatParams.Count)
            {
                return null;
            }

            return m_flatParams[idx] as string;
        }

        /// <summary>
        /// Retrieve the string value of the specified parameter, as a signed integer.
        /// </summary>
        /// <param name="idx">Index of parameter</param>
        /// <returns>Signed integer value of parameter</returns>
        public int GetIntParam(int idx)
        {
            if (idx >= m_flatParams.Count)
            {
                return COlpUtilMisc.C_INT_UNINITIALIZED;
            }

            return COlpUtilMisc.StringToInt(m_flatParams[idx] as string);
        }

        /// <summary>
        /// Retrieve the string value of the specified parameter, as a 64 bits signed int
        /// </summary>
        /// <param name="idx">Index of parameter</param>
        /// <returns>64 bits singed integer value of parameter</returns>
        public Int64 GetInt64Param(int idx)
        {
            if (idx >= m_flatParams.Count)
            {
                return COlpUtilMisc.C_INT_UNINITIALIZED;
            }

            return COlpUtilMisc.StringToInt64(m_flatParams[idx] as string);
        }

        /// <summary>
        /// Retreive the string value of the specified parameter, as a double.
        /// </summary>
        /// <param name="idx">Index of parameter.</param>
        /// <returns>Double value of parameter</returns>
        public double GetDoubleParam(int idx)
        {
            if (idx >= m_flatParams.Count)
            {
                return COlpUtilMisc.C_DOUBLE_UNINITIALIZED;
            }
            return COlpUtilMisc.StringToDouble(m_flatParams[idx] as string);
        }

        public bool GetBoolParam(int idx)
        {
            if (idx >= m_flatParams.Count)
            {
                return false;
            }
            return COlpUtilMisc.StringToBool(m_flatParams[idx] as string);
        }
    }
}
