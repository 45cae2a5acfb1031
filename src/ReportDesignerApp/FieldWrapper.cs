/*
 * Wraps report Field objects so the property grid shows only the properties that suit each kind of
 * field. Create inspects a field's settings in a fixed order and returns the first matching
 * wrapper, or the Field itself when nothing matches. Every wrapper property reads and writes the
 * wrapped Field directly and keeps no values of its own. FieldBounds and FieldMargins group four
 * related numbers into expandable sub-objects. A few setters ignore their "off" value, so a
 * wrapped field keeps the trait that gave it its wrapper type.
 */
using System.ComponentModel;
using C1.C1Report;
using C1.C1Report.Design;
using System.Drawing.Design;
using System.Drawing;



namespace ReportDesignerApp
{
    #region Non-serializing wrappers for fields

	public class FieldWrapper 
	{
		#region ** ctor
		protected Field _field;
		/// <summary>
		/// Holds a reference to the caller's Field; edits through the wrapper change that field
		/// immediately.
		/// </summary>
		public FieldWrapper(Field field)
		{
			this._field = field;
		}
		/// <summary>
		/// The order of tests decides the type. For example, a field with a subreport and non-empty
		/// text becomes a SubreportField, and a calculated field with a picture becomes a
		/// BoundImageField. Some wrapper constructors also change the field, such as setting
		/// Calculated or RTF.
		/// </summary>
		public static object Create(Field field)
		{
			// special flags
			if (field.Subreport != null)
				return new SubreportField(field);
			// The RTF check comes before the checkbox, barcode and text tests, so an RTF field
			// never becomes a CheckBoxField or CalculatedField.
			if (field.RTF)
				return new RtfField(field);

			// different field types
			if (field.CheckBox != CheckBoxEnum.Disable)
				return new CheckBoxField(field);
			// These constructors run through CalculatedField, so wrapping a checkbox or barcode
			// field sets its Calculated flag to true.
			if (field.BarCode != BarCodeEnum.None)
				return new BarCodeField(field);
			if (field.Picture != null)
				return field.Calculated 
					? new BoundImageField(field)
					: (object)new UnboundImageField(field);
			// A line needs both a border and a slant. A bordered field with no slant and no text
			// falls through to BoxField instead.
			if (field.BorderStyle != BorderStyleEnum.None && field.LineSlant != LineSlantEnum.None)
				return new LineField(field);
			// Null or empty text does not count as text, so such a field continues to the box and
			// page-break tests.
			if (field.Text != null && field.Text.Length > 0)
				return field.Calculated 
					? new CalculatedField(field)
					: (object)new LabelField(field);
			// A transparent field with no border and no page break reaches the end and is returned
			// unwrapped.
			if (field.BorderStyle != BorderStyleEnum.None || field.BackColor != Color.Transparent)
				return new BoxField(field);
			if (field.ForcePageBreak != ForcePageBreakEnum.None)
				return new PageBreakField(field);
			return field;
		}
		/// <summary>
		/// Every element must be a Field; the cast throws InvalidCastException for anything else.
		/// The result has the same length and order as the input.
		/// </summary>
		public static object[] Create(object[] selection)
		{
			object[] f = new object[selection.Length];
			for (int i = 0; i < f.Length; i++)
			{
				f[i] = Create((Field)selection[i]);
			}
			return f;
		}
		/// <summary>
		/// Lets a wrapper be passed wherever a Field is expected, giving back the same field
		/// instance it wraps.
		/// </summary>
		public static implicit operator Field(FieldWrapper wrapper)
		{
			return wrapper._field;
		}
		#endregion

		#region ** Common properties
		[Browsable(false)]
		public C1.C1Report.C1Report ParentReport
		{
			get { return this._field.ParentReport; }
		}
        
