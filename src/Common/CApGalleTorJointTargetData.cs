/*
 * Models a jointtarget data item as joint values plus an externals string. It can be built by
 * parsing a declaration's parameter text, from a location's pose target, or from a robot pose.
 * Joint values from the two pose sources pass through ConvertJointCoordinatesFromRadToDeg before
 * storage, and DataDefinition writes them back as two bracketed lists. CopyFields and Equals read
 * the other object through its JointValues copy and ExternalsString, and Equals defers to the base
 * comparison whenever either side is defined by reference.
 */
using System;
using System.Collections.Specialized;

using Tecnomatix.Engineering;

using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    public class CApGalleTorJointTargetData : CApGalleTorScalarData
    {
        /// <summary>
        /// Tolerance handed to AreDoubleArraysEqual when Equals compares joint values.
        /// </summary>
        const double C_DBL_PRECISION = 0.001;

        /// <summary>
        /// Stays unset when the item is defined by reference or the location has no pose target
        /// name.
        /// </summary>
        double[] m_jointValues;

        string m_strExternals;

        public CApGalleTorJointTargetData(string definition, string module, COlpUtilApplicationLayer app)
            : base(definition, module, app)
        {
            if (!IsDefinedByReference)
            {
                StringCollection dataParams = GetDataParams(definition);

                // Exactly two parameters are accepted, the joint list and the externals list; any
                // other count, or no parameters, raises the wrong-format exception.
                if (dataParams != null && dataParams.Count == 2)
                {
                    dataParams[0] = RemoveSurroundingBrackets(dataParams[0]);
                    m_jointValues = COlpUtilMisc.StringToDoubleList(dataParams[0], ',');

                    m_strExternals = RemoveSurroundingBrackets(dataParams[1]);
                }
                else
                    throw new COlpUtilWrongStringFormatException();
            }
        }

        public CApGalleTorJointTargetData(
            EnumGalleTorDataDeclarationRange decl,
            CApGalleTorLocation loc,
            COlpUtilApplicationLayer app) : base(loc.Name, app)
        {

            // UNDEFINED leaves the declaration range the base constructor chose.
            if (decl != EnumGalleTorDataDeclarationRange.UNDEFINED)
                m_decl = decl;

            m_localFlag = false;

            // Without a pose target name, the name from the base constructor is kept and no joint
            // values are stored.
            if (loc.PoseTargetName != null)
            {
                m_name = loc.PoseTargetName;

                double[] jointVals = COlpUtilMisc.ArrayListToDoubleList(loc.PoseTargetData.JointValues);

                m_jointValues = Robot.ConvertJointCoordinatesFromRadToDeg(jointVals);
            }

            m_strExternals = loc.AbbUpDownExternalsString;
            // Falls back to a default externals string of six 9E+09 entries when the location
            // supplies none.
            if (m_strExternals == null)
                m_strExternals = "9E+09,9E+09,9E+09,9E+09,9E+09,9E+09";
        }

        public CApGalleTorJointTargetData(
            TxPose robotPose,
            COlpUtilApplicationLayer app) : base(robotPose.Name, app)
        {

            if (robotPose != null)
            {
                m_name = robotPose.Name;

                double[] jointVals = COlpUtilMisc.ArrayListToDoubleList(Robot.GetPoseData(robotPose).JointValues);

                m_jointValues = Robot.ConvertJointCoordinatesFromRadToDeg(jointVals);
            }

            m_localFlag = false;

            m_strExternals = "9E+09,9E+09,9E+09,9E+09,9E+09,9E+09";
        }

        public double[] JointValues
        {
            get
            {
                // Returns a copy, so neither callers nor CopyFields can alter this object's array
                // through the result.
                double[] retVal = new double[m_jointValues.Length];
                m_jointValues.CopyTo(retVal, 0);
                return retVal;
            }
        }

        public override string DataType
        {
            get { return "jointtarget"; }
        }

        public override string DataDefinition
        {
            get
            {
                // build joint values string
                string strJoints = COlpUtilMisc.DoubleListToString(m_jointValues, ',', "f2");

                // Joints print with two decimals, so a stored 30.456 is written as 30.46, and each
                // list is wrapped in brackets, e.g. [0.00,30.46],[externals].
                return string.Format("[{0}],[{1}]",
                    strJoints, m_strExternals);
            }
        }

        public override bool CopyFields(CApGalleTorData refData)
        {
            CApGalleTorJointTargetData refJoint = refData as CApGalleTorJointTargetData;
            if (refJoint == null)
                return false;

            m_jointValues = refJoint.JointValues;
            m_strExternals = refJoint.ExternalsString;
            m_decl = refJoint.DeclRange;

            return true;
        }

        public override bool Equals(CApGalleTorData refData)
        {
            CApGalleTorJointTargetData refJoint = refData as CApGalleTorJointTargetData;
            if (refJoint == null)
                return false;
            // A reference-defined side has no parsed values, so the base comparison decides
            // instead.
            if (IsDefinedByReference || refJoint.IsDefinedByReference)
                return base.Equals(refData);

            // compare joint values
            // according to singularity considerations - only the robot axes are compared!
            double[] thisVals = COlpUtilMath.TruncateArray(m_jointValues, Robot.NumAxes);
            // Both arrays are cut to Robot.NumAxes entries, so with six axes a seventh stored
            // value never affects the result.
            double[] refVals = COlpUtilMath.TruncateArray(refJoint.JointValues, Robot.NumAxes);
            // After the joint check, externals match ignoring case, so 9E+09 equals 9e+09, and the
            // declaration ranges must be identical.
            if (!COlpUtilMath.AreDoubleArraysEqual(thisVals, refVals, C_DBL_PRECISION))
                return false;

            // compare externals
            if (m_strExternals.ToLower() != refJoint.ExternalsString.ToLower())
                return false;

            // compare declaration range
            if (m_decl != refJoint.DeclRange)
                return false;

            return true;
        }

        /// <summary>
        /// The internal setter lets code in this assembly replace the externals text after
        /// construction.
        /// </summary>
        internal string ExternalsString
        {
            get { return m_strExternals; }
            set { m_strExternals = value; }
        }
    }
}
