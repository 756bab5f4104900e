using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Tecnomatix.Engineering.Ui;
using Tecnomatix.Engineering;
using TxEuOlpUtil;
using TxEuGalleTor.Common;

namespace TxEuGalleTor.RobotSetup
{
    public partial class CCtrlGalleTorAbbFrameEditor : System.Windows.Forms.UserControl
    {
        //-----------------
        // event declaration
        public delegate void CoordinatesChangedHandler();
        [Category("Action"), Browsable(true), Description("Coordinates has changed")]
        public event CoordinatesChangedHandler CoordinatesChanged;

        protected CApGalleTorRobotSetup m_app;


        private bool m_bFreezeValueChangedCallback;
        private TxColor C_DUMMY_FRAME_COLOR = TxColor.TxColorGreen;
        private TxFrame m_reframe;
        private TxTransformation m_frameAbsLoc = new TxTransformation();
        private TxEuOlpUtil.CUiOlpUtilTxTransformationSelector m_editDlg;
        private TxFrame m_dummyShowFrame;
        private TxColor m_dummyShowFrameColor;

        public TxTransformation CurrAbsoluteLocation
        {
            get { return m_frameAbsLoc; }
        }

        public TxTransformation CurrRelativeLocation
        {
            get
            {
                TxTransformation curtrans = m_frameAbsLoc;
                // Without a reference frame, the relative location is the absolute one.
                if (m_reframe != null)
                {
                    curtrans = COlpUtilMath.GetRelativeTransformation(m_reframe.AbsoluteLocation, m_frameAbsLoc);
                }
                return curtrans;
            }
        }

        public TxFrame DummyFrame
        {
            get { return m_dummyShowFrame; }
        }

        public TxTransformation AbsoluteLocation
        {
            get { return m_frameAbsLoc; }
        }

        public CCtrlGalleTorAbbFrameEditor()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // override decimal places
            m_ctrlAxesOfMomentQ1.DecimalPlaces = 6;
            // The designer sets two decimal places. Six keeps a component such as 0.707107 from
            // showing as 0.71. The designer limits each value to -10..10.
            m_ctrlAxesOfMomentQ2.DecimalPlaces = 6;
            m_ctrlAxesOfMomentQ3.DecimalPlaces = 6;
            m_ctrlAxesOfMomentQ4.DecimalPlaces = 6;
            }

        /// <summary>
        /// Initializes the specific internal parameters
        /// </summary>
        /// <param name="app">CApGalleTorRobotSetup; the Application instance</param>
        public void Init(CApGalleTorRobotSetup app)
        {
            m_app = app;

            m_dummyShowFrameColor = this.C_DUMMY_FRAME_COLOR;

            // The control starts disabled after Init, and the caller must enable it.
            this.Enabled = false;
        
        }



        /// <summary>
        /// Sets the curr abs locatoin 
        /// and the reference frame loc
        /// </summary>
        /// <param name="frameAbsLoc">TxTransformation</param>
        /// <param name="reframe">TxFrame</param>
        public void DisplayFrame(TxTransformation frameAbsLoc, TxFrame reframe)
        {
            m_frameAbsLoc = frameAbsLoc;
            m_reframe = reframe;
            UpdateUi();
        }

        /// <summary>
        /// Reset local variables
        /// delete dummy frame of required
        /// and update UI
        /// </summary>
        public void Reset()
        {
            // reset local variables
            m_frameAbsLoc = new TxTransformation();
            m_reframe = null;
            // reset dummy frame
            if (m_dummyShowFrame != null)
            {
                // Deletion errors are ignored so the reset always finishes and the field is
                // cleared.
                try
                {
                    if (m_dummyShowFrame.IsValid())
                    {
                        m_dummyShowFrame.Delete();
                    }
                }
                catch { }
                // UpdateUi below creates a new dummy at the reset location right away.
                m_dummyShowFrame = null;
            }
            // update ui
            UpdateUi();
    }

        /// <summary>
        /// Update UI solution from the current variables
        /// </summary>
        private void UpdateUi()
        {
            // calculate local trans for ui
            TxTransformation localtrans = m_frameAbsLoc;
            if (m_reframe != null)
            {
                // The controls show the location relative to the reference frame when there is
                // one, and absolute otherwise.
                localtrans = COlpUtilMath.GetRelativeTransformation(m_reframe.AbsoluteLocation, m_frameAbsLoc);
            }
            // abb trans
            CApGalleTorAbbTransformation abbtrans = new CApGalleTorAbbTransformation(localtrans);
            // display in ui
            m_bFreezeValueChangedCallback = true;
            m_ctrlCenter.X = abbtrans.X;
            m_ctrlCenter.Y = abbtrans.Y;
            m_ctrlCenter.Z = abbtrans.Z;
            m_ctrlAxesOfMomentQ1.Value = (decimal)abbtrans.Q1;
            m_ctrlAxesOfMomentQ2.Value = (decimal)abbtrans.Q2;
            m_ctrlAxesOfMomentQ3.Value = (decimal)abbtrans.Q3;
            m_ctrlAxesOfMomentQ4.Value = (decimal)abbtrans.Q4;
            // display dummy frame
            RedisplayDummyFrame();
            // The flag stays set until the dummy frame is redrawn, so none of the seven value
            // setters above re-enters OnCoordinatesChanged. Otherwise each setter would rebuild
            // the frame from partly updated controls and raise CoordinatesChanged.
            m_bFreezeValueChangedCallback = false;
        }

