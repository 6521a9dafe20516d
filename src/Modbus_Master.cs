/*
 * Drives a Modbus master over one serial port kept in a static field, so all instances share it.
 * Once setconnection has opened the port, Bus_send turns the decimal slave and pin strings into
 * hex, has Modbus_process build a frame and writes it. Bus_Read takes the bytes received so far
 * and passes them to a parser picked by the command string.
 */
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace Modbus
{
    public class Modbus_Master
    {
        public static SerialPort Port = new SerialPort();
        Modbus_process m = new Modbus_process();

        /// <summary>
        /// Line settings are fixed at 115200 baud, even parity, 8 data bits and 1 stop bit; returns
        /// false if opening throws, e.g. for an unknown port name.
        /// </summary>
        public bool setconnection(string port)
        {
            bool result = false;
            Port.BaudRate = 115200;
            Port.Parity = Parity.Even;
            Port.DataBits = 8;
            Port.StopBits = StopBits.One;

            if (!Port.IsOpen)
            {
                try
                {
                    Port.PortName = port;
                    Port.Open();
                    result = true;
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            else
            {
                // SerialPort does not allow PortName to change while the port is open, so it is
                // closed before the new name is set and the port reopened.
                try
                {
                    Port.Close();
                    Port.PortName = port;
                    Port.Open();
                    result = true;
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            return result;
        }

        public bool Bus_send(string slv, string pin_, string fn, string cmd)
        {
            bool result = false;
            try
            {
                // Slave "F7" passes through unchanged; any other decimal slave becomes unpadded
                // hex, e.g. "10" -> "A", and pin "16" -> "10".
                if (slv != "F7")
                {
                    slv = Convert.ToInt32(slv).ToString("X");
                }
                string pin = Convert.ToInt32(pin_).ToString("X");
                string[] write_frame = m.setframe(slv, pin, fn, cmd);
                byte[] write_bytes_final = m.setframe_Final(write_frame);

                Port.Write(write_bytes_final, 0, write_bytes_final.Length);
                result = true;
            }
            catch (Exception)
            {
                // Non-numeric slave or pin strings and write failures both end up here as false.
                result = false;
            }
            return result;
        }

        public bool Bus_Read(string slv, string pin_, string cmd)
        {
            bool result = false;
            byte[] buffer = readdata();

            // The slave is used as given, padded to two characters with a space after each pair,
            // e.g. "5" -> "05 ". "G", "X", "S" and "02" each pick a parser that also takes the
            // pin; any other command goes to setdataread without one.
            switch (cmd)
            {
                case "G":
                    result = m.getdataread(buffer, Regex.Replace(padingstring(slv), ".{2}", "$0 "), m.getfunction(cmd), Convert.ToInt32(pin_));
                    break;

                case "X":
                    result = m.getiodataread(buffer, Regex.Replace(padingstring(slv), ".{2}", "$0 "), m.getfunction(cmd), Convert.ToInt32(pin_));
                    break;

                case "S":
                    result = m.read_sensor(buffer, Regex.Replace(padingstring(slv), ".{2}", "$0 "), m.getfunction(cmd), Convert.ToInt32(pin_));
                    break;

                case "02":
                    result = m.read_sensor(buffer, Regex.Replace(padingstring(slv), ".{2}", "$0 "), m.getfunction(cmd), Convert.ToInt32(pin_));
                    break;

                default:
                    result = m.setdataread(buffer, Regex.Replace(padingstring(slv), ".{2}", "$0 "), m.getfunction(cmd));
                    break;
            }
            return result;
        }

        public string padingstring(string hex)
        {
            return hex.PadLeft(2, '0');
        }

        public byte[] readdata()
        {
            // Reads only the byte count buffered at this moment, then discards the input buffer;
            // with nothing pending it returns an empty array.
            int bytes = Port.BytesToRead;
            byte[] buffer = new byte[bytes];
            if (bytes != 0)
            {
                Port.Read(buffer, 0, bytes);
                Port.DiscardInBuffer();
            }
            else
            {
                Port.DiscardInBuffer();
            }
            return buffer;
        }
    }
}
