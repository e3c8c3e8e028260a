/*
 * Draws the control's Text over whatever its parent has painted beneath it, without painting a
 * background of its own. The Opaque style and the transparent extended window style leave the
 * parent's pixels in place. So each change to what is drawn first invalidates the parent's area
 * under the control, then the control itself, letting the parent repaint before the text goes on
 * top. UpdateHorizontalAlignment and UpdateTextBounds turn TextAlignment into the StringFormat
 * alignment and the rectangle that OnPaint draws into. Both must run again when text, font, size
 * or alignment changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

public class BlockOverlay : Control
{
    #region Constructor
    public BlockOverlay()
    {
        InitializeControl();
        // The format starts with no option flags and takes the language of the current UI culture;
        // its Alignment is set later from TextAlignment, and Dispose releases it.
        stringFormat = new StringFormat(0, System.Globalization.CultureInfo.CurrentUICulture.LCID);

        // Opaque stops the framework from erasing a background, so nothing covers the parent's
        // drawing; ResizeRedraw repaints on every size change.
        SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();

            // The format is created in the constructor and held only by this control, so it is
            // released here.
            stringFormat.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
    #region Variables

    private StringFormat stringFormat;
    private ContentAlignment textAlignment = ContentAlignment.TopLeft;
    /// <summary>
    /// Rectangle that OnPaint lays the text into; UpdateTextBounds rebuilds it from the measured
    /// text height.
    /// </summary>
    private Rectangle textBounds = new Rectangle(0, 0, 0, 0);
    private Container components = null;
    /// <summary>
    /// Used in place of ForeColor while the control is disabled.
    /// </summary>
    private Color disabledTextColor = SystemColors.GrayText;

    #endregion
    #region Persistence

    /// <summary>
    /// Alignment of the transparent text within the control.
    /// </summary>
    public ContentAlignment TextAlignment
    {
        get { return this.textAlignment; }
        set
        {
            this.textAlignment = value;
            this.UpdateHorizontalAlignment();
            this.UpdateTextBounds();

            // The parent is invalidated first so its content under the control is repainted;
            // otherwise text drawn at the old alignment would stay visible beneath the new one.
            this.InvalidateParentRegion();
            this.Invalidate();
        }
    }

    #endregion  

    private void InitializeControl()
    {
        this.SuspendLayout();
        this.BackColor = SystemColors.Control;
        ResumeLayout(false);
    }

    /// Calculate the horizontal alignment of a transparent text.
    private void UpdateHorizontalAlignment()
    {
        // Only the column part of the alignment is used here; the row part reaches the drawing
        // through textBounds.
        switch (this.textAlignment)
        {
            case ContentAlignment.TopLeft :
            case ContentAlignment.MiddleLeft :
            case ContentAlignment.BottomLeft :
                this.stringFormat.Alignment = StringAlignment.Near;
                break;
            case ContentAlignment.TopCenter :
            case ContentAlignment.MiddleCenter :
            case ContentAlignment.BottomCenter :
                this.stringFormat.Alignment = StringAlignment.Center;
                break;

            case ContentAlignment.TopRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.BottomRight:
                this.stringFormat.Alignment = StringAlignment.Far;
                break;
        }
    }

    /// <summary>
    /// Calculate the vertical position of a transparent text.
    /// </summary>
    private void UpdateTextBounds()
    {
        using (Graphics g = this.CreateGraphics())
        {
            // The client width is passed as the wrap width, so a long text wraps and the measured
            // height grows to cover several lines.
            SizeF size = g.MeasureString(this.Text, this.Font, this.ClientRectangle.Width);

            switch (this.textAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    this.textBounds = new Rectangle(0, 0, this.ClientRectangle.Width, (int)size.Height);
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    // Centers a band of text height vertically: client height 100 and text height
                    // 20 give y = (100 - 20) / 2 = 40. If the text is taller than the client area,
                    // y goes negative and the band overflows both edges.
                    this.textBounds = new Rectangle(0, (this.ClientRectangle.Height - (int)size.Height) / 2,
                                            this.ClientRectangle.Width, (int)size.Height);
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    // Bottom alignment puts the band's top at client height minus text height, for
                    // example 100 - 20 = 80.
                    this.textBounds = new Rectangle(0, this.ClientRectangle.Height - (int)size.Height,
                                            this.ClientRectangle.Width, (int)size.Height);
                    break;
            }
        }
    }

    /// <summary>
    /// The area of the background control which opposes in a transparent control.
    /// </summary>
    public virtual void InvalidateParentRegion()
    {
        if (this.Parent == null)
            return;

        // Location is in the parent's coordinates, so this rectangle is exactly the parent area
        // the control covers; passing true also invalidates the parent's children there.
        Rectangle rangeControls = new Rectangle(this.Location, this.Size);

        this.Parent.Invalidate(rangeControls, true);
    }
    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            // With this style the window does not hide what is painted under it, and since Opaque
            // suppresses the background, only the drawn text covers the parent.
            cp.ExStyle |= 32;   // WS_EX_TRANSPARENT       
            return cp;
        }
    }
    protected override void InitLayout()
    {
        base.InitLayout();
        this.UpdateHorizontalAlignment();
        this.UpdateTextBounds();
        // Subscribes to the parent's Paint so the control repaints after the parent's first paint;
        // Parent_Paint then removes itself.
        this.Parent.Paint += new PaintEventHandler(Parent_Paint);
    }
    protected override void OnResize(EventArgs e)
    {
        base.OnResize (e);
        this.UpdateTextBounds();

    }
    protected override void OnPaint(PaintEventArgs e)
    {
        Color color = this.ForeColor;
        if (!this.Enabled)
            color = this.disabledTextColor;

        // A disabled control draws with disabledTextColor; the brush is disposed after each paint.
        using (SolidBrush brush = new SolidBrush(color))
            e.Graphics.DrawString(this.Text, this.Font, brush, this.textBounds, this.stringFormat);
    }
    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged (e);

        this.InvalidateParentRegion();
        this.Invalidate();
    }
    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged (e);

        this.UpdateTextBounds();
        this.InvalidateParentRegion();
        this.Invalidate();
    }
    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged (e);
        this.InvalidateParentRegion();
        this.Invalidate();
    }
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged (e);

        this.UpdateHorizontalAlignment();
        this.UpdateTextBounds();

        this.InvalidateParentRegion();
        this.Invalidate();
    }
    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);

        this.UpdateHorizontalAlignment();
        this.UpdateTextBounds();

        this.InvalidateParentRegion();
        this.Invalidate();
    }
    protected override void OnLocationChanged(EventArgs e)
    {
        base.OnLocationChanged(e);

        this.InvalidateParentRegion();
        this.Invalidate();
    }

    private void Parent_Paint(object sender, PaintEventArgs e)
    {
        this.Invalidate();
        // Removing a new delegate with the same target and method detaches the handler, so this
        // repaint happens only for the first parent paint after layout.
        this.Parent.Paint -= new PaintEventHandler(this.Parent_Paint);
    }
}
