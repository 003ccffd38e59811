/*
 * Checks, stores and asks for a license key made of five dot-separated segments: company,
 * checksum, users, expiry and a numeric properties value. AllowRun checks the stored key file,
 * first copying it from the older location if needed. If there is no file or the key fails, it
 * falls back to the dialog loop in GetUserInput. IsKeyValid puts the reason for a failure in the
 * shared static Message, and GetUserInput shows that text as the next prompt.
 */
using System ;
using System.IO ;
using System.Windows.Forms ;
using System.Diagnostics ;

namespace spalib.gui.license
{
	public class KeyManager
	{
		/// <summary>
		/// Key types are the properties value modulo 100, and they decide whether a key may replace
		/// an existing license file or come before an upgrade key.
		/// </summary>
		private const int PROP_OLD_OVERWRITE_NO = 0 ;
		private const int PROP_OLD_OVERWRITE_YES = 1 ;
		private const int PROP_NEW_EVAL			= 2 ;
		private const int PROP_NEW_EVAL_OVER	= 3 ;
		private const int PROP_NEW_FULL			= 4 ;
		private const int PROP_NEW_UPGRADE		= 5 ;
		private const int SPV					= 0 ;
		private const int SPA					= 1 ;
		private const int THIS_PRODUCT			= 1 ;

		/// <summary>
		/// Failure text from the latest IsKeyValid or upgrade-proof step; it is cleared at the
		/// start of each IsKeyValid call.
		/// </summary>
		static private string Message;

		public static string GetKeyFilenameOldLocation()
		{
			return Win32Helper.GetLocalPath( "spa.dat" ) ;
		}
		public static string GetKeyFilename()
		{
			return Globals.DataFolder + @"\spa.dat" ;
		}
		/// <summary>
		/// Judges the new key: types 0 and 2 cannot be installed over an existing license file,
		/// while every other value, including unlisted ones, can.
		/// </summary>
		private static bool canOverwriteDemo( string key )
		{
			int type = getTypePart( key ) ;

			switch( type )
			{
				case PROP_OLD_OVERWRITE_NO:
					return false ;
				case PROP_OLD_OVERWRITE_YES:
					return true ;
				case PROP_NEW_EVAL:
					return false ;
				case PROP_NEW_EVAL_OVER:
					return true ;
				case PROP_NEW_FULL:
					return true ;
				case PROP_NEW_UPGRADE:
					return true ;
			}
			return true ;
		}

		/// <summary>
		/// True if the key file is at the data-folder path or could be copied there from the old
		/// path; a failed copy is shown in a message box and gives false.
		/// </summary>
		private static bool licenseFileExists()
		{
			Globals.Log.WriteLogLine( LogType.Info, "In KeyManager::licenseFileExists()." ) ;
			string LicenseFile = GetKeyFilename() ;
			bool exists = File.Exists( LicenseFile ) ;

			// Move the old license file if found at that location, since we moved to a new one
			if ( exists == false )
			{
				string oldLicenseFile = GetKeyFilenameOldLocation() ;
				if ( File.Exists( oldLicenseFile ) )
				{
					try
					{
						File.Copy( oldLicenseFile, LicenseFile ) ;
						exists = true ;
					}
					catch ( Exception ex )
					{
						MessageBox.Show( "Could not copy license file to the Application Data folder.  Error: " + ex, 
							Globals.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error); 
					}
				}
			}

			return exists ;
		}

		/// <summary>
		/// Overwrites the key file with the key on one line. A failure is shown and traced but not
		/// rethrown, so GetUserInput still returns true.
		/// </summary>
		public static void StoreKey( string key )
		{
			try 
			{
				TextWriter tw = new StreamWriter( GetKeyFilename() ) ;
				tw.WriteLine( key ) ;
				tw.Close() ;
			}
			catch (Exception ex) 
			{
				MessageBox.Show("SPA failed to save the license key file\n" + GetKeyFilename() + "\n" + ex.Message,"Error");
				Trace.WriteLine( ex.Message ) ;
			}
		}

