namespace TxEuGalleTor.Common
{
    #region Namespaces
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    #endregion

    /// <summary>
    /// The layout the package's small dialogs share (robot setup, OLP editor, teach pendant): rows of a label and a
    /// field, OK and Cancel below. A dialog shown modeless hands its result on through its callback on OK; a dialog
    /// shown modally gives its result once OK is clicked.
    /// </summary>
    public abstract class CUiGalleTorDialog : CUiOlpUtilTxForm
    {
        #region Members

        private const int C_INT_ROW_HEIGHT = 28;

        private OlpUtilVoidDelegate m_callback;
        private int m_iNextRowY = 12;

        protected Button m_btnOk;
        protected Button m_btnCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: the dialog's title and what to call when OK is clicked (null: none).
        /// </summary>
        protected CUiGalleTorDialog(string sTitle, OlpUtilVoidDelegate callback)
        {
            m_callback = callback;
            Name = GetType().Name;
            Text = sTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        #endregion

        #region Properties

        /// <summary>OK: reads the fields and closes.</summary>
        public Button BtnOk
        {
            get { return m_btnOk; }
        }

        /// <summary>Cancel: closes without change.</summary>
        public Button BtnCancel
        {
            get { return m_btnCancel; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Reads the fields into the dialog's value; false keeps the dialog open.
        /// </summary>
        protected abstract bool ReadUi();

        /// <summary>
        /// Adds a row: a label (m_lbl and the field's name without its m_ and type prefix) and its field, named sName;
        /// without a label (null), the field fills the row.
        /// </summary>
        protected T AddRow<T>(string sName, string sLabel, T field) where T : Control
        {
            field.Name = sName;
            field.Location = new Point(null == sLabel ? 12 : 145, m_iNextRowY);
            field.Width = null == sLabel ? 303 : 170;
            field.TabIndex = Controls.Count;
            if (null != sLabel)
            {
                Label lbl = new Label();
                lbl.Name = "m_lbl" + sName.Substring(5);
                lbl.Text = sLabel;
                lbl.Location = new Point(12, m_iNextRowY + 3);
                lbl.Size = new Size(130, 20);
                Controls.Add(lbl);
            }
            Controls.Add(field);
            m_iNextRowY += C_INT_ROW_HEIGHT;
            return field;
        }

        /// <summary>
        /// A list of data names to choose from (module names stripped off); the name given is added if missing.
        /// </summary>
        protected ComboBox CreateDataCombo(StringCollection names, string sSelected)
        {
            ComboBox cbx = new ComboBox();
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (string sName in names)
            {
                string sPlain = CApGalleTorData.StripOffModuleName(sName);
                if (!cbx.Items.Contains(sPlain))
                {
                    cbx.Items.Add(sPlain);
                }
            }
            if (!string.IsNullOrEmpty(sSelected) && !cbx.Items.Contains(sSelected))
            {
                cbx.Items.Add(sSelected);
            }
            if (!string.IsNullOrEmpty(sSelected))
            {
                cbx.SelectedItem = sSelected;
            }
            else if (cbx.Items.Count > 0)
            {
                cbx.SelectedIndex = 0;
            }
            return cbx;
        }

        /// <summary>
        /// A number field between dMin and dMax showing dValue (brought into the range).
        /// </summary>
        protected NumericUpDown CreateNumber(double dMin, double dMax, int iDecimals, double dValue)
        {
            NumericUpDown num = new NumericUpDown();
            num.Minimum = (decimal)dMin;
            num.Maximum = (decimal)dMax;
            num.DecimalPlaces = iDecimals;
            num.Value = (decimal)Math.Max(dMin, Math.Min(dMax, dValue));
            return num;
        }

        /// <summary>
        /// Places OK and Cancel below the rows and sizes the dialog.
        /// </summary>
        protected void AddButtons()
        {
            m_btnOk = new Button();
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Text = "OK";
            m_btnOk.Location = new Point(159, m_iNextRowY + 8);
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = Controls.Count;
            m_btnOk.Click += new EventHandler(OkClickCb);
            m_btnCancel = new Button();
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(240, m_iNextRowY + 8);
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = Controls.Count + 1;
            m_btnCancel.Click += new EventHandler(CancelClickCb);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ClientSize = new Size(330, m_iNextRowY + 43);
        }

        #endregion

        #region Event handlers

        private void OkClickCb(object sender, EventArgs e)
        {
            if (!ReadUi())
            {
                return;
            }
            DialogResult = DialogResult.OK;
            if (null != m_callback)
            {
                m_callback();
            }
            Close();
        }

        private void CancelClickCb(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion
    }
}
