namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid {
    partial class ImageViewer {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent() {
			this.HelpPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.HelpPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// HelpPictureBox
			// 
			this.HelpPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HelpPictureBox.Location = new System.Drawing.Point(0, 0);
			this.HelpPictureBox.Name = "HelpPictureBox";
			this.HelpPictureBox.Size = new System.Drawing.Size(50, 50);
			this.HelpPictureBox.TabIndex = 0;
			this.HelpPictureBox.TabStop = false;
			// 
			// ImageViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.HelpPictureBox);
			this.Name = "ImageViewer";
			this.Size = new System.Drawing.Size(50, 50);
			((System.ComponentModel.ISupportInitialize)(this.HelpPictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.PictureBox HelpPictureBox;
	}
}
