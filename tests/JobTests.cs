using System;
using System.Threading;
using Modbus;
using Xunit;

/// <summary>
/// Each job through Modbus_Master against a board stand-in. Modbus_Master.Port is static, so the
/// port is opened once for the run and these tests share one class, which xunit runs in turn.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Static, so one board and one open port serve every test; the constructor turns a failed open
    /// into a failing test.
    /// </summary>
    static readonly Board board = new Board(7);
    static readonly bool connected = new Modbus_Master().setconnection(board.PortName);
    readonly Modbus_Master master = new Modbus_Master();

    public JobTests()
    {
        Assert.True(connected);
    }

    /// <summary>
    /// Drops the reply still waiting, sends the frame and waits for the board's reply.
    /// </summary>
    void Send(string slv, string pin, string fn, string cmd)
    {
        // Empties any reply left by an earlier test, so the wait below can only be met by this
        // frame's reply.
        master.readdata();
        Assert.True(master.Bus_send(slv, pin, fn, cmd));
        // The board always answers with six bytes; the five-second bound makes a missing reply
        // fail the test instead of hanging it.
        Assert.True(SpinWait.SpinUntil(() => Modbus_Master.Port.BytesToRead >= 6, 5000));
    }

    [Fact]
    public void ConnectSwitchesBoardsAndRefusesAPortThatDoesNotExist()
    {
        Board second = new Board(26);
        // A port that does not exist must give false, not an exception.
        Assert.False(master.setconnection("/dev/no-such-port"));
        Assert.True(master.setconnection(second.PortName));
        Send("26", "0", "BUZZER", "BUZZER_ON");
        Assert.True(master.Bus_Read("1A", "0", "BUZZER"));
        // Back to board 7, since later tests share the static port.
        Assert.True(master.setconnection(board.PortName));
        Send("7", "0", "BUZZER", "BUZZER_ON");
        Assert.True(master.Bus_Read("07", "0", "BUZZER"));
    }

    [Fact]
    public void SendAcknowledgedAndSlaveThatIsNotANumberRefused()
    {
        Send("7", "0", "BUZZER", "BUZZER_ON");
        Assert.True(master.Bus_Read("07", "0", "BUZZER"));
        Assert.False(master.Bus_send("seven", "0", "BUZZER", "BUZZER_ON"));
    }

    [Fact]
    public void ReadOnePinFollowsSetHighAndSetLow()
    {
        // G reads one pin: the board writes that pin's current bit as the value, so the read
        // follows each set.
        Send("7", "3", "SET_IO_HIGH", "00");
        Send("7", "3", "G", "00");
        Assert.True(master.Bus_Read("07", "3", "G"));
        Send("7", "3", "SET_IO_LOW", "00");
        Send("7", "3", "G", "00");
        Assert.False(master.Bus_Read("07", "3", "G"));
    }

    [Fact]
    public void ReadPortAAndSensorInputs()
    {
        Send("7", "5", "SET_IO_HIGH", "00");
        Send("7", "0", "X", "00");
        Assert.True(master.Bus_Read("07", "5", "X"));
        Send("7", "5", "S", "00");
        Assert.True(master.Bus_Read("07", "5", "S"));
        Send("7", "4", "CONFIGURE_IO_DIRECTION", "01");
        Assert.True(master.Bus_Read("07", "4", "02"));
    }

    [Fact]
    public void BroadcastSetsThePinsOfTheBoard()
    {
        // Setting pin 6 low first means a high read can only come from the broadcast.
        Send("7", "6", "SET_IO_LOW", "00");
        // The board sends no reply to a broadcast, so Bus_send is used without Send's wait.
        Assert.True(master.Bus_send("F7", "0", "Broadcast_High", "00"));
        Send("7", "6", "G", "00");
        Assert.True(master.Bus_Read("07", "6", "G"));
    }

    [Fact]
    public void ReaddataGivesTheReplyOnceThenNothing()
    {
        Send("7", "2", "BUZZER", "BUZZER_OFF");
        // Function 08 comes back unchanged, so the reply equals the sent frame with its CRC.
        Assert.Equal(new Modbus_process().setframe_Final(new[] { "07", "08", "02", "00" }), master.readdata());
        Assert.Empty(master.readdata());
        // With the reply already taken, Bus_Read has to fail.
        Assert.False(master.Bus_Read("07", "2", "BUZZER"));
    }
}