		public static string GetStoredKey()
		{
			try 
			{
				Globals.Log.WriteLogLine( LogType.Verbose, "KeyManager::GetStoredKey()" ) ;
				TextReader tr = new StreamReader( GetKeyFilename() ) ;
				string key = tr.ReadLine( ) ;
				tr.Close() ;
				return key ;
			}
			catch (Exception ex) 
			{
				MessageBox.Show("SPA failed to load the license key file\n" + GetKeyFilename() + "\n" + ex.Message,"Error");
				Trace.WriteLine( ex.Message ) ;
			}
			return "" ;
		}
		 
		// This function returns true if the user entered a valid license key, false otherwise
		public static bool GetUserInput( )
		{
			Globals.Log.WriteLogLine( LogType.Info, "Calling KeyManager.GetUserInput()." ) ;
			EnterLicenseKeyForm f = new EnterLicenseKeyForm() ;
			f.Prompt = Message ;
			// Loops until the user cancels; an invalid key keeps the dialog open with IsKeyValid's
			// Message as the new prompt.
			while( f.ShowDialog() == DialogResult.OK )
			{
				if ( IsKeyValid( f.EnteredKey ) )
				{
					// Types 0 and 2 are refused when a license file exists, and the loop ends with
					// false after offering the order page.
					if ( licenseFileExists() && ( canOverwriteDemo( f.EnteredKey ) == false )  )
					{
						DialogResult result = MessageBox.Show( "You already have an evaluation key.\n\nWould you like to purchase a permanent key?", 
							"Belrovel Project Analyzer", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) ;
						if ( result == DialogResult.Yes )
						{
							EnterLicenseKeyForm.OpenOrderURL() ;
						}

						return false ;
					}
					StoreKey( f.EnteredKey ) ;
					return true ;
				}
				else
					f.Prompt = Message ;
			}

			return false ;
		}

		/// <summary>
		/// A stored key that fails IsKeyValid leads to the same dialog as a missing file, with that
		/// failure's Message as the first prompt.
		/// </summary>
		public static bool AllowRun( )
		{
			Globals.Log.WriteLogLine( LogType.Info, "In KeyManager::AllowRun()." ) ;
			// Look for a license file
			if ( licenseFileExists() )
				if ( IsKeyValid( GetStoredKey() ) )
					return true ;
				else
					return GetUserInput() ;
			else
				return GetUserInput() ;
		}

