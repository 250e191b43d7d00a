/*
 * Checks polled I/O on devices 3 and 5 through both the per-device calls and the shared areas. A
 * started device copies its outputs into its inputs, cut or zero-padded to its input length. Each
 * device's block sits in the areas in MAC ID order, not in the order the devices were added.
 */
using static PISODNM100_CSharp.DNM100;
using static TestBoard;

public class IOTests
{
    // Device 3: 2 input bytes at 0, 4 output bytes at 0; device 5: 4 input bytes at 2, 2 output bytes at 4.
    static void AddTwoDevices()
    {
        Open();
        AddPolledDevice(5, 4, 2);
        AddPolledDevice(3, 2, 4);
    }

    static byte[] ReadInputs(byte macId)
    {
        ushort length = 0;
        var data = Read(d => DNM100_ReadInputData(0, macId, Poll, ref length, d), 8);
        return data[..length];
    }

    [Fact]
    public void StartedDevicesAnswerWithTheirOutputs()
    {
        AddTwoDevices();
        Ok(DNM100_StartAllDevice(0));
        Ok(DNM100_WriteOutputData(0, 3, Poll, 4, new byte[] { 1, 2, 3, 4 }));
        Ok(DNM100_WriteOutputData(0, 5, Poll, 2, new byte[] { 9, 8 }));
        Assert.Equal(new byte[] { 1, 2 }, ReadInputs(3));
        Assert.Equal(new byte[] { 9, 8, 0, 0 }, ReadInputs(5));
        ushort length = 0;
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, Read(d => DNM100_ReadbackOutputData(0, 3, Poll, ref length, d), 4));
        Assert.Equal(4, length);

        Ok(DNM100_StopDevice(0, 3));
        Ok(DNM100_WriteOutputData(0, 3, Poll, 4, new byte[] { 7, 7, 7, 7 }));
        // Device 3 was stopped, so the new outputs do not reach its inputs, which keep the 1, 2
        // from before.
        Assert.Equal(new byte[] { 1, 2 }, ReadInputs(3));
    }

    [Fact]
    public void AreasHoldTheBlocksInScanListOrder()
    {
        AddTwoDevices();
        Ok(DNM100_WriteOutputArea(0, 0, 6, new byte[] { 1, 2, 3, 4, 5, 6 }));
        ushort length = 0;
        Assert.Equal(new byte[] { 5, 6 }, Read(d => DNM100_ReadbackOutputData(0, 5, Poll, ref length, d), 2));
        Assert.Equal(new byte[] { 3, 4 }, Read(d => DNM100_ReadbackOutputArea(0, 2, 2, d), 2));
        Ok(DNM100_StartAllDevice(0));
        // Device 3's 2 inputs take the first two of its outputs 1, 2, 3, 4. Device 5's 4 inputs
        // take its outputs 5, 6 padded with 0, 0.
        Assert.Equal(new byte[] { 1, 2, 5, 6, 0, 0 }, Read(d => DNM100_ReadInputArea(0, 0, 6, d), 6));
    }

    [Fact]
    public void ReportsIOErrors()
    {
        AddTwoDevices();
        Assert.Equal(DNMXS_OutputDataLenError, DNM100_WriteOutputData(0, 3, Poll, 2, new byte[2]));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_WriteOutputData(0, 4, Poll, 2, new byte[2]));
        ushort length = 0;
        Assert.Equal(DNMXS_COSNotAllocate, DNM100_ReadInputData(0, 3, COS, ref length, new byte[8]));
        // The input area ends at 512 bytes, so offset 510 allows 2 bytes but not 3.
        Assert.Equal(DpramOverRange, DNM100_ReadInputArea(0, 510, 3, new byte[3]));
        Ok(DNM100_ReadInputArea(0, 510, 2, new byte[2]));
        Ok(DNM100_AddDevice(0, 9, 0));
        // Devices 3 and 5 already use 2 + 4 = 6 input bytes. 506 more fills the 512 bytes exactly,
        // and 507 would overflow them.
        Assert.Equal(DNMXS_MapTableError, DNM100_AddIOConnection(0, 9, Poll, 507, 1, 0));
        Ok(DNM100_AddIOConnection(0, 9, Poll, 506, 1, 0));
    }
}
