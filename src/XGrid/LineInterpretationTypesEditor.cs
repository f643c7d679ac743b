/*
 * Property-grid dropdown editor for LineInterpretationTypes values: it shows a
 * LineInterpretationTypeUC seeded with the current value and the editor service, and after the
 * dropdown closes it returns the control's CurrentType. Without an editor service, or for a value
 * of another type, it falls back to the base editor's result.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class LineInterpretationTypesEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editService != null)
            {
                if (value is LineInterpretationTypes)
                {
                    using (LineInterpretationTypeUC MyDropDownControl = new LineInterpretationTypeUC((LineInterpretationTypes)value, editService))
                    {
                        editService.DropDownControl(MyDropDownControl);
                        // DropDownControl blocks until the dropdown closes, so CurrentType holds
                        // the final choice when it is read here, before the control is disposed.
                        return MyDropDownControl.CurrentType;
                    }
                }
            }
            return base.EditValue(context, provider, value);
        }
    }
}
