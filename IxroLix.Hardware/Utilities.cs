/*
 * Small conversions: two bytes into one 16-bit value, and Kelvin into Celsius.
 */
namespace IxroLix.Hardware
{
    public static class Utilities
    {
        public static int CombineLowHighByte(byte LowByte, byte HighByte)
        {
            // Example: low byte 0x34 and high byte 0x12 give 0x1234.
            return (HighByte << 8) | LowByte;
        }

        public static double KelvinToCelsius(int Kelvin)
        {
            return Kelvin-273.15;
        }
    }
}
