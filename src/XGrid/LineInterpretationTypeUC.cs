/*
 * Lets the user choose between the two LineInterpretationTypes by clicking either a radio button
 * or the picture beside it, and exposes the choice through CurrentType. The constructor checks the
 * button that matches the initial value. Every Click handler routes into the two CheckedChanged
 * handlers, which set the type and, if an editor service was supplied, close its drop-down.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public partial class LineInterpretationTypeUC : UserControl
    {
        /// <summary>
        /// Null when no editor service is passed, in which case a selection only updates
        /// CurrentType.
        /// </summary>
        private IWindowsFormsEditorService m_WFES = null;

        /// <summary>
        /// Contains the chosen LineInterpretationType
        /// </summary>
        private LineInterpretationTypes m_CurrentType;
        public LineInterpretationTypes CurrentType
        {
            get { return m_CurrentType; }
            protected set { m_CurrentType = value; }
        }

        /// <summary>
        /// Offers the two supported types of a torneTec lane
        /// </summary>
        public LineInterpretationTypeUC(LineInterpretationTypes CurrentType = LineInterpretationTypes.torneTec, IWindowsFormsEditorService WFES = null)
        {
            InitializeComponent();
            m_WFES = WFES;
            // This is stored before the switch so that an unrecognized value can be replaced with
            // torneTec, which keeps CurrentType matching the checked button.
            this.CurrentType = CurrentType;

            switch (this.CurrentType)
            {
                // Setting Checked here raises the CheckedChanged handler wired in
                // InitializeComponent, which assigns the same type again.
                case LineInterpretationTypes.torneTec:
                    RadioButtondSPACE.Checked = true;
                    break;
                case LineInterpretationTypes.ISO:
                    RadioButtonISO.Checked = true;
                    break;
                default:
                    // An undefined value, such as an integer cast to the enum, falls back to
                    // torneTec and its button.
                    this.CurrentType = LineInterpretationTypes.torneTec;
                    RadioButtondSPACE.Checked = true;
                    break;
            }

            //Translate
            RadioButtondSPACE.Text = Properties.Resources.LineInterpretationTypedSPACE;
            RadioButtonISO.Text = Properties.Resources.LineInterpretationTypeISO;
        }

        //Bindings
        private void RadioButtonISO_CheckedChanged(object sender, EventArgs e)
        {
            // This runs on any Checked change, including when this button is unchecked because the
            // other one was checked.
            CurrentType = LineInterpretationTypes.ISO;
            if (m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        private void RadioButtondSPACE_CheckedChanged(object sender, EventArgs e)
        {
            CurrentType = LineInterpretationTypes.torneTec;
            if (m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        /// <summary>
        /// A radio button raises Click after its Checked change, so this call is the last
        /// assignment and leaves the clicked button's type.
        /// </summary>
        private void RadioButtondSPACE_Click(object sender, EventArgs e)
        {
            RadioButtondSPACE_CheckedChanged(sender, e);
        }

        private void RadioButtonISO_Click(object sender, EventArgs e)
        {
            RadioButtonISO_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Clicking a picture selects its type through the same handler as the matching button.
        /// </summary>
        private void PictureBoxdSPACE_Click(object sender, EventArgs e)
        {
            RadioButtondSPACE_CheckedChanged(sender, e);
        }

        private void PictureBoxISO_Click(object sender, EventArgs e)
        {
            RadioButtonISO_CheckedChanged(sender, e);
        }
    }
}
