/*
 * Declares an empty public class with no fields, methods or behaviour.
 */
namespace IxroLix.Hardware
{
    public class AmplifierMessageBase
    {
    }
}
