namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Adds or edits a SetColor command (paint): the name of the colour. Shown modeless; OK hands the command
    /// (SetColor 'name') to the commands editor through the callback.
    /// </summary>
    public class CUiGalleTorSetColorEditor : CUiGalleTorDialog
    {
        #region Members

        private TextBox m_tbxColor;
        private string m_sCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of a new command.
        /// </summary>
        public CUiGalleTorSetColorEditor(COlpUtilOperationEditor app, OlpUtilVoidDelegate callback)
            : this(app, null, callback)
        {
        }

        /// <summary>
        /// Constructor of a command edited again: the colour it names.
        /// </summary>
        public CUiGalleTorSetColorEditor(COlpUtilOperationEditor app, string sColor, OlpUtilVoidDelegate callback)
            : base(CGalleTorConst.C_STR_SET_COLOR, callback)
        {
            m_tbxColor = AddRow("m_tbxColor", "Colour:", new TextBox());
            m_tbxColor.Text = sColor;
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The command confirmed with OK.</summary>
        public string SetColorCommand
        {
            get { return m_sCommand; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// A colour is a name (letters, digits and _).
        /// </summary>
        protected override bool ReadUi()
        {
            string sColor = m_tbxColor.Text.Trim();
            if (!CGalleTorConst.C_REGEX_DATA_CHECK.IsMatch(sColor))
            {
                return false;
            }
            m_sCommand = string.Format(CGalleTorConst.C_STR_SET_COLOR_FMT, sColor);
            return true;
        }

        #endregion
    }
}
