/*
 * Holds an XYZ offset and four quaternion numbers, and converts them between a Process Simulate
 * TxTransformation, the text form "[x,y,z],[q1,q2,q3,q4]" and another instance. The string
 * constructor splits the text into two groups with ExplodeToParams, then splits each group into
 * three and four numbers. ToString writes the same layout, so its output can be parsed back. The
 * TxTransformation property rebuilds the matrix from the current fields on each read, so a changed
 * field takes effect at once. Equals compares with fixed tolerances, not exact values.
 */
using System;
using System.Collections.Specialized;
using Tecnomatix.Engineering;
using TxEuOlpUtil;

namespace TxEuGalleTor.Common
{
    ////////////////////////////////////////
    //
    // CApGalleTorAbbTransformation
    //
    // ABB robot per se doesn't have it's own coordinate transform definition.
    //
    // However, most manipulators have an ability to define an execution coordinate system
    // which is created by XYZ offset and 4 quaternion numbers.
    // This class holds these 7 double numbers and converts them
    // to and from a Process Simulate transformation.
    //
    public class CApGalleTorAbbTransformation
    {
        #region Constructor

        public CApGalleTorAbbTransformation()
        {
        }

        /// <summary>
        /// Copies all seven numbers; the fields are doubles, so the new instance shares no state
        /// with the source.
        /// </summary>
        public CApGalleTorAbbTransformation(CApGalleTorAbbTransformation abbTransform)
        {
            X = abbTransform.X;
            Y = abbTransform.Y;
            Z = abbTransform.Z;
            Q1 = abbTransform.Q1;
            Q2 = abbTransform.Q2;
            Q3 = abbTransform.Q3;
            Q4 = abbTransform.Q4;
        }

        public CApGalleTorAbbTransformation(TxTransformation tuneTransform)
        {
            TxVector translation;
            // Q1..Q4 are filled directly as out arguments, while the translation comes back as one
            // vector and is split into X, Y and Z below.
            COlpUtilMath.TransformationToQuaternion(tuneTransform, out translation, out Q1, out Q2, out Q3, out Q4);
            X = translation.X;
            Y = translation.Y;
            Z = translation.Z;
        }

        public CApGalleTorAbbTransformation(string abbTransformStr)
        {
            // The outer text must yield exactly two groups, the offset and the quaternion; a null
            // result or any other count throws COlpUtilWrongStringFormatException.
            StringCollection transformParamList = CApGalleTorData.ExplodeToParams(abbTransformStr);
            if (transformParamList == null || transformParamList.Count != 2)
                throw new COlpUtilWrongStringFormatException();

            string posOffset = transformParamList[0];
            string quaternion = transformParamList[1];

            // The offset group must hold exactly three numbers, otherwise the same exception is
            // thrown.
            StringCollection posOffsetList = CApGalleTorData.ExplodeToParams(posOffset);
            if (posOffsetList == null || posOffsetList.Count != 3)
                throw new COlpUtilWrongStringFormatException();

            X = COlpUtilMisc.StringToDouble(posOffsetList[0]);
            Y = COlpUtilMisc.StringToDouble(posOffsetList[1]);
            Z = COlpUtilMisc.StringToDouble(posOffsetList[2]);

            // The quaternion group must hold exactly four numbers; X, Y and Z are already set at
            // this point, but a throw here still fails the whole constructor.
            StringCollection quaternionList = CApGalleTorData.ExplodeToParams(quaternion);
            if (quaternionList == null || quaternionList.Count != 4)
                throw new COlpUtilWrongStringFormatException();

            Q1 = COlpUtilMisc.StringToDouble(quaternionList[0]);
            Q2 = COlpUtilMisc.StringToDouble(quaternionList[1]);
            Q3 = COlpUtilMisc.StringToDouble(quaternionList[2]);
            Q4 = COlpUtilMisc.StringToDouble(quaternionList[3]);
        }

        #endregion Constructor

        ////////////////////////////////////////
        //
        // Public properties
        //

        #region Public properties

        public double X, Y, Z;           // XYZ offset
        /// <summary>
        /// Q1 defaults to 1, so a default-constructed instance is the quaternion (1,0,0,0) with a
        /// zero offset. That is the identity rotation when Q1 is the scalar part, as in ABB's
        /// order.
        /// </summary>
        public double Q1 = 1, Q2, Q3, Q4;// Quaternion numbers

        // Creates Tecnomatix transformation matrix using Quaternion and XYZ offset info
        public TxTransformation TxTransformation
        {
            get
            {
                // Computed from the fields on every get; no matrix is cached.
                return COlpUtilMath.QuaternionToTransformation(new TxVector(X, Y, Z), Q1, Q2, Q3, Q4);
            }
        }

        #endregion Public properties

        ////////////////////////////////////////
        //
        // Public functions
        //

        #region Public functions
        public override string ToString()
        {
            // The minimum precision is 2 digits for offsets and 6 for quaternion numbers. It is
            // raised, never lowered, to the application's linear or angular digits setting; for
            // example, LinearDigitsAfterDecimalPoint 3 gives "f3", while 1 keeps "f2".
            string posOffsetFormat = string.Format("f{0}", 2);
            string quaternionFormat = string.Format("f{0}", 6);
            if (TxApplication.Options.Units.LinearDigitsAfterDecimalPoint > 2)
                posOffsetFormat = "f" + TxApplication.Options.Units.LinearDigitsAfterDecimalPoint.ToString();
            if (TxApplication.Options.Units.AngularDigitsAfterDecimalPoint > 6)
                quaternionFormat = "f" + TxApplication.Options.Units.AngularDigitsAfterDecimalPoint.ToString();

            // The layout matches what the string constructor parses, so ToString output can be fed
            // back into it.
            return string.Format("[{0},{1},{2}],[{3},{4},{5},{6}]",
                                  COlpUtilMisc.DoubleToString(X, posOffsetFormat),
                                  COlpUtilMisc.DoubleToString(Y, posOffsetFormat),
                                  COlpUtilMisc.DoubleToString(Z, posOffsetFormat),
                                  COlpUtilMisc.DoubleToString(Q1, quaternionFormat),
                                  COlpUtilMisc.DoubleToString(Q2, quaternionFormat),
                                  COlpUtilMisc.DoubleToString(Q3, quaternionFormat),
                                  COlpUtilMisc.DoubleToString(Q4, quaternionFormat));
        }

        /// <summary>
        /// An overload, not an override of object.Equals. Offsets must differ by less than 0.01 and
        /// quaternion parts by less than 1e-05. For example, X 10.0 against 10.005 passes, while
        /// 10.02 fails.
        /// </summary>
        public bool Equals(CApGalleTorAbbTransformation refTransform)
        {
            if (refTransform == null)
                return false;

            return Math.Abs(X - refTransform.X) < 0.01 &&
                   Math.Abs(Y - refTransform.Y) < 0.01 &&
                   Math.Abs(Z - refTransform.Z) < 0.01 &&
                   Math.Abs(Q1 - refTransform.Q1) < 1e-05 &&
                   Math.Abs(Q2 - refTransform.Q2) < 1e-05 &&
                   Math.Abs(Q3 - refTransform.Q3) < 1e-05 &&
                   Math.Abs(Q4 - refTransform.Q4) < 1e-05;
        }

        #endregion Public functions
    }
}
