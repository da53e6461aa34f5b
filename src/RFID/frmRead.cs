namespace RFID
{
	public class frmRead : System.Windows.Forms.Form
	{
		public frmRead( string tag )
		{
		}
	}
}
