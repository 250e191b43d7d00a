/*
 * Runs one pass through the board API on the first board found. It configures the master, adds two
 * polled devices, starts them, exchanges I/O, then sets and reads back one attribute of device 10
 * before closing. Every call goes through Call, which prints the result and does not stop the run,
 * so later steps still execute after a failure.
 */
using System;
using System.Runtime.CompilerServices;
using static PISODNM100_CSharp.DNM100;

// The usual sequence on the first board: each call is printed with OK or the code it failed with.
const byte Poll = (byte)ConType.ConType_Poll;
byte total = 0;
var boards = new byte[16];
Call(DNM100_TotalDNM100Board(ref total, boards));
Console.WriteLine($"Boards: {string.Join(", ", boards[..total])}");
byte board = boards[0];
Call(DNM100_ActiveBoard(board));
Call(DNM100_SetMasterMACID(board, 0));
Call(DNM100_SetBaudRate(board, 2));
Console.WriteLine($"Master MAC ID {DNM100_GetMasterMACID(board)}, baud rate {DNM100_GetBaudRate(board)}");
// Each device gets a device entry with EPR 2500 and a Poll connection of 2 input bytes, 2 output
// bytes and EPR 100, in the argument order the scan list reports them.
byte[] devices = { 10, 11 };
foreach (var device in devices)
{
    Call(DNM100_AddDevice(board, device, 2500));
    Call(DNM100_AddIOConnection(board, device, Poll, 2, 2, 100));
}
Call(DNM100_StartAllDevice(board));
foreach (var device in devices)
{
    Call(DNM100_WriteOutputData(board, device, Poll, 2, new byte[] { device, 0xA5 }));
    ushort length = 0;
    var input = new byte[2];
    Call(DNM100_ReadInputData(board, device, Poll, ref length, input));
    Console.WriteLine($"Device {device} inputs: {BitConverter.ToString(input, 0, length)}");
}
Call(DNM100_SetAttribute(board, 10, 1, 1, 7, 2, new byte[] { 0x12, 0x34 }));
Call(DNM100_IsSetAttributeOK(board, 10));
Call(DNM100_GetAttribute(board, 10, 1, 1, 7));
Call(DNM100_IsGetAttributeOK(board, 10));
ushort valueLength = 0;
var value = new byte[256];
Call(DNM100_GetAttributeValue(board, 10, ref valueLength, value));
Console.WriteLine($"Device 10 attribute 1/1/7: {BitConverter.ToString(value, 0, valueLength)}");
Call(DNM100_CloseBoard(board));

// CallerArgumentExpression fills call with the argument's source text, so each line prints as, for
// example, "DNM100_ActiveBoard(board): OK".
static void Call(uint code, [CallerArgumentExpression(nameof(code))] string call = "") =>
    Console.WriteLine(code == DNMXS_NoError ? $"{call}: OK" : $"{call}: failed, code {code}");
