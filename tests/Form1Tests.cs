/*
 * Drives Form1 on the test thread by showing it, clicking its buttons by name and pumping the
 * message loop until the expected state appears. WithForm owns each form's lifetime, and Inventory
 * and Stop toggle the same button. WithDialog reaches a modal dialog from an idle handler.
 * Expected tags come from Field, whose column at index 1 is compared in order with the list rows.
 * Reader state is read and set through Form1's static members rather than through the form
 * instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using _Native;
using NRfidApi;
using Xunit;

// Form1.rfid is static: one form at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace RFID.Tests
{
	public class Form1Tests
	{
		/// <summary>The tags of stubs/field.txt, as the build copies it beside the tests: RESERVED, EPC, TID, USER.</summary>
		internal static readonly string[][] Field = File.ReadAllLines( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "field.txt" ) )
			.Select( line => line.Split( ' ' ) ).ToArray();

		/// <summary>
		/// Searches child controls recursively and takes the first match. It throws
		/// IndexOutOfRangeException when no control has that name.
		/// </summary>
		internal static T Find<T>( Form form, string name ) where T : Control
		{
			return (T)form.Controls.Find( name, true )[ 0 ];
		}

		/// <summary>Pumps the UI thread until done holds, for five seconds at most.</summary>
		internal static bool Pump( Func<bool> done )
		{
			Stopwatch watch = Stopwatch.StartNew();
			// done is checked before each pass, so a condition that already holds returns without
			// pumping. DoEvents runs the form's pending messages on this thread, which created the
			// form.
			while ( done() == false && watch.ElapsedMilliseconds < 5000 )
			{
				Application.DoEvents();
				Thread.Sleep( 10 );
			}
			// Evaluated once more so the result reflects the state after the last pass or the
			// timeout.
			return done();
		}

		/// <summary>Shows Form1 as Program does, runs the job, then closes the form.</summary>
		internal static void WithForm( Action<Form1> job )
		{
			Form1 form = new Form1();
			form.Show();
			try
			{
				job( form );
			}
			finally
			{
				// Close runs even when an assertion in job throws, so no form stays open into the
				// next test.
				form.Close();
			}
		}

		/// <summary>
		/// Clicks Form1's button, runs job on the dialog that it opens, then closes the dialog.
		/// </summary>
		internal static void WithDialog( Form1 main, string button, Action<Form> job )
		{
			Exception error = null;
			bool shown = false;
			EventHandler idle = null;
			// The dialog is modal, so PerformClick does not return until it closes; this handler
			// runs inside the dialog's message loop.
			idle = ( sender, e ) =>
			{
				// Any visible form other than main counts as the dialog; while none is shown, the
				// handler waits for the next idle.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault( form => form != main && form.Visible );
				if ( dialog == null ) return;
				// Unsubscribed before job runs, so a later idle event cannot run job twice or act
				// on another dialog.
				Application.Idle -= idle;
				shown = true;
				try
				{
					job( dialog );
				}
				catch ( Exception e2 )
				{
					// Held rather than thrown so that the dialog still closes and the modal loop
					// returns.
					error = e2;
				}
				dialog.Close();
			};
			Application.Idle += idle;
			Find<Button>( main, button ).PerformClick();
			// Fails when the click opened no dialog, since idle then never found one.
			Assert.True( shown );
			// Rethrows with the job's original stack trace.
			if ( error != null ) ExceptionDispatchInfo.Capture( error ).Throw();
		}

		/// <summary>
		/// Starts inventory and waits until tags are listed, each with a count above 2; every round
		/// reports all tags, so by then each has its row.
		/// </summary>
		internal static ListView Inventory( Form1 form )
		{
			ListView list = Find<ListView>( form, "listView1" );
			Find<Button>( form, "btnInventory" ).PerformClick();
			// The column at index 1 is parsed as the read count. If Pump times out after five
			// seconds, the assertion fails.
			Assert.True( Pump( ( ) => list.Items.Count > 0
				&& list.Items.Cast<ListViewItem>().All( item => int.Parse( item.SubItems[ 1 ].Text ) > 2 ) ) );
			return list;
		}

		internal static string[] Rows( Form1 form )
		{
			return Find<ListView>( form, "listView1" ).Items.Cast<ListViewItem>().Select( item => item.Text ).ToArray();
		}

		internal static void Stop( Form1 form )
		{
			Button inventory = Find<Button>( form, "btnInventory" );
			// The same button starts and stops inventory, and its caption returning to "Start
			// inventory" shows that the stop has taken effect.
			inventory.PerformClick();
			Assert.True( Pump( ( ) => inventory.Text == "Start inventory" ) );
		}

		[Fact]
		public void SetUpShowsTheReaderSettings( )
		{
			WithForm( form =>
			{
				Assert.Equal( (int)Form1.rfid.Session, Find<ComboBox>( form, "cbxSession" ).SelectedIndex );
				Assert.Equal( (int)Form1.rfid.InventoryTarget, Find<ComboBox>( form, "cbxTarget" ).SelectedIndex );
				Assert.Equal( Form1.rfid.QValue, (uint)Find<NumericUpDown>( form, "nudQValue" ).Value );
				ComboBox power = Find<ComboBox>( form, "cbxPower" );
				Assert.Equal( "30", power.Items[ power.Items.Count - 1 ] );
				Assert.Equal( "30", power.Text );
			} );
		}

		[Fact]
		public void InventoryListsEachTagWithRisingCountUntilStopped( )
		{
			WithForm( form =>
			{
				Assert.True( Form1.qTags.IsSynchronized );
				Inventory( form );
				Assert.Equal( Field.Select( tag => tag[ 1 ] ), Rows( form ) );
				Assert.False( Find<Button>( form, "btnRead" ).Enabled );
				Stop( form );
				Assert.True( Find<Button>( form, "btnRead" ).Enabled );
				Assert.False( Form1.rfid.IsRunning() );
			} );
		}

		[Fact]
		public void ClearEmptiesTheListAndTheTagBuffers( )
		{
			WithForm( form =>
			{
				Inventory( form );
				Stop( form );
				Find<Button>( form, "btnClear" ).PerformClick();
				Assert.Empty( Find<ListView>( form, "listView1" ).Items );
				Assert.Empty( Form1.htTags );
				// The rows are numbered afresh, so a new inventory lists every tag again.
				Inventory( form );
				Stop( form );
				Assert.Equal( Field.Select( tag => tag[ 1 ] ), Rows( form ) );
			} );
		}

		[Fact]
		public void SettingsSetTheReader( )
		{
			WithForm( form =>
			{
				Find<ComboBox>( form, "cbxSession" ).SelectedIndex = 2;
				Find<ComboBox>( form, "cbxTarget" ).SelectedIndex = 1;
				ComboBox power = Find<ComboBox>( form, "cbxPower" );
				power.SelectedIndex = power.Items.IndexOf( "28" );
				Find<NumericUpDown>( form, "nudQValue" ).Value = 7;
				Assert.Equal( SESSION_TYPE.SESSION2, Form1.rfid.Session );
				Assert.Equal( INVENTORIED_STATE.B, Form1.rfid.InventoryTarget );
				Assert.Equal( 2u, Form1.rfid.PowerLevel );
				Assert.Equal( 7u, Form1.rfid.QValue );
			} );
		}

		[Fact]
		public void CloseDuringInventoryStopsAndClosesTheReaderAndEndsTheWorker( )
		{
			Form1 form = new Form1();
			form.Show();
			Inventory( form );
			RfidApi reader = Form1.rfid;
			// Captured before Close because Form1.rfid is null afterwards, so the later checks
			// need these references.
			Thread worker = form.threadDequeue;
			form.Close();
			Assert.Null( Form1.rfid );
			Assert.False( reader.IsRunning() );
			// INVALID_HANDLE from Stop shows that the reader's handle was released by closing the
			// form.
			Assert.Equal( RFID_RESULT.INVALID_HANDLE, reader.Stop() );
			Assert.False( worker.IsAlive );
		}

		[Fact]
		public void SingleInstanceCheckFindsTheShownWindowOnly( )
		{
			WithForm( form =>
			{
				// Pump's result is ignored here; the assertion below fails if the window never
				// became visible.
				Pump( ( ) => form.Visible );
				Assert.NotEqual( IntPtr.Zero, Utils.FindWindow( "#NETCF_AGL_BASE_", Form1.title ) );
			} );
			// WithForm has already closed the form, so this waits for its window to disappear
			// before asserting that.
			Pump( ( ) => Utils.FindWindow( "#NETCF_AGL_BASE_", Form1.title ) == IntPtr.Zero );
			Assert.Equal( IntPtr.Zero, Utils.FindWindow( "#NETCF_AGL_BASE_", Form1.title ) );
		}
	}
}
