/*
 * Shows a color-picking form as a property-grid drop-down and paints a swatch of the current
 * color. EditValue gets the editor service from the provider and creates an instance of FormType
 * through its parameterless constructor. It pushes the incoming value into the form's "Color"
 * property and hosts the form in the drop-down. It reads the property back only when the form ends
 * with DialogResult.OK. The form's FormClosed handler ends the drop-down through the service that
 * EditValue stored in edSvc.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;

namespace C1.Design
{
	internal class ColorPickerUITypeEditor : UITypeEditor
	{
		private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;
		/// <summary>
		/// The type must produce a Form from a parameterless constructor; otherwise EditValue
		/// returns the value unchanged.
		/// </summary>
		private Type _formType = typeof(ColorPickerForm);

		public ColorPickerUITypeEditor() : base()
		{
		}
			
		public Type FormType
		{
			get { return _formType; } 
			set { _formType = value; }
		}
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{ 
			// Without a component instance there is nothing to edit, so the base style is used and
			// no drop-down button appears.
			if (context == null || context.Instance == null)
				return base.GetEditStyle (context);

			return UITypeEditorEditStyle.DropDown;
		}
		  
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{ 
			return true; 
		} 

		public override void PaintValue(PaintValueEventArgs e)
		{
			// The swatch fills the whole cell bounds that the grid supplies with the value's
			// color.
			Brush brush = new SolidBrush((Color)e.Value);
			Rectangle r = e.Bounds;
			e.Graphics.FillRectangle(brush, e.Bounds);
			brush.Dispose();
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null)
				return value;
			  
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return value;

			Form frm = Activator.CreateInstance(_formType) as Form;
			if (frm == null)
				return value;

			// A form must be non-top-level before it can be hosted as a child control inside the
			// drop-down.
			frm.TopLevel = false;
			frm.FormClosed += new FormClosedEventHandler(frm_FormClosed);

			// The color is exchanged by property name through TypeDescriptor, so any form with a
			// "Color" property works; without one the value passes through unchanged.
			PropertyDescriptor prop = TypeDescriptor.GetProperties(frm)["Color"];
			if (prop != null)
				prop.SetValue(frm, value);

			// DropDownControl blocks until CloseDropDown is called, which happens in
			// frm_FormClosed when the form closes itself.
			edSvc.DropDownControl(frm);

			if (frm.DialogResult == DialogResult.OK)
			{
				if (prop != null)
					value = prop.GetValue(frm);
				if (context != null && context.Instance != null)
					context.OnComponentChanged();
			}

			frm.Dispose();
			return value;
		}

		/// <summary>
		/// Uses the service stored by the most recent EditValue call.
		/// </summary>
		private void frm_FormClosed(object sender, FormClosedEventArgs e)
		{
			edSvc.CloseDropDown();
		}
	}
}
