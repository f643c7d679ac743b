// Stand-in for the torneTec.Visualization property-grid framework: the attributes, interfaces
// and the restricted enum editor that the library's data classes use, written from their callers.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.Visualization
{
    /// <summary>Help topic id of a property.</summary>
    public class HelpIDAttribute : Attribute
    {
        public HelpIDAttribute(int helpId) { HelpId = helpId; }
        public int HelpId { get; private set; }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>Position of a property within its category.</summary>
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int order) { Order = order; }
        public int Order { get; private set; }
    }

    /// <summary>Unit shown beside a value.</summary>
    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit) { Unit = unit; }
        public string Unit { get; private set; }
    }

    /// <summary>Format string of a shown value.</summary>
    public class StringFormatAttribute : Attribute
    {
        public StringFormatAttribute(string format) { Format = format; }
        public string Format { get; private set; }
    }

    /// <summary>Range an edited value must lie in.</summary>
    public class RangeCheckAttribute : Attribute
    {
        public RangeCheckAttribute(double min, double max) { Min = min; Max = max; }
        public double Min { get; private set; }
        public double Max { get; private set; }
    }

    /// <summary>The property is shown only while another property has the given value.</summary>
    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, object value) { PropertyName = propertyName; Value = value; }
        public string PropertyName { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>Default width of a table cell.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class TableCellDefaultWidthAttribute : Attribute
    {
        public TableCellDefaultWidthAttribute(int width) { Width = width; }
        public int Width { get; private set; }
    }

    /// <summary>The property starts expanded.</summary>
    public class ExpandedAttribute : Attribute
    {
        public ExpandedAttribute(bool expanded) { Expanded = expanded; }
        public bool Expanded { get; private set; }
    }

    public enum ActionButtonType
    {
        Button
    }

    /// <summary>The property is shown as a button that sets it.</summary>
    public class ActionButtonAttribute : Attribute
    {
        public ActionButtonAttribute(string key, ActionButtonType type) { Key = key; Type = type; }
        public string Key { get; private set; }
        public ActionButtonType Type { get; private set; }
        public string Description { get; set; }
    }

    /// <summary>Reads the text stored under a key in the resources of an assembly.</summary>
    internal static class ResourceLookup
    {
        public static string GetString(string key, string resourceBaseName, string assemblyName)
        {
            var manager = new ResourceManager(resourceBaseName, Assembly.Load(assemblyName));
            return manager.GetString(key) ?? key;
        }
    }

    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string m_Key, m_BaseName, m_AssemblyName;
        private string m_Text;

        public LocalizableDisplayNameAttribute(string displayNameKey, string resourceBaseName, string resourceSetName)
        {
            m_Key = displayNameKey; m_BaseName = resourceBaseName; m_AssemblyName = resourceSetName;
        }

        public override string DisplayName
        {
            get { return m_Text ?? (m_Text = ResourceLookup.GetString(m_Key, m_BaseName, m_AssemblyName)); }
        }
    }

    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string m_Key, m_BaseName, m_AssemblyName;
        private string m_Text;

        public LocalizableDescriptionAttribute(string descriptionKey, string resourceBaseName, string resourceSetName)
        {
            m_Key = descriptionKey; m_BaseName = resourceBaseName; m_AssemblyName = resourceSetName;
        }

        public override string Description
        {
            get { return m_Text ?? (m_Text = ResourceLookup.GetString(m_Key, m_BaseName, m_AssemblyName)); }
        }
    }

    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        private readonly string m_BaseName, m_AssemblyName;

        public LocalizableCategoryAttribute(string categoryKey, string resourceBaseName, string resourceSetName) : base(categoryKey)
        {
            m_BaseName = resourceBaseName; m_AssemblyName = resourceSetName;
        }

        protected override string GetLocalizedString(string value)
        {
            return ResourceLookup.GetString(value, m_BaseName, m_AssemblyName);
        }
    }

    public delegate void ObjectChangedEventHandler(object sender, EventArgs e);

    /// <summary>An object that tells when it or one of its parts changed.</summary>
    public interface INotifyObjectChanged
    {
        event ObjectChangedEventHandler ObjectChanged;
    }

    public class ActiveStateChangedEventArgs : EventArgs
    {
        public ActiveStateChangedEventArgs(bool isActive) { IsActive = isActive; }
        public bool IsActive { get; private set; }
    }

    public delegate void ActiveStateChangedEventHandler(object sender, ActiveStateChangedEventArgs e);

    /// <summary>An item that can be switched active and inactive.</summary>
    public interface IActivatable
    {
        event ActiveStateChangedEventHandler ActiveStateChanged;
        bool IsActive { get; set; }
        bool IsActiveStateAccessible { get; }
    }

    /// <summary>A list that the grid shows as a table.</summary>
    public interface IPropertyGridBaseList
    {
        int Count { get; }
        object Item(int index);
        Type ListItemType { get; }
    }

    /// <summary>An object that allows only some values of an enum property.</summary>
    public interface IRestrictEnumeration
    {
        bool IsValidEnumValue(string PropertyName, Type EnumType, object EnumValue);
    }

    /// <summary>
    /// Drop-down editor that lists only the enum values the edited object allows
    /// through <see cref="IRestrictEnumeration"/>.
    /// </summary>
    public class RestrictedEnumUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (context == null || context.PropertyDescriptor == null || service == null)
            {
                return value;
            }

            var restriction = context.Instance as IRestrictEnumeration;
            Type enumType = context.PropertyDescriptor.PropertyType;
            var list = new ListBox { BorderStyle = BorderStyle.None };
            foreach (object enumValue in Enum.GetValues(enumType))
            {
                if (restriction == null || restriction.IsValidEnumValue(context.PropertyDescriptor.Name, enumType, enumValue))
                {
                    list.Items.Add(enumValue);
                }
            }

            list.SelectedItem = value;
            list.Click += (sender, e) => service.CloseDropDown();
            service.DropDownControl(list);
            return list.SelectedItem ?? value;
        }
    }
}