        /// <summary>
        /// Update variables from current UI
        /// </summary>
        private void UpdateFrameFromUi()
        {
            // abb trans from ui
            CApGalleTorAbbTransformation abbtrans = new CApGalleTorAbbTransformation();
            abbtrans.X = m_ctrlCenter.X;
            abbtrans.Y = m_ctrlCenter.Y;
            abbtrans.Z = m_ctrlCenter.Z;
            abbtrans.Q1 = (double)m_ctrlAxesOfMomentQ1.Value;
            abbtrans.Q2 = (double)m_ctrlAxesOfMomentQ2.Value;
            abbtrans.Q3 = (double)m_ctrlAxesOfMomentQ3.Value;
            abbtrans.Q4 = (double)m_ctrlAxesOfMomentQ4.Value;
            // update current abs loc
            if (m_reframe != null)
            {
                // This undoes the relative conversion in UpdateUi: absolute = reference absolute *
                // local. Without a reference frame, the local values are the absolute location.
                m_frameAbsLoc = m_reframe.AbsoluteLocation * abbtrans.TxTransformation;
            }
            else
            {
                m_frameAbsLoc = abbtrans.TxTransformation;
            }
            // redisplay dummy frame
            RedisplayDummyFrame();
        }

        /// <summary>
        /// Update dummy frame display
        /// </summary>
        private void RedisplayDummyFrame()
        {
            if ((m_dummyShowFrame == null)
            || (!m_dummyShowFrame.IsValid()))
            {
                // m_app must have been set by Init, since UpdateUi, and so DisplayFrame and Reset,
                // reach this call. The dummy is recreated whenever it is missing or no longer
                // valid.
                m_dummyShowFrame = m_app.Robot.CreateDummyFrame(null);
                // The color is only set by Init, so it may still be unset here.
                if (m_dummyShowFrameColor != null)
                {
                    m_dummyShowFrame.Color = m_dummyShowFrameColor;
                }
                if (m_reframe != null)
                {
                    // Attaching makes the dummy follow moves of the reference frame. This happens
                    // only when the dummy is created.
                    m_dummyShowFrame.AttachTo(m_reframe);
                }
            }
            // position it
            m_dummyShowFrame.AbsoluteLocation = m_frameAbsLoc;
            // display it
            TxApplication.RefreshDisplay();
        }

        /// <summary>
        /// Display edit dialog
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">ignored</param>
        private void m_btnEditClickCb(object sender, System.EventArgs e)
        {
            // The dialog gets the absolute location, and EditCallback reads the absolute result
            // back.
            m_editDlg = new CUiOlpUtilTxTransformationSelector("Coordinates", m_frameAbsLoc, new OlpUtilVoidDelegate(this.EditCallback));
            m_editDlg.SemiModal = false;
            m_editDlg.Show(this);
        }

        /// <summary>
        /// Called from edit dialog to set new coordinates
        /// </summary>
        private void EditCallback()
        {
            // take new value
            m_frameAbsLoc = m_editDlg.SelectedAbsoluteLocation;
            // UpdateUi suppresses the value callbacks, so the event is raised once, explicitly,
            // below.
            UpdateUi();
            // signal
            if (CoordinatesChanged != null)
            {
                CoordinatesChanged();
            }
        }

        /// <summary>
        /// Called after new numeral values are entered in UI
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">ignored</param>
        private void OnCoordinatesChanged(object sender, System.EventArgs e)
        {
            // All seven controls share this handler. It returns while UpdateUi pushes values, so
            // only user edits rebuild the frame and notify listeners.
            if (m_bFreezeValueChangedCallback)
            {
            return;
            }
            // check if the orientation is 0,0,0,0
            // this is illegal: orientation must be normalized -> enforce 1,0,0,0
            if ((m_ctrlAxesOfMomentQ1.Value == decimal.Zero) && (m_ctrlAxesOfMomentQ2.Value == decimal.Zero) && (m_ctrlAxesOfMomentQ3.Value == decimal.Zero) && (m_ctrlAxesOfMomentQ4.Value == decimal.Zero))
            {
                // set to identity
                m_ctrlAxesOfMomentQ1.Value = decimal.One;
            }

            // update frame
            UpdateFrameFromUi();
            // signal
            if (CoordinatesChanged != null)
            {
                CoordinatesChanged();
            }
        }
}
}
