namespace RFID
{
	public class frmLock : System.Windows.Forms.Form
	{
		public frmLock( string tag )
		{
		}
	}
}
