/*
 * Progress bar that draws a centered text string on top of the native bar. After the base window
 * procedure handles each WM_PAINT message, the text is drawn in the overlay color through a new
 * Graphics, so it lands on top of what the system just painted. Setters for Value, Text and
 * TextVisible invalidate the control when the change would alter what is shown, which triggers a
 * paint and a redraw of the text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace WinForms.Controls
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Control has no separation of concerns issues since it is only responsible for its display.")]
    [Description("Control that extends the System.Windows.Forms.ProgressBar with the ability to overlay text.")]
    [DefaultProperty("TextVisible")]
    [DefaultEvent("TextVisibleChanged")]
    internal class TextProgressBar : ProgressBar
    {
        /// <summary>
        /// Windows paint message id; WndProc watches for it to redraw the overlay.
        /// </summary>
        private const int WM_PAINT = 0x000F;

        private Color overlayColor = Color.White;
        private bool textVisible;
        private String _text;
        /// <summary>
        /// Created once in the constructor and reused for every draw; it centers text on both axes.
        /// </summary>
        private StringFormat stringFormat;

        [Description("The Color that is used to draw the text over a filled section of the progress bar.")]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "White")]
        public Color OverlayColor
        {
            get
            {
                return overlayColor;
            }
            // The setter does not invalidate, so a new color shows on the next repaint from
            // another cause.
            set
            {
                if (overlayColor != value)
                {
                    overlayColor = value;
                }
            }
        }

        [Description("Indicates whether the text will be displayed on the progress bar.")]
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool TextVisible
        {
            get
            {
                return textVisible;
            }
            set
            {
                // Only repaint if the property changed.
                if (textVisible != value)
                {
                    textVisible = value;
                    // The event is raised before the repaint is requested.
                    OnTextVisibleChanged(EventArgs.Empty);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Hides ProgressBar.Value so that setting it can request a repaint; code holding a
        /// ProgressBar reference calls the base property and bypasses this logic.
        /// </summary>
        public new int Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Don't bother if the value is unchanged.
                if (base.Value != value)
                {
                    base.Value = value;

                    // Only repaint if the text is visible.
                    if (this.textVisible)
                    {
                        this.Invalidate();
                    }
                }
            }
        }

        [Description("The text that is displayed on the progress bar."), 
        Browsable(true), 
        Category("Appearance"), 
        DefaultValue("Text")]
        public override string Text
        {
            get
            {
                return _text;
            }
            // Stored in its own field rather than the base Text; unlike Value, it invalidates even
            // when the value is unchanged, but only while the text is visible.
            set
            {
                _text = value;
                if (textVisible) this.Invalidate();
            }
        }

        #region Constructors
        /// <summary>
        /// textVisible starts true, matching its DefaultValue attribute, and the text starts as
        /// "Text".
        /// </summary>
        public TextProgressBar()
            : base()
        {
            stringFormat = new StringFormat();

            textVisible = true;
            _text = "Text";

            // Center the text over the progress bar.
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
        }
        #endregion

        #region Event handlers
        [Description("Raised when the visibility of the text is changed.")]
        [Category("Property Changed")]
        public event EventHandler TextVisibleChanged;

        protected virtual void OnTextVisibleChanged(EventArgs e)
        {
            // Invokes the delegates.
            if (TextVisibleChanged != null)
            {
                TextVisibleChanged(this, e);
            }
        }

        #endregion Event handlers

        /// <summary>
        /// base.WndProc runs first so the native bar is fully painted before the text is drawn over
        /// it; nothing is drawn while the text is hidden.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // Apply the text if visible
            if (this.textVisible && m.Msg == WM_PAINT)
            {
                ShowText();
            }
        }

        /// <summary>
        /// Draws through CreateGraphics rather than a paint event; the rectangle is the whole
        /// client area, so with both alignments centered the string sits in the middle of the bar.
        /// </summary>
        private void ShowText()
        {
            // Draw the text on the progress bar without the background.
            using (var graphics = CreateGraphics())
            {
                using (var brush = new SolidBrush(this.overlayColor))
                {
                    graphics.DrawString(Text, this.Font, brush, (RectangleF)ClientRectangle, this.stringFormat);
                }
            }
        }
    }
}
