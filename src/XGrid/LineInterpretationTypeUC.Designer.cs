namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    partial class LineInterpretationTypeUC
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.RadioButtondSPACE = new System.Windows.Forms.RadioButton();
            this.RadioButtonISO = new System.Windows.Forms.RadioButton();
            this.PictureBoxdSPACE = new System.Windows.Forms.PictureBox();
            this.PictureBoxISO = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxdSPACE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxISO)).BeginInit();
            this.SuspendLayout();
            // 
            // RadioButtondSPACE
            // 
            this.RadioButtondSPACE.AutoSize = true;
            this.RadioButtondSPACE.Location = new System.Drawing.Point(306, 44);
            this.RadioButtondSPACE.Name = "RadioButtondSPACE";
            this.RadioButtondSPACE.Size = new System.Drawing.Size(110, 20);
            this.RadioButtondSPACE.TabIndex = 0;
            this.RadioButtondSPACE.TabStop = true;
            this.RadioButtondSPACE.Text = "Line included";
            this.RadioButtondSPACE.UseVisualStyleBackColor = true;
            this.RadioButtondSPACE.CheckedChanged += new System.EventHandler(this.RadioButtondSPACE_CheckedChanged);
            this.RadioButtondSPACE.Click += new System.EventHandler(this.RadioButtondSPACE_Click);
            // 
            // RadioButtonISO
            // 
            this.RadioButtonISO.AutoSize = true;
            this.RadioButtonISO.Location = new System.Drawing.Point(306, 166);
            this.RadioButtonISO.Name = "RadioButtonISO";
            this.RadioButtonISO.Size = new System.Drawing.Size(114, 20);
            this.RadioButtonISO.TabIndex = 1;
            this.RadioButtonISO.TabStop = true;
            this.RadioButtonISO.Text = "Line excluded";
            this.RadioButtonISO.UseVisualStyleBackColor = true;
            this.RadioButtonISO.CheckedChanged += new System.EventHandler(this.RadioButtonISO_CheckedChanged);
            this.RadioButtonISO.Click += new System.EventHandler(this.RadioButtonISO_Click);
            // 
            // PictureBoxdSPACE
            // 
            this.PictureBoxdSPACE.Image = global::torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources.torneTec;
            this.PictureBoxdSPACE.Location = new System.Drawing.Point(3, 3);
            this.PictureBoxdSPACE.Name = "PictureBoxdSPACE";
            this.PictureBoxdSPACE.Size = new System.Drawing.Size(293, 96);
            this.PictureBoxdSPACE.TabIndex = 2;
            this.PictureBoxdSPACE.TabStop = false;
            this.PictureBoxdSPACE.Click += new System.EventHandler(this.PictureBoxdSPACE_Click);
            // 
            // PictureBoxISO
            // 
            this.PictureBoxISO.Image = global::torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources.ISO;
            this.PictureBoxISO.Location = new System.Drawing.Point(3, 128);
            this.PictureBoxISO.Name = "PictureBoxISO";
            this.PictureBoxISO.Size = new System.Drawing.Size(293, 96);
            this.PictureBoxISO.TabIndex = 3;
            this.PictureBoxISO.TabStop = false;
            this.PictureBoxISO.Click += new System.EventHandler(this.PictureBoxISO_Click);
            // 
            // LineInterpretationTypeUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PictureBoxISO);
            this.Controls.Add(this.PictureBoxdSPACE);
            this.Controls.Add(this.RadioButtonISO);
            this.Controls.Add(this.RadioButtondSPACE);
            this.Name = "LineInterpretationTypeUC";
            this.Size = new System.Drawing.Size(448, 231);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxdSPACE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxISO)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton RadioButtondSPACE;
        private System.Windows.Forms.RadioButton RadioButtonISO;
        private System.Windows.Forms.PictureBox PictureBoxdSPACE;
        private System.Windows.Forms.PictureBox PictureBoxISO;
    }
}
