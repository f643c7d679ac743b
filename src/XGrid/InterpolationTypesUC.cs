/*
 * A WinForms control for picking one of three interpolation types, each shown as a radio button
 * beside a picture. The constructor checks the button that matches the given type and falls back
 * to Linear for any other value. Checking a button, clicking it, or clicking its picture sets
 * CurrentType. When an editor service was passed in, that selection also closes its drop-down, so
 * the chosen type can be read from CurrentType afterwards.
 */
using System.Windows.Forms;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class InterpolationTypesUC : UserControl
    {
        /// <summary>
        /// Optional editor service; when it is null, a selection only updates CurrentType.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService m_WFES;
        private InterpolationTypes m_CurrentType;
        private System.ComponentModel.IContainer components;
        private PictureBox PictureBoxLinear;
        private RadioButton RadioButtonLinear;
        private RadioButton RadioButtonSmooth;
        private PictureBox PictureBoxSmooth;
        private RadioButton RadioButtonCubic;
        private PictureBox PictureBoxCubic;

        public InterpolationTypes CurrentType
        {
            get { return m_CurrentType; }
            protected set { m_CurrentType = value; }
        }

        /// <summary>
        /// Both parameters have defaults, so the control can be built without arguments.
        /// InitializeComponent must run first so the radio buttons exist before one is checked.
        /// </summary>
        public InterpolationTypesUC(InterpolationTypes CurrentType = InterpolationTypes.Linear, System.Windows.Forms.Design.IWindowsFormsEditorService WFES = null)
        {
            InitializeComponent();

            m_WFES = WFES;

            this.CurrentType = CurrentType;

            // Checking a button fires its CheckedChanged handler, which sets CurrentType to that
            // same type.
            switch (this.CurrentType)
            {
                case InterpolationTypes.Linear:
                    RadioButtonLinear.Checked = true;
                    break;
                case InterpolationTypes.Smooth:
                    RadioButtonSmooth.Checked = true;
                    break;
                case InterpolationTypes.Cubic:
                    RadioButtonCubic.Checked = true;
                    break;
                default:
                    RadioButtonLinear.Checked = true;
                    break;
            }

            RadioButtonLinear.Text = Properties.Resources.InterpolationTypeLinear;
            RadioButtonSmooth.Text = Properties.Resources.InterpolationTypeSmooth;
            RadioButtonCubic.Text = Properties.Resources.InterpolationTypeCubic;
        }

        private void RadioButtonLinear_CheckedChanged(object sender, System.EventArgs e)
        {
            CurrentType = InterpolationTypes.Linear;
            if (m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        private void RadioButtonSmooth_CheckedChanged(object sender, System.EventArgs e)
        {
            CurrentType = InterpolationTypes.Smooth;
            if (m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        private void RadioButtonCubic_CheckedChanged(object sender, System.EventArgs e)
        {
            CurrentType = InterpolationTypes.Cubic;
            if (m_WFES != null)
            {
                m_WFES.CloseDropDown();
            }
        }

        /// <summary>
        /// Clicking a picture selects its type through the radio button's handler without changing
        /// which button is checked.
        /// </summary>
        private void PictureBoxLinear_Click(object sender, System.EventArgs e)
        {
            RadioButtonLinear_CheckedChanged(sender, e);
        }

        private void PictureBoxSmooth_Click(object sender, System.EventArgs e)
        {
            RadioButtonSmooth_CheckedChanged(sender, e);
        }

        private void PictureBoxCubic_Click(object sender, System.EventArgs e)
        {
            RadioButtonCubic_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Clicking an already checked button raises no CheckedChanged, so these Click handlers
        /// still set the type and close the drop-down.
        /// </summary>
        private void RadioButtonLinear_Click(object sender, System.EventArgs e)
        {
            RadioButtonLinear_CheckedChanged(sender, e);
        }

        private void RadioButtonSmooth_Click(object sender, System.EventArgs e)
        {
            RadioButtonSmooth_CheckedChanged(sender, e);
        }

        private void RadioButtonCubic_Click(object sender, System.EventArgs e)
        {
            RadioButtonCubic_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Disposes the designer's component container, if one exists, before the base control
        /// disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks the three picture and button pairs vertically and wires each picture's Click to
        /// its handler, and each button's CheckedChanged and Click to theirs.
        /// </summary>
        private void InitializeComponent()
        {
            this.PictureBoxLinear = new System.Windows.Forms.PictureBox();
            this.RadioButtonLinear = new System.Windows.Forms.RadioButton();
            this.RadioButtonSmooth = new System.Windows.Forms.RadioButton();
            this.PictureBoxSmooth = new System.Windows.Forms.PictureBox();
            this.RadioButtonCubic = new System.Windows.Forms.RadioButton();
            this.PictureBoxCubic = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLinear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxSmooth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxCubic)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureBoxLinear
            // 
            this.PictureBoxLinear.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBoxLinear.Image = global::torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources.Linear;
            this.PictureBoxLinear.Location = new System.Drawing.Point(16, 13);
            this.PictureBoxLinear.Name = "PictureBoxLinear";
            this.PictureBoxLinear.Size = new System.Drawing.Size(342, 124);
            this.PictureBoxLinear.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxLinear.TabIndex = 0;
            this.PictureBoxLinear.TabStop = false;
            this.PictureBoxLinear.Click += new System.EventHandler(this.PictureBoxLinear_Click);
            // 
            // RadioButtonLinear
            // 
            this.RadioButtonLinear.AutoSize = true;
            this.RadioButtonLinear.Location = new System.Drawing.Point(391, 65);
            this.RadioButtonLinear.Name = "RadioButtonLinear";
            this.RadioButtonLinear.Size = new System.Drawing.Size(68, 20);
            this.RadioButtonLinear.TabIndex = 0;
            this.RadioButtonLinear.TabStop = true;
            this.RadioButtonLinear.Text = "Linear";
            this.RadioButtonLinear.UseVisualStyleBackColor = true;
            this.RadioButtonLinear.CheckedChanged += new System.EventHandler(this.RadioButtonLinear_CheckedChanged);
            this.RadioButtonLinear.Click += new System.EventHandler(this.RadioButtonLinear_Click);
            // 
            // RadioButtonSmooth
            // 
            this.RadioButtonSmooth.AutoSize = true;
            this.RadioButtonSmooth.Location = new System.Drawing.Point(391, 224);
            this.RadioButtonSmooth.Name = "RadioButtonSmooth";
            this.RadioButtonSmooth.Size = new System.Drawing.Size(77, 20);
            this.RadioButtonSmooth.TabIndex = 1;
            this.RadioButtonSmooth.TabStop = true;
            this.RadioButtonSmooth.Text = "Smooth";
            this.RadioButtonSmooth.UseVisualStyleBackColor = true;
            this.RadioButtonSmooth.CheckedChanged += new System.EventHandler(this.RadioButtonSmooth_CheckedChanged);
            this.RadioButtonSmooth.Click += new System.EventHandler(this.RadioButtonSmooth_Click);
            // 
            // PictureBoxSmooth
            // 
            this.PictureBoxSmooth.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBoxSmooth.Image = global::torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources.Smooth;
            this.PictureBoxSmooth.Location = new System.Drawing.Point(16, 169);
            this.PictureBoxSmooth.Name = "PictureBoxSmooth";
            this.PictureBoxSmooth.Size = new System.Drawing.Size(342, 124);
            this.PictureBoxSmooth.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxSmooth.TabIndex = 2;
            this.PictureBoxSmooth.TabStop = false;
            this.PictureBoxSmooth.Click += new System.EventHandler(this.PictureBoxSmooth_Click);
            // 
            // RadioButtonCubic
            // 
            this.RadioButtonCubic.AutoSize = true;
            this.RadioButtonCubic.Location = new System.Drawing.Point(391, 380);
            this.RadioButtonCubic.Name = "RadioButtonCubic";
            this.RadioButtonCubic.Size = new System.Drawing.Size(65, 20);
            this.RadioButtonCubic.TabIndex = 2;
            this.RadioButtonCubic.TabStop = true;
            this.RadioButtonCubic.Text = "Cubic\r\n";
            this.RadioButtonCubic.UseVisualStyleBackColor = true;
            this.RadioButtonCubic.CheckedChanged += new System.EventHandler(this.RadioButtonCubic_CheckedChanged);
            this.RadioButtonCubic.Click += new System.EventHandler(this.RadioButtonCubic_Click);
            // 
            // PictureBoxCubic
            // 
            this.PictureBoxCubic.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBoxCubic.Image = global::torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources.Cubic;
            this.PictureBoxCubic.Location = new System.Drawing.Point(16, 326);
            this.PictureBoxCubic.Name = "PictureBoxCubic";
            this.PictureBoxCubic.Size = new System.Drawing.Size(342, 124);
            this.PictureBoxCubic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxCubic.TabIndex = 4;
            this.PictureBoxCubic.TabStop = false;
            this.PictureBoxCubic.Click += new System.EventHandler(this.PictureBoxCubic_Click);
            // 
            // InterpolationTypesUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.RadioButtonCubic);
            this.Controls.Add(this.PictureBoxCubic);
            this.Controls.Add(this.RadioButtonSmooth);
            this.Controls.Add(this.PictureBoxSmooth);
            this.Controls.Add(this.RadioButtonLinear);
            this.Controls.Add(this.PictureBoxLinear);
            this.Name = "InterpolationTypesUC";
            this.Size = new System.Drawing.Size(500, 465);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLinear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxSmooth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxCubic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