		/// <summary>
		/// Each segment getter returns an empty string or 0 unless parseable passes, so the IndexOf
		/// calls inside can rely on the dots being present.
		/// </summary>
		private static string getCompanyPart( string key )
		{
			if ( parseable( key ) )
				return key.Substring( 0, key.IndexOf( '.' ) ) ;
			else
				return "" ;
		}
		private static string getChecksumPart( string key )
		{
			if ( parseable( key ) )
			{
				// Get substring between first and second period
				int index = key.IndexOf( '.' ) + 1 ;
				return key.Substring( index, key.IndexOf( '.', index ) - index ) ;
			}
			else
				return "" ;
		}
		private static string getUsersPart( string key )
		{
			if ( parseable( key ) )
			{
				// Get substring between second and third period
				int index1 = key.IndexOf( '.' ) + 1 ;
				int index2 = key.IndexOf( '.', index1 ) + 1 ;
				return key.Substring( index2, key.IndexOf( '.', index2 ) - index2 ) ;
			}
			else
				return "" ;
		}
		/// <summary>
		/// Runs from the third dot to the last one, so a.b.c.d.x.e gives the date segment d.x and
		/// the properties segment e.
		/// </summary>
		private static string getDatePart( string key )
		{
			if ( parseable( key ) )
			{
				// Get substring between third and last period
				int index1 = key.IndexOf( '.' ) + 1 ;
				int index2 = key.IndexOf( '.', index1 ) + 1 ;
				int index3 = key.IndexOf( '.', index2 ) + 1 ;
				return key.Substring( index3, key.LastIndexOf( '.' ) - index3 ) ;
			}
			else
				return "" ;
		}
		/// <summary>
		/// A last segment that is not a decimal Int32, such as an empty one, becomes 0, which is
		/// type 0 with mask 1.
		/// </summary>
		private static int getPropertiesPart( string key )
		{
			if ( parseable( key ) )
			{
				int lastIndex = key.LastIndexOf( '.' ) ;
				string properties = key.Substring( lastIndex + 1 ) ;
				int prop ;
				try
				{
					prop = Int32.Parse( properties ) ;
				}
				catch ( Exception ex )
				{
					Trace.WriteLine( ex.Message ) ;
					prop = 0 ;
				}
				return prop ;
			}
			else
				return 0 ;
		}
		/// <summary>
		/// Reverses the segment, reads it as hexadecimal and subtracts the seed; a non-hex
		/// character throws FormatException.
		/// </summary>
		private static long unobfuscate( int seed, string key )
		{
			return Int64.Parse( Reverse( key ), System.Globalization.NumberStyles.HexNumber ) - seed ;
		}
		/// <summary>
		/// The seed is the character-code sum of the company segment, and the result counts seconds
		/// from the Unix epoch. Example: company A gives seed 65, and date 14 reverses to hex 41,
		/// which is 65, so zero seconds.
		/// </summary>
		public static DateTime extractExpireDate( string key )
		{
			int keySeed = getNumeric( getCompanyPart( key ) ) ;
			string obfExpireDate = getDatePart( key ) ;
			long clearExpireDate = unobfuscate( keySeed, obfExpireDate ) ;
			DateTime dt = new DateTime( 1970, 1, 1 ) ;
			return dt.AddSeconds( clearExpireDate ) ;
		}
		/// <summary>
		/// Needs a non-empty first segment and four dots with a non-empty segment between each
		/// pair; text after the fourth dot is not checked.
		/// </summary>
		private static bool parseable( string key )
		{
			if ( key == null )
				return false ;

			int indexFirst  = -1 ;
			int indexSecond = -1 ;
			int indexThird  = -1 ;
			int indexLast   = -1 ;

			indexFirst = key.IndexOf( '.' ) ;
			if ( indexFirst <= 0 )
				return false ;

			indexSecond = key.IndexOf( '.', indexFirst + 1 ) ;
			if ( ( indexSecond < 0 ) || ( indexSecond == indexFirst + 1 ) )
				return false ;

			indexThird = key.IndexOf( '.', indexSecond + 1 ) ;
			if ( ( indexThird < 0 ) || ( indexThird == indexSecond + 1 ) )
				return false ;

			indexLast = key.IndexOf( '.', indexThird + 1 ) ;
			if ( ( indexLast < 0 ) || ( indexLast == indexThird + 1 ) )
				return false ;

			return true ;
		}
		private static int getTypePart( string key )
		{
			int prop = getPropertiesPart( key ) ;
			return ( prop % 100 ) ;
		}
		/// <summary>
		/// The mask is the properties value above the last two digits: 204 gives type 4 and mask 2,
		/// and a zero mask becomes 1.
		/// </summary>
		private static int getMaskPart( string key )
		{
			int prop = getPropertiesPart( key ) ;
			int type = getTypePart( key ) ;
			int mask = ( prop - type ) / 100 ;
			if ( mask == 0 )
			{
				mask = 1 ;
			}

			return mask;
		}
		/// <summary>
		/// Ticks are zero only at the start of year 1, so the seconds added to the epoch must reach
		/// exactly back to that point.
		/// </summary>
		public static bool neverExpires( string key )
		{
			if ( extractExpireDate( key ).Ticks == 0 )
				return true ;
			else
				return false ;
		}
		public static bool trialHasExpired( string key )
		{
			int type = getTypePart( key ) ;
			
			if ( type == PROP_NEW_FULL || type == PROP_NEW_UPGRADE ) // types that are not trials
				return false ;

			if ( neverExpires( key ) )
				return false ;

			DateTime expireDate = extractExpireDate( key ) ;
			if ( expireDate < DateTime.Now )
				return true ;
			else
				return false ;
		}
		/// <summary>
		/// True only when the key has an expiry date, trialHasExpired says it has passed, and
		/// lastVersionAllowed returns any version other than the listed one.
		/// </summary>
		public static bool versionIsNewerThanKeyAllows( string key )
		{
			Globals.Log.WriteLogLine( LogType.Verbose, "KeyManager::versionIsNewerThanKeyAllows" ) ;
			if ( !neverExpires( key ) )
			{
				if ( !trialHasExpired( key ) )
				{
					return false ;
				}
				else
				{
					DateTime keyExpireDate = extractExpireDate( key ) ;
					string version = ReleaseManager.lastVersionAllowed( keyExpireDate ) ;
					if ( version !=  "0.8.9.0" ) // The oldest production version before this feature.
					{
						return true ;
					}
				}
			}

			return false;
		}
		/// <summary>
		/// Tests bit value 2 of the mask, so properties 204 (mask 2) passes, while 4 (mask 1 after
		/// the zero rule) fails.
		/// </summary>
		public static bool enabledForThisProduct( string key )
		{
			Globals.Log.WriteLogLine( LogType.Verbose, "KeyManager::enabledForThisProduct" ) ;
			int mask = getMaskPart( key ) ;
			int type = 2 ;
			if ( ( mask & type ) == 0 )
				return false ;
			else
				return true ;
		}
		/// <summary>
		/// Sums the UTF-16 codes, so AB gives 65 + 66 = 131 and an empty string gives 0.
		/// </summary>
		private static int getNumeric( string s )
		{
			int i ;
			int length = s.Length ;

			int retVal = 0 ;
			for( i=0; i<length; i++ )
			{
				retVal = retVal + (int)(s[i]) ;
			}

			return retVal ;
		}
		private static string Reverse( string input )
		{
			string retVal = "" ;
			for ( int i=input.Length-1; i>=0; i-- )
			{
				retVal = retVal + input[i] ;
			}
			return retVal ;
		}

