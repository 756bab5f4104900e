/*
 * Edits the parameter values of one robot custom data entry in a parameter grid and turns the
 * edited values back into a declaration string for the robot. Init builds one widget per parameter
 * of the custom data type, choosing int, 64-bit int, double, string or list widgets from each
 * descriptor's runtime class. It wires each widget to a callback that writes into a shared
 * name-to-value dictionary. DisplayParameters fills that dictionary from an existing entry or from
 * type defaults and pushes it to the widgets. ReadFromUiAndCreateCustomData reads the same
 * dictionary in descriptor order, nests dotted parameter names into bracketed groups and registers
 * the new entry with the robot; Init must run before the other calls, since they all walk the
 * descriptor array it fills.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using TxEuGalleTor.Common;
using TxEuOlpUtil;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// Parameter editor control bound to one robot and one custom data type at a time: the base
    /// class holds the widgets, while this class holds the values and builds the declaration text.
    /// </summary>
    public class CCtrlGalleTorCustomDataParametersEditor : CCtrlOlpUtilParametersEditor
    {
        #region attributes
        //--- attributes
        private CApGalleTorRobot m_robot;
        /// <summary>
        /// Application layer handed to each new custom data entry; the as-cast leaves it null when
        /// Init receives another application type.
        /// </summary>
        private CApGalleTorRobotSetup m_app;
        /// <summary>
        /// Current value of each parameter, keyed by parameter name and holding a boxed int, long,
        /// double or string. Widget callbacks write it, DisplayParameters fills it and
        /// ReadFromUiAndCreateCustomData reads it, so it is the single link between the widgets and
        /// the emitted declaration.
        /// </summary>
        private readonly HybridDictionary m_dicoValues = new HybridDictionary();
        /// <summary>
        /// Entry being shown; after ReadFromUiAndCreateCustomData it refers to the entry just
        /// created.
        /// </summary>
        private CApGalleTorCustomData m_customData;
        private string m_sCustomDataName;
        /// <summary>
        /// Type name written into the declaration; it is the name given to Init, even when Init
        /// resolves the parameter list from an existing entry's own type.
        /// </summary>
        private string m_sCustomDataTypeName;

        /// <summary>
        /// Parameter descriptors in the type's AllParamNames order. This order decides widget
        /// order, the order of values in the declaration and the index used to read values from an
        /// existing entry.
        /// </summary>
        private CApGalleTorCustomDataType.CGalleTorCustomDataParam[] m_aDataParam;
        int m_iParamCount;
        /// <summary>
        /// Passed unchanged to every custom data entry built by ReadFromUiAndCreateCustomData.
        /// </summary>
        bool m_isStandardCustomDataType;
        private IContainer components;
        /// <summary>Regex used to retrieve the path component of a dotted Custom Data param name, to regroup together the params in editor widget.</summary>
        static readonly Regex C_REGEX_DOTTED_PARAM_NAME = new Regex(@"^(\S+)\.([^\.]+)$");
        #endregion

        public CCtrlGalleTorCustomDataParametersEditor()
            : base()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds the editor for a type: it looks up the named entry and adds one widget per
        /// descriptor, testing the descriptor class in this order: int, 64-bit, double, string,
        /// then list. A descriptor of none of these classes gets no widget but stays in
        /// m_aDataParam, so later loops visit it and skip its value. The dictionary is not filled
        /// here; DisplayParameters must follow before values are shown or read.
        /// </summary>
        public void Init(
            CApGalleTorRobot robot,
            string sSelectedCustomData,
            string sSelectedCustomDataType,
            bool bIsStandard,
            COlpUtilApplicationLayer app)
        {
            base.Clear();
            m_robot = robot;
            m_app = app as CApGalleTorRobotSetup;
            m_sCustomDataName = sSelectedCustomData;
            m_sCustomDataTypeName = sSelectedCustomDataType;
            m_isStandardCustomDataType = bIsStandard;


            m_customData = m_robot.GetDataByName(sSelectedCustomData) as CApGalleTorCustomData;

            // When the named entry exists, its DataType decides the parameter list; otherwise the
            // selected type name does.
            CApGalleTorCustomDataType customDataType = m_robot.GetCustomDataTypeByName(m_customData == null ? sSelectedCustomDataType : m_customData.DataType);
            string[] sParamNames = customDataType.AllParamNames;
            m_iParamCount = sParamNames.Length;
            m_aDataParam = new CApGalleTorCustomDataType.CGalleTorCustomDataParam[m_iParamCount];
            for (int i = 0; i < m_iParamCount; i++)
            {
                m_aDataParam[i] = customDataType.GetCustomDataParam(sParamNames[i]);
                string sParamName = m_aDataParam[i].Name;
                CApGalleTorCustomDataType.CGalleTorCustomDataParamInt dataParamInt = m_aDataParam[i] as CApGalleTorCustomDataType.CGalleTorCustomDataParamInt;
                if (dataParamInt != null)
                {
                    base.AddIntParameter(sParamName, dataParamInt.Unit, dataParamInt.MinVal, dataParamInt.MaxVal, OnIntValueChanged, null);
                }
                else
                {
                    CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64 dataParamInt64 = m_aDataParam[i] as CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64;
                    if (dataParamInt64 != null)
                    {
                        base.AddInt64Parameter(sParamName, dataParamInt64.Unit, dataParamInt64.MinVal, dataParamInt64.MaxVal, OnInt64ValueChanged, null);
                    }
                    else
                    {
                        CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble dataParamDouble = m_aDataParam[i] as CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble;
                        if (dataParamDouble != null)
                        {
                            base.AddDoubleParameter(sParamName, dataParamDouble.Unit, dataParamDouble.MinVal, dataParamDouble.MaxVal, OnDoubleValueChanged, null);
                        }
                        else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamString)
                        {
                            base.AddStringParameter(sParamName, OnStringValueChanged, null);
                        }
                        else
                        {
                            CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo dataParamCombo = m_aDataParam[i] as CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo;
                            if (dataParamCombo != null)
                            {
                                // The choices are copied into a StringCollection for
                                // AddEnumParameter. List selections come back through
                                // OnStringValueChanged like free text, so they land in the
                                // dictionary as plain strings.
                                StringCollection stringValues = new StringCollection();
                                foreach (String s in dataParamCombo.Values)
                                {
                                    stringValues.Add(s);
                                }
                                base.AddEnumParameter(sParamName, stringValues, OnStringValueChanged);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A null entry loads type defaults and disables the control, so nothing can be edited;
        /// otherwise the entry's own values are loaded and editing is enabled. Either way the
        /// dictionary is rewritten before DisplayCurrentValues copies it into the widgets, so
        /// widgets and dictionary agree after this call.
        /// </summary>
        public void DisplayParameters(CApGalleTorCustomData customdata)
        {
            m_customData = customdata;
            if (m_customData == null)
            {
                Reset();
                this.Enabled = false;
            }
            else
            {
                SetLocalData();
                this.Enabled = true;
            }
            DisplayCurrentValues();
        }

        /// <summary>
        /// Builds a declaration from the dictionary, creates a custom data entry from it, adds the
        /// entry to the robot and returns it. With bIncludeParametersValues false, or with no
        /// parameters, the value list stays empty and the declaration gets no initializer. Dotted
        /// parameter names are grouped by their prefix into nested brackets.
        /// </summary>
        public CApGalleTorCustomData ReadFromUiAndCreateCustomData(string sCustomName,
            EnumGalleTorDataDeclarationRange storeType, bool bIncludeParametersValues)
        {
            // Write parameters values to RAPID declaration
            // Pattern example : 
            // CONST custdata name := [ vmax , vorient , vlin , zone , name ];
            // LOCAL CONST custdata name { 3 } := [ vmax := 2000.00 , zone := 10, vorient := 100 , vlin := 3.00 , name := "" ];
            // PERS custdata name { 1 , 3 } := [ vmax := 2000.00 , zone := 10, vorient := 100 , vlin := 3.00 , name := "" ];
            string sParamValues = "";

            if (bIncludeParametersValues)
            {
                // Stack of the dotted groups currently open in brackets. Its top is the previous
                // parameter's group, and the segment count of the top equals the number of
                // brackets still open: a top of s.t means two.
                Stack<string> currentPath = new Stack<string>();
                for (int i = 0; i < m_iParamCount; i++)
                {
                    // The separator goes before every parameter after the first. A group change
                    // below must therefore trim it before closing brackets and write it again
                    // after them.
                    if (i != 0)
                    {
                        sParamValues += ",";
                    }

                    // Deep structures handling
                    string currentParamPath = null;
                    // The regex splits at the last dot: "s.t.a" gives the group "s.t", while a
                    // name without a dot fails to match and leaves the group null, meaning top
                    // level.
                    Match regexMatch = C_REGEX_DOTTED_PARAM_NAME.Match(m_aDataParam[i].Name);
                    if (regexMatch != null && regexMatch.Success)
                    {
                        currentParamPath = regexMatch.Groups[1].Value;
                    }
                    string lastParamPath = null;
                    if (currentPath.Count > 0)
                    {
                        lastParamPath = currentPath.Peek();
                    }
                    // The group changed since the previous parameter, so brackets must be closed
                    // or opened. Worked example with vmax, s.a, s.b, t.c: vmax stays at top level,
                    // s.a opens one bracket, s.b continues it, t.c closes s and opens t, and the
                    // final close gives v0,[v1,v2],[v3].
                    if (lastParamPath != currentParamPath)
                    {
                        // New hiearchy
                        if (lastParamPath == null || (currentParamPath != null && currentParamPath.Contains(lastParamPath)))
                        {
                            // Open new child hiearchies
                            int iDepthDiff = currentParamPath.Split(new [] { '.' }).Length;
                            // Opening into a child group: the number of new brackets is the new
                            // group's segment count minus that of the enclosing group, so s to
                            // s.t.u opens 2, and from top level every segment opens one. The child
                            // test is string Contains on the previous group.
                            if (lastParamPath != null)
                            {
                                iDepthDiff -= lastParamPath.Split(new[] { '.' }).Length;
                            }
                            for (int j = 0; j < iDepthDiff; j++)
                            {
                               sParamValues += "[";
                            }
                            // The parent group stays underneath, so a later return to it can pop
                            // back down to it.
                            currentPath.Push(currentParamPath);
                        }
                        else if (currentParamPath == null || (lastParamPath != null && lastParamPath.Contains(currentParamPath)))
                        {
                            // Back to a parent hiearchy
                            sParamValues = sParamValues.TrimEnd(new [] { ',' });
                            // Returning to an enclosing group or to top level: after trimming the
                            // comma, one bracket closes per segment dropped, so s.t.u back to s
                            // closes 2 and s.t back to top level closes 2. The comma is then
                            // restored.
                            int iDepthDiff = lastParamPath.Split(new[] { '.' }).Length;
                            if (currentParamPath != null)
                            {
                                iDepthDiff -= currentParamPath.Split(new[] { '.' }).Length;
                            }
                            for (int j = 0; j < iDepthDiff; j++)
                            {
                                sParamValues += "]";
                            }
                            sParamValues += ",";
                            // Top level empties the stack. Otherwise every stacked group
                            // containing the new group is popped, including the new group itself,
                            // and the new group is pushed once so it sits on top: [s, s.t]
                            // returning to s ends as [s].
                            if (currentParamPath == null)
                            {
                                currentPath.Clear();
                            }
                            else
                            {
                                while (currentPath.Count > 0)
                                {
                                    if (currentPath.Peek().Contains(currentParamPath))
                                    {
                                        currentPath.Pop();
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                currentPath.Push(currentParamPath);
                            }
                        }
                        else
                        {
                            // Two param in very different deep structures
                            string sCommonParent = string.Empty;
                            // Unrelated groups: the leading characters they share give the common
                            // parent. Groups s.a.x and s.b share "s.", which is level 1, so two
                            // brackets close and one reopens; t and s share nothing, which is
                            // level 0.
                            for (int j = 0; j < Math.Min(lastParamPath.Length, currentParamPath.Length); j++)
                            {
                                if (lastParamPath[j] != currentParamPath[j])
                                {
                                    break;
                                }
                                else
                                {
                                    sCommonParent += lastParamPath[j].ToString();
                                }
                            }
                            // Subtracting one drops the last piece of the shared prefix, which is
                            // either empty after a trailing dot or a partial segment. So s.ab and
                            // s.ac share "s.a" and still give level 1.
                            int iCommonParentLevel = sCommonParent.Split(new[] { '.' }).Length - 1;
                            if (iCommonParentLevel < 0) { iCommonParentLevel = 0; }
                            // End last structure
                            sParamValues = sParamValues.TrimEnd(new [] { ',' });
                            int iDepthDiff = lastParamPath.Split(new[] { '.' }).Length - iCommonParentLevel;
                            for (int j = 0; j < iDepthDiff; j++)
                            {
                                sParamValues += "]";
                            }
                            sParamValues += ",";
                            // Begin new structure
                            iDepthDiff = currentParamPath.Split(new[] { '.' }).Length - iCommonParentLevel;
                            for (int j = 0; j < iDepthDiff; j++)
                            {
                                sParamValues += "[";
                            }
                            // The previous group is popped unconditionally; then enclosing groups
                            // that contain the new group are popped before the new group is
                            // pushed.
                            currentPath.Pop();
                            while (currentPath.Count > 0)
                            {
                                if (currentPath.Peek().Contains(currentParamPath))
                                {
                                    currentPath.Pop();
                                }
                                else
                                {
                                    break;
                                }
                            }                            
                            currentPath.Push(currentParamPath);
                        }
                    }

                    // Values follow descriptor order: int and long through string concatenation,
                    // doubles through DoubleToString, strings inside double quotes and list
                    // choices as bare words. The numeric casts need the dictionary to hold a boxed
                    // value of exactly that type under the name.
                    string sParamName = m_aDataParam[i].Name;
                    if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)
                    {
                        sParamValues += (int) m_dicoValues[sParamName];
                    }
                    else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)
                    {
                        sParamValues += (long) m_dicoValues[sParamName];
                    }
                    else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)
                    {
                        sParamValues += COlpUtilMisc.DoubleToString((double) m_dicoValues[sParamName]);
                    }
                    else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamString)
                    {
                        // A null string still yields a pair of quotes, since concatenating null
                        // adds nothing.
                        sParamValues += "\"" + m_dicoValues[sParamName] + "\"";
                    }
                    else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)
                    {
                        // A null selection adds nothing, leaving an empty slot between commas.
                        sParamValues += m_dicoValues[sParamName] as string;
                    }
                }

                // Close hierarchies
                if (currentPath.Count > 0)
                {
                    // Only the top group is needed, because its segment count equals every bracket
                    // still open; a final group s.t closes two.
                    string sLastParamPath = currentPath.Pop();
                    if (sLastParamPath != string.Empty)
                    {
                        int iDepthDiff = sLastParamPath.Split(new[] { '.' }).Length;
                        for (int j = 0; j < iDepthDiff; j++)
                        {
                            sParamValues += "]";
                        }
                    }
                }
            }

            String sDeclaration;
            if (String.IsNullOrEmpty(sParamValues))
            {
                //  Use default values, no parameter        
                //e.g : PERS speeddata MySpeed;
                sDeclaration = String.Format("{0} {1} {2};", COlpUtilMisc.GetDescription(storeType), m_sCustomDataTypeName, sCustomName, sParamValues);
                // When there is no initializer, the new entry receives null rather than an empty
                // value text.
                sParamValues = null;
            }
            else
            {
                // For value
                // e.g : PERS speeddata MySpeed := [1, 0, 0, 0];
                sDeclaration = String.Format("{0} {1} {2}:=[{3}];", COlpUtilMisc.GetDescription(storeType), m_sCustomDataTypeName, sCustomName, sParamValues);
            }
            // The new entry replaces m_customData, so the editor now refers to the entry it just
            // created rather than the one shown before.
            m_customData = new CApGalleTorCustomData(sDeclaration, storeType,
                m_sCustomDataTypeName, sCustomName, sParamValues, null, m_isStandardCustomDataType, m_app);

            // Add created CustomData to/Replace existing CustomData into Robot
            if (m_customData != null)
            {
                m_robot.AddLocalData(m_customData);
            }
            return m_customData;
        }
        #region private methods
        /// <summary>
        /// Puts each numeric type's uninitialized sentinel and null for text into every slot, then
        /// refreshes the widgets. Unlike Reset, it ignores the type defaults, and it needs Init to
        /// have filled m_aDataParam first.
        /// </summary>
        internal void ClearAllParametersValues()
        {
            for (int i = 0; i < m_aDataParam.Length; i++)
            {
                String sParamName = m_aDataParam[i].Name;
                if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)
                {
                    m_dicoValues[sParamName] = COlpUtilMisc.C_INT_UNINITIALIZED;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)
                {
                    m_dicoValues[sParamName] = -99999L;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)
                {
                    m_dicoValues[sParamName] = COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamString)
                {
                    m_dicoValues[sParamName] = null;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)
                {
                    m_dicoValues[sParamName] = null;
                }
            }
            DisplayCurrentValues();
        }

        /// <summary>
        /// Loads each descriptor's Default into the dictionary without touching the widgets;
        /// DisplayParameters refreshes them afterwards. The dictionary is not cleared here, so
        /// entries under names outside the current type stay.
        /// </summary>
        private void Reset()
        {
            for (int i = 0; i < m_iParamCount; i++)
            {
                String sParamName = m_aDataParam[i].Name;
                if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)
                {
                    m_dicoValues[sParamName] = ((CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)m_aDataParam[i]).Default; 
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)
                {
                    m_dicoValues[sParamName] = ((CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)m_aDataParam[i]).Default;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)
                {
                    m_dicoValues[sParamName] = ((CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)m_aDataParam[i]).Default;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamString)
                {
                    m_dicoValues[sParamName] = ((CApGalleTorCustomDataType.CGalleTorCustomDataParamString)m_aDataParam[i]).Default;
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)
                {
                    m_dicoValues[sParamName] = ((CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)m_aDataParam[i]).Default;
                }
            }
        }

        /// <summary>
        /// Pushes every dictionary value into its widget by name, using the same class tests as
        /// Init. The int, long and double casts need an entry of that type, so a fill step must
        /// come first.
        /// </summary>
        private void DisplayCurrentValues()
        {
            for (int i = 0; i < m_iParamCount; i++)
            {
                String sParamName = m_aDataParam[i].Name;
                if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)
                {
                    SetIntValue(sParamName, (int) m_dicoValues[sParamName]);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)
                {
                    SetInt64Value(sParamName, (long) m_dicoValues[sParamName]);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)
                {
                    SetDoubleValue(sParamName, (double) m_dicoValues[sParamName]);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamString)
                {
                    SetStringValue(sParamName, (string) m_dicoValues[sParamName]);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)
                {
                    SetStringValue(sParamName, m_dicoValues[sParamName] as string);
                }
            }
        }

        /// <summary>
        /// Clears the dictionary first so values from another type do not linger. The i-th
        /// descriptor reads the entry's i-th parameter, so the entry's values must follow the
        /// type's AllParamNames order.
        /// </summary>
        private void SetLocalData()
        {
            m_dicoValues.Clear();
            for (int i = 0; i < m_iParamCount; i++)
            {
                String sParamName = m_aDataParam[i].Name;
                if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt)
                {
                    m_dicoValues[sParamName] = m_customData.GetIntParam(i);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64)
                {
                    m_dicoValues[sParamName] = m_customData.GetInt64Param(i);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble)
                {
                    m_dicoValues[sParamName] = m_customData.GetDoubleParam(i);
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamString)
                {
                    // the value without its quotes, which the declaration adds back
                    m_dicoValues[sParamName] = m_customData.GetParam(i)?.Trim('\"');
                }
                else if (m_aDataParam[i] is CApGalleTorCustomDataType.CGalleTorCustomDataParamCombo)
                {
                    m_dicoValues[sParamName] = m_customData.GetParam(i);
                }
            }
        }

        /// <summary>
        /// Callback for int widgets: a value equal to the uninitialized sentinel marks an emptied
        /// field and is replaced by the parameter's default, so such a field is written out as the
        /// default. If the name matches no int descriptor, the raw value is stored.
        /// </summary>
        private void OnIntValueChanged(String param, int val)
        {
            CApGalleTorCustomDataType.CGalleTorCustomDataParamInt paramInt
                = GetParamByName(param) as CApGalleTorCustomDataType.CGalleTorCustomDataParamInt;
            // Key to void value : use default value
            if (paramInt != null && val == COlpUtilMisc.C_INT_UNINITIALIZED)
            {
                m_dicoValues[param] = paramInt.Default;
            }
            // Normal case
            else
            {
                m_dicoValues[param] = val;
            }
        }

        /// <summary>
        /// Same rule for 64-bit widgets; the long value is compared with the int sentinel widened
        /// to long.
        /// </summary>
        private void OnInt64ValueChanged(String param, long val)
        {
            CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64 paramInt
                = GetParamByName(param) as CApGalleTorCustomDataType.CGalleTorCustomDataParamInt64;
            // Key to void value : use default value
            if (paramInt != null && val == COlpUtilMisc.C_INT_UNINITIALIZED)
            {
                m_dicoValues[param] = paramInt.Default;
            }
            // Normal case
            else
            {
                m_dicoValues[param] = val;
            }
        }


        /// <summary>
        /// Same rule for double widgets, using the undefined-double sentinel compared by exact
        /// equality.
        /// </summary>
        private void OnDoubleValueChanged(String param, double val)
        {
            CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble paramDouble
                = GetParamByName(param) as CApGalleTorCustomDataType.CGalleTorCustomDataParamDouble;
            // Key to void value : use default value
            if (paramDouble != null && val == COlpUtilMisc.C_UNDEFINED_DOUBLE_VALUE)
            {
                m_dicoValues[param] = paramDouble.Default;
            }
            // Normal case
            else
            {
                m_dicoValues[param] = val;
            }
        }

        /// <summary>
        /// Shared by free-text and list widgets. The value is stored as given, including null, and
        /// ReadFromUiAndCreateCustomData adds quotes only for string descriptors.
        /// </summary>
        private void OnStringValueChanged(String param, string val)
        {
            m_dicoValues[param] = val;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name that returns the first match. It returns
        /// null for an unknown name, and the numeric callbacks then store the raw value.
        /// </summary>
        private CApGalleTorCustomDataType.CGalleTorCustomDataParam GetParamByName(String paramName)
        {
            for (int i = 0; i < m_aDataParam.Length; i++)
            {
                if (paramName == m_aDataParam[i].Name)
                {
                    return m_aDataParam[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the control's name and title and applies its resources while layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CCtrlGalleTorCustomDataParametersEditor));
            this.SuspendLayout();
            // 
            // CCtrlGalleTorCustomDataParametersEditor
            // 
            this.Name = "CCtrlGalleTorCustomDataParametersEditor";
            resources.ApplyResources(this, "$this");
            this.Title = "Custom Data Parameters";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
