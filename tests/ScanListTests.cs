/*
 * Checks how device entries and I/O connections are stored, ordered, read per device, exported and
 * re-imported, started and stopped, searched and refused. AddTwoDevices gives device 7 a Cyclic
 * and a Poll connection and device 3 a COS connection. Each device also has its own ConType 0
 * entry carrying the EPR passed to AddDevice. ScanList keeps its arrays in lists, so a test can
 * pass the exported list straight back to ImportEEPROM.
 */
using static PISODNM100_CSharp.DNM100;
using static TestBoard;

public class ScanListTests
{
    static (byte[], byte[], ushort[], ushort[], ushort[]) lists;

    // The scan list as "MAC ID:ConType:input length:output length:EPR" entries; lists keeps its arrays.
    static string ScanList()
    {
        ushort total = 0;
        lists = (new byte[320], new byte[320], new ushort[320], new ushort[320], new ushort[320]);
        var (macIds, types, inputs, outputs, eprs) = lists;
        Ok(DNM100_GetScanList(0, ref total, macIds, types, inputs, outputs, eprs));
        return string.Join(" ", Enumerable.Range(0, total).Select(i => $"{macIds[i]}:{types[i]}:{inputs[i]}:{outputs[i]}:{eprs[i]}"));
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
        // Entries sort by MAC ID, then by ConType number. Device 3 comes first though added
        // second, and device 7's Poll (1) precedes its Cyclic (4) though added later. Removing
        // device 3 drops both of its entries.
        Assert.Equal("3:0:0:0:200 3:3:1:1:20 7:0:0:0:100 7:1:4:8:10 7:4:2:2:50", ScanList());
        Ok(DNM100_RemoveIOConnection(0, 7, Poll));
        Ok(DNM100_RemoveDevice(0, 3));
        Assert.Equal("7:0:0:0:100 7:4:2:2:50", ScanList());
    }

    [Fact]
    public void ReadsADeviceAndImportsTheScanList()
    {
        AddTwoDevices();
        ushort count = 0;
        var deviceEprs = new ushort[5];
        Ok(DNM100_GetDeviceInfoFromScanList(0, 7, ref count, new byte[5], new ushort[5], new ushort[5], deviceEprs));
        Assert.Equal(3, count);
        // The EPRs follow that same order: device entry 100, Poll 10, Cyclic 50.
        Assert.Equal(new ushort[] { 100, 10, 50 }, deviceEprs[..3]);

        var list = ScanList();
        var (macIds, types, inputs, outputs, eprs) = lists;
        Ok(DNM100_ClearAllConfig(0));
        // 5 is the entry count of the exported list; importing it after ClearAllConfig rebuilds an
        // identical list.
        Ok(DNM100_ImportEEPROM(0, 5, macIds, types, inputs, outputs, eprs));
        Assert.Equal(list, ScanList());
    }

    [Fact]
    public void StartsAndStopsDevices()
    {
        AddTwoDevices();
        Ok(DNM100_StartAllDevice(0));
        Ok(DNM100_StopDevice(0, 3));
        Assert.Equal(DNMXS_CommunicationPause, DNM100_GetSlaveStatus(0, 3));
        Ok(DNM100_GetSlaveStatus(0, 7));
        Ok(DNM100_ResetFirmware(0));
        // ResetFirmware also pauses device 7, which was running before the reset.
        Assert.Equal(DNMXS_CommunicationPause, DNM100_GetSlaveStatus(0, 7));
        Ok(DNM100_StartDevice(0, 3));
        Ok(DNM100_GetSlaveStatus(0, 3));
        Ok(DNM100_StopAllDevice(0));
        Assert.Equal(DNMXS_CommunicationPause, DNM100_GetSlaveStatus(0, 3));
    }

    // The searched devices as "MAC ID:Type:input length:output length" entries.
    static string SearchedDevices()
    {
        ushort total = 0;
        var (macIds, types, inputs, outputs) = (new byte[64], new byte[64], new ushort[64], new ushort[64]);
        Ok(DNM100_IsSearchOK(0));
        Ok(DNM100_GetSearchedDevices(0, ref total, macIds, types, inputs, outputs));
        return string.Join(" ", Enumerable.Range(0, total).Select(i => $"{macIds[i]}:{types[i]}:{inputs[i]}:{outputs[i]}"));
    }

    [Fact]
    public void SearchesDevicesInTheScanList()
    {
        AddTwoDevices();
        Ok(DNM100_AddDevice(0, 9, 0));
        Ok(DNM100_SearchAllDevices(0));
        // Each device appears once. Device 7, which has both Poll and Cyclic connections, shows
        // its Poll lengths, and device 9, which has no connection, shows 0:0:0.
        Assert.Equal("3:3:1:1 7:1:4:8 9:0:0:0", SearchedDevices());
        // The count 2 limits the search to 9 and 20. 20 is not in the scan list and 3 lies past
        // the count, so only device 9 is found.
        Ok(DNM100_SearchSpecificDevice(0, 2, new byte[] { 9, 20, 3 }));
        Assert.Equal("9:0:0:0", SearchedDevices());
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
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_GetSlaveStatus(0, 5));
        // Although the import returns DeviceNotExist, the check below shows the list replaced.
        // Devices 3 and 7 are gone, and 5 and 6 remain with bare ConType 0 entries and no
        // connections.
        Assert.Equal(DNMXS_DeviceNotExist, DNM100_ImportEEPROM(0, 3, new byte[] { 6, 5, 6 },
            new byte[] { Poll, Explicit, Explicit }, new ushort[3], new ushort[3], new ushort[3]));
        Assert.Equal("5:0:0:0:0 6:0:0:0:0", ScanList());
    }
}
