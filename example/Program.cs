// dotnet run --project example -- PORT SLAVE PIN FN CMD
using System;
using System.Threading;
using Modbus;

Modbus_Master master = new Modbus_Master();
bool connected = master.setconnection(args[0]);
Console.WriteLine("setconnection: " + connected);
if (!connected)
{
    return;
}
bool sent = master.Bus_send(args[1], args[2], args[3], args[4]);
Console.WriteLine("Bus_send: " + sent);
if (!sent)
{
    return;
}
// Waits up to one second for the six-byte reply; Bus_Read runs either way.
SpinWait.SpinUntil(() => Modbus_Master.Port.BytesToRead >= 6, 1000);
// Turns the decimal slave into hex for the reply check, e.g. 26 to "1A"; "F7" is kept, as
// Convert.ToInt32 rejects it.
string slave = args[1] == "F7" ? "F7" : Convert.ToInt32(args[1]).ToString("X");
Console.WriteLine("Bus_Read: " + master.Bus_Read(slave, args[2], args[3]));
