/*
 * Turns numeric fault IDs into FaultCode objects, each with a severity and a unit tag alongside
 * its two texts. The table is built once, by the private constructor, the first time Instance is
 * read, and only that constructor writes to it. Callers then pass an ID to GetFault and get back
 * the same FaultCode object on every call, or null when the ID has no entry. There are 144 entries
 * spread over IDs 0 to 175, so several IDs inside that range return null. Three severities appear:
 * warning, softfault and hardfault.
 */
using System.Collections.Generic;

namespace IxroLix.Hardware.ModernProtocol
{
	/// <summary>
	/// The constructor is private, so Instance is the only way to reach the table. Every lookup in
	/// the program therefore goes through one shared dictionary rather than through separate
	/// copies.
	/// </summary>
	public class FaultManager
	{
		/// <summary>
		/// Stays null until Instance is first read. Once assigned, it is never reassigned or
		/// cleared.
		/// </summary>
		private static FaultManager _Singleton = null;

		/// <summary>
		/// Builds the table lazily, so reading this property is what runs the constructor. The
		/// first caller pays the cost of the 144 Add calls, and every later caller reuses the
		/// result.
		/// </summary>
		public static FaultManager Instance
		{
			get
			{
				// If the constructor throws, for example because Dictionary.Add rejects a
				// duplicate key, the assignment never happens. _Singleton then stays null, so
				// every later read of Instance runs the constructor again and throws again.
				if (_Singleton == null)
					_Singleton = new FaultManager();

				return _Singleton;
			}
		}

		/// <summary>
		/// Keyed by fault ID. In every entry the key equals the first constructor argument of its
		/// FaultCode, so a found object's own ID always matches the ID that was asked for.
		/// </summary>
		private Dictionary<int, FaultCode> _FaultCodes;

		/// <summary>
		/// Performs a plain keyed lookup with no range check. For example, 7 gives the EXCESSIVE
		/// DRIVE POWER softfault entry, while 20, 60, 200 or a negative ID each give null. Callers
		/// must therefore handle null before reading severity or text.
		/// </summary>
		public FaultCode GetFault(int FaultID)
		{
			FaultCode Fault = null;

			// The ContainsKey check is what turns a missing ID into null. Without it, the indexer
			// on the next line would throw KeyNotFoundException for any ID that has no entry.
			if (_FaultCodes.ContainsKey(FaultID))
				Fault = _FaultCodes[FaultID];

			// This is null on the miss path, because Fault keeps its initial value when the key is
			// absent.
			return Fault;
		}

