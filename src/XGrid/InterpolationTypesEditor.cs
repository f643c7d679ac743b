namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Windows.Forms.Design;


  /// <summary>
  /// Interpolation type editor for XGrid DropDown-Editors.
  /// </summary>
  public class InterpolationTypesEditor : UITypeEditor 
  {
    /// <summary>
    /// Register what kind of editor is used in XGrid for this property. Here it's simple the DropDown-Editor.
    /// </summary>
    /// <param name="context">Context to to find protperty.</param>
    /// <returns>Register that the UITypeEditor gives a necessary dropdown combobox.</returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    /// <summary>
    /// You can edit the value in XGrid.
    /// </summary>
    /// <param name="context">Context</param>
    /// <param name="provider">Service-provider</param>
    /// <param name="value">Value to edit.</param>
    /// <returns>Value to set.</returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Without an editor service, or with a value that is not InterpolationTypes, the base editor
      // handles the value unchanged.
      IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

      if (editorService != null)
      {
        if (value is InterpolationTypes)
        {
          using (InterpolationTypesUC dropDownControl = new InterpolationTypesUC((InterpolationTypes)value, editorService))
          {
            // DropDownControl blocks until the dropdown closes, so CurrentType holds the user's
            // choice here.
            editorService.DropDownControl(dropDownControl);
            return dropDownControl.CurrentType;
          }
        }
      }

      return base.EditValue(context, provider, value);
    }
  }
}
