// Stand-in for the outside report library's design-time editors and converters, which cannot be had;
// each hands on to the framework's own editor or converter where one does the work.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;

namespace C1.C1Report.Design
{
    /// <summary>Twips, shown and typed as numbers.</summary>
    public class PageUnitConverter : DoubleConverter
    {
    }

    /// <summary>Picks an image file.</summary>
    public class PictureHolderEditor : ImageEditor
    {
    }

    /// <summary>Picks an image file.</summary>
    public class ImageEditor : System.Drawing.Design.ImageEditor
    {
    }

    /// <summary>No editor of its own: the property grid shows the enum's drop-down.</summary>
    public class PictureAlignEditor : UITypeEditor
    {
    }

    /// <summary>No editor of its own: the property grid shows the enum's drop-down.</summary>
    public class TextAlignEditor : UITypeEditor
    {
    }

    /// <summary>Edits multi-line text.</summary>
    public class TextFieldEditor : UITypeEditor
    {
        private readonly UITypeEditor _editor = new MultilineStringEditor();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return _editor.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return _editor.EditValue(context, provider, value);
        }
    }

    /// <summary>Offers a few standard format strings; any other can be typed.</summary>
    public class FormatConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[] { "General Number", "Currency", "Fixed", "Percent", "Short Date", "Long Date", "#,##0.00" });
        }
    }

    /// <summary>A subreport shows as its name; a typed name becomes a new empty report of that name.</summary>
    public class SubreportFieldConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string name = value as string;
            if (name == null)
                return base.ConvertFrom(context, culture, value);
            return name.Trim().Length == 0 ? null : new C1Report { ReportName = name.Trim() };
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? "" : ((C1Report)value).ReportName;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
