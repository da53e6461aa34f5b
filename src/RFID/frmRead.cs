/*
 * A dialog that reads a run of words from one bank of a tag and shows them as hex text. The
 * constructor fills the Tag box and the bank list. The Read button passes the bank, offset, word
 * count and password to the reader, then cuts the reply at its terminator.
 */
using System;
using NRfidApi;

namespace RFID
{
	/// <summary>
	/// Reads words of a tag's memory bank. An empty Tag box reads the first tag that answers.
	/// </summary>
	public class frmRead : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTag;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbxBank;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown nudOffset;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown nudCount;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.Label lblResult;
		private System.Windows.Forms.TextBox txtData;

		public frmRead( string tag )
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
			this.nudCount = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnRead = new System.Windows.Forms.Button();
			this.lblResult = new System.Windows.Forms.Label();
			this.txtData = new System.Windows.Forms.TextBox();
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
			this.label4.Location = new System.Drawing.Point( 121, 58 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 55, 16 );
			this.label4.Text = "Count";
			// 
			// nudCount
			// 
			this.nudCount.Location = new System.Drawing.Point( 177, 55 );
			this.nudCount.Maximum = new decimal(new int[] {
															   32,
															   0,
															   0,
															   0});
			this.nudCount.Minimum = new decimal(new int[] {
															   1,
															   0,
															   0,
															   0});
			this.nudCount.Name = "nudCount";
			this.nudCount.Size = new System.Drawing.Size( 58, 24 );
			this.nudCount.TabIndex = 3;
			this.nudCount.Value = new decimal(new int[] {
															   2,
															   0,
															   0,
															   0});
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point( 2, 84 );
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size( 55, 16 );
			this.label5.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point( 59, 81 );
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size( 176, 23 );
			this.txtPassword.TabIndex = 4;
			// 
			// btnRead
			// 
			this.btnRead.Location = new System.Drawing.Point( 124, 108 );
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new System.Drawing.Size( 113, 22 );
			this.btnRead.TabIndex = 5;
			this.btnRead.Text = "Read";
			this.btnRead.Click += new System.EventHandler( this.btnRead_Click );
			// 
			// lblResult
			// 
			this.lblResult.Location = new System.Drawing.Point( 2, 134 );
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size( 234, 16 );
			// 
			// txtData
			// 
			this.txtData.Location = new System.Drawing.Point( 2, 153 );
			this.txtData.Multiline = true;
			this.txtData.Name = "txtData";
			this.txtData.ReadOnly = true;
			this.txtData.Size = new System.Drawing.Size( 234, 113 );
			this.txtData.TabIndex = 6;
			// 
			// frmRead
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
			this.Controls.Add( this.nudCount );
			this.Controls.Add( this.label5 );
			this.Controls.Add( this.txtPassword );
			this.Controls.Add( this.btnRead );
			this.Controls.Add( this.lblResult );
			this.Controls.Add( this.txtData );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmRead";
			this.Text = "Read";
			this.ResumeLayout( false );

		}

		private void btnRead_Click(object sender, System.EventArgs e)
		{
			if ( Form1.rfid == null ) return;

			// ReadMemory fills the buffer in place; the data ends at the first '\0'.
			string buffer = new string( '\0', 1024 );
			// Offset and count are in words of four hex digits, so offset 1 with count 2 returns
			// hex digits 4 to 11 of the bank. nudCount's limit of 32 words keeps the reply at 128
			// digits, well inside the 1024-char buffer.
			RFID_RESULT result = Form1.rfid.ReadMemory( txtTag.Text, (MEMORY_BANK)cbxBank.SelectedIndex,
				(uint)nudOffset.Value, (uint)nudCount.Value, txtPassword.Text, buffer );

			// A failed read may leave no terminator in the buffer, and IndexOf would then return
			// -1 and make Substring throw.
			txtData.Text = ( result == RFID_RESULT.SUCCESS ) ? buffer.Substring( 0, buffer.IndexOf( '\0' ) ) : string.Empty;
			lblResult.Text = "Read : " + result.ToString();
		}
	}
}
