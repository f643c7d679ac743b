using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class InformationImageEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The image properties are read-only; a grid offers an editor there only in the modal
            // style. EditValue still shows the image in a dropdown.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Shows the image read-only in a dropdown. The value is always returned unchanged through
        /// the base editor.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editService != null)
            {
                if (value is InformationImage)
                {
                    using (var viewer = new ImageViewer((value as InformationImage).Image))
                        editService.DropDownControl(viewer);
                }
            }
            return base.EditValue(context, provider, value);
        }
    }
}
