using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
    /// <summary>
    /// Edits the value of a RAPID loaddata: mass, center of gravity, axes of moment (quaternion) and moments of
    /// inertia. Used by the load data editor and by the tool data editor (the load of a tool).
    /// The control lays its fields out in code.
    /// </summary>
    public class CCtrlGalleTorLoadDataEditor : UserControl
    {
        #region Constants

        private const int C_INT_LABEL_WIDTH = 140;
        private const int C_INT_FIELD_WIDTH = 62;
        private const int C_INT_FIELD_STEP = 66;
        private const int C_INT_ROW_STEP = 26;
        private const int C_INT_MARGIN = 4;
        private const int C_INT_DECIMALS_QUATERNION = 6;

        #endregion

        #region Member variables

        private CApGalleTorRobotSetup m_app;

        private Label m_lblMass;
        private TextBox m_txtMass;
        private Label m_lblCenterOfGravity;
        private TextBox m_txtCogX;
        private TextBox m_txtCogY;
        private TextBox m_txtCogZ;
        private Label m_lblAxesOfMoment;
        private TextBox m_txtAomQ1;
        private TextBox m_txtAomQ2;
        private TextBox m_txtAomQ3;
        private TextBox m_txtAomQ4;
        private Label m_lblInertia;
        private TextBox m_txtInertiaX;
        private TextBox m_txtInertiaY;
        private TextBox m_txtInertiaZ;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: lays the fields out.
        /// </summary>
        public CCtrlGalleTorLoadDataEditor()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the control for the application; the fields stay disabled until a load is displayed.
        /// </summary>
        /// <param name="app">the robot setup application</param>
        public void Init(CApGalleTorRobotSetup app)
        {
            m_app = app;
            Enabled = false;
        }

        /// <summary>
        /// Displays the value of a loaddata.
        /// </summary>
        /// <param name="loadData">the loaddata to display; null clears the fields</param>
        public void DisplayLoadStructData(CApGalleTorLoadData loadData)
        {
            if (loadData == null)
            {
                ClearFields();
                return;
            }
            DisplayLoadStructData(loadData.Val);
        }

        /// <summary>
        /// Displays a load value (e.g. the load of a tooldata).
        /// </summary>
        /// <param name="loadVal">the load value to display</param>
        public void DisplayLoadStructData(tApGalleTorLoadDataVal loadVal)
        {
            TxVector cog = loadVal.CenterOfGravity;
            TxVector inertia = loadVal.Inertia;
            TxVector translation;
            double q1, q2, q3, q4;
            COlpUtilMath.TransformationToQuaternion(loadVal.AxesOfMoment, out translation, out q1, out q2, out q3, out q4);

            m_txtMass.Text = COlpUtilMisc.DoubleToString(loadVal.Mass);
            m_txtCogX.Text = COlpUtilMisc.DoubleToString(cog.X);
            m_txtCogY.Text = COlpUtilMisc.DoubleToString(cog.Y);
            m_txtCogZ.Text = COlpUtilMisc.DoubleToString(cog.Z);
            m_txtAomQ1.Text = COlpUtilMisc.DoubleToString(Math.Round(q1, C_INT_DECIMALS_QUATERNION));
            m_txtAomQ2.Text = COlpUtilMisc.DoubleToString(Math.Round(q2, C_INT_DECIMALS_QUATERNION));
            m_txtAomQ3.Text = COlpUtilMisc.DoubleToString(Math.Round(q3, C_INT_DECIMALS_QUATERNION));
            m_txtAomQ4.Text = COlpUtilMisc.DoubleToString(Math.Round(q4, C_INT_DECIMALS_QUATERNION));
            m_txtInertiaX.Text = COlpUtilMisc.DoubleToString(inertia.X);
            m_txtInertiaY.Text = COlpUtilMisc.DoubleToString(inertia.Y);
            m_txtInertiaZ.Text = COlpUtilMisc.DoubleToString(inertia.Z);
        }

        /// <summary>
        /// Creates a loaddata from the fields.
        /// </summary>
        /// <param name="name">name of the new loaddata</param>
        /// <param name="declaration">declaration range of the new loaddata</param>
        /// <returns>the new loaddata; null if a field isn't a number or the axes of moment are all zero</returns>
        public CApGalleTorLoadData ReadFromUiAndCreateLoadData(string name, EnumGalleTorDataDeclarationRange declaration)
        {
            double mass, cogX, cogY, cogZ, q1, q2, q3, q4, ix, iy, iz;
            if (!ReadDouble(m_txtMass, out mass)
                || !ReadDouble(m_txtCogX, out cogX) || !ReadDouble(m_txtCogY, out cogY) || !ReadDouble(m_txtCogZ, out cogZ)
                || !ReadDouble(m_txtAomQ1, out q1) || !ReadDouble(m_txtAomQ2, out q2)
                || !ReadDouble(m_txtAomQ3, out q3) || !ReadDouble(m_txtAomQ4, out q4)
                || !ReadDouble(m_txtInertiaX, out ix) || !ReadDouble(m_txtInertiaY, out iy) || !ReadDouble(m_txtInertiaZ, out iz)
                || (q1 == 0 && q2 == 0 && q3 == 0 && q4 == 0))
            {
                if (m_app != null)
                {
                    m_app.ReportError("ABB_DATA_MISSING");
                }
                return null;
            }

            TxTransformation aom = COlpUtilMath.QuaternionToTransformation(new TxVector(), q1, q2, q3, q4);
            return new CApGalleTorLoadData(name, m_app, declaration, mass,
                new TxVector(cogX, cogY, cogZ), aom, new TxVector(ix, iy, iz));
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Reads a number from a field (invariant culture).
        /// </summary>
        private static bool ReadDouble(TextBox field, out double value)
        {
            return double.TryParse(field.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Empties all fields.
        /// </summary>
        private void ClearFields()
        {
            foreach (Control ctrl in Controls)
            {
                if (ctrl is TextBox)
                {
                    ctrl.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Creates a label at the start of a row.
        /// </summary>
        private Label AddRowLabel(string name, string text, int row)
        {
            Label lbl = new Label();
            lbl.Name = name;
            lbl.Text = text;
            lbl.Location = new Point(C_INT_MARGIN, C_INT_MARGIN + row * C_INT_ROW_STEP + 3);
            lbl.Size = new Size(C_INT_LABEL_WIDTH, 20);
            Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Creates a field in a row, after the label.
        /// </summary>
        private TextBox AddField(string name, int row, int column)
        {
            TextBox txt = new TextBox();
            txt.Name = name;
            txt.Location = new Point(C_INT_MARGIN + C_INT_LABEL_WIDTH + column * C_INT_FIELD_STEP, C_INT_MARGIN + row * C_INT_ROW_STEP);
            txt.Size = new Size(C_INT_FIELD_WIDTH, 20);
            txt.TabIndex = row * 4 + column;
            Controls.Add(txt);
            return txt;
        }

        /// <summary>
        /// Lays the fields out: one row each for mass, center of gravity, axes of moment and inertia.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            m_lblMass = AddRowLabel("m_lblMass", "Mass (kg)", 0);
            m_txtMass = AddField("m_txtMass", 0, 0);

            m_lblCenterOfGravity = AddRowLabel("m_lblCenterOfGravity", "Center of gravity (mm)", 1);
            m_txtCogX = AddField("m_txtCogX", 1, 0);
            m_txtCogY = AddField("m_txtCogY", 1, 1);
            m_txtCogZ = AddField("m_txtCogZ", 1, 2);

            m_lblAxesOfMoment = AddRowLabel("m_lblAxesOfMoment", "Axes of moment (q1-q4)", 2);
            m_txtAomQ1 = AddField("m_txtAomQ1", 2, 0);
            m_txtAomQ2 = AddField("m_txtAomQ2", 2, 1);
            m_txtAomQ3 = AddField("m_txtAomQ3", 2, 2);
            m_txtAomQ4 = AddField("m_txtAomQ4", 2, 3);

            m_lblInertia = AddRowLabel("m_lblInertia", "Inertia ix, iy, iz (kgm2)", 3);
            m_txtInertiaX = AddField("m_txtInertiaX", 3, 0);
            m_txtInertiaY = AddField("m_txtInertiaY", 3, 1);
            m_txtInertiaZ = AddField("m_txtInertiaZ", 3, 2);

            Name = "CCtrlGalleTorLoadDataEditor";
            Size = new Size(2 * C_INT_MARGIN + C_INT_LABEL_WIDTH + 4 * C_INT_FIELD_STEP, 2 * C_INT_MARGIN + 4 * C_INT_ROW_STEP);
            ResumeLayout(false);
        }

        #endregion
    }
}
