/*
 * EzMessage is a fixed-size modal dialog that shows a caption, a read-only multi-line message, an
 * icon and one or two buttons. Each constructor only stores its arguments and builds the controls;
 * OnLoad applies the stored caption, message, button layout, icon and focus order when the form
 * loads. The buttons set DialogResult and close the form, and pressing C while it is open copies
 * the message to the clipboard. DBDataGrid is a DataGridView with double buffering switched on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SyvoTo
{
	// ///////////////////////////////////////////////////////////////////////
	//
	// Better Message Box
	//

	public class EzMessage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private BorderPanel bdrPanel;
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.TextBox txbMsg;
        private PictureBox picType;

        /// <summary>
        /// When true, OnLoad moves the mouse pointer to the centre of the button placed first in
        /// tab order.
        /// </summary>
        private bool _smartMouse;
        /// <summary>
        /// Only matters for MessageType.Confirmation: false puts Cancel/No first in tab order, true
        /// keeps OK/Yes first.
        /// </summary>
        private bool _defYes;
		private string _caption;
		private string _message;
		private ButtonType _bType;
		private MessageType _mType;

		// ///////////////////////////////////////////////////////////////////////
		//
		// Constructors
		//

		public EzMessage(bool smartMouse, string caption, string message, bool error)
		{
            _smartMouse = smartMouse;
			_defYes		= false;
			_caption	= caption;
			_message	= message;
			_bType		= ButtonType.Ok;

			// The error flag picks only the icon; this constructor always shows a single OK
			// button.
			if (error)
				_mType = MessageType.Error;
			else
				_mType = MessageType.Information;

			InitializeComponent();
		}

		public EzMessage(bool smartMouse, string caption, string message)
		{
            _smartMouse = smartMouse;
			_defYes		= false;
			_caption	= caption;
			_message	= message;
			_bType		= ButtonType.Ok;
			_mType		= MessageType.Information;

			InitializeComponent();
		}

		public EzMessage(bool smartMouse, string caption, string message, ButtonType bType, MessageType mType)
		{
            _smartMouse = smartMouse;
			_defYes		= false;
			_caption	= caption;
			_message	= message;
			_bType		= bType;
			_mType		= mType;

			InitializeComponent();
		}

        /// <summary>
        /// The only constructor that sets _defYes; the others leave it false.
        /// </summary>
        public EzMessage(bool smartMouse, string caption, string message, ButtonType bType, MessageType mType, bool defYes)
        {
            _smartMouse = smartMouse;
            _defYes = defYes;
            _caption = caption;
            _message = message;
            _bType = bType;
            _mType = mType;

            InitializeComponent();
        }

		// ///////////////////////////////////////////////////////////////////////
		//
		// Form Events
		//

		private void OnLoad(object sender, EventArgs e)
		{
			this.Text = _caption;
			txbMsg.Text = _message;

			switch (_bType)
			{
				// OK alone is centred using the form width and also becomes the CancelButton, so
				// Escape closes the dialog with DialogResult.OK.
				case ButtonType.Ok:
					btnCancel.Visible = false;
					btnOK.Left = (this.Width - btnOK.Width) / 2;
					this.CancelButton = btnOK;
					btnOK.Text = "OK";
					break;

				case ButtonType.OkCancel:
					btnOK.Text = "OK";
					btnCancel.Text = "Cancel";
					break;

				// Yes/No only relabels the two buttons, so Yes returns DialogResult.OK and No
				// returns DialogResult.Cancel.
				case ButtonType.YesNo:
					btnOK.Text = "Yes";
					btnCancel.Text = "No";
					break;
			}

			// Indexes 0, 1 and 2 match the image keys Information, Question and Error set when the
			// controls are built.
			switch (_mType)
			{
				case MessageType.Information:
					picType.Image = imageList.Images[0];
					break;

				case MessageType.Confirmation:
					picType.Image = imageList.Images[1];
					break;

				case MessageType.Error:
					picType.Image = imageList.Images[2];
					break;
			}

            if (_defYes == false && _mType == MessageType.Confirmation)
            {
                btnCancel.TabIndex = 0;
                btnOK.TabIndex = 1;

                // Button locations are relative to the form's client area, so PointToScreen
                // converts the button centre to screen coordinates before moving the pointer.
                if (_smartMouse) Cursor.Position = PointToScreen(new Point(
                   btnCancel.Location.X + (btnCancel.Width / 2),
                   btnCancel.Location.Y + (btnCancel.Height / 2)));
            }
            else
            {
                btnCancel.TabIndex = 1;
                btnOK.TabIndex = 0;

                if (_smartMouse) Cursor.Position = PointToScreen(new Point(
                    btnOK.Location.X + (btnOK.Width / 2),
                    btnOK.Location.Y + (btnOK.Height / 2)));
            }
		}

		private void OnOK(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void OnCancel(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// KeyPreview is on, so the form receives this even while a button has focus; modifier
			// keys are not checked, so Ctrl+C also copies.
			if (e.KeyCode == Keys.C)
			{
				Clipboard.SetText(_message);
			}
		}

		// ///////////////////////////////////////////////////////////////////////
		//
		// Utility Routines
		//

		protected override void Dispose( bool disposing )
		{
			// components owns the image list, so disposing it releases the icons.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// ///////////////////////////////////////////////////////////////////////
		//
		// Form design
		//

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EzMessage));

			// Form
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.bdrPanel = new BorderPanel();
			this.txbMsg = new System.Windows.Forms.TextBox();
			this.picType = new System.Windows.Forms.PictureBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);

			this.bdrPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picType)).BeginInit();
			this.SuspendLayout();

			// ---------------

            this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(8, 176);
			this.btnOK.Name = "btnOkYes";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.OnOK);

			// ---------------

			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(313, 176);
			this.btnCancel.Name = "btnCancelNo";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnCancel);

			// ---------------

			this.bdrPanel.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.bdrPanel.BorderSide = System.Windows.Forms.Border3DSide.All;
			this.bdrPanel.Controls.Add(this.txbMsg);
			this.bdrPanel.Controls.Add(this.picType);
			this.bdrPanel.Location = new System.Drawing.Point(8, 8);
			this.bdrPanel.Name = "bdrPanel";
			this.bdrPanel.Size = new System.Drawing.Size(380, 163);
			this.bdrPanel.TabIndex = 2;

			// ---------------

            this.txbMsg.BackColor = System.Drawing.SystemColors.Control;
            this.txbMsg.BorderStyle = BorderStyle.None;
			this.txbMsg.Location = new System.Drawing.Point(57, 3);
            this.txbMsg.Multiline = true;
			this.txbMsg.Name = "MsgText";
			this.txbMsg.ReadOnly = true;
            this.txbMsg.ShortcutsEnabled = false;
			this.txbMsg.Size = new System.Drawing.Size(315, 155);
            this.txbMsg.TabIndex = 6;
            this.txbMsg.TabStop = false;

			// ---------------

			this.picType.Location = new System.Drawing.Point(3, 3);
			this.picType.Name = "picType";
			this.picType.Size = new System.Drawing.Size(48, 48);
			this.picType.TabIndex = 5;
			this.picType.TabStop = false;

			// ---------------

			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Information.png");
			this.imageList.Images.SetKeyName(1, "Question.png");
			this.imageList.Images.SetKeyName(2, "Error.png");
			this.imageList.Images.SetKeyName(3, "Information2.png");
			this.imageList.Images.SetKeyName(4, "802bits.ico");

			// ---------------

			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(396, 204);
			this.Controls.Add(this.bdrPanel);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EzMessage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EzMessage";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.OnLoad);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.bdrPanel.ResumeLayout(false);
			this.bdrPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picType)).EndInit();
			this.ResumeLayout(false);
		}

		// ///////////////////////////////////////////////////////////////////////
		//
		// Public Classes
		//

        public enum ButtonType 
        { 
            Ok,
            YesNo,
            OkCancel
        }

        public enum MessageType 
        { 
            Information,
            Error,
            /// <summary>
            /// Confirmation shows the Question icon and is the only type affected by _defYes.
            /// </summary>
            Confirmation
        }
    }

    /// <summary>
    /// Setting the protected DoubleBuffered property makes the grid paint through an off-screen
    /// buffer, which reduces flicker on redraw.
    /// </summary>
    public class DBDataGrid : System.Windows.Forms.DataGridView
    {
        public DBDataGrid()
        {
            this.DoubleBuffered = true;
        }
    }
}
