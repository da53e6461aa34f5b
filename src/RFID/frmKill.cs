/*
 * A dialog that sends a kill command for the tag named in the Tag box, which the constructor fills
 * in, using the typed password, and shows the reader's result code under the button.
 */
using NRfidApi;

namespace RFID
{
	/// <summary>
	/// Kills a tag with its kill password. An empty Tag box kills the first tag that answers.
	/// </summary>
	public class frmKill : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTag;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnKill;
		private System.Windows.Forms.Label lblResult;

		public frmKill( string tag )
		{
			InitializeComponent();
			txtTag.Text = tag;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnKill = new System.Windows.Forms.Button();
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
			this.label2.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point( 59, 29 );
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size( 176, 23 );
			this.txtPassword.TabIndex = 1;
			// 
			// btnKill
			// 
			this.btnKill.Location = new System.Drawing.Point( 124, 56 );
			this.btnKill.Name = "btnKill";
			this.btnKill.Size = new System.Drawing.Size( 113, 22 );
			this.btnKill.TabIndex = 2;
			this.btnKill.Text = "Kill";
			this.btnKill.Click += new System.EventHandler( this.btnKill_Click );
			// 
			// lblResult
			// 
			this.lblResult.Location = new System.Drawing.Point( 2, 82 );
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size( 234, 16 );
			// 
			// frmKill
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size( 238, 270 );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.txtTag );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.txtPassword );
			this.Controls.Add( this.btnKill );
			this.Controls.Add( this.lblResult );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmKill";
			this.Text = "Kill";
			this.ResumeLayout( false );

		}

		private void btnKill_Click(object sender, System.EventArgs e)
		{
			// With no open reader the click does nothing, and the result label keeps its old text.
			if ( Form1.rfid == null ) return;

			RFID_RESULT result = Form1.rfid.Kill( txtTag.Text, txtPassword.Text );

			lblResult.Text = "Kill : " + result.ToString();
		}
	}
}
