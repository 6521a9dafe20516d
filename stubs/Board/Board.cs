// A plain stand-in for the slave board, not the board's firmware: it serves the board's side of
// the serial line on a pseudo-terminal, so that Modbus_Master can run where no board is attached.
using System;
using System.Runtime.InteropServices;
using System.Threading;

public class Board
{
    [DllImport("libc")] static extern int posix_openpt(int flags);
    [DllImport("libc")] static extern int grantpt(int fd);
    [DllImport("libc")] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc")] static extern int read(int fd, byte[] buffer, int count);
    [DllImport("libc")] static extern int write(int fd, byte[] buffer, int count);
    [DllImport("libc")] static extern int tcgetattr(int fd, uint[] termios);
    [DllImport("libc")] static extern int tcsetattr(int fd, int when, uint[] termios);

    readonly int master;
    readonly byte address;
    byte pins;

    /// <summary>
    /// The path of the pseudo-terminal's slave side, to hand to setconnection.
    /// </summary>
    public string PortName { get; }

    public Board(byte address)
    {
        this.address = address;
        master = posix_openpt(0x102); // O_RDWR | O_NOCTTY
        grantpt(master);
        unlockpt(master);
        PortName = Marshal.PtrToStringAnsi(ptsname(master));
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        Console.WriteLine(new Board(args.Length > 0 ? byte.Parse(args[0]) : (byte)7).PortName);
        Thread.Sleep(Timeout.Infinite);
    }

    void Serve()
    {
        byte[] frame = new byte[6];
        byte[] one = new byte[1];
        int have = 0;
        while (true)
        {
            if (read(master, one, 1) != 1)
            {
                // EIO: the port is closed; wait for the next open.
                have = 0;
                ClearClocal();
                Thread.Sleep(10);
                continue;
            }
            frame[have++] = one[0];
            if (have == frame.Length)
            {
                have = 0;
                Handle(frame);
            }
        }
    }

    void Handle(byte[] frame)
    {
        int crc = Crc(frame, 4);
        if (frame[4] != (byte)crc || frame[5] != (byte)(crc >> 8) || (frame[0] != address && frame[0] != 0xF7))
        {
            return;
        }
        byte function = frame[1];
        int pin = frame[2];
        if (frame[0] == 0xF7)
        {
            pins = function == 0x01 ? (byte)0xFF : function == 0x03 ? (byte)0 : pins;
            return;
        }
        switch (function)
        {
            case 0x0B: pins |= (byte)(1 << pin); break;
            case 0x0C: pins &= (byte)~(1 << pin); break;
            case 0x03: pins = 0xFF; break;
            case 0x04: pins = 0; break;
        }
        byte[] reply = (byte[])frame.Clone();
        if (function == 0x05 || function == 0x0F)
        {
            reply[3] = (byte)(pins >> pin & 1);
        }
        else if (function == 0x06)
        {
            reply[3] = pins;
        }
        crc = Crc(reply, 4);
        reply[4] = (byte)crc;
        reply[5] = (byte)(crc >> 8);
        write(master, reply, reply.Length);
        ClearClocal();
    }

    /// <summary>
    /// Linux pseudo-terminals drop the parity bit, and the C library then refuses an even-parity
    /// set-up of a line that is already set so; clearing CLOCAL lets the next open pass.
    /// </summary>
    void ClearClocal()
    {
        uint[] termios = new uint[16];
        tcgetattr(master, termios);
        termios[2] &= ~0x800u; // c_cflag &= ~CLOCAL
        tcsetattr(master, 0, termios);
    }

    static int Crc(byte[] data, int count)
    {
        int crc = 0xFFFF;
        for (int i = 0; i < count; i++)
        {
            crc ^= data[i];
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
        }
        return crc;
    }
}
