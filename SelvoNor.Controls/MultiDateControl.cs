/*
 * A date picker that can switch into a multi-edit layout, where a check box decides whether a date
 * applies at all. Most public properties pass straight through to the inner DateTimePicker. With
 * MultiEdit on, the check box is shown. When it is checked, the picker sits 20 pixels to the right
 * beside a captionless box; when unchecked, the picker is hidden and the box shows its original
 * caption. The MultiEdit setter, the check box handler and OnSizeChanged each redo this layout,
 * and ValueChanged is raised for both date and check box changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace SelvoNor.Controls
{
    /// <exclude/>
    [Designer(typeof(MultiDateControlDesigner))]
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Value")]
    public class MultiDateControl : UserControl
    {
        /// <summary>
        /// Starts false, so the picker fills the control and the check box stays hidden until
        /// MultiEdit is set.
        /// </summary>
        private bool multiEdit;
        /// <summary>
        /// Restored whenever multi-edit shows the box unchecked, because the checked layout clears
        /// the caption.
        /// </summary>
        private string originalCheckBoxCaption;
        private IContainer components;
        private DateTimePicker dtpDateControl;
        private DoubleBufferedCheckbox chkCheckBox;

        public MultiDateControl()
        {
            multiEdit = false;
            this.InitializeComponent();
            // Must follow InitializeComponent, because the caption is only set by ApplyResources
            // there.
            originalCheckBoxCaption = chkCheckBox.Text;
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            chkCheckBox.Visible = false;
        }

        [Category("Behavior")]
        [DefaultValue(true)]
        public bool Checked
        {
            get
            {
                return dtpDateControl.Checked;
            }
            set
            {
                dtpDateControl.Checked = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(DateTimePickerFormat.Long)]
        public DateTimePickerFormat Format
        {
            get
            {
                return dtpDateControl.Format;
            }
            set
            {
                dtpDateControl.Format = value;
            }
        }

        [Category("Behavior")]
        public DateTime MinDate
        {
            get
            {
                return dtpDateControl.MinDate;
            }
            set
            {
                dtpDateControl.MinDate = value;
            }
        }

        [Category("Behavior")]
        public DateTime MaxDate
        {
            get
            {
                return dtpDateControl.MaxDate;
            }
            set
            {
                dtpDateControl.MaxDate = value;
            }
        }

        [Category("Behavior")]
        public DateTime Value
        {
            get
            {
                return dtpDateControl.Value;
            }
            set
            {
                dtpDateControl.Value = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool ShowCheckBox
        {
            get
            {
                return dtpDateControl.ShowCheckBox;
            }
            set
            {
                dtpDateControl.ShowCheckBox = value;
            }
        }

        internal CheckBox CheckBox
        {
            get
            {
                return chkCheckBox;
            }
        }

        /// <summary>
        /// Not serialized by the designer. Setting it raises CheckedChanged, which redoes the
        /// layout in multi-edit and raises ValueChanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MultiEditValueIsSet
        {
            get
            {
                return chkCheckBox.Checked;
            }
            set
            {
                chkCheckBox.Checked = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool MultiEdit
        {
            get
            {
                return multiEdit;
            }
            set
            {
                // Only a real change redoes the layout; setting the same value again leaves
                // positions and visibility alone.
                if (value != multiEdit)
                {
                    multiEdit = value;
                    if (value)
                    {
                        if (MultiEditValueIsSet)
                        {
                            dtpDateControl.Visible = true;
                            // The left 20 pixels are left for the check box. For a control 200
                            // wide, the picker spans x 20 to 200 and is 180 wide.
                            dtpDateControl.Location = new Point(20, 0);
                            dtpDateControl.Size = new Size(Width - 20, Height);
                            chkCheckBox.Text = string.Empty;
                        }
                        else
                        {
                            dtpDateControl.Visible = false;
                            chkCheckBox.Text = originalCheckBoxCaption;
                        }
                        chkCheckBox.Visible = true;
                    }
                    else
                    {
                        // Leaving multi-edit restores the full-size picker whatever the check box
                        // state.
                        dtpDateControl.Location = new Point(0, 0);
                        dtpDateControl.Size = new Size(Width, Height);
                        dtpDateControl.Visible = true;
                        chkCheckBox.Visible = false;
                    }
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the picker width in step with the active layout. Outside the checked
            // multi-edit layout, the picker is sized to the full control even while hidden, and
            // the check box's visibility is reset to match multiEdit.
            if (MultiEditValueIsSet && multiEdit)
            {
                dtpDateControl.Size = new Size(Width - 20, Height);
            }
            else
            {
                chkCheckBox.Visible = multiEdit;
                dtpDateControl.Size = new Size(Width, Height);
            }
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            // Moving the control outside multi-edit re-hides the check box.
            if (!multiEdit)
            {
                chkCheckBox.Visible = false;
            }
        }

        private void chkCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Same layout as the MultiEdit setter, plus focus on the picker so a date can be
            // entered right after ticking the box. Outside multi-edit the layout is left alone,
            // but ValueChanged is still raised below.
            if (multiEdit && MultiEditValueIsSet)
            {
                dtpDateControl.Visible = true;
                dtpDateControl.Location = new Point(20, 0);
                dtpDateControl.Size = new Size(Width - 20, Height);
                chkCheckBox.Text = string.Empty;
                dtpDateControl.Focus();
            }
            else if (multiEdit)
            {
                dtpDateControl.Visible = false;
                chkCheckBox.Text = originalCheckBoxCaption;
            }
            OnValueChanged();
        }

        protected virtual void OnValueChanged()
        {
            // Both inner change handlers route here, so a subscriber cannot tell from the event
            // alone whether the date or the check box changed.
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        private void dtpDateControl_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        public event EventHandler ValueChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MultiDateControl));
            this.dtpDateControl = new System.Windows.Forms.DateTimePicker();
            this.chkCheckBox = new DoubleBufferedCheckbox();
            this.SuspendLayout();
            // 
            // dtpDateControl
            // 
            resources.ApplyResources(this.dtpDateControl, "dtpDateControl");
            this.dtpDateControl.Name = "dtpDateControl";
            this.dtpDateControl.ValueChanged += new System.EventHandler(this.dtpDateControl_ValueChanged);
            // 
            // chkCheckBox
            // 
            resources.ApplyResources(this.chkCheckBox, "chkCheckBox");
            this.chkCheckBox.Name = "chkCheckBox";
            this.chkCheckBox.UseVisualStyleBackColor = true;
            this.chkCheckBox.CheckedChanged += new System.EventHandler(this.chkCheckBox_CheckedChanged);
            // 
            // MultiDateControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkCheckBox);
            this.Controls.Add(this.dtpDateControl);
            this.Name = "MultiDateControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <exclude/>
        private class MultiDateControlDesigner : ControlDesigner
        {
            public MultiDateControlDesigner()
            {
            }
            /// <summary>
            /// Starts from the base lines and appends the check box's baseline, shifted by the
            /// check box's Top into this control's coordinates. For a check box baseline at offset
            /// 13 and a Top of 2, the added line sits at 15. If the control is not a
            /// MultiDateControl, or no usable ControlDesigner exists, the base lines are returned
            /// unchanged.
            /// </summary>
            public override IList SnapLines
            {
                get
                {
                    IList snapLines = base.SnapLines;
                    MultiDateControl multiDateControl = Control as MultiDateControl;
                    if (multiDateControl == null)
                    {
                        return snapLines;
                    }
                    IDesigner componentDesigner = TypeDescriptor.CreateDesigner(multiDateControl.CheckBox, typeof(IDesigner));
                    if (componentDesigner == null)
                    {
                        return snapLines;
                    }
                    // The temporary designer exists only to read the check box's snap lines. The
                    // finally block disposes it on every path out, including the early return.
                    componentDesigner.Initialize(multiDateControl.CheckBox);
                    try
                    {
                        ControlDesigner controlDesigner = componentDesigner as ControlDesigner;
                        if (controlDesigner == null)
                        {
                            return snapLines;
                        }
                        foreach (SnapLine snapLine in controlDesigner.SnapLines)
                        {
                            if (snapLine.SnapLineType == SnapLineType.Baseline)
                            {
                                snapLines.Add(new SnapLine(SnapLineType.Baseline, snapLine.Offset + multiDateControl.CheckBox.Top, snapLine.Filter, snapLine.Priority));
                                // Only the first baseline found is copied.
                                break;
                            }
                        }
                    }
                    finally
                    {
                        if (componentDesigner != null)
                        {
                            componentDesigner.Dispose();
                        }
                    }
                    return snapLines;
                }
            }
        }
    }
}
