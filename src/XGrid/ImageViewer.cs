/*
 * Shows one bitmap in a docked picture box and resizes the control to that bitmap's size whenever
 * a different, non-null bitmap is assigned.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid {
    using System.Drawing;
    using System.Windows.Forms;
 

    public partial class ImageViewer : System.Windows.Forms.UserControl
    {
        
        #region fields
        
		private System.Drawing.Bitmap m_Image = null;

		#endregion

		#region properties

        /// <summary>
        /// Provides a displayed image.
        /// </summary>
        public System.Drawing.Bitmap Image
        {
            get { return m_Image; }
            set
            {
                // A null assignment is ignored, so the last bitmap stays shown.
                if (value != null)
                {
                    if (value != m_Image)
                    {
                        m_Image = value;
                        this.Size = new System.Drawing.Size(value.Width, value.Height);
						HelpPictureBox.Image = value;
                        this.Refresh();
                    }
                }
            }
        }

		#endregion

		#region c'tors

        /// <summary>
        /// Creates a new ImageViewer instance.
        /// </summary>
        public ImageViewer(System.Drawing.Bitmap BM)
        {
            // This must run before Image is set, because the setter writes to HelpPictureBox,
            // which this call creates.
            InitializeComponent();

            if (BM != null)
            {
                Image = BM;
            }
            else
            {
                // Without a bitmap, a blank 10 by 10 one is shown, so Image is never null
                // afterwards.
                Image = new System.Drawing.Bitmap(10, 10);
            }
        }

		#endregion
   }
}
