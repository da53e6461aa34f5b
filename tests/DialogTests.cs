/*
 * Drives the read, write, lock and kill dialogs through their controls as a user would. Each test
 * opens the main form, selects the second listed tag and opens dialogs on it, then sets controls
 * by name, clicks the button and checks the result label. Field[i][b] is used as tag i's text for
 * bank b, in RESERVED, EPC, TID, USER order. Changes to a tag stay visible to later dialogs within
 * the same WithForm.
 */
using System.Windows.Forms;
using Xunit;
using static RFID.Tests.Form1Tests;

namespace RFID.Tests
{
	/// <summary>The dialogs, opened from Form1 on the selected row's tag after an inventory.</summary>
	public class DialogTests
	{
		static void Set( Form dialog, string name, string text )
		{
			// Setting Text on a DropDownList combo box selects the item with that text, which is
			// how bank and action names are chosen here.
			Find<Control>( dialog, name ).Text = text;
		}

		/// <summary>Clicks the dialog's button and returns the outcome that it shows.</summary>
		static string Click( Form dialog, string button )
		{
			Find<Button>( dialog, button ).PerformClick();
			return Find<Label>( dialog, "lblResult" ).Text;
		}

		/// <summary>Lists the field and selects the row of the tag at index in the field.</summary>
		static void Select( Form1 main, int index )
		{
			Inventory( main ).Items[ index ].Selected = true;
			Stop( main );
		}

		[Fact]
		public void ReadShowsTheWordsOfTheSelectedTag( )
		{
			WithForm( main =>
			{
				Select( main, 1 );
				WithDialog( main, "btnRead", dialog =>
				{
					Assert.Equal( Field[ 1 ][ 1 ], Find<TextBox>( dialog, "txtTag" ).Text );
					Set( dialog, "cbxBank", "TID" );
					Find<NumericUpDown>( dialog, "nudOffset" ).Value = 1;
					Assert.Equal( "Read : SUCCESS", Click( dialog, "btnRead" ) );
					// Offset 1 with the default count of 2 words returns TID hex digits 4 to 11.
					Assert.Equal( Field[ 1 ][ 2 ].Substring( 4, 8 ), Find<TextBox>( dialog, "txtData" ).Text );
					Set( dialog, "txtPassword", "XYZ" );
					// XYZ is not hex, so the password is rejected before any tag is looked up.
					Assert.Equal( "Read : INVALID_PARAMETER", Click( dialog, "btnRead" ) );
				} );
			} );
		}

		[Fact]
		public void WrittenWordsReadBack( )
		{
			WithForm( main =>
			{
				Select( main, 1 );
				WithDialog( main, "btnWrite", dialog =>
				{
					Set( dialog, "cbxBank", "USER" );
					Find<NumericUpDown>( dialog, "nudOffset" ).Value = 1;
					Set( dialog, "txtData", "BEEFCAFE" );
					Assert.Equal( "Write : SUCCESS", Click( dialog, "btnWrite" ) );
					Set( dialog, "txtData", "BEEFCAF" );
					Assert.Equal( "Write : INVALID_PARAMETER", Click( dialog, "btnWrite" ) );
				} );
				WithDialog( main, "btnRead", dialog =>
				{
					Set( dialog, "cbxBank", "USER" );
					Find<NumericUpDown>( dialog, "nudCount" ).Value = 4;
					Assert.Equal( "Read : SUCCESS", Click( dialog, "btnRead" ) );
					string user = Field[ 1 ][ 3 ];
					// Count 4 covers words 0 to 3: words 0 and 3 keep their text, and words 1 and
					// 2 now hold BEEFCAFE.
					Assert.Equal( user.Substring( 0, 4 ) + "BEEFCAFE" + user.Substring( 12, 4 ), Find<TextBox>( dialog, "txtData" ).Text );
				} );
			} );
		}

		[Fact]
		public void LockedBankTakesTheAccessPasswordUntilPermaLocked( )
		{
			// The RESERVED bank's hex digits from 8 on are the access password, and the first
			// eight are the kill password.
			string access = Field[ 1 ][ 0 ].Substring( 8 );
			WithForm( main =>
			{
				Select( main, 1 );
				WithDialog( main, "btnLock", dialog =>
				{
					Set( dialog, "cbxBank", "USER" );
					Set( dialog, "cbxAction", "LOCK" );
					Set( dialog, "txtPassword", "1" );
					Assert.Equal( "Lock : ACCESS_DENIED", Click( dialog, "btnLock" ) );
					Set( dialog, "txtPassword", access );
					Assert.Equal( "Lock : SUCCESS", Click( dialog, "btnLock" ) );
				} );
				WithDialog( main, "btnWrite", dialog =>
				{
					Set( dialog, "cbxBank", "USER" );
					Set( dialog, "txtData", "0000" );
					// With the bank locked, a write with the empty password, which is read as 0,
					// is denied.
					Assert.Equal( "Write : ACCESS_DENIED", Click( dialog, "btnWrite" ) );
					Set( dialog, "txtPassword", access );
					Assert.Equal( "Write : SUCCESS", Click( dialog, "btnWrite" ) );
				} );
				WithDialog( main, "btnLock", dialog =>
				{
					Set( dialog, "cbxBank", "USER" );
					Set( dialog, "cbxAction", "PERMA_LOCK" );
					Set( dialog, "txtPassword", access );
					Assert.Equal( "Lock : SUCCESS", Click( dialog, "btnLock" ) );
					Set( dialog, "cbxAction", "UNLOCK" );
					// A perma-locked bank keeps its state, so even the access password cannot
					// unlock it.
					Assert.Equal( "Lock : ACCESS_DENIED", Click( dialog, "btnLock" ) );
				} );
			} );
		}

		[Fact]
		public void KilledTagLeavesTheField( )
		{
			WithForm( main =>
			{
				Select( main, 1 );
				WithDialog( main, "btnKill", dialog =>
				{
					Set( dialog, "txtPassword", "1" );
					Assert.Equal( "Kill : ACCESS_DENIED", Click( dialog, "btnKill" ) );
					Set( dialog, "txtPassword", Field[ 1 ][ 0 ].Substring( 0, 8 ) );
					Assert.Equal( "Kill : SUCCESS", Click( dialog, "btnKill" ) );
				} );
				Find<Button>( main, "btnClear" ).PerformClick();
				Inventory( main );
				Stop( main );
				// After the kill and a fresh inventory, only the first and third tags are listed.
				Assert.Equal( new[] { Field[ 0 ][ 1 ], Field[ 2 ][ 1 ] }, Rows( main ) );
			} );
		}
	}
}