		[Category("Design"), MergableProperty(false), DefaultValue(null)]
		[ParenthesizePropertyName(true)]
		public string Name
		{
			get { return this._field.Name; }
			set { this._field.Name = value; }
		}
		[Category("Design"), DefaultValue(true)]
		public bool Visible
		{
			get { return this._field.Visible; }
			set { this._field.Visible = value; }
		}
		[Category("Design")]
		[DefaultValue(null), TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get { return this._field.Tag; }
			set { this._field.Tag = value; }
		}
		/// <summary>
		/// Created on first access and cached; it reads live values from the field, so the cache
		/// never holds stale numbers.
		/// </summary>
		FieldBounds _bounds;
		[Category("Layout")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public FieldBounds Bounds
		{
			get
			{
				if (_bounds == null)
					_bounds = new FieldBounds(_field);
				return _bounds;
			}
		}
		[Category("Layout")]
		[DefaultValue(ForcePageBreakEnum.None)]
		public ForcePageBreakEnum ForcePageBreak
		{
			get { return this._field.ForcePageBreak; }
			set { this._field.ForcePageBreak = value; }
		}
		#endregion
	}
	/// <summary>
	/// Exposes only the common properties; Create uses it for fields whose sole trait is a forced
	/// page break.
	/// </summary>
	public class PageBreakField : FieldWrapper
	{
		public PageBreakField(Field field)
			: base(field)
		{
		}
	}
	/// <summary>
	/// Base for every wrapper that has a border, adding anchor and border settings to the common
	/// properties.
	/// </summary>
	public abstract class AreaField : FieldWrapper
	{
		public AreaField(Field field) : base(field)
		{
		}

		[Category("Layout")]
		[DefaultValue(AnchorEnum.None)]
		public AnchorEnum Anchor
		{
			get { return this._field.Anchor; }
			set { this._field.Anchor = value; }
		}
		[Category("Border")]
		[DefaultValue(BorderStyleEnum.None)]
		public BorderStyleEnum BorderStyle
		{
			get { return this._field.BorderStyle; }
			set { this._field.BorderStyle = value; }
		}
		[Category("Border")]
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double LineWidth
		{
			get { return this._field.LineWidth; }
			set { this._field.LineWidth = value; }
		}
		[Category("Border")]
		[DefaultValue(typeof(Color), "Black")]
		public Color BorderColor
		{
			get { return this._field.BorderColor; }
			set { this._field.BorderColor = value; }
		}
	}
	/// <summary>
	/// Adds growth and background settings for fields that occupy a filled area.
	/// </summary>
	public abstract class SolidAreaField : AreaField
	{
		public SolidAreaField(Field field) : base(field)
		{
		}

		[Category("Layout")]
		[DefaultValue(false)]
		public virtual bool CanGrow
		{
			get { return this._field.CanGrow; }
			set { this._field.CanGrow = value; }
		}
		[Category("Layout")]
		[DefaultValue(false)]
		public virtual bool CanShrink
		{
			get { return this._field.CanShrink; }
			set { this._field.CanShrink = value; }
		}
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		public virtual Color BackColor
		{
			get { return this._field.BackColor; }
			set { this._field.BackColor = value; }
		}
	}
	/// <summary>
	/// Derives from AreaField rather than SolidAreaField, so boxes show BackColor but not CanGrow
	/// or CanShrink.
	/// </summary>
	public class BoxField : AreaField
	{
		public BoxField(Field field) : base(field)
		{
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		public virtual Color BackColor
		{
			get { return this._field.BackColor; }
			set { this._field.BackColor = value; }
		}
	}
	public class LineField : AreaField
	{
		public LineField(Field field) : base(field)
		{
		}

		[Category("Border")]
		[DefaultValue(LineSlantEnum.None)]
		public LineSlantEnum LineSlant
		{
			get { return this._field.LineSlant; }
			set
			{
				// Ignoring None means a line wrapper always keeps a slant, so Create keeps
				// classifying the field as a line.
				if (value != LineSlantEnum.None)
					this._field.LineSlant = value;
				// the designer currently does not support
				// the LineSlant property (for the lack of
				// better UI), so we need to avoid setting
				// it when deserializing...
			}
		}
	}
	/// <summary>
	/// Differs from UnboundImageField only in the picture editor attached to Picture; Create picks
	/// between them by the Calculated flag.
	/// </summary>
	public class BoundImageField : SolidAreaField
	{
		public BoundImageField(Field field) : base(field)
		{
		}

		[Category("Appearance")]
		[Editor(typeof(PictureHolderEditor), typeof(UITypeEditor))]
		[DefaultValue(null)]
		public object Picture
		{
			get { return this._field.Picture; }
			set { this._field.Picture = value; }
		}
		[Category("Appearance")]
		[Editor(typeof(PictureAlignEditor), typeof(UITypeEditor))]
		[DefaultValue(PictureAlignEnum.Default)]
		public PictureAlignEnum PictureAlign
		{
			get { return this._field.PictureAlign; }
			set { this._field.PictureAlign = value; }
		}
		[Category("Appearance")]
		[DefaultValue(PictureScaleEnum.Default)]
		public PictureScaleEnum PictureScale
		{
			get { return this._field.PictureScale; }
			set { this._field.PictureScale = value; }
		}
	}