		private static bool isUpgradeKey( string key )
		{
			int type = getTypePart( key ) ;
			if ( type == PROP_NEW_UPGRADE )
				return true ;
			else
				return false ;
		}

		/// <summary>
		/// Reads the stored key, so a missing file also shows GetStoredKey's error box. Only stored
		/// types 1, 4 and 5 allow an upgrade.
		/// </summary>
		private static bool allowedToInstallUpgradeKey()
		{
			string OldKey = GetStoredKey() ;
			if ( OldKey.Length > 0 )
			{
				int type = getTypePart( OldKey ) ;
				switch( type )
				{
					case PROP_OLD_OVERWRITE_YES:
						return true ;
					case PROP_NEW_EVAL:
						return false ;
					case PROP_NEW_EVAL_OVER:
						return false ;
					case PROP_NEW_FULL:
						return true ;
					case PROP_NEW_UPGRADE:
						return true ;
				}
			}
			return false ;
		}

		public static bool keyIsFull( string key )
		{
			int type = getTypePart( key ) ;
			if ( type == PROP_OLD_OVERWRITE_YES || type == PROP_NEW_FULL )
				return true ;
			else
				return false ;
		}

		/// <summary>
		/// Asks for a second key and returns true only when keyIsFull accepts its type.
		/// </summary>
		private static bool askForProofBeforeUpgrading()
		{
			EnterLicenseKeyForm f = new EnterLicenseKeyForm() ;
			f.Prompt = "The key you entered is an upgrade key and requires proof that a full key was purchased.\nPlease enter your original (full) license key:";
			if ( f.ShowDialog() == DialogResult.OK ) 
			{
				if ( keyIsFull( f.EnteredKey ) )
				{
					Message = "The license key you entered is either not a full license key." ;
					return true ;
				}
			}

			return false ;
		}

