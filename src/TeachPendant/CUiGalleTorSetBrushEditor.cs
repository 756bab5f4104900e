namespace TxEuGalleTor.TeachPendant
{
    #region Namespaces
    using System;
    using System.Windows.Forms;

    using TxEuOlpUtil;
    using TxEuGalleTor.Common;
    #endregion

    /// <summary>
    /// Adds or edits a SetBrush command (paint): the number of the brush of the active brush table. Shown modeless;
    /// OK hands the command (SetBrush n) to the commands editor through the callback.
    /// </summary>
    public class CUiGalleTorSetBrushEditor : CUiGalleTorDialog
    {
        #region Members

        private NumericUpDown m_numBrush;
        private string m_sCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of a new command.
        /// </summary>
        public CUiGalleTorSetBrushEditor(COlpUtilOperationEditor app, OlpUtilVoidDelegate callback)
            : this(app, COlpUtilMisc.C_INT_UNINITIALIZED, callback)
        {
        }

        /// <summary>
        /// Constructor of a command edited again: its brush number (undefined: none).
        /// </summary>
        public CUiGalleTorSetBrushEditor(COlpUtilOperationEditor app, int iBrush, OlpUtilVoidDelegate callback)
            : base(CGalleTorConst.C_STR_SET_BRUSH, callback)
        {
            m_numBrush = AddRow("m_numBrush", "Brush number:", CreateNumber(1, 9999, 0, iBrush));
            AddButtons();
        }

        #endregion

        #region Properties

        /// <summary>The command confirmed with OK.</summary>
        public string SetBrushCommand
        {
            get { return m_sCommand; }
        }

        #endregion

        #region Implementation

        protected override bool ReadUi()
        {
            m_sCommand = string.Format(CGalleTorConst.C_STR_SET_BRUSH_FMT, (int)m_numBrush.Value);
            return true;
        }

        #endregion
    }
}
