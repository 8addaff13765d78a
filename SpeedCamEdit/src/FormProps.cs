/*
 * Dialog for editing the properties of one speed camera. Init loads a copy of the camera into the
 * controls; for a new camera it loads the values last applied to a new camera, at the new
 * position. Every edit re-runs _Validate, which enables OK and Apply only when the position text
 * parses and the ID is not empty. OK and Apply both write the controls back into the copy and pass
 * it, with its index and cursor, to ActionChange.Execute. A picture box shows the bearing as a
 * needle on a dial, and clicking it sets the bearing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using GPSMapEdit;

namespace SpeedCamEdit {
  public class FormProps : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelID;
    private System.Windows.Forms.TextBox tbxID;
    private System.Windows.Forms.Label labelPosition;
    private System.Windows.Forms.TextBox tbxPosition;
    private System.Windows.Forms.Label labelType;
    private System.Windows.Forms.ComboBox cbxType;
    private System.Windows.Forms.Label labelSpeed;
    private System.Windows.Forms.NumericUpDown nudSpeed;
    private System.Windows.Forms.Label labelSpeedUnit;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Label labelDirType;
    private System.Windows.Forms.ComboBox cbxDirType;
    private System.Windows.Forms.NumericUpDown nudBearing;
    private System.Windows.Forms.Label labelBearing;
    private System.Windows.Forms.Label labelDegrees;
    private System.Windows.Forms.PictureBox pbBearing;
    private System.Windows.Forms.Button btnApply;

    /// <summary>
    /// Working copy of the camera; the object passed to Init is not modified by this form.
    /// </summary>
    private SpeedCam m_sc;
    private int m_nIdx;
    private ICursor m_pCursor;
    /// <summary>
    /// Set by any change of the position text; Apply parses the position only when this is set, so
    /// an untouched position keeps its exact coordinates.
    /// </summary>
    private bool m_bPositionChanged;
    private System.Windows.Forms.Label lblLine;
    private System.Windows.Forms.TextBox tbxLine;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label lblComment;
    private System.Windows.Forms.TextBox tbxComment;
    private bool m_bJustCreated;
    /// <summary>
    /// Values last applied to a newly created camera, reused as the starting values for the next
    /// new camera on this form.
    /// </summary>
    private SpeedCam m_scLastCreated;

    /// <summary>
    /// Maps between combo box index and type code, in both directions, filled by _AddType.
    /// </summary>
    private Dictionary<int,int> m_Type2Idx = new Dictionary<int,int>();
    private Dictionary<int,int> m_Idx2Type = new Dictionary<int,int>();

    protected override void
    Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    private void
    InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources =
        new System.ComponentModel.ComponentResourceManager(typeof(FormProps));
      this.labelID = new System.Windows.Forms.Label();
      this.tbxID = new System.Windows.Forms.TextBox();
      this.labelPosition = new System.Windows.Forms.Label();
      this.tbxPosition = new System.Windows.Forms.TextBox();
      this.labelType = new System.Windows.Forms.Label();
      this.cbxType = new System.Windows.Forms.ComboBox();
      this.labelSpeed = new System.Windows.Forms.Label();
      this.nudSpeed = new System.Windows.Forms.NumericUpDown();
      this.labelSpeedUnit = new System.Windows.Forms.Label();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.labelDirType = new System.Windows.Forms.Label();
      this.cbxDirType = new System.Windows.Forms.ComboBox();
      this.nudBearing = new System.Windows.Forms.NumericUpDown();
      this.labelBearing = new System.Windows.Forms.Label();
      this.labelDegrees = new System.Windows.Forms.Label();
      this.pbBearing = new System.Windows.Forms.PictureBox();
      this.btnApply = new System.Windows.Forms.Button();
      this.lblLine = new System.Windows.Forms.Label();
      this.tbxLine = new System.Windows.Forms.TextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.lblComment = new System.Windows.Forms.Label();
      this.tbxComment = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.nudSpeed)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudBearing)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbBearing)).BeginInit();
      this.SuspendLayout();
      // 
      // labelID
      // 
      resources.ApplyResources(this.labelID, "labelID");
      this.labelID.Name = "labelID";
      // 
      // tbxID
      // 
      resources.ApplyResources(this.tbxID, "tbxID");
      this.tbxID.Name = "tbxID";
      this.tbxID.TextChanged += new System.EventHandler(this.tbxID_TextChanged);
      this.tbxID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbxID_KeyPress);
      // 
      // labelPosition
      // 
      resources.ApplyResources(this.labelPosition, "labelPosition");
      this.labelPosition.Name = "labelPosition";
      // 
      // tbxPosition
      // 
      resources.ApplyResources(this.tbxPosition, "tbxPosition");
      this.tbxPosition.Name = "tbxPosition";
      this.tbxPosition.TextChanged += new System.EventHandler(this.tbxPosition_TextChanged);
      // 
      // labelType
      // 
      resources.ApplyResources(this.labelType, "labelType");
      this.labelType.Name = "labelType";
      // 
      // cbxType
      // 
      this.cbxType.DropDownHeight = 200;
      this.cbxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxType.FormattingEnabled = true;
      resources.ApplyResources(this.cbxType, "cbxType");
      this.cbxType.Name = "cbxType";
      this.cbxType.SelectedIndexChanged += new System.EventHandler(this.cbxType_SelectedIndexChanged);
      // 
      // labelSpeed
      // 
      resources.ApplyResources(this.labelSpeed, "labelSpeed");
      this.labelSpeed.Name = "labelSpeed";
      // 
      // nudSpeed
      // 
      this.nudSpeed.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
      resources.ApplyResources(this.nudSpeed, "nudSpeed");
      this.nudSpeed.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
      this.nudSpeed.Name = "nudSpeed";
      this.nudSpeed.ValueChanged += new System.EventHandler(this.nudSpeed_ValueChanged);
      // 
      // labelSpeedUnit
      // 
      resources.ApplyResources(this.labelSpeedUnit, "labelSpeedUnit");
      this.labelSpeedUnit.Name = "labelSpeedUnit";
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // labelDirType
      // 
      resources.ApplyResources(this.labelDirType, "labelDirType");
      this.labelDirType.Name = "labelDirType";
      // 
      // cbxDirType
      // 
      this.cbxDirType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxDirType.FormattingEnabled = true;
      resources.ApplyResources(this.cbxDirType, "cbxDirType");
      this.cbxDirType.Name = "cbxDirType";
      this.cbxDirType.SelectedIndexChanged += new System.EventHandler(this.cbxDirType_SelectedIndexChanged);
      // 
      // nudBearing
      // 
      this.nudBearing.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
      resources.ApplyResources(this.nudBearing, "nudBearing");
      this.nudBearing.Maximum = new decimal(new int[] {
            359,
            0,
            0,
            0});
      this.nudBearing.Name = "nudBearing";
      this.nudBearing.ValueChanged += new System.EventHandler(this.nudBearing_ValueChanged);
      // 
      // labelBearing
      // 
      resources.ApplyResources(this.labelBearing, "labelBearing");
      this.labelBearing.Name = "labelBearing";
      // 
      // labelDegrees
      // 
      resources.ApplyResources(this.labelDegrees, "labelDegrees");
      this.labelDegrees.Name = "labelDegrees";
      // 
      // pbBearing
      // 
      this.pbBearing.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this.pbBearing, "pbBearing");
      this.pbBearing.Name = "pbBearing";
      this.pbBearing.TabStop = false;
      this.pbBearing.Click += new System.EventHandler(this.pbBearing_Click);
      // 
      // btnApply
      // 
      resources.ApplyResources(this.btnApply, "btnApply");
      this.btnApply.Name = "btnApply";
      this.btnApply.UseVisualStyleBackColor = true;
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // lblLine
      // 
      resources.ApplyResources(this.lblLine, "lblLine");
      this.lblLine.Name = "lblLine";
      // 
      // tbxLine
      // 
      resources.ApplyResources(this.tbxLine, "tbxLine");
      this.tbxLine.Name = "tbxLine";
      this.tbxLine.ReadOnly = true;
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // lblComment
      // 
      resources.ApplyResources(this.lblComment, "lblComment");
      this.lblComment.Name = "lblComment";
      // 
      // tbxComment
      // 
      resources.ApplyResources(this.tbxComment, "tbxComment");
      this.tbxComment.Name = "tbxComment";
      this.tbxComment.TextChanged += new System.EventHandler(this.tbxComment_TextChanged);
      // 
      // FormProps
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.tbxComment);
      this.Controls.Add(this.lblComment);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.tbxLine);
      this.Controls.Add(this.lblLine);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.pbBearing);
      this.Controls.Add(this.labelDegrees);
      this.Controls.Add(this.labelBearing);
      this.Controls.Add(this.nudBearing);
      this.Controls.Add(this.cbxDirType);
      this.Controls.Add(this.labelDirType);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.labelSpeedUnit);
      this.Controls.Add(this.nudSpeed);
      this.Controls.Add(this.labelSpeed);
      this.Controls.Add(this.cbxType);
      this.Controls.Add(this.labelType);
      this.Controls.Add(this.tbxPosition);
      this.Controls.Add(this.labelPosition);
      this.Controls.Add(this.tbxID);
      this.Controls.Add(this.labelID);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormProps";
      this.ShowInTaskbar = false;
      this.Shown += new System.EventHandler(this.FormProps_Shown);
      ((System.ComponentModel.ISupportInitialize)(this.nudSpeed)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudBearing)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbBearing)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    void
    _AddType(int _nType, String _strType) {
      // The new entry's index is the item count before Add, so both maps are filled before the
      // item is appended; the first call maps type 1 to index 0.
      m_Idx2Type[cbxType.Items.Count]     = _nType;
      m_Type2Idx[_nType]                  = cbxType.Items.Count;
      cbxType.Items.Add(_nType + " - " + _strType);
    }


    int
    _Type2Idx(int _nType) {
      // Type codes not in the list are added on demand with the unknown label so any stored type
      // can be selected; after the constructor's eleven entries, type 7 becomes index 11.
      if (!m_Type2Idx.ContainsKey(_nType)) {
        _AddType(_nType, Properties.Resources.strTypeUnknown);
      }

      return m_Type2Idx[_nType];
    }


    public
    FormProps() {
      InitializeComponent();

      _AddType(1,     Properties.Resources.strType001);
      _AddType(2,     Properties.Resources.strType002);
      _AddType(3,     Properties.Resources.strType003);
      _AddType(4,     Properties.Resources.strType004);
      _AddType(5,     Properties.Resources.strType005);
      _AddType(101,   Properties.Resources.strType101);
      _AddType(102,   Properties.Resources.strType102);
      _AddType(103,   Properties.Resources.strType103);
      _AddType(104,   Properties.Resources.strType104);
      _AddType(105,   Properties.Resources.strType105);
      _AddType(106,   Properties.Resources.strType106);

      // Items are added in order, so the selected index is the stored direction type 0, 1 or 2.
      this.cbxDirType.Items.Add(Properties.Resources.strDirType0);
      this.cbxDirType.Items.Add(Properties.Resources.strDirType1);
      this.cbxDirType.Items.Add(Properties.Resources.strDirType2);
    }


    public void
    Init(int _nIdx, SpeedCam _sc, ICursor _pCursor, bool _bJustCreated) {
      // A new camera starts from the last applied new-camera values, or from type 1 and speed 60
      // the first time, and takes only its position from _sc.
      if (_bJustCreated) {
        if (m_scLastCreated == null) {
          m_scLastCreated         = new SpeedCam();
          m_scLastCreated.nType   = 1;
          m_scLastCreated.speed   = 60;
        }
        m_scLastCreated.x = _sc.x;
        m_scLastCreated.y = _sc.y;
      }

      m_nIdx                           = _nIdx;
      m_sc                             = new SpeedCam(_bJustCreated ? m_scLastCreated : _sc);
      m_pCursor                        = _pCursor;

      m_bJustCreated                   = _bJustCreated;

      tbxPosition.Text                 =
        FormMain.Current.PositionToString(m_sc.y, m_sc.x);
      // Rounds half up by adding 0.5 and truncating, then caps at the control maximum of 200: 57.6
      // gives 58, and 250 gives 200.
      nudSpeed.Value                   =
        System.Math.Min((int)(m_sc.speed + 0.5), nudSpeed.Maximum);
      cbxType.SelectedIndex            = _Type2Idx(m_sc.nType);
      // Out-of-range direction types and bearings fall back to 0 so the controls accept them.
      cbxDirType.SelectedIndex         = (m_sc.nDirType     < 0 ||
                                          m_sc.nDirType     > 2)
                                         ? 0 : m_sc.nDirType;
      nudBearing.Value                 = (m_sc.nBearing     < 0 ||
                                          m_sc.nBearing     > 359)
                                         ? 0 : m_sc.nBearing;
      tbxLine.Text                     = m_sc.nLine == -1
                                          ? "-" : m_sc.nLine.ToString();
      tbxID.Text                       = m_sc.nIdx.ToString();
      tbxComment.Text                  = m_sc.strComment;

      // These run after the control values are set because setting those values can fire the
      // change handlers, which would enable the buttons and mark the position as changed; an
      // existing camera needs an edit before OK or Apply is enabled.
      btnOK.Enabled                    = _bJustCreated;
      btnApply.Enabled                 = false;
      nudBearing.Enabled               = cbxDirType.SelectedIndex != 0;
      m_bPositionChanged               = false;

      UpdateBearing();
    }


    private void
    btnApply_Click(object sender, EventArgs e) {
      Apply();
    }
    

    private void
    btnOK_Click(object sender, EventArgs e) {
      Apply();
    }


    private void
    Apply() {
      try {
        // Int32.Parse throws on an ID too large for an int, such as 99999999999; the catch below
        // shows the message.
        m_sc.nIdx                      = Int32.Parse(tbxID.Text);
        m_sc.strComment                = tbxComment.Text;
        m_sc.nType                     = m_Idx2Type[cbxType.SelectedIndex];
        m_sc.speed                     = (double)nudSpeed.Value;
        m_sc.nDirType                  = cbxDirType.SelectedIndex;
        m_sc.nBearing                  = (int)nudBearing.Value;
        if (m_bPositionChanged) {
          FormMain.Current.StringToPosition(tbxPosition.Text, out m_sc.y, out m_sc.x);
        }

        if (m_bJustCreated) {
          m_scLastCreated = new SpeedCam(m_sc);
        }

        ActionChange.Execute(m_nIdx, m_sc, m_pCursor);
      }
      catch (Exception ex) {
        MessageBox.Show(ex.Message);
        DialogResult = DialogResult.None; // A failed OK does not report OK, as nothing was applied.
      }
    }


    private void
    tbxID_TextChanged(object sender, EventArgs e) {
      _Validate();
    }


    private void
    tbxComment_TextChanged(object sender, EventArgs e) {
      _Validate();
    }


    private void
    cbxType_SelectedIndexChanged(object sender, EventArgs e) {
      _Validate();
    }


    private void
    nudSpeed_ValueChanged(object sender, EventArgs e) {
      _Validate();
    }

    
    private void
    cbxDirType_SelectedIndexChanged(object sender, EventArgs e) {
      _Validate();
      UpdateBearing();
    }


    private void
    nudBearing_ValueChanged(object sender, EventArgs e) {
      _Validate();
      UpdateBearing();
    }


    private void
    tbxPosition_TextChanged(object sender, EventArgs e) {
      _Validate();

      m_bPositionChanged = true;
    }


    private void
    tbxID_KeyPress(object sender, KeyPressEventArgs e) {
      int n = 0;
      // Discards every key that int.TryParse does not accept as a single character, except
      // backspace (code 8), so only digits and backspace reach the box.
      e.Handled = !int.TryParse(e.KeyChar.ToString(), out n) &&
                  e.KeyChar != 8 && ((e.KeyChar != '.') || (e.KeyChar.ToString() == "."));
    }
 
 
    private void
    _Validate() {
      double            x, y;

      // OK and Apply are enabled only when the position text parses and the ID is not empty.
      btnApply.Enabled      =
      btnOK.Enabled         =
        FormMain.Current.StringToPosition(tbxPosition.Text, out y, out x) &&
        !(tbxID.Text == "");
      nudBearing.Enabled  = cbxDirType.SelectedIndex != 0;
    }


    private void
    UpdateBearing() {
      int               width, height;
      int               centerX, centerY;
      int               radiusX, radiusY;
      double            angle;
      Image             bmp;
      Graphics          gfx;
      Pen               pen;
      Brush             brush;

      width             = pbBearing.ClientRectangle.Width;
      height            = pbBearing.ClientRectangle.Height;

      centerX           = width / 2;
      centerY           = height / 2;

      // The radius leaves a 10 pixel margin; a box 100 pixels wide gets a circle of radius 40
      // centred at 50.
      radiusX           = width / 2 - 10;
      radiusY           = radiusX;

      // Turns the compass bearing, clockwise from north, into a math angle counterclockwise from
      // the x axis: bearing 0 gives 90° and points up, and bearing 90 gives 0° and points right.
      angle             = ((double)(90 - nudBearing.Value)) * Math.PI / 180.0;

      bmp               = new Bitmap(width, height);
      gfx               = Graphics.FromImage(bmp);
      pen               = new Pen(Color.Black);
      brush             = new SolidBrush(Color.White);

      gfx.FillEllipse(brush, centerX - radiusX,
                      centerY - radiusY, radiusX * 2 + 1, radiusY * 2 + 1);
      
      gfx.DrawEllipse(pen, centerX - radiusX,
                      centerY - radiusY, radiusX * 2 + 1, radiusY * 2 + 1);
      if (cbxDirType.SelectedIndex != 0) {
        // The needle stops 3 pixels short of the rim; the sine is negated because screen y grows
        // downwards.
        gfx.DrawLine(pen, centerX, centerY,
                     centerX + (int)(Math.Floor(( (radiusX - 3) * Math.Cos(angle))        + 0.5)), 
                     centerX + (int)(Math.Floor((-(radiusY - 3) * Math.Sin(angle))        + 0.5)));
      }
      // Direction type 2 also draws the opposite needle, rotated by pi; type 0 draws no needle.
      if (cbxDirType.SelectedIndex == 2) {
          gfx.DrawLine(pen, centerX, centerY,
                     centerX + (int)(Math.Floor(( (radiusX - 3) * Math.Cos(angle + Math.PI)) + 0.5)), 
                     centerX + (int)(Math.Floor((-(radiusY - 3) * Math.Sin(angle + Math.PI)) + 0.5)));
      }
      gfx.Dispose();
      pen.Dispose();
      brush.Dispose();

      // The previous bitmap is disposed before being replaced, so each redraw releases the old
      // image.
      if (pbBearing.Image != null) {
        pbBearing.Image.Dispose();
      }
      pbBearing.Image = bmp;
    }


    private void
    pbBearing_Click(object _sender, EventArgs _e) {
      MouseEventArgs    e       = (MouseEventArgs)_e;

      int               width, height;
      int               centerX, centerY;

      width             = pbBearing.ClientRectangle.Width;
      height            = pbBearing.ClientRectangle.Height;

      centerX           = width / 2;
      centerY           = height / 2;

      if (cbxDirType.SelectedIndex != 0) {
        // Atan2 of the x offset over the negated y offset gives the compass angle clockwise from
        // up: a click right of centre gives 90, below gives 180, and left gives -90, which the
        // wrap turns into 270. After rounding the result stays within 0 to 359.
        int iRes = (int)(Math.Floor(Math.Atan2(e.X - centerX, -(e.Y - centerY)) * 180.0 / Math.PI + 0.5));
        if (iRes < 0) iRes += 360;

        nudBearing.Value                              = iRes;

        UpdateBearing();
        _Validate();
      }
    }


    private void FormProps_Shown(object sender, EventArgs e) {
      cbxType.Focus();
    }
  }
}