	public class UnboundImageField : SolidAreaField
	{
		public UnboundImageField(Field field) : base(field)
		{
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		[Editor(typeof(ImageEditor), typeof(UITypeEditor))]
		public object Picture
		{
			get { return this._field.Picture; }
			set { this._field.Picture = value; }
		}
		[Category("Appearance")]
		[Editor(typeof(PictureAlignEditor), typeof(UITypeEditor))]
		[DefaultValue(PictureAlignEnum.Default)]
		public PictureAlignEnum PictureAlign
		{
			get { return this._field.PictureAlign; }
			set { this._field.PictureAlign = value; }
		}
		[Category("Appearance")]
		[DefaultValue(PictureScaleEnum.Default)]
		public PictureScaleEnum PictureScale
		{
			get { return this._field.PictureScale; }
			set { this._field.PictureScale = value; }
		}
	}
	public class SubreportField : SolidAreaField
	{
		/// <summary>
		/// Wrapping a subreport field forces Calculated to true on the underlying Field.
		/// </summary>
		public SubreportField(Field field) : base(field)
		{
			this._field.Calculated = true;
		}

		[Category("Subreport")]
		[DefaultValue(null)]
		[Description("Gets or sets the subreport to render into the field.")]
		[TypeConverter(typeof(SubreportFieldConverter))]
		public C1.C1Report.C1Report Subreport
		{
			get { return this._field.Subreport; }
			set { this._field.Subreport = value; }
		}
		[Category("Subreport")]
		[DefaultValue(null)]
		[Description("Gets or sets a filter expression used to link fields in the main and subreports.")]
		[Editor(typeof(TextFieldEditor), typeof(UITypeEditor))]
		public string Text
		{
			// For this wrapper the field's Text holds the link filter, not displayed text.
			get { return this._field.Text; }
			set { this._field.Text = value; }
		}
	}
	public class LabelField : SolidAreaField
	{
		public LabelField(Field field) : base(field)
		{
		}

		[Category("Layout")]
		[DefaultValue(false)]
		public virtual bool KeepTogether
		{
			get { return this._field.KeepTogether; }
			set { this._field.KeepTogether = value; }
		}
		[Category("Data")]
		[DefaultValue(false)]
		public virtual bool Calculated
		{
			get { return this._field.Calculated; }
			set { this._field.Calculated = value; }
		}
		[Category("Appearance")]
		[DefaultValue(null)]
		public virtual string Text
		{
			get { return this._field.Text; }
			set { this._field.Text = value; }
		}
		[Category("Appearance")]
		public virtual C1.C1Report.Util.FontHolder Font
		{
			get { return this._field.Font; }
			set { this._field.Font = value; }
		}
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		public Color ForeColor
		{
			get { return this._field.ForeColor; }
			set { this._field.ForeColor = value; }
		}
		[Category("Appearance")]
		[DefaultValue(true)]
		public virtual bool WordWrap
		{
			get { return this._field.WordWrap; }
			set { this._field.WordWrap = value; }
		}
		[Category("Appearance")]
		[DefaultValue(TextDirectionEnum.Horizontal)]
		public virtual TextDirectionEnum TextDirection
		{
			get { return this._field.TextDirection; }
			set { this._field.TextDirection = value; }
		}
		[Category("Appearance")]
		[DefaultValue(FieldAlignEnum.Default)]
		[Editor(typeof(TextAlignEditor), typeof(UITypeEditor))]
		public FieldAlignEnum Align
		{
			get { return this._field.Align; }
			set { this._field.Align = value; }
		}
		FieldMargins _margins;
		[Category("Appearance")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public FieldMargins Margins
		{
			get 
			{
				if (_margins == null)
					_margins = new FieldMargins(_field);
				return _margins; 
			}
		}
	}
	/// <summary>
	/// Every subclass constructor passes through here, so RTF, checkbox and barcode fields are all
	/// marked Calculated when wrapped.
	/// </summary>
	public class CalculatedField : LabelField
	{
		public CalculatedField(Field field) : base(field)
		{
			this._field.Calculated = true;
		}

		[Category("Data")]
		[DefaultValue(true)]
		public override bool Calculated
		{
			get { return this._field.Calculated; }
			set { this._field.Calculated = value; }
		}
		[Category("Data")]
		[DefaultValue(null)]
		[Editor(typeof(TextFieldEditor), typeof(UITypeEditor))]
		public override string Text
		{
			get { return this._field.Text; }
			set { this._field.Text = value; }
		}
		[Category("Appearance")]
		[DefaultValue(null)]
		[TypeConverter(typeof(FormatConverter))]
		public string Format
		{
			get { return this._field.Format; }
			set { this._field.Format = value; }
		}
	}
	public class RtfField : CalculatedField
	{
		/// <summary>
		/// The flag is already true when Create chooses this wrapper, so setting it again leaves
		/// such fields unchanged.
		/// </summary>
		public RtfField(Field field) : base(field)
		{
			this._field.RTF = true;
		}
		
