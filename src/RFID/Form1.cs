/*
 * Runs a Windows Forms front end for a UHF RFID reader that counts how often each tag is read. The
 * constructor checks the hardware, powers on and opens the reader, and fills the settings controls
 * from it. It then registers rfidCallbackProc and starts a background worker blocked on
 * eventStartDequeue. Starting inventory sets isRunning and signals the event. The callback queues
 * tag strings into qTags, and the worker drains them into htTags and posts list updates to the UI
 * thread. A "Multi Read Stop" reply clears isRunning, so the worker finishes draining and
 * re-enables the buttons. Closing releases the reader first, then ends and joins the worker.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using _Native;
using NRfidApi;
using NSysSvcApi;
using System.Diagnostics;
using System.Threading;

namespace RFID
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.Button btnInventory;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button btnKill;
		private System.Windows.Forms.Button btnLock;
		private System.Windows.Forms.Button btnWrite;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.ComboBox cbxSession;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbxTarget;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbxPower;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown nudQValue;

		/// <summary>
		/// Also used by Program as the window title it searches for to detect a running instance.
		/// </summary>
		public const string title = "RFID Example";
        public const int ACCESS_TIME_SECONDS = 3;
		public const int ACCESS_TIME_UNLIMITED = 0;
		
		public static	RfidApi		rfid			= null;
		/// <summary>
		/// Filled by the reader callback and drained by threadDequeueProc. The Queue is
		/// synchronized, so both threads can touch it at once.
		/// </summary>
		public static	Queue		qTags			= null;
		/// <summary>
		/// Keyed by tag text; each TagInfo holds the tag's row index in listView1 and its read
		/// count. This map and the list must always be cleared together so indexes stay aligned.
		/// </summary>
		public static	Hashtable	htTags			= null;
		/// <summary>
		/// Read only after WaitOne returns, so setting it has no effect until eventStartDequeue is
		/// also signalled.
		/// </summary>
		public static	bool		exitThread		= false;
		/// <summary>
		/// Keeps the worker's inner loop polling while qTags is briefly empty; cleared from the
		/// callback when the reader reports the end of a multi read.
		/// </summary>
		public static	bool		isRunning		= false;
		/// <summary>
		/// A struct, so a value taken from htTags is a copy and must be stored back after changing
		/// it.
		/// </summary>
		public struct TagInfo
		{
			public int index;
			public int count;
		}
		public SysSvcApi	sysService			= null;
		public	RFID_RESULT	result				= RFID_RESULT.INVALID_HANDLE;
		public AutoResetEvent	eventStartDequeue = null;
		public Thread			threadDequeue = null;
		
		/// <summary>
		/// Top of the displayed power scale. The combo shows m_nMaxPower minus rfid.PowerLevel, so
		/// the reader value is an offset below the maximum: with max 30 and PowerLevel 5 the combo
		/// shows "25".
		/// </summary>
		private uint		m_nMaxPower = 0;

		/// <summary>
		/// On a hardware mismatch rfid stays null and the handlers that check it do nothing. On a
		/// PowerOn or Open failure rfid is set, but the callback, tag buffers and worker thread are
		/// never created.
		/// </summary>
		public Form1( )
		{
			InitializeComponent();
			Text = Form1.title;
			MinimizeBox = false;
			MaximizeBox = false;

			//////////////////////////////////////////////////////////////////////////////
			if ( Utils.IsWinCE == false )
			{
				// Outside WinCE the main menu is dropped, and the panel moves to the top of the
				// form.
				Menu = null;
				panel1.Location = new Point( 0, 0 );
			}
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// 1. Hal Service
			sysService = new SysSvcApi();
			HW_OPTIONS sHWOptions = new HW_OPTIONS();
			sysService.GetHardwareOptions( ref sHWOptions );

			// Only an E710 UHF module is accepted; anything else releases the service and stops
			// setup.
			if ( sHWOptions.UHF != HW_TYPE_UHF.E710 )
			{
				sysService.Dispose();
				sysService = null;
				MessageBox.Show( "RFID is not found!" );
				return;
			}
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// 3. RFID Controler power on
			rfid = new RfidApi( );
			result = rfid.PowerOn();
			if ( result != RFID_RESULT.SUCCESS )
			{
				MessageBox.Show( "PowerOn : " + result.ToString());
				return;
			}
			
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// 4. RFID Controler open
			
			result = rfid.Open();
			if ( result != RFID_RESULT.SUCCESS )
			{
				// Undoes the successful PowerOn, so the reader is not left powered after a failed
				// Open.
				rfid.PowerOff();
				MessageBox.Show( "Open : " + result.ToString());
				return;
			}
			
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// 5. UI update

			// Session
			cbxSession.Items.Add("S0");
			cbxSession.Items.Add("S1");
			cbxSession.Items.Add("S2");
			cbxSession.Items.Add("S3");
			// Setting SelectedIndex raises SelectedIndexChanged, which writes the same session
			// back to the reader; an unknown session disables the combo instead.
			switch ( rfid.Session ) {						
				case SESSION_TYPE.SESSION0:
					cbxSession.SelectedIndex = 0;
					break;
				case SESSION_TYPE.SESSION1:
					cbxSession.SelectedIndex = 1;
					break;
				case SESSION_TYPE.SESSION2:
					cbxSession.SelectedIndex = 2;
					break;
				case SESSION_TYPE.SESSION3:
					cbxSession.SelectedIndex = 3;
					break;
				default:
					cbxSession.Enabled = false;
					break;
			}

			// InventoryTarget
			cbxTarget.Items.Add("A");
			cbxTarget.Items.Add("B");
			cbxTarget.Items.Add("AB");
			switch ( rfid.InventoryTarget ) {						
				case INVENTORIED_STATE.A:
					cbxTarget.SelectedIndex = 0;
					break;
				case INVENTORIED_STATE.B:
					cbxTarget.SelectedIndex = 1;
					break;
				case INVENTORIED_STATE.AB:
					cbxTarget.SelectedIndex = 2;
					break;
				default:
					cbxTarget.Enabled = false;
					break;
			}			
			
			// Q Value
			nudQValue.Value = rfid.QValue;

			// Power
			for ( int iPower = 0; iPower <= 24; iPower ++ )
			{
				cbxPower.Items.Add( iPower + "" );
			}
			
			uint unMaxPower = 0;
			int value;
			
			unMaxPower = rfid.MaxPwr;
			Debug.WriteLine("nPower:" + unMaxPower );

			// A zero reading is treated as 300, which selects the 30 scale.
			if( unMaxPower == 0 ) unMaxPower = 300;
				
			// Dropping the third character keeps the leading two digits of a three-digit value,
			// for example 285 becomes "28". That case adds items 25 to 28 and sets the maximum to
			// 28. Unmatched prefixes fall back to the 30 scale.
			switch( unMaxPower.ToString().Remove(2,1) )
			{
				case "30" :
					for( value = 25; value <= 30; value ++ )
					{
						cbxPower.Items.Add( value + "" );
					}
					m_nMaxPower = 30;
					break;
				case "28" :
					for( value = 25; value <= 28; value ++ )
					{
						cbxPower.Items.Add( value + "" );
					}
					m_nMaxPower = 28;
					break;
				case "27":
					for( value = 25; value <= 27; value ++ )
					{
						cbxPower.Items.Add( value + "" );
					}
					m_nMaxPower = 27;
					break;
				case "24":
					m_nMaxPower = 24;
					break;
				default:
					m_nMaxPower = 30;
					for( value = 25; value <= 30; value ++ )
					{
						cbxPower.Items.Add( value + "" );
					}
					break;		
			}							
			
			// Example: with a maximum of 28 and PowerLevel 3, the combo text becomes "25".
			cbxPower.Text = (m_nMaxPower - rfid.PowerLevel) + "";
				
			// Set RFID Callback
			rfid.SetCallback( new RfidCallbackProc( rfidCallbackProc ) );
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// Tag buffers
			htTags = new Hashtable();			
			qTags = Queue.Synchronized( new Queue() );
			
			//////////////////////////////////////////////////////////////////////////////
			// Worker Thread start
			eventStartDequeue	= new AutoResetEvent(false);
			// The worker starts blocked in WaitOne until the first inventory signals this event.
			exitThread			= false;
			
			threadDequeue	= new Thread( new ThreadStart( threadDequeueProc ) );
			// A background thread does not keep the process alive if the form exits without
			// joining it.
			threadDequeue.IsBackground = true;
			threadDequeue.Start();
			//////////////////////////////////////////////////////////////////////////////
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.panel1 = new System.Windows.Forms.Panel();
			this.nudQValue = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbxPower = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbxTarget = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbxSession = new System.Windows.Forms.ComboBox();
			this.btnKill = new System.Windows.Forms.Button();
			this.btnLock = new System.Windows.Forms.Button();
			this.btnWrite = new System.Windows.Forms.Button();
			this.btnRead = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnInventory = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add( this.nudQValue );
			this.panel1.Controls.Add( this.label4 );
			this.panel1.Controls.Add( this.label3 );
			this.panel1.Controls.Add( this.cbxPower );
			this.panel1.Controls.Add( this.label2 );
			this.panel1.Controls.Add( this.cbxTarget );
			this.panel1.Controls.Add( this.label1 );
			this.panel1.Controls.Add( this.cbxSession );
			this.panel1.Controls.Add( this.btnKill );
			this.panel1.Controls.Add( this.btnLock );
			this.panel1.Controls.Add( this.btnWrite );
			this.panel1.Controls.Add( this.btnRead );
			this.panel1.Controls.Add( this.btnClear );
			this.panel1.Controls.Add( this.btnInventory );
			this.panel1.Controls.Add( this.listView1 );
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point( 0, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size( 238, 270 );
			// 
			// nudQValue
			// 
			this.nudQValue.Location = new System.Drawing.Point( 177, 170 );
			this.nudQValue.Maximum = new decimal(new int[] {
															   15,
															   0,
															   0,
															   0});
			this.nudQValue.Name = "nudQValue";
			this.nudQValue.Size = new System.Drawing.Size( 58, 24 );
			this.nudQValue.TabIndex = 15;
			this.nudQValue.ValueChanged += new System.EventHandler( this.nudQValue_ValueChanged );
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point( 176, 153 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 58, 16 );
			this.label4.Text = "Q Value";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point( 123, 153 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 48, 16 );
			this.label3.Text = "Power";
			// 
			// cbxPower
			// 
			this.cbxPower.Location = new System.Drawing.Point( 124, 170 );
			this.cbxPower.Name = "cbxPower";
			this.cbxPower.Size = new System.Drawing.Size( 47, 23 );
			this.cbxPower.TabIndex = 11;
			this.cbxPower.SelectedIndexChanged += new System.EventHandler( this.cbxPower_SelectedIndexChanged );
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point( 62, 153 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 59, 16 );
			this.label2.Text = "Target";
			// 
			// cbxTarget
			// 
			this.cbxTarget.Location = new System.Drawing.Point( 59, 170 );
			this.cbxTarget.Name = "cbxTarget";
			this.cbxTarget.Size = new System.Drawing.Size( 55, 23 );
			this.cbxTarget.TabIndex = 9;
			this.cbxTarget.SelectedIndexChanged += new System.EventHandler( this.cbxTarget_SelectedIndexChanged );
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point( 2, 153 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 55, 16 );
			this.label1.Text = "Session";
			// 
			// cbxSession
			// 
			this.cbxSession.Location = new System.Drawing.Point( 2, 170 );
			this.cbxSession.Name = "cbxSession";
			this.cbxSession.Size = new System.Drawing.Size( 52, 23 );
			this.cbxSession.TabIndex = 7;
			this.cbxSession.SelectedIndexChanged += new System.EventHandler( this.cbxSession_SelectedIndexChanged );
			// 
			// btnKill
			// 
			this.btnKill.Location = new System.Drawing.Point( 124, 245 );
			this.btnKill.Name = "btnKill";
			this.btnKill.Size = new System.Drawing.Size( 113, 22 );
			this.btnKill.TabIndex = 6;
			this.btnKill.Text = "Kill";
			this.btnKill.Click += new System.EventHandler( this.btnKill_Click );
			// 
			// btnLock
			// 
			this.btnLock.Location = new System.Drawing.Point( 1, 245 );
			this.btnLock.Name = "btnLock";
			this.btnLock.Size = new System.Drawing.Size( 113, 22 );
			this.btnLock.TabIndex = 5;
			this.btnLock.Text = "Lock";
			this.btnLock.Click += new System.EventHandler( this.btnLock_Click );
			// 
			// btnWrite
			// 
			this.btnWrite.Location = new System.Drawing.Point( 124, 222 );
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.Size = new System.Drawing.Size( 113, 22 );
			this.btnWrite.TabIndex = 4;
			this.btnWrite.Text = "Write";
			this.btnWrite.Click += new System.EventHandler( this.btnWrite_Click );
			// 
			// btnRead
			// 
			this.btnRead.Location = new System.Drawing.Point( 1, 222 );
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new System.Drawing.Size( 113, 22 );
			this.btnRead.TabIndex = 3;
			this.btnRead.Text = "Read";
			this.btnRead.Click += new System.EventHandler( this.btnRead_Click );
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point( 1, 199 );
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size( 113, 22 );
			this.btnClear.TabIndex = 2;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler( this.btnClear_Click );
			// 
			// btnInventory
			// 
			this.btnInventory.Location = new System.Drawing.Point( 124, 199 );
			this.btnInventory.Name = "btnInventory";
			this.btnInventory.Size = new System.Drawing.Size( 113, 22 );
			this.btnInventory.TabIndex = 1;
			this.btnInventory.Text = "Start inventory";
			this.btnInventory.Click += new System.EventHandler( this.btnInventory_Click );
			// 
			// listView1
			// 
			this.listView1.Columns.Add( this.columnHeader1 );
			this.listView1.Columns.Add( this.columnHeader2 );
			this.listView1.Dock = System.Windows.Forms.DockStyle.Top;
			this.listView1.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Regular );
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point( 0, 0 );
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size( 238, 151 );
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler( this.listView1_SelectedIndexChanged );
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Data";
			this.columnHeader1.Width = 189;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Count";
			this.columnHeader2.Width = 44;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size( 238, 270 );
			this.Controls.Add( this.panel1 );
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "Form1";
			this.Closing += new System.ComponentModel.CancelEventHandler( this.Form1_Closing );
			this.panel1.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		private System.ComponentModel.IContainer components = null;

		#region Thread
		public delegate void delegateAddListViewItem( ListViewItem item );
		public delegate void delegateModifyListViewItem( int index, int count );
		public delegate void delegateSetButtons( bool enable );
		#endregion
		

		/// <summary>
		/// The reader is stopped and closed before the worker is told to exit. Since rfid is set to
		/// null first, the callback no longer queues or touches isRunning during shutdown.
		/// </summary>
		private void Form1_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			//////////////////////////////////////////////////////////////////////////////
			// 1. Hal Service release
			if ( sysService != null )
			{
				sysService.Dispose();
				sysService = null;
			}
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// 2. RFID Device Close
			if ( rfid != null )
			{
				if ( rfid.IsRunning() == true )
					rfid.Stop();
				rfid.Close();
				rfid.PowerOff();
				rfid = null;
			}
			//////////////////////////////////////////////////////////////////////////////

			//////////////////////////////////////////////////////////////////////////////
			// 3. Work Thread stop
			if ( threadDequeue != null )
			{
				// Must be set before Set, so the woken worker sees it when its outer loop checks
				// again; Join then waits for that exit.
				exitThread = true;
				eventStartDequeue.Set();

				threadDequeue.Join();
				threadDequeue = null;
			}

			if ( eventStartDequeue != null )
			{
				eventStartDequeue.Close();
				eventStartDequeue = null;
			}
			//////////////////////////////////////////////////////////////////////////////			
		}

		/// <summary>
		/// While inventory runs, every control except the inventory button is disabled. The
		/// button's text also serves as the start/stop mode that btnInventory_Click tests.
		/// </summary>
		public void SetButtons( bool enable )
		{
			btnClear.Enabled = enable;

			btnRead.Enabled = enable;
			btnWrite.Enabled = enable;
			btnLock.Enabled = enable;
			btnKill.Enabled = enable;
			
			cbxSession.Enabled = enable;
			cbxTarget.Enabled = enable;
			cbxPower.Enabled = enable;
			nudQValue.Enabled = enable;

			btnInventory.Text = enable ? "Start inventory" : "Stop inventory";
		}		
		public void AddListViewItem( ListViewItem lvItem )
		{			
			listView1.Items.Add( lvItem );
		}		
		public void ModifyListViewItem( int index, int count )
		{
			// The index comes from TagInfo.index; column 1 holds the count.
			listView1.Items[ index ].SubItems[ 1 ].Text = count.ToString();
		}		

		#region RFID Callback
		/// <summary>
		/// Invoked through RfidApi. The buffer is pre-filled with 1024 null characters for
		/// GetResult to fill, and the worker later cuts the text at the first null. Tag data events
		/// are queued; other replies are only logged, except the one that ends a multi read.
		/// </summary>
		public void rfidCallbackProc( RFIDCALLBACKDATA cbData )
		{
			string buffer = new string( '\0', 1024 );

			if ( rfid == null ) return;

			rfid.GetResult( buffer, cbData.CallbackType, cbData.wParam, cbData.lParam );

			if ( cbData.CallbackType == RFID_CALLBACK_TYPE.TAG_READ_DATA_EVENT )
			{				
				qTags.Enqueue( buffer );
			}
			else
			{
				if ( buffer.StartsWith( "Multi Read Stop" ) == true ) isRunning = false;

				Debug.WriteLine( "Reply : " + buffer );
			}
		}

		/// <summary>
		/// Each signal of eventStartDequeue runs one pass. The inner loop keeps going while tags
		/// remain or inventory is running, sleeping 1 ms when the queue is empty, so reads arriving
		/// just before the stop are still counted. Every pass ends by posting SetButtons(true),
		/// including the final wake-up at shutdown.
		/// </summary>
		public void threadDequeueProc( )
		{
			Debug.WriteLine( "+++ threadDequeueProc " );

			string strRead		= string.Empty;
			string strData		= string.Empty;
			
			while ( exitThread == false )
			{				
				eventStartDequeue.WaitOne();

				while ( qTags.Count > 0 || isRunning )
				{
					if ( qTags.Count < 1 )
					{
						System.Threading.Thread.Sleep(1);
						continue;
					}

					strRead = (string)qTags.Dequeue();
					
					if ( string.IsNullOrEmpty( strRead ) == false )
					{				
						// Strips the null padding left in the 1024-character buffer, keeping only
						// the text before the first null.
						strData = strRead.Substring( 0, strRead.IndexOf( '\0' ) );

						if ( htTags.Contains ( strData ) == true )
						{
							TagInfo tagInfo = (TagInfo)htTags[ strData ];
							tagInfo.count ++;
							htTags[ strData ] = tagInfo;
							// BeginInvoke queues the update on the UI thread without waiting,
							// because list controls must be changed on the thread that owns them.
							this.BeginInvoke( new delegateModifyListViewItem( ModifyListViewItem ), new object[] { tagInfo.index, tagInfo.count } );
						}
						else
						{
							TagInfo tagInfo = new TagInfo();
							// Taking Count before Add gives the first tag index 0 and the next
							// index 1. This matches the row order, since posted AddListViewItem
							// calls run in sequence.
							tagInfo.index = htTags.Count;
							tagInfo.count = 1;							
							htTags.Add( strData, tagInfo );

							ListViewItem lvItem = new ListViewItem( strData );
							lvItem.SubItems.Add( tagInfo.count.ToString() );

							this.BeginInvoke( new delegateAddListViewItem( AddListViewItem ), new object[] { lvItem } );							
						}
					}				
					else 
					{						
						System.Threading.Thread.Sleep(1);
					}
				}

				this.BeginInvoke( new delegateSetButtons( SetButtons ), new object[] { true } );
			}

			Debug.WriteLine( "--- threadDequeueProc " );
		}
		#endregion
		

		/// <summary>
		/// The buttons are only enabled when no inventory is running, so the worker is idle when
		/// the map, queue and list are reset together.
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{		
			if ( htTags == null || qTags == null ) return;

			htTags.Clear();
			qTags.Clear();

			listView1.Items.Clear();			
		}

		private void btnInventory_Click(object sender, System.EventArgs e)
		{
			// Start Multi Read
			if ( rfid == null ) return;

			if ( btnInventory.Text.Equals( "Start inventory" ) == true )
			{			
				// On success isRunning is set before the event is signalled, so the worker's inner
				// loop does not see an empty queue and stop at once.
				result = rfid.ReadEpc( false, RFID_READ_TYPE.AIR, ( string ) null );

				if ( result != RFID_RESULT.SUCCESS )
				{
					MessageBox.Show( "ReadEpc : " + result.ToString() );
				}
				else
				{
					isRunning = true;
					SetButtons( false );
					eventStartDequeue.Set();
				}
			}
			else
			{
				// The buttons are not restored here. The worker restores them after the stop reply
				// clears isRunning and the queue drains.
				result = rfid.Stop();

				if ( result != RFID_RESULT.SUCCESS )
				{
					MessageBox.Show( "Stop : " + result.ToString() );
				}
				else
				{					
				}
			}
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( listView1.SelectedIndices.Count < 1 ) return;
			
			int index = listView1.SelectedIndices[ 0 ];
			string tag = listView1.Items[ index ].Text;
			Debug.WriteLine( tag );
		}

		/// <summary>
		/// Returns the text of the first selected row, or an empty string when nothing is selected.
		/// The read, write, lock and kill dialogs receive this value.
		/// </summary>
		public string GetSelectedTag( )
		{
			if ( listView1.SelectedIndices.Count < 1 ) return string.Empty;
			
			int index = listView1.SelectedIndices[ 0 ];
			return listView1.Items[ index ].Text;
		}

		private void btnRead_Click(object sender, System.EventArgs e)
		{
			if ( rfid == null ) return;

			new frmRead( GetSelectedTag() ).ShowDialog();
		}

		private void btnWrite_Click(object sender, System.EventArgs e)
		{			
			if ( rfid == null ) return;

			new frmWrite( GetSelectedTag() ).ShowDialog();
		}

		private void btnLock_Click(object sender, System.EventArgs e)
		{			
			if ( rfid == null ) return;

			new frmLock( GetSelectedTag() ).ShowDialog();
		}

		private void btnKill_Click(object sender, System.EventArgs e)
		{						
			if ( rfid == null ) return;
			
			new frmKill( GetSelectedTag()).ShowDialog();
		}

		private void cbxSession_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			// Indexes follow the order S0 to S3 were added; any other index, such as -1, leaves
			// the session unchanged.
			switch ( cbxSession.SelectedIndex ) {						
				case 0:
					rfid.Session = SESSION_TYPE.SESSION0;
					break;
				case 1:
					rfid.Session = SESSION_TYPE.SESSION1;
					break;
				case 2:
					rfid.Session = SESSION_TYPE.SESSION2;
					break;
				case 3:
					rfid.Session = SESSION_TYPE.SESSION3;
					break;
			}
		}

		private void cbxTarget_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			switch ( cbxTarget.SelectedIndex ) {						
				case 0:
					rfid.InventoryTarget = INVENTORIED_STATE.A;
					break;
				case 1:
					rfid.InventoryTarget = INVENTORIED_STATE.B;
					break;
				case 2:
					rfid.InventoryTarget = INVENTORIED_STATE.AB;
					break;
			}
		}

		private void cbxPower_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			uint powerlevel;
			// Converts the shown level back to an offset below the maximum: with max 30, choosing
			// "27" sets PowerLevel to 3.
			powerlevel = Convert.ToUInt32( cbxPower.Text );

			Debug.WriteLine( "Value : " + powerlevel);

			rfid.PowerLevel = m_nMaxPower - powerlevel;
		}

		private void nudQValue_ValueChanged(object sender, System.EventArgs e)
		{
			if ( rfid == null ) return;

			rfid.QValue = (uint)nudQValue.Value;
		}
	}
}
