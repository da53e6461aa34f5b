/*
 * A dialog that sets the lock state of one memory bank of a tag. The constructor fills the Tag box
 * and lists the bank and action names. The Lock button passes the two selections and the password
 * to the reader and shows the result code it returns.
 */
using System;
using NRfidApi;

namespace RFID
{
	/// <summary>
	/// Locks or unlocks a tag's memory bank with the access password. An empty Tag box locks the
	/// first tag that answers.
	/// </summary>
	public class frmLock : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTag;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbxBank;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbxAction;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnLock;
		private System.Windows.Forms.Label lblResult;

		public frmLock( string tag )
		{
			InitializeComponent();
			txtTag.Text = tag;
			// Enum.GetNames lists names in value order, and these enums count up from 0, so each
			// item's index equals its enum value. btnLock_Click relies on this when it casts
			// SelectedIndex back to the enum.
			cbxBank.Items.AddRange( Enum.GetNames( typeof( MEMORY_BANK ) ) );
			cbxBank.SelectedIndex = (int)MEMORY_BANK.EPC;
			cbxAction.Items.AddRange( Enum.GetNames( typeof( LOCK_TYPE ) ) );
			cbxAction.SelectedIndex = (int)LOCK_TYPE.LOCK;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbxBank = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cbxAction = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnLock = new System.Windows.Forms.Button();
			this.lblResult = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point( 2, 6 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 55, 16 );
			this.label1.Text = "Tag";
			// 
			// txtTag
			// 
			this.txtTag.Location = new System.Drawing.Point( 59, 3 );
			this.txtTag.Name = "txtTag";
			this.txtTag.Size = new System.Drawing.Size( 176, 23 );
			this.txtTag.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point( 2, 32 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 55, 16 );
			this.label2.Text = "Bank";
			// 
			// cbxBank
			// 
			this.cbxBank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxBank.Location = new System.Drawing.Point( 59, 29 );
			this.cbxBank.Name = "cbxBank";
			this.cbxBank.Size = new System.Drawing.Size( 176, 23 );
			this.cbxBank.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point( 2, 58 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 55, 16 );
			this.label3.Text = "Action";
			// 
			// cbxAction
			// 
			this.cbxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxAction.Location = new System.Drawing.Point( 59, 55 );
			this.cbxAction.Name = "cbxAction";
			this.cbxAction.Size = new System.Drawing.Size( 176, 23 );
			this.cbxAction.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point( 2, 84 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 55, 16 );
			this.label4.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point( 59, 81 );
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size( 176, 23 );
			this.txtPassword.TabIndex = 3;
			// 
			// btnLock
			// 
			this.btnLock.Location = new System.Drawing.Point( 124, 108 );
			this.btnLock.Name = "btnLock";
			this.btnLock.Size = new System.Drawing.Size( 113, 22 );
			this.btnLock.TabIndex = 4;
			this.btnLock.Text = "Lock";
			this.btnLock.Click += new System.EventHandler( this.btnLock_Click );
			// 
			// lblResult
			// 
			this.lblResult.Location = new System.Drawing.Point( 2, 134 );
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size( 234, 16 );
			// 
			// frmLock
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size( 238, 270 );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.txtTag );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.cbxBank );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.cbxAction );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this.txtPassword );
			this.Controls.Add( this.btnLock );
			this.Controls.Add( this.lblResult );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLock";
			this.Text = "Lock";
			this.ResumeLayout( false );

		}

		private void btnLock_Click(object sender, System.EventArgs e)
		{
			if ( Form1.rfid == null ) return;

			RFID_RESULT result = Form1.rfid.Lock( txtTag.Text, (MEMORY_BANK)cbxBank.SelectedIndex,
				(LOCK_TYPE)cbxAction.SelectedIndex, txtPassword.Text );

			lblResult.Text = "Lock : " + result.ToString();
		}
	}
}
