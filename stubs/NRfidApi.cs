// Stand-in for the handheld's UHF RFID module and its driver. The tags that it "sees" come from a
// text file, one tag a line: the RESERVED (kill and access password), EPC, TID and USER banks in
// hex, separated by a space. Its path is RFID_FIELD, else field.txt beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace NRfidApi
{
	public enum RFID_RESULT { SUCCESS, INVALID_HANDLE, INVALID_PARAMETER, NO_TAG, ACCESS_DENIED }
	public enum SESSION_TYPE { SESSION0, SESSION1, SESSION2, SESSION3 }
	public enum INVENTORIED_STATE { A, B, AB }
	public enum RFID_READ_TYPE { AIR }
	public enum RFID_CALLBACK_TYPE { TAG_READ_DATA_EVENT, REPLY_EVENT }
	public enum MEMORY_BANK { RESERVED, EPC, TID, USER }
	public enum LOCK_TYPE { UNLOCK, LOCK, PERMA_UNLOCK, PERMA_LOCK }

	public struct RFIDCALLBACKDATA
	{
		public RFID_CALLBACK_TYPE CallbackType;
		public int wParam;
		public int lParam;
	}

	public delegate void RfidCallbackProc( RFIDCALLBACKDATA cbData );

	public class RfidApi
	{
		private class Tag
		{
			public string[] banks;
			public LOCK_TYPE[] locks = new LOCK_TYPE[ 4 ];
			public bool killed = false;
		}

		public SESSION_TYPE Session { get; set; } = SESSION_TYPE.SESSION1;
		public INVENTORIED_STATE InventoryTarget { get; set; } = INVENTORIED_STATE.AB;
		public uint QValue { get; set; } = 4;
		public uint PowerLevel { get; set; }
		public uint MaxPwr { get { return 300; } }

		private bool powered = false;
		/// <summary>The field while the reader is open, else null.</summary>
		private List<Tag> tags = null;
		private RfidCallbackProc callback = null;
		private Thread inventory = null;
		private volatile bool running = false;
		private string reply = string.Empty;

		public RFID_RESULT PowerOn( )
		{
			powered = true;
			return RFID_RESULT.SUCCESS;
		}

		public RFID_RESULT PowerOff( )
		{
			powered = false;
			return RFID_RESULT.SUCCESS;
		}

		public RFID_RESULT Open( )
		{
			if ( powered == false ) return RFID_RESULT.INVALID_HANDLE;

			string path = Environment.GetEnvironmentVariable( "RFID_FIELD" )
				?? Path.Combine( Path.GetDirectoryName( typeof( RfidApi ).Assembly.Location ), "field.txt" );
			try
			{
				tags = new List<Tag>();
				foreach ( string line in File.ReadAllLines( path ) )
				{
					if ( line.Trim().Length > 0 ) tags.Add( new Tag { banks = line.Trim().ToUpperInvariant().Split( ' ' ) } );
				}
			}
			catch ( Exception )
			{
				tags = null;
				return RFID_RESULT.INVALID_HANDLE;
			}
			return RFID_RESULT.SUCCESS;
		}

		public RFID_RESULT Close( )
		{
			tags = null;
			return RFID_RESULT.SUCCESS;
		}

		public void SetCallback( RfidCallbackProc proc )
		{
			callback = proc;
		}

		/// <summary>
		/// Starts inventory rounds, about every 100 ms, that report each tag in the field (only the
		/// one named by epc when it is given) until Stop. The stand-in does not use the flag.
		/// </summary>
		public RFID_RESULT ReadEpc( bool flag, RFID_READ_TYPE type, string epc )
		{
			if ( tags == null ) return RFID_RESULT.INVALID_HANDLE;

			List<Tag> field = tags;
			running = true;
			inventory = new Thread( ( ) =>
			{
				while ( running )
				{
					foreach ( Tag tag in field )
					{
						if ( Sees( tag, epc ) )
							Report( RFID_CALLBACK_TYPE.TAG_READ_DATA_EVENT, tag.banks[ 1 ] );
					}
					Thread.Sleep( 100 );
				}
				Report( RFID_CALLBACK_TYPE.REPLY_EVENT, "Multi Read Stop" );
			} );
			inventory.IsBackground = true;
			inventory.Start();
			return RFID_RESULT.SUCCESS;
		}

		public bool IsRunning( )
		{
			return running;
		}

		/// <summary>Ends the inventory rounds; the last callback then reports "Multi Read Stop".</summary>
		public RFID_RESULT Stop( )
		{
			if ( tags == null ) return RFID_RESULT.INVALID_HANDLE;

			running = false;
			if ( inventory != null ) inventory.Join();
			inventory = null;
			return RFID_RESULT.SUCCESS;
		}

		/// <summary>
		/// Writes the text of the reply that the callback announced into buffer, in place, then '\0'.
		/// </summary>
		public RFID_RESULT GetResult( string buffer, RFID_CALLBACK_TYPE type, int wParam, int lParam )
		{
			return Fill( buffer, reply );
		}

		/// <summary>
		/// Reads count words from offset of the bank as hex text into buffer, in place, then '\0'.
		/// </summary>
		public RFID_RESULT ReadMemory( string epc, MEMORY_BANK bank, uint offset, uint count, string password, string buffer )
		{
			Tag tag;
			uint pwd;
			RFID_RESULT result = Access( epc, password, out tag, out pwd );
			if ( result != RFID_RESULT.SUCCESS ) return result;

			string words = tag.banks[ (int)bank ];
			if ( ( offset + count ) * 4 > words.Length ) return RFID_RESULT.INVALID_PARAMETER;
			LOCK_TYPE state = tag.locks[ (int)bank ];
			if ( bank == MEMORY_BANK.RESERVED && ( state == LOCK_TYPE.LOCK || state == LOCK_TYPE.PERMA_LOCK ) && pwd != Password( tag, 8 ) )
				return RFID_RESULT.ACCESS_DENIED;
			return Fill( buffer, words.Substring( (int)offset * 4, (int)count * 4 ) );
		}

		/// <summary>Writes data, hex text of whole words, into the bank from offset.</summary>
		public RFID_RESULT WriteMemory( string epc, MEMORY_BANK bank, uint offset, string data, string password )
		{
			Tag tag;
			uint pwd;
			RFID_RESULT result = Access( epc, password, out tag, out pwd );
			if ( result != RFID_RESULT.SUCCESS ) return result;

			string words = tag.banks[ (int)bank ];
			if ( data.Length % 4 != 0 || data.All( Uri.IsHexDigit ) == false || offset * 4 + data.Length > words.Length )
				return RFID_RESULT.INVALID_PARAMETER;
			LOCK_TYPE state = tag.locks[ (int)bank ];
			if ( state == LOCK_TYPE.PERMA_LOCK || state == LOCK_TYPE.LOCK && pwd != Password( tag, 8 ) ) return RFID_RESULT.ACCESS_DENIED;
			tag.banks[ (int)bank ] = words.Substring( 0, (int)offset * 4 ) + data.ToUpperInvariant() + words.Substring( (int)offset * 4 + data.Length );
			return RFID_RESULT.SUCCESS;
		}

		/// <summary>
		/// Gives the bank the lock state type; the password must be the access password, and a
		/// perma-locked or perma-unlocked bank keeps its state.
		/// </summary>
		public RFID_RESULT Lock( string epc, MEMORY_BANK bank, LOCK_TYPE type, string password )
		{
			Tag tag;
			uint pwd;
			RFID_RESULT result = Access( epc, password, out tag, out pwd );
			if ( result != RFID_RESULT.SUCCESS ) return result;

			LOCK_TYPE state = tag.locks[ (int)bank ];
			if ( pwd != Password( tag, 8 ) || state == LOCK_TYPE.PERMA_LOCK || state == LOCK_TYPE.PERMA_UNLOCK ) return RFID_RESULT.ACCESS_DENIED;
			tag.locks[ (int)bank ] = type;
			return RFID_RESULT.SUCCESS;
		}

		/// <summary>Takes the tag out of the field when password is its kill password, and that is not 0.</summary>
		public RFID_RESULT Kill( string epc, string password )
		{
			Tag tag;
			uint pwd;
			RFID_RESULT result = Access( epc, password, out tag, out pwd );
			if ( result != RFID_RESULT.SUCCESS ) return result;

			if ( pwd == 0 || pwd != Password( tag, 0 ) ) return RFID_RESULT.ACCESS_DENIED;
			tag.killed = true;
			return RFID_RESULT.SUCCESS;
		}

		/// <summary>The password at a hex digit of the RESERVED bank: 0 the kill password, 8 the access password.</summary>
		private static uint Password( Tag tag, int at )
		{
			return Convert.ToUInt32( tag.banks[ 0 ].Substring( at, 8 ), 16 );
		}

		/// <summary>A tag the reader sees: not killed, and the one whose EPC is epc (any case), any when epc is empty.</summary>
		private static bool Sees( Tag tag, string epc )
		{
			return tag.killed == false && ( string.IsNullOrEmpty( epc ) || string.Equals( tag.banks[ 1 ], epc, StringComparison.OrdinalIgnoreCase ) );
		}

		/// <summary>
		/// Finds the first tag that Sees epc, and the password (hex, up to 8 digits, empty: 0) as a number.
		/// </summary>
		private RFID_RESULT Access( string epc, string password, out Tag tag, out uint pwd )
		{
			tag = null;
			pwd = 0;
			if ( tags == null ) return RFID_RESULT.INVALID_HANDLE;
			if ( password.Length > 8 || password.All( Uri.IsHexDigit ) == false ) return RFID_RESULT.INVALID_PARAMETER;
			if ( password.Length > 0 ) pwd = Convert.ToUInt32( password, 16 );

			tag = tags.Find( t => Sees( t, epc ) );
			return tag == null ? RFID_RESULT.NO_TAG : RFID_RESULT.SUCCESS;
		}

		private void Report( RFID_CALLBACK_TYPE type, string text )
		{
			reply = text;
			if ( callback != null ) callback( new RFIDCALLBACKDATA { CallbackType = type } );
		}

		private static unsafe RFID_RESULT Fill( string buffer, string text )
		{
			if ( text.Length >= buffer.Length ) return RFID_RESULT.INVALID_PARAMETER;

			fixed ( char* p = buffer )
			{
				for ( int i = 0; i < text.Length; i++ ) p[ i ] = text[ i ];
				p[ text.Length ] = '\0';
			}
			return RFID_RESULT.SUCCESS;
		}
	}
}
