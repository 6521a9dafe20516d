using System;

namespace Modbus
{
    /// <summary>
    /// Builds the frames that Modbus_Master sends and checks the board's six-byte replies: slave,
    /// function, pin, value, CRC low, CRC high.
    /// </summary>
    class Modbus_process
    {
        /// <summary>
        /// "G", "X" and "S" stand for GET_IO_ONE, GET_IO_A and SENSOR_INPUT, a Function_code member
        /// name gives that member's code, and any other text is taken as a code already.
        /// </summary>
        public string getfunction(string cmd)
        {
            switch (cmd)
            {
                case "G":
                    return Function_code.GET_IO_ONE.ToDescription();
                case "X":
                    return Function_code.GET_IO_A.ToDescription();
                case "S":
                    return Function_code.SENSOR_INPUT.ToDescription();
            }
            // IsDefined looks text up by member name only, so "02" is not read as member number 2.
            if (Enum.IsDefined(typeof(Function_code), cmd))
            {
                return ((Function_code)Enum.Parse(typeof(Function_code), cmd)).ToDescription();
            }
            return cmd;
        }

        public string[] setframe(string slv, string pin, string fn, string cmd)
        {
            return new string[] { slv, getfunction(fn), pin, getfunction(cmd) };
        }

        /// <summary>
        /// Reads each field as one hex byte and appends the Modbus RTU CRC-16, low byte first.
        /// </summary>
        public byte[] setframe_Final(string[] frame)
        {
            byte[] bytes = new byte[frame.Length + 2];
            int crc = 0xFFFF;
            for (int i = 0; i < frame.Length; i++)
            {
                bytes[i] = Convert.ToByte(frame[i], 16);
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            bytes[frame.Length] = (byte)crc;
            bytes[frame.Length + 1] = (byte)(crc >> 8);
            return bytes;
        }

        /// <summary>
        /// True when the reply begins with that slave and function: the board's acknowledgement.
        /// </summary>
        public bool setdataread(byte[] buffer, string slv, string fn)
        {
            return replytext(buffer).StartsWith(slv + fn + " ");
        }

        /// <summary>
        /// True when slave, function and pin match and the value is 01: the pin is high.
        /// </summary>
        public bool getdataread(byte[] buffer, string slv, string fn, int pin)
        {
            return replytext(buffer).StartsWith(slv + fn + " " + pin.ToString("X2") + " 01 ");
        }

        public bool read_sensor(byte[] buffer, string slv, string fn, int pin)
        {
            return getdataread(buffer, slv, fn, pin);
        }

        /// <summary>
        /// True when slave and function match and bit pin of the value, port A's pin states, is set.
        /// </summary>
        public bool getiodataread(byte[] buffer, string slv, string fn, int pin)
        {
            return setdataread(buffer, slv, fn) && (buffer[3] >> pin & 1) == 1;
        }

        /// <summary>
        /// Each byte as two upper-case hex digits and a space, or empty for a reply shorter than six.
        /// </summary>
        string replytext(byte[] buffer)
        {
            return buffer.Length < 6 ? "" : BitConverter.ToString(buffer).Replace("-", " ") + " ";
        }
    }
}
