/*
 * Tests how FieldWrapper.Create picks a wrapper type from a report Field's flags, where earlier
 * checks win when several flags are set. It also tests how wrappers guard and change the Field
 * they wrap. Each case sets two competing flags, so the expected type shows which check comes
 * first. Wrappers write through to the underlying Field, so the assertions read the Field itself.
 */
using System;
using System.Drawing;
using C1.C1Report;
using ReportDesignerApp;
using Xunit;

public class FieldWrapperTests
{
    /// <summary>
    /// Builds a field named f and lets the caller set flags on it before it is wrapped.
    /// </summary>
    static Field F(Action<Field> set)
    {
        Field f = new Field { Name = "f" };
        set(f);
        return f;
    }

    [Fact]
    public void Create_PicksTheFirstWrapperWhoseFlagsMatch()
    {
        Image img = new Bitmap(4, 4);
        // special flags first
        Assert.IsType<SubreportField>(FieldWrapper.Create(F(f => { f.Subreport = new C1Report(); f.RTF = true; f.CheckBox = CheckBoxEnum.CheckBox; })));
        Assert.IsType<RtfField>(FieldWrapper.Create(F(f => { f.RTF = true; f.CheckBox = CheckBoxEnum.CheckBox; })));
        // field types
        Assert.IsType<CheckBoxField>(FieldWrapper.Create(F(f => { f.CheckBox = CheckBoxEnum.CheckBox; f.BarCode = BarCodeEnum.Code39; })));
        Assert.IsType<BarCodeField>(FieldWrapper.Create(F(f => { f.BarCode = BarCodeEnum.Code39; f.Picture = img; })));
        // A picture with Calculated set counts as bound. Without Calculated it is unbound, even
        // when a border and slant that would otherwise make a line are also set.
        Assert.IsType<BoundImageField>(FieldWrapper.Create(F(f => { f.Picture = img; f.Calculated = true; })));
        Assert.IsType<UnboundImageField>(FieldWrapper.Create(F(f => { f.Picture = img; f.BorderStyle = BorderStyleEnum.Solid; f.LineSlant = LineSlantEnum.Up; })));
        // a bordered slanted field is a line even with text; a slant alone is not
        Assert.IsType<LineField>(FieldWrapper.Create(F(f => { f.BorderStyle = BorderStyleEnum.Solid; f.LineSlant = LineSlantEnum.Down; f.Text = "x"; })));
        Assert.IsType<LabelField>(FieldWrapper.Create(F(f => { f.LineSlant = LineSlantEnum.Down; f.Text = "x"; })));
        // text before box, box before page break
        Assert.IsType<CalculatedField>(FieldWrapper.Create(F(f => { f.Text = "1+1"; f.Calculated = true; })));
        Assert.IsType<LabelField>(FieldWrapper.Create(F(f => { f.Text = "x"; f.BorderStyle = BorderStyleEnum.Solid; })));
        Assert.IsType<BoxField>(FieldWrapper.Create(F(f => { f.BorderStyle = BorderStyleEnum.Solid; f.ForcePageBreak = ForcePageBreakEnum.Before; })));
        Assert.IsType<BoxField>(FieldWrapper.Create(F(f => { f.BackColor = Color.Red; })));
        Assert.IsType<PageBreakField>(FieldWrapper.Create(F(f => { f.ForcePageBreak = ForcePageBreakEnum.Before; })));
        // a plain field comes back unwrapped
        Field plain = F(f => { });
        // With no flag set, Create returns the Field itself rather than a wrapper.
        Assert.Same(plain, FieldWrapper.Create(plain));
    }

    [Fact]
    public void Setters_RefuseTheValueThatWouldUndoTheFieldsKind()
    {
        Field line = F(f => { f.BorderStyle = BorderStyleEnum.Solid; f.LineSlant = LineSlantEnum.Up; });
        LineField lw = (LineField)FieldWrapper.Create(line);
        // None would turn the line back into a plain field, so the setter ignores it. A different
        // slant is accepted.
        lw.LineSlant = LineSlantEnum.None;
        Assert.Equal(LineSlantEnum.Up, line.LineSlant);
        lw.LineSlant = LineSlantEnum.Down;
        Assert.Equal(LineSlantEnum.Down, line.LineSlant);

        Field check = F(f => f.CheckBox = CheckBoxEnum.CheckBox);
        ((CheckBoxField)FieldWrapper.Create(check)).CheckBox = CheckBoxEnum.Disable;
        Assert.Equal(CheckBoxEnum.CheckBox, check.CheckBox);

        Field bar = F(f => f.BarCode = BarCodeEnum.Code39);
        ((BarCodeField)FieldWrapper.Create(bar)).BarCode = BarCodeEnum.None;
        Assert.Equal(BarCodeEnum.Code39, bar.BarCode);
    }

    [Fact]
    public void Wrapping_ChangesTheFieldItself()
    {
        Field sub = F(f => f.Subreport = new C1Report());
        // Create is called only for its side effect: wrapping a subreport marks the Field as
        // Calculated.
        FieldWrapper.Create(sub);
        Assert.True(sub.Calculated);

        Field calc = F(f => f.Text = "1+1");
        new CalculatedField(calc);
        Assert.True(calc.Calculated);

        // This text has the shape of RTF. Constructing the wrapper sets both RTF and Calculated on
        // the Field.
        Field rtf = F(f => f.Text = "{\\rtf1 x}");
        new RtfField(rtf);
        Assert.True(rtf.RTF);
        Assert.True(rtf.Calculated);
    }
}
