/*
 * Splits a version reply into six component versions, each built from a major and minor byte pair,
 * and formats them one line per component.
 */
using System;

namespace VELDANIA.Terminal.Communicator {
    public class Versions {

        /// <summary>
        /// Needs at least 12 bytes, or indexing throws. Bytes 0 and 1 give the Bootloader major and
        /// minor, so 1 and 4 read as 1.4.
        /// </summary>
        public Versions(byte[] ba) {
            Bootloader = new Version(ba[0], ba[1]);
            Firmware = new Version(ba[2], ba[3]);
            ProcessorUnit = new Version(ba[4], ba[5]);
            InterfaceA = new Version(ba[6], ba[7]);
            InterfaceB = new Version(ba[8], ba[9]);
            ATUModem = new Version(ba[10], ba[11]);
        }
        public Version Bootloader { get; set; }

        public Version Firmware { get; set; }

        public Version ProcessorUnit { get; set; }

        public Version InterfaceA { get; set; }

        public Version InterfaceB { get; set; }
        
        public Version ATUModem { get; set; }

        /// <summary>
        /// Two-part versions print as major.minor, so a line reads like "Bootloader: v1.4"; lines
        /// are separated by CRLF.
        /// </summary>
        public override String ToString() {
            return String.Format("Bootloader: v{0}\r\nFirmware: v{1}\r\nProcessor unit: v{2}\r\nPP Interface A: v{3}\r\nPP Interface B: v{4}\r\nPP ATU Modem: v{5}",
                Bootloader, Firmware, ProcessorUnit, InterfaceA, InterfaceB, ATUModem);
        }
    }
}