		/// <summary>
		/// Hidden from the grid; reads always report Horizontal and writes are discarded, so
		/// direction cannot be set through this wrapper.
		/// </summary>
		[Browsable(false)]
		public override TextDirectionEnum TextDirection
		{
			get { return TextDirectionEnum.Horizontal; }
			set { }
		}
	}
	/// <summary>
	/// Hides the text-layout properties. Writes are discarded; Font still returns the field's real
	/// font, while the others return fixed values.
	/// </summary>
	public abstract class NoFontField : CalculatedField
	{
		public NoFontField(Field field) : base(field)
		{
		}

		[Browsable(false)]
		public override C1.C1Report.Util.FontHolder Font
		{
			set { }
			get { return this._field.Font; }
		}
		[Browsable(false)]
		public override bool WordWrap
		{
			set { }
			get { return false; }
		}
		[Browsable(false)]
		public override bool KeepTogether
		{
			set { }
			get { return false; }
		}
		[Browsable(false)]
		public override TextDirectionEnum TextDirection
		{
			set { }
			get { return TextDirectionEnum.Horizontal; }
		}
	}
	public class CheckBoxField : NoFontField
	{
		public CheckBoxField(Field field) : base(field)
		{
		}

		[Category("Appearance")]
		[DefaultValue(CheckBoxEnum.CheckBox)]
		public CheckBoxEnum CheckBox
		{
			get { return this._field.CheckBox; }
			set
			{
				// Ignoring Disable keeps the field a checkbox, so Create maps it back to
				// CheckBoxField.
				if (value != CheckBoxEnum.Disable)
					this._field.CheckBox = value;
				// the designer currently does not support
				// the setting of the CheckBox property
				// to Disable (programmatically)
				// (for the lack of better UI), so we need 
				// to avoid setting it when deserializing...
			}
		}
	}
	public class BarCodeField : NoFontField
	{
		public BarCodeField(Field field) : base(field)
		{
		}

		[Category("Appearance")]
		[DefaultValue(BarCodeEnum.None)]
		public BarCodeEnum BarCode
		{
			get { return this._field.BarCode; }
			set
			{
				// Ignoring None keeps the field a barcode, so Create maps it back to BarCodeField.
				if (value != BarCodeEnum.None)
					this._field.BarCode = value;
				// the designer currently does not support
				// the setting of the BarCode property
				// to None (programmatically)
				// (for the lack of better UI), so we need 
				// to avoid setting it when deserializing...
			}
		}
	}
    #endregion


	#region ** property wrappers

	/// <summary>
	/// Shows the field's four margins as one expandable grid entry; each member maps to the
	/// matching Margin property of the field.
	/// </summary>
	public class FieldMargins
	{
		private Field _field;
		public FieldMargins(Field field)
		{
			_field = field;
		}
		/// <summary>
		/// This text is the collapsed summary in the grid; for example, margins of 10, 20, 10 and
		/// 20 appear as "10, 20, 10, 20".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}, {3}", Left, Top, Right, Bottom);
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Left
		{
			get { return this._field.MarginLeft; }
			set { this._field.MarginLeft = value; }
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Top
		{
			get { return this._field.MarginTop; }
			set { this._field.MarginTop = value; }
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Right
		{
			get { return this._field.MarginRight; }
			set { this._field.MarginRight = value; }
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Bottom
		{
			get { return this._field.MarginBottom; }
			set { this._field.MarginBottom = value; }
		}
	}
	/// <summary>
	/// Shows position and size as one expandable entry; the summary lists left, top, width and
	/// height in that order.
	/// </summary>
	public class FieldBounds
	{
		private Field _field;
		public FieldBounds(Field field)
		{
			_field = field;
		}
		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}, {3}", Left, Top, Width, Height);
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Left
		{
			get { return this._field.Left; }
			set { this._field.Left = value; }
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Top
		{
			get { return this._field.Top; }
			set { this._field.Top = value; }
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Width
		{
			get { return this._field.Width; }
			set { this._field.Width = value; }
		}
		[DefaultValue(0d), TypeConverter(typeof(PageUnitConverter))]
		public double Height
		{
			get { return this._field.Height; }
			set { this._field.Height = value; }
		}
	}
	#endregion
}
