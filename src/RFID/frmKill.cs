namespace RFID
{
	public class frmKill : System.Windows.Forms.Form
	{
		public frmKill( string tag )
		{
		}
	}
}
