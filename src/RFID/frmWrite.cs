namespace RFID
{
	public class frmWrite : System.Windows.Forms.Form
	{
		public frmWrite( string tag )
		{
		}
	}
}