		/// <summary>
		/// Stops at the first failing test, in this order: the segments parse, the checksum
		/// matches, the product bit is set, the key has not expired or outgrown the version, and an
		/// upgrade key has a full key behind it. Null or empty input fails with Message empty.
		/// </summary>
		public static bool IsKeyValid( string key )
		{
			Globals.Log.WriteLogLine( LogType.Verbose, "IsKeyValid" ) ;

			Message = "" ;

			if ( string.IsNullOrEmpty( key ) )
				return false ;

			// Test 0: Is the key parseable?
			Globals.Log.WriteLogLine( LogType.Verbose, "Calling parseable" ) ;
			if ( parseable( key ) == false )
			{
				Message = "The entered key is not valid" ;
				return false ;
			}
			else
			{
				// If it is parseable, lets continue to the next test!
				Globals.Log.WriteLogLine( LogType.Verbose, "getCompanyPart" ) ;
				string company = getCompanyPart( key ) ;
				Globals.Log.WriteLogLine( LogType.Verbose, "getChecksumPart" ) ;
				string checksum = getChecksumPart( key ) ;
				Globals.Log.WriteLogLine( LogType.Verbose, "getUsersPart" ) ;
				string users = getUsersPart( key ) ;
				Globals.Log.WriteLogLine( LogType.Verbose, "getDatePart" ) ;
				string expires = getDatePart( key ) ;
				Globals.Log.WriteLogLine( LogType.Verbose, "getPropertiesPart" ) ;
				int properties = getPropertiesPart( key ) ;

				// Test 1: is the Checksum valid?
				Globals.Log.WriteLogLine( LogType.Verbose, "Reverse" ) ;
				// The checksum's hex digits are stored reversed; non-hex characters or more than
				// eight digits count as a bad checksum.
				string reversedChecksum = Reverse( checksum ) ;
				int sum = -1 ;
				bool badChecksum = false ;
				try 
				{
					Globals.Log.WriteLogLine( LogType.Verbose, "Trying to parse sb" ) ;
					sum = Int32.Parse( reversedChecksum, System.Globalization.NumberStyles.HexNumber ) ;
					
				}
				catch( Exception ex ) 
				{
					Trace.WriteLine( "Failed to parse hex number " + reversedChecksum + " " + ex.Message ) ;
					badChecksum = true ;
				}
				Globals.Log.WriteLogLine( LogType.Verbose, "Bad checksum?" ) ;
				if ( badChecksum )
				{
					Message = Message + "The entered key is not valid (unable to calculate checksum)" ;
					return false ;
				}

				Globals.Log.WriteLogLine( LogType.Verbose, "Calling getNumeric" ) ;
				// The expected value is the character-code sum of the company, users and date
				// segments plus the properties integer.
				int sb = getNumeric( company ) + getNumeric( users ) + getNumeric( expires ) + properties ;
				if ( sum != sb )
				{
					Message = Message + "The entered key is not valid (unexpected checksum)";
					return false ;
				}
				else
				{
					// Test 2: Is this Product Enabled?
					Globals.Log.WriteLogLine( LogType.Verbose, "Calling enabledForThisProduct" ) ;
					
					if ( enabledForThisProduct( key ) == false )
					{
						Message = "The entered key is not valid for SPA" ;
						return false ;
					}
					else
					{
						// Test 3: Has the time expired?
						Globals.Log.WriteLogLine( LogType.Verbose, "Seeing if trial has expired" ) ;
						if ( trialHasExpired( key ) )
						{
							Message = "The entered key is expired" ;
							return false ;
						}
						// Test 4: Is the current version newer than the key will allow for permanent keys?
						else if ( versionIsNewerThanKeyAllows( key ) )
						{
							Message = "The version is newer than key allows";
							return false;
						}
						else
						{
							// if it is an upgrade key
							if ( isUpgradeKey( key ) )
							{
								// The stored key is checked first; the proof dialog appears only
								// if that key does not allow the upgrade.
								if ( !( allowedToInstallUpgradeKey() || askForProofBeforeUpgrading() ) )
								{
									Message = Message + "\nA full key is required before you can enter an upgrade key." ;
									return false ;
								}
							}

						}
						return true ;
					}
				}
			}

		}

	}
}
