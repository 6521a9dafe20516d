/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace Modbus
{
    public class ModbusDefaults
    {
        public ModbusDefaults()
        {
        }
    }
}
