using static PISODNM100_CSharp.DNM100;
using static TestBoard;

public class ScanListTests
{
    static (byte, byte, ushort, ushort, ushort)[] ScanList()
    {
        ushort total = 0;
        byte[] macIds = new byte[320], types = new byte[320];
        ushort[] inputs = new ushort[320], outputs = new ushort[320], eprs = new ushort[320];
        Ok(DNM100_GetScanList(0, ref total, macIds, types, inputs, outputs, eprs));
        return Enumerable.Range(0, total).Select(i => (macIds[i], types[i], inputs[i], outputs[i], eprs[i])).ToArray();
    }

    static void AddTwoDevices()
    {
        Open();
        Ok(DNM100_AddDevice(0, 7, 100));
        Ok(DNM100_AddDevice(0, 3, 200));
        Ok(DNM100_AddIOConnection(0, 7, Cyclic, 2, 2, 50));
        Ok(DNM100_AddIOConnection(0, 7, Poll, 4, 8, 10));
        Ok(DNM100_AddIOConnection(0, 3, COS, 1, 1, 20));
    }

    [Fact]
    public void ConfiguresTheScanListInMacIdAndConTypeOrder()
    {
        AddTwoDevices();
        Assert.Equal(new (byte, byte, ushort, ushort, ushort)[] {
            (3, Explicit, 0, 0, 200), (3, COS, 1, 1, 20),
            (7, Explicit, 0, 0, 100), (7, Poll, 4, 8, 10), (7, Cyclic, 2, 2, 50) }, ScanList());
        Ok(DNM100_RemoveIOConnection(0, 7, Poll));
        Ok(DNM100_RemoveDevice(0, 3));
        Assert.Equal(new (byte, byte, ushort, ushort, ushort)[] { (7, Explicit, 0, 0, 100), (7, Cyclic, 2, 2, 50) }, ScanList());
    }

    [Fact]
    public void ReadsADeviceAndImportsTheScanList()
    {
        AddTwoDevices();
        ushort count = 0;
        byte[] types = new byte[5];
        ushort[] inputs = new ushort[5], outputs = new ushort[5], eprs = new ushort[5];
        Ok(DNM100_GetDeviceInfoFromScanList(0, 7, ref count, types, inputs, outputs, eprs));
        Assert.Equal(3, count);
        Assert.Equal(new byte[] { Explicit, Poll, Cyclic }, types[..3]);
        Assert.Equal(new ushort[] { 100, 10, 50 }, eprs[..3]);

        var list = ScanList();
        Ok(DNM100_ClearAllConfig(0));
        Assert.Empty(ScanList());
        Ok(DNM100_ImportEEPROM(0, (ushort)list.Length, list.Select(e => e.Item1).ToArray(),
            list.Select(e => e.Item2).ToArray(), list.Select(e => e.Item3).ToArray(),
            list.Select(e => e.Item4).ToArray(), list.Select(e => e.Item5).ToArray()));
        Assert.Equal(list, ScanList());
    }

    [Fact]
    public void StartsAndStopsDevices()
    {
        AddTwoDevices();
        Ok(DNM100_SetMasterMACID(0, 1));
        Ok(DNM100_StartAllDevice(0));
        Ok(DNM100_StopDevice(0, 3));
        Assert.Equal(DNMXS_CommunicationPause, DNM100_GetSlaveStatus(0, 3));
        Ok(DNM100_GetSlaveStatus(0, 7));
        Ok(DNM100_ResetFirmware(0));
        Assert.Equal(DNMXS_CommunicationPause, DNM100_GetSlaveStatus(0, 7));
        Assert.Equal(1u, DNM100_GetMasterMACID(0));
        Assert.Equal(5, ScanList().Length);
        Ok(DNM100_StartDevice(0, 3));
        Ok(DNM100_GetSlaveStatus(0, 3));
        Ok(DNM100_StopAllDevice(0));
        Assert.Equal(DNMXS_CommunicationPause, DNM100_GetSlaveStatus(0, 3));
    }

    [Fact]
    public void SearchesDevicesInTheScanList()
    {
        AddTwoDevices();
        Ok(DNM100_AddDevice(0, 9, 0));
        ushort total = 0;
        byte[] macIds = new byte[64], types = new byte[64];
        ushort[] inputs = new ushort[64], outputs = new ushort[64];
        Ok(DNM100_SearchAllDevices(0));
        Ok(DNM100_IsSearchOK(0));
        Ok(DNM100_GetSearchedDevices(0, ref total, macIds, types, inputs, outputs));
        Assert.Equal(3, total);
        Assert.Equal(new byte[] { 3, 7, 9 }, macIds[..3]);
        Assert.Equal(new byte[] { COS, Poll, Explicit }, types[..3]);
        Assert.Equal(new ushort[] { 1, 4, 0 }, inputs[..3]);
        Assert.Equal(new ushort[] { 1, 8, 0 }, outputs[..3]);

        Ok(DNM100_SearchSpecificDevice(0, 2, new byte[] { 9, 20, 3 }));
        Ok(DNM100_IsSearchOK(0));
        Ok(DNM100_GetSearchedDevices(0, ref total, macIds, types, inputs, outputs));
        Assert.Equal(1, total);
        Assert.Equal(9, macIds[0]);
    }

    [Fact]
    public void ReportsScanListErrors()
    {
        AddTwoDevices();
        Assert.Equal(DNMXS_MACIDError, DNM100_AddDevice(0, 64, 0));
        Assert.Equal(DNMXS_DeviceExist, DNM100_AddDevice(0, 7, 0));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_RemoveDevice(0, 5));
        Assert.Equal(DNMXS_ConnectionTypeError, DNM100_AddIOConnection(0, 7, 5, 1, 1, 0));
        Assert.Equal(DNMXS_ConnectionTypeError, DNM100_AddIOConnection(0, 7, Explicit, 1, 1, 0));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_AddIOConnection(0, 5, Poll, 1, 1, 0));
        Assert.Equal(DNMXS_PollAlreadyExist, DNM100_AddIOConnection(0, 7, Poll, 1, 1, 0));
        Assert.Equal(DNMXS_CyclicAlreadyExist, DNM100_AddIOConnection(0, 7, Cyclic, 1, 1, 0));
        Assert.Equal(DNMXS_BitStrobeNotAllocate, DNM100_RemoveIOConnection(0, 7, BitStrobe));
        Assert.Equal(DNMXS_ExplicitNotAllocate, DNM100_RemoveIOConnection(0, 7, Explicit));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_RemoveIOConnection(0, 5, Poll));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_GetSlaveStatus(0, 5));
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_ImportEEPROM(0, 3, new byte[] { 6, 5, 6 },
            new byte[] { Poll, Explicit, Explicit }, new ushort[3], new ushort[3], new ushort[3]));
        Assert.Equal(new (byte, byte, ushort, ushort, ushort)[] { (5, Explicit, 0, 0, 0), (6, Explicit, 0, 0, 0) }, ScanList());
    }
}