		/// <summary>
		/// Fills the table one Add at a time. Dictionary.Add throws ArgumentException on a repeated
		/// key, so a new entry must use an ID that is not already present, or the first read of
		/// Instance fails.
		/// </summary>
		private FaultManager()
		{
			// Allocated before any Add, because every line that follows writes into it.
			_FaultCodes = new Dictionary<int, FaultCode>();
			// IDs are listed in blocks of eight in descending order: 7 down to 0, then 15 down to
			// 8, and so on. Listing order has no effect on lookup, because the dictionary is
			// accessed by key.
			_FaultCodes.Add(7, new FaultCode(7, "EXCESSIVE DRIVE POWER", "EXCESSIVE DRIVE POWER", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(6, new FaultCode(6, "DRIVE POWER TOO HIGH", "DRIVE POWER TOO HIGH", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(5, new FaultCode(5, "EXCESSIVE REFLECTED POWER", "EXCESSIVE REFLECTED POWER", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(4, new FaultCode(4, "REFLECTED POWER WARNING", "REFLECTED POWER WARNING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(3, new FaultCode(3, "DRIVE POWER DETECTED AT WRONG TIME", "DRIVE POWER DETECTED AT WRONG TIME", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(2, new FaultCode(2, "OUTPUT RELAY OPEN IT SHOULD BE CLOSED", "OUTPUT RELAY OPEN IT SHOULD BE CLOSED", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(1, new FaultCode(1, "OUTPUT RELAY CLOSED IT SHOULD BE OPEN", "OUTPUT RELAY CLOSED IT SHOULD BE OPEN", FaultSeverity.warning, FaultCode.DataUnits.none));
			// ID 0 and ID 8 share this text but not this severity: 0 is a warning, while 8 is a
			// softfault. The text alone therefore does not identify a fault; compare IDs or
			// severity instead.
			_FaultCodes.Add(0, new FaultCode(0, "HOT SWITCHING ATTEMPT", "HOT SWITCHING ATTEMPT", FaultSeverity.warning, FaultCode.DataUnits.none));
			// This block covers 15 down to 8.
			_FaultCodes.Add(15, new FaultCode(15, "REMOVE DRIVE POWER IMMEDIATELY", "REMOVE DRIVE POWER IMMEDIATELY", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(14, new FaultCode(14, "STOP TRANSMISSION FIRST", "STOP TRANSMISSION FIRST", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(13, new FaultCode(13, "PA LOAD SWR TOO HIGH", "PA LOAD SWR TOO HIGH", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(12, new FaultCode(12, "DETECTED RF POWER AT WRONG TIME", "DETECTED RF POWER AT WRONG TIME", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(11, new FaultCode(11, "OUTPUT DISBALANCE", "OUTPUT DISBALANCE", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(10, new FaultCode(10, "FREQUENCY VIOLATION", "FREQUENCY VIOLATION", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(9, new FaultCode(9, "DRIVE FREQUENCY OUT OF RANGE", "DRIVE FREQUENCY OUT OF RANGE", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// Same text as ID 0, but filed as a softfault.
			_FaultCodes.Add(8, new FaultCode(8, "HOT SWITCHING ATTEMPT", "HOT SWITCHING ATTEMPT", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// This block runs 23, 22, 21 and then jumps to 19. ID 20 has no entry, so GetFault(20)
			// returns null.
			_FaultCodes.Add(23, new FaultCode(23, "LPF FAN SPEED TOO LOW", "LPF FAN SPEED TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(22, new FaultCode(22, "PAM2 FAN SPEED TOO LOW", "PAM2 FAN SPEED TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(21, new FaultCode(21, "PAM1 FAN SPEED TOO LOW", "PAM1 FAN SPEED TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(19, new FaultCode(19, "26V TOO HIGH", "26V TOO HIGH", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(18, new FaultCode(18, "26V TOO LOW", "26V TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(17, new FaultCode(17, "5V TOO HIGH", "5V TOO HIGH", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(16, new FaultCode(16, "5V TOO LOW", "5V TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// This block covers 31 down to 24. Within it, each PAM2 entry takes the odd ID and
			// each PAM1 entry the even ID just below it, with matching severity: for example, 27
			// and 26 are both dissipation warnings.
			_FaultCodes.Add(31, new FaultCode(31, "PAM2 EXCESSIVE TEMPERATURE", "PAM2 EXCESSIVE TEMPERATURE", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(30, new FaultCode(30, "PAM1 EXCESSIVE TEMPERATURE", "PAM1 EXCESSIVE TEMPERATURE", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(29, new FaultCode(29, "PAM2 TEMPERATURE TOO HIGH", "PAM2 TEMPERATURE TOO HIGH", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(28, new FaultCode(28, "PAM1 TEMPERATURE TOO HIGH", "PAM1 TEMPERATURE TOO HIGH", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(27, new FaultCode(27, "PAM2 DISSIPATION POWER WARNING", "PAM2 DISSIPATION POWER WARNING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(26, new FaultCode(26, "PAM1 DISSIPATION POWER WARNING", "PAM1 DISSIPATION POWER WARNING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(25, new FaultCode(25, "PAM2 DISSIPATION POWER TOO HIGH", "PAM2 DISSIPATION POWER TOO HIGH", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(24, new FaultCode(24, "PAM1 DISSIPATION POWER TOO HIGH", "PAM1 DISSIPATION POWER TOO HIGH", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// This block covers 39 down to 32.
			_FaultCodes.Add(39, new FaultCode(39, "BIAS_1B VOLTAGE ERROR", "BIAS_1B VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(38, new FaultCode(38, "BIAS_1A VOLTAGE ERROR", "BIAS_1A VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(37, new FaultCode(37, "PAM1 EXCESSIVE CURRENT", "PAM1 EXCESSIVE CURRENT", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(36, new FaultCode(36, "PAM1 CURRENT WARNING", "PAM1 CURRENT WARNING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(35, new FaultCode(35, "PAM1 IDLE CURRENT TOO LOW", "PAM1 IDLE CURRENT TOO LOW", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// Each entry whose text contains [d] carries a unit other than none: milliAmps for the
			// CURRENT texts, and Volts for the BIAS and HV texts. Each entry tagged none has no
			// [d] in its text.
			_FaultCodes.Add(34, new FaultCode(34, "PAM1 CURRENT = [d]mA SHOULD BE ZERO", "PAM1 CURRENT = [d]mA SHOULD BE ZERO", FaultSeverity.softfault, FaultCode.DataUnits.milliAmps));
			_FaultCodes.Add(33, new FaultCode(33, "PAM1 HV TOO HIGH", "PAM1 HV TOO HIGH", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(32, new FaultCode(32, "PAM1 HV TOO LOW", "PAM1 HV TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// This block covers 47 down to 40.
			_FaultCodes.Add(47, new FaultCode(47, "PAM1 GAIN TOO HIGH", "PAM1 GAIN TOO HIGH", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(46, new FaultCode(46, "PAM1 GAIN TOO LOW", "PAM1 GAIN TOO LOW", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// IDs 45 down to 42 are hardfaults tagged Volts. The same four texts appear again at
			// 55 down to 52.
			_FaultCodes.Add(45, new FaultCode(45, "BIAS_1D = [d]V SHOULD BE ZERO", "BIAS_1D = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(44, new FaultCode(44, "BIAS_1C = [d]V SHOULD BE ZERO", "BIAS_1C = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(43, new FaultCode(43, "BIAS_1B = [d]V SHOULD BE ZERO", "BIAS_1B = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(42, new FaultCode(42, "BIAS_1A = [d]V SHOULD BE ZERO", "BIAS_1A = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(41, new FaultCode(41, "BIAS_1D VOLTAGE ERROR", "BIAS_1D VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(40, new FaultCode(40, "BIAS_1C VOLTAGE ERROR", "BIAS_1C VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// This block covers 55 down to 48. Its first four entries repeat the texts, severity
			// and units of 45 down to 42 under different IDs, so the two sets differ only by key.
			_FaultCodes.Add(55, new FaultCode(55, "BIAS_1D = [d]V SHOULD BE ZERO", "BIAS_1D = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(54, new FaultCode(54, "BIAS_1C = [d]V SHOULD BE ZERO", "BIAS_1C = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(53, new FaultCode(53, "BIAS_1B = [d]V SHOULD BE ZERO", "BIAS_1B = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(52, new FaultCode(52, "BIAS_1A = [d]V SHOULD BE ZERO", "BIAS_1A = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			// Same text and severity as ID 28.
			_FaultCodes.Add(51, new FaultCode(51, "PAM1 TEMPERATURE TOO HIGH", "PAM1 TEMPERATURE TOO HIGH", FaultSeverity.warning, FaultCode.DataUnits.none));
			// Same text as ID 30, but filed as a hardfault, whereas 30 is a warning.
			_FaultCodes.Add(50, new FaultCode(50, "PAM1 EXCESSIVE TEMPERATURE", "PAM1 EXCESSIVE TEMPERATURE", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(49, new FaultCode(49, "PAM1 CURRENT = [d]mA SHOULD BE ZERO", "PAM1 CURRENT = [d]mA SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.milliAmps));
			_FaultCodes.Add(48, new FaultCode(48, "PAM1 HV = [d]V SHOULD BE ZERO", "PAM1 HV = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			// Only 57 and 56 are defined in this block. IDs 58 to 63 have no entries and return
			// null.
			_FaultCodes.Add(57, new FaultCode(57, "PAM1 EXCESSIVE CURRENT.CHECK SWR OR REDUCE DRIVE POWER", "PAM1 EXCESSIVE CURRENT.CHECK SWR OR REDUCE DRIVE POWER", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// Same text as ID 98, but filed as a warning, whereas 98 is a softfault.
			_FaultCodes.Add(56, new FaultCode(56, "PSU1 EXCESSIVE TEMPERATURE", "PSU1 EXCESSIVE TEMPERATURE", FaultSeverity.warning, FaultCode.DataUnits.none));
			// IDs 64 to 89 mirror IDs 32 to 57 at an offset of 32, with PAM2 or BIAS_2 in place of
			// PAM1 or BIAS_1 and the same severity and units. For example, 34 and 66 are both
			// softfaults tagged milliAmps.
			_FaultCodes.Add(71, new FaultCode(71, "BIAS_2B VOLTAGE ERROR", "BIAS_2B VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(70, new FaultCode(70, "BIAS_2A VOLTAGE ERROR", "BIAS_2A VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(69, new FaultCode(69, "PAM2 EXCESSIVE CURRENT", "PAM2 EXCESSIVE CURRENT", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(68, new FaultCode(68, "PAM2 CURRENT WARNING", "PAM2 CURRENT WARNING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(67, new FaultCode(67, "PAM2 IDLE CURRENT TOO LOW", "PAM2 IDLE CURRENT TOO LOW", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// This is the PAM2 counterpart of ID 34, following the offset of 32.
			_FaultCodes.Add(66, new FaultCode(66, "PAM2 CURRENT = [d]mA SHOULD BE ZERO", "PAM2 CURRENT = [d]mA SHOULD BE ZERO", FaultSeverity.softfault, FaultCode.DataUnits.milliAmps));
			_FaultCodes.Add(65, new FaultCode(65, "PAM2 HV TOO HIGH", "PAM2 HV TOO HIGH", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(64, new FaultCode(64, "PAM2 HV TOO LOW", "PAM2 HV TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// This block covers 79 down to 72, mirroring 47 down to 40.
			_FaultCodes.Add(79, new FaultCode(79, "PAM2 GAIN TOO HIGH", "PAM2 GAIN TOO HIGH", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(78, new FaultCode(78, "PAM2 GAIN TOO LOW", "PAM2 GAIN TOO LOW", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(77, new FaultCode(77, "BIAS_2D = [d]V SHOULD BE ZERO", "BIAS_2D = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(76, new FaultCode(76, "BIAS_2C = [d]V SHOULD BE ZERO", "BIAS_2C = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(75, new FaultCode(75, "BIAS_2B = [d]V SHOULD BE ZERO", "BIAS_2B = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(74, new FaultCode(74, "BIAS_2A = [d]V SHOULD BE ZERO", "BIAS_2A = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(73, new FaultCode(73, "BIAS_2D VOLTAGE ERROR", "BIAS_2D VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(72, new FaultCode(72, "BIAS_2C VOLTAGE ERROR", "BIAS_2C VOLTAGE ERROR", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// This block covers 87 down to 80, mirroring 55 down to 48, including the repeated
			// BIAS texts at 87 down to 84.
			_FaultCodes.Add(87, new FaultCode(87, "BIAS_2D = [d]V SHOULD BE ZERO", "BIAS_2D = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(86, new FaultCode(86, "BIAS_2C = [d]V SHOULD BE ZERO", "BIAS_2C = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(85, new FaultCode(85, "BIAS_2B = [d]V SHOULD BE ZERO", "BIAS_2B = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(84, new FaultCode(84, "BIAS_2A = [d]V SHOULD BE ZERO", "BIAS_2A = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(83, new FaultCode(83, "PAM2 TEMPERATURE TOO HIGH", "PAM2 TEMPERATURE TOO HIGH", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(82, new FaultCode(82, "PAM2 EXCESSIVE TEMPERATURE", "PAM2 EXCESSIVE TEMPERATURE", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(81, new FaultCode(81, "PAM2 CURRENT = [d]mA SHOULD BE ZERO", "PAM2 CURRENT = [d]mA SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.milliAmps));
			_FaultCodes.Add(80, new FaultCode(80, "PAM2 HV = [d]V SHOULD BE ZERO", "PAM2 HV = [d]V SHOULD BE ZERO", FaultSeverity.hardfault, FaultCode.DataUnits.Volts));
			// Only 89 and 88 are defined in this block, mirroring 57 and 56. IDs 90 to 95 have no
			// entries.
			_FaultCodes.Add(89, new FaultCode(89, "PAM2 EXCESSIVE CURRENT.CHECK SWR OR REDUCE DRIVE POWER", "PAM2 EXCESSIVE CURRENT.CHECK SWR OR REDUCE DRIVE POWER", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(88, new FaultCode(88, "PSU2 EXCESSIVE TEMPERTURE", "PSU2 EXCESSIVE TEMPERTURE", FaultSeverity.warning, FaultCode.DataUnits.none));
			// This block covers 103 down to 96.
			_FaultCodes.Add(103, new FaultCode(103, "ATU POWER SWITCH ALARM AT POWER ON", "ATU POWER SWITCH ALARM AT POWER ON", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(102, new FaultCode(102, "ATU POWER SWITCH ALARM", "ATU POWER SWITCH ALARM", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(101, new FaultCode(101, "ATU MODEM EXCESSIVE TEMPERATURE", "ATU MODEM EXCESSIVE TEMPERATURE", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(100, new FaultCode(100, "DISPLAY UNIT COMMUNICATION ERROR", "DISPLAY UNIT COMMUNICATION ERROR", FaultSeverity.warning, FaultCode.DataUnits.none));
			// IDs 99 and 98 are softfaults, whereas the similar PSU temperature entries at 88 and
			// 56 are warnings.
			_FaultCodes.Add(99, new FaultCode(99, "PSU2 EXCESSIVE TEMPERATURE", "PSU2 EXCESSIVE TEMPERATURE", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(98, new FaultCode(98, "PSU1 EXCESSIVE TEMPERATURE", "PSU1 EXCESSIVE TEMPERATURE", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(97, new FaultCode(97, "PSU2 / CONTROL MALFUNCTION", "PSU2 / CONTROL MALFUNCTION", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(96, new FaultCode(96, "PSU1 / CONTROL MALFUNCTION", "PSU1 / CONTROL MALFUNCTION", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// This block covers 111 down to 104. IDs 111 and 110 share a text but differ in
			// severity: 111 is a softfault and 110 a warning.
			_FaultCodes.Add(111, new FaultCode(111, "LOSS OF EEPROM DATA", "LOSS OF EEPROM DATA", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(110, new FaultCode(110, "LOSS OF EEPROM DATA", "LOSS OF EEPROM DATA", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(109, new FaultCode(109, "LOSS OF ETHERNET SETTINGS", "LOSS OF ETHERNET SETTINGS", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(108, new FaultCode(108, "LOSS OF AUDIO DATA", "LOSS OF AUDIO DATA", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(107, new FaultCode(107, "", "", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(106, new FaultCode(106, "", "", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(105, new FaultCode(105, "AUDIO MEMORY NOT RESPONDING", "AUDIO MEMORY NOT RESPONDING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(104, new FaultCode(104, "ETHERNET CONTROLLER NOT RESPONDING", "ETHERNET CONTROLLER NOT RESPONDING", FaultSeverity.warning, FaultCode.DataUnits.none));
			// ID 112 stands alone. IDs 113 to 127 have no entries, so the next defined ID after
			// 112 is 128.
			_FaultCodes.Add(112, new FaultCode(112, "CAT ERROR", "CAT ERROR", FaultSeverity.warning, FaultCode.DataUnits.none));
			// This block covers 135 down to 128. Every entry in it is a warning tagged none.
			_FaultCodes.Add(135, new FaultCode(135, "NO ANTENNA SETTINGS PREPARED", "NO ANTENNA SETTINGS PREPARED", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(134, new FaultCode(134, "NO TUNUNG SETTINGS PREPARED", "NO TUNUNG SETTINGS PREPARED", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(133, new FaultCode(133, "AMP - ASEL COMMUNICATION ERROR", "AMP - ASEL COMMUNICATION ERROR", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(132, new FaultCode(132, "ASEL - AMP COMMUNICATION ERROR", "ASEL - AMP COMMUNICATION ERROR", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(131, new FaultCode(131, "ASEL NOT RESPONDING", "ASEL NOT RESPONDING", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(130, new FaultCode(130, "AMP - ATU COMMUNICATION ERROR", "AMP - ATU COMMUNICATION ERROR", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(129, new FaultCode(129, "ATU - AMP COMMUNICATION ERROR", "ATU - AMP COMMUNICATION ERROR", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(128, new FaultCode(128, "ATU NOT RESPONDING", "ATU NOT RESPONDING", FaultSeverity.warning, FaultCode.DataUnits.none));
			// Only 139 down to 136 are defined in this block. IDs 140 to 143 have no entries.
			_FaultCodes.Add(139, new FaultCode(139, "ATU MEMORY FAIL", "ATU MEMORY FAIL", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(138, new FaultCode(138, "ATU TUNING CYCLE UNSUCCESSFUL", "ATU TUNING CYCLE UNSUCCESSFUL", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(137, new FaultCode(137, "ANTENNA CAN NOT BE CHANGED UNTIL RF POWER IS PRESENT", "ANTENNA CAN NOT BE CHANGED UNTIL RF POWER IS PRESENT", FaultSeverity.warning, FaultCode.DataUnits.none));
			// This is the one entry whose two text arguments differ: the first has spaces around
			// the hyphen and the second does not. Every other entry passes the same string twice.
			_FaultCodes.Add(136, new FaultCode(136, "ATU CAN NOT BE RE - TUNED UNTIL RF POWER IS PRESENT", "ATU CAN NOT BE RE-TUNED UNTIL RF POWER IS PRESENT", FaultSeverity.warning, FaultCode.DataUnits.none));
			// This block covers 151 down to 144, all warnings tagged Volts. Subtracting 144 from
			// the ID gives the position in the order 1A, 1B, 1C, 1D, 2A, 2B, 2C, 2D. For example,
			// 146 minus 144 is 2, which gives BIAS_1C.
			_FaultCodes.Add(151, new FaultCode(151, "BIAS_2D = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_2D = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(150, new FaultCode(150, "BIAS_2C = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_2C = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(149, new FaultCode(149, "BIAS_2B = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_2B = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(148, new FaultCode(148, "BIAS_2A = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_2A = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(147, new FaultCode(147, "BIAS_1D = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_1D = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(146, new FaultCode(146, "BIAS_1C = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_1C = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(145, new FaultCode(145, "BIAS_1B = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_1B = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(144, new FaultCode(144, "BIAS_1A = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", "BIAS_1A = [d]V SHOULD BE BETWEEN L_TH V AND H_TH V.IF OK SELECT OFF", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			// This block covers 159 down to 152, with the same BIAS ordering taken from 152. For
			// example, 157 minus 152 is 5, which gives BIAS_2B.
			_FaultCodes.Add(159, new FaultCode(159, "BIAS_2D = [d]V SHOULD BE BELOW H_TH V", "BIAS_2D = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(158, new FaultCode(158, "BIAS_2C = [d]V SHOULD BE BELOW H_TH V", "BIAS_2C = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(157, new FaultCode(157, "BIAS_2B = [d]V SHOULD BE BELOW H_TH V", "BIAS_2B = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(156, new FaultCode(156, "BIAS_2A = [d]V SHOULD BE BELOW H_TH V", "BIAS_2A = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(155, new FaultCode(155, "BIAS_1D = [d]V SHOULD BE BELOW H_TH V", "BIAS_1D = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(154, new FaultCode(154, "BIAS_1C = [d]V SHOULD BE BELOW H_TH V", "BIAS_1C = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(153, new FaultCode(153, "BIAS_1B = [d]V SHOULD BE BELOW H_TH V", "BIAS_1B = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			_FaultCodes.Add(152, new FaultCode(152, "BIAS_1A = [d]V SHOULD BE BELOW H_TH V", "BIAS_1A = [d]V SHOULD BE BELOW H_TH V", FaultSeverity.warning, FaultCode.DataUnits.Volts));
			// This block covers 167 down to 160. For 167 down to 164, each odd ID is a hardfault
			// whose text ends with IS OFF, and the even ID below it is a softfault on the same
			// quantity. IDs 163 down to 160 are all hardfaults.
			_FaultCodes.Add(167, new FaultCode(167, "ANTENNA CURRENT TOO HIGH: ATU / ASEL IS OFF DUE TO DAMAGE RISK", "ANTENNA CURRENT TOO HIGH: ATU / ASEL IS OFF DUE TO DAMAGE RISK", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(166, new FaultCode(166, "ANTENNA CURRENT TOO HIGH: REDUCE POWER", "ANTENNA CURRENT TOO HIGH: REDUCE POWER", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(165, new FaultCode(165, "ANTENNA VOLTAGE TOO HIGH: ATU / ASEL IS OFF DUE TO DAMAGE RISK", "ANTENNA VOLTAGE TOO HIGH: ATU / ASEL IS OFF DUE TO DAMAGE RISK", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(164, new FaultCode(164, "ANTENNA VOLTAGE TOO HIGH: REDUCE POWER", "ANTENNA VOLTAGE TOO HIGH: REDUCE POWER", FaultSeverity.softfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(163, new FaultCode(163, "ATU / ASEL INTERNAL + 5V TOO HIGH", "ATU / ASEL INTERNAL + 5V TOO HIGH", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(162, new FaultCode(162, "ATU / ASEL INTERNAL + 5V TOO LOW", "ATU / ASEL INTERNAL + 5V TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(161, new FaultCode(161, "ATU / ASEL DC - INPUT VOLTAGE TOO LOW", "ATU / ASEL DC - INPUT VOLTAGE TOO LOW", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(160, new FaultCode(160, "ATU / ASEL DC - INPUT VOLTAGE TOO HIGH", "ATU / ASEL DC - INPUT VOLTAGE TOO HIGH", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// This block covers 175 down to 168, the highest IDs in the table, so GetFault returns
			// null for any ID above 175.
			_FaultCodes.Add(175, new FaultCode(175, "ATU / ASEL TEMPERATURE TOO LOW: TURNED OFF DUE TO DAMAGE RISK", "ATU / ASEL TEMPERATURE TOO LOW: TURNED OFF DUE TO DAMAGE RISK", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(174, new FaultCode(174, "ATU / ASEL TEMPERATURE TOO HIGH: TURNED OFF DUE TO DAMAGE RISK", "ATU / ASEL TEMPERATURE TOO HIGH: TURNED OFF DUE TO DAMAGE RISK", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// Shares its text with ID 172, but 173 is a warning while 172 is a softfault.
			_FaultCodes.Add(173, new FaultCode(173, "ANTENNA SWR TOO HIGH: ATU / ASEL DAMAGE RISK", "ANTENNA SWR TOO HIGH: ATU / ASEL DAMAGE RISK", FaultSeverity.warning, FaultCode.DataUnits.none));
			_FaultCodes.Add(172, new FaultCode(172, "ANTENNA SWR TOO HIGH: ATU / ASEL DAMAGE RISK", "ANTENNA SWR TOO HIGH: ATU / ASEL DAMAGE RISK", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// ID 171 is a hardfault and ID 170 a softfault, following the same odd and even
			// pattern as 167 down to 164.
			_FaultCodes.Add(171, new FaultCode(171, "ATU / ASEL RF - INPUT POWER TOO HIGH: TURNED OFF DUE TO DAMAGE RISK", "ATU / ASEL RF - INPUT POWER TOO HIGH: TURNED OFF DUE TO DAMAGE RISK", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			_FaultCodes.Add(170, new FaultCode(170, "ATU / ASEL RF - INPUT POWER TOO HIGH: DAMAGE RISK", "ATU / ASEL RF - INPUT POWER TOO HIGH: DAMAGE RISK", FaultSeverity.softfault, FaultCode.DataUnits.none));
			// ID 169 is a hardfault and ID 168 a softfault, continuing the odd and even pattern.
			_FaultCodes.Add(169, new FaultCode(169, "ANTENNA REFLECTED POWER TOO HIGH: ATU / ASEL IS OFF DUE TO DAMAGE RISK", "ANTENNA REFLECTED POWER TOO HIGH: ATU / ASEL IS OFF DUE TO DAMAGE RISK", FaultSeverity.hardfault, FaultCode.DataUnits.none));
			// This is the last Add. Once it completes, the constructor returns and Instance stores
			// the finished table.
			_FaultCodes.Add(168, new FaultCode(168, "ANTENNA REFLECTED POWER TOO HIGH: ATU / ASEL DAMAGE RISK", "ANTENNA REFLECTED POWER TOO HIGH: ATU / ASEL DAMAGE RISK", FaultSeverity.softfault, FaultCode.DataUnits.none));
		}
	}
}
