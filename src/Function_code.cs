/*
 * Names device commands and gives each one a two-character hexadecimal code through its
 * Description attribute. The integer values of the enum follow declaration order, so CAN_ID_CHANGE
 * is 0 and CONFIGURE_IO_DIRECTION is 1. A member's code therefore has to be read from the
 * attribute text, not obtained by casting the member to a number.
 */
using System.ComponentModel;

namespace Modbus
{
    enum Function_code
    {
        /// <summary>
        /// Codes are not unique. "01" also tags BUZZER_ON, GREEN_LED_ON, RED_LED_ON and
        /// Broadcast_High, so looking up a member by its code text can match more than one.
        /// </summary>
        [Description("01")]
        CAN_ID_CHANGE,

        [Description("02")]
        CONFIGURE_IO_DIRECTION,


        [Description("0B")]
        SET_IO_HIGH,


        [Description("0C")]
        SET_IO_LOW,


        [Description("03")]
        SET_IO_HIGH_A,


        [Description("04")]
        SET_IO_LOW_A,




        [Description("05")]
        GET_IO_ONE,

        [Description("06")]
        GET_IO_A,

        [Description("07")]
        GET_LOADCELL,


        [Description("0D")]
        SET_SOLENOID,


        [Description("0E")]
        RESET_SOLENOID,


        [Description("01")]
        BUZZER_ON,


        [Description("08")]
        BUZZER,


        /// <summary>
        /// The buzzer, green LED and red LED groups each reuse the codes 00, 01 and 02 for off, on
        /// and toggle.
        /// </summary>
        [Description("00")]
        BUZZER_OFF,


        [Description("02")]
        BUZZER_TOGGLE_ON,

        [Description("09")]
        GREEN_LED,


        [Description("01")]
        GREEN_LED_ON,


        [Description("02")]
        GREEN_LED_TOGGLE,


        [Description("00")]
        GREEN_LED_OFF,

        [Description("0A")]
        RED_LED,


        [Description("01")]
        RED_LED_ON,


        [Description("02")]
        RED_LED_TOGGLE,


        [Description("00")]
        RED_LED_OFF,


        [Description("0F")]
        SENSOR_INPUT,

        [Description("10")]
        CONFIG_ONE_WIRE,


        [Description("11")]
        ENABLE_ONE_WIRE,

        [Description("13")]
        Disable_ONE_WIRE,

        [Description("12")]
        READ_ONE_WIRE,


        [Description("14")]
        RESET,


        [Description("15")]
        All_On_S,


        [Description("16")]
        All_Off_S,


        [Description("17")]
        SET_ALL_INPUT_pIN,


        [Description("18")]
        SET_PIN_OUTPUT_AND_HIGH_A,

        [Description("19")]
        SET_PIN_OUTPUT_AND_HIGH_B,


        [Description("1A")]
        SET_PIN_LOW_AND_INPUT_A,


        [Description("1B")]
        SET_PIN_LOW_AND_INPUT_B,


        [Description("1D")]
        TEACH_A,


        [Description("01")]
        Broadcast_High ,


        [Description("03")]
        Broadcast_Low ,

        /// <summary>
        /// From here the codes jump to 55–57 and then back to 30–32, so declaration order does not
        /// follow code order.
        /// </summary>
        [Description("55")]
        Wire_Resistance,

        [Description("56")]
        Calibration_wire,


        [Description("57")]
        Connector_Resistance,


        [Description("30")]
        Set_LED_Count,


        [Description("31")]
        Control_Single_LED,


        [Description("32")]
        Control_Multiple_LED,


    }
}
