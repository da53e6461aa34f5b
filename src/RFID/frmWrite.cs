/*
 * A dialog that writes hex text into one bank of a tag from a word offset and shows the reader's
 * result code. The constructor fills the Tag box and the bank list, whose item index matches the
 * enum value.
 */
using System;
using NRfidApi;

namespace RFID
{
	/// <summary>
	/// Writes hex words into a tag's memory bank. An empty Tag box writes the first tag that answers.
	/// </summary>
	public class frmWrite : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTag;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbxBank;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown nudOffset;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtData;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnWrite;
		private System.Windows.Forms.Label lblResult;

		public frmWrite( string tag )
		{
			InitializeComponent();
			txtTag.Text = tag;
			cbxBank.Items.AddRange( Enum.GetNames( typeof( MEMORY_BANK ) ) );
			cbxBank.SelectedIndex = (int)MEMORY_BANK.EPC;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbxBank = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.nudOffset = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.txtData = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnWrite = new System.Windows.Forms.Button();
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
			this.label3.Text = "Offset";
			// 
			// nudOffset
			// 
			this.nudOffset.Location = new System.Drawing.Point( 59, 55 );
			this.nudOffset.Name = "nudOffset";
			this.nudOffset.Size = new System.Drawing.Size( 58, 24 );
			this.nudOffset.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point( 2, 84 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 55, 16 );
			this.label4.Text = "Data";
			// 
			// txtData
			// 
			this.txtData.Location = new System.Drawing.Point( 59, 81 );
			this.txtData.Name = "txtData";
			this.txtData.Size = new System.Drawing.Size( 176, 23 );
			this.txtData.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point( 2, 110 );
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size( 55, 16 );
			this.label5.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point( 59, 107 );
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size( 176, 23 );
			this.txtPassword.TabIndex = 4;
			// 
			// btnWrite
			// 
			this.btnWrite.Location = new System.Drawing.Point( 124, 134 );
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.Size = new System.Drawing.Size( 113, 22 );
			this.btnWrite.TabIndex = 5;
			this.btnWrite.Text = "Write";
			this.btnWrite.Click += new System.EventHandler( this.btnWrite_Click );
			// 
			// lblResult
			// 
			this.lblResult.Location = new System.Drawing.Point( 2, 160 );
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size( 234, 16 );
			// 
			// frmWrite
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size( 238, 270 );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.txtTag );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.cbxBank );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.nudOffset );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this.txtData );
			this.Controls.Add( this.label5 );
			this.Controls.Add( this.txtPassword );
			this.Controls.Add( this.btnWrite );
			this.Controls.Add( this.lblResult );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmWrite";
			this.Text = "Write";
			this.ResumeLayout( false );

		}

		private void btnWrite_Click(object sender, System.EventArgs e)
		{
			if ( Form1.rfid == null ) return;

			// Data must be whole words, a multiple of four hex digits. BEEFCAFE at offset 1
			// replaces hex digits 4 to 11, while BEEFCAF is refused as INVALID_PARAMETER.
			RFID_RESULT result = Form1.rfid.WriteMemory( txtTag.Text, (MEMORY_BANK)cbxBank.SelectedIndex,
				(uint)nudOffset.Value, txtData.Text, txtPassword.Text );

			lblResult.Text = "Write : " + result.ToString();
		}
	}
}
