/*
 * Exposes the native DNM100.dll library to managed code as static extern methods, along with an
 * enum of connection types and two groups of uint status constants. Every import returns a uint.
 * Most take a byte board number first; GetDLLVersion takes nothing, and TotalDNM100Board fills a
 * count and an ID list instead. Data moves through ref integers that the native side can overwrite
 * and through caller-allocated byte or ushort arrays. The class keeps no per-board state, and each
 * method forwards straight to the DLL.
 */
using System;

namespace PISODNM100_CSharp
{
    /// <summary>
    /// Holds only static members. The DLL is located by name the first time any extern here is
    /// called, so a missing DNM100.dll surfaces as DllNotFoundException at that call rather than
    /// when the class loads.
    /// </summary>
    public class DNM100
    {

        /// <summary>
        /// Each ref uint is passed as a pointer to the caller's own variable, so the six results
        /// land in those variables; the uint return value is separate from them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]
        public static extern uint DNM100_GetBoardInf(byte BoardNo, ref uint dwVID, ref uint dwDID, ref uint dwSVID, ref uint dwSDID, ref uint dwSAuxID, ref uint dwIrqNo);


        /// <summary>
        /// TotalBoards comes back by reference. The marshaler pins a blittable byte[] and passes
        /// only the address of its first element, so no length travels with BoardIDList and the
        /// array must already be large enough for every ID written into it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]
        public static extern uint DNM100_TotalDNM100Board(ref byte TotalBoards, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] BoardIDList);

        /// <summary>
        /// Codes in the 10000s, with gaps after 10004 and 10027, so they never overlap the DNMXS_
        /// values below. As static fields rather than const, they can be reassigned at run time and
        /// cannot appear as switch case labels.
        /// </summary>
        public static uint DriverError = 10001;
        public static uint ActiveBoardError = 10002;
        public static uint BoardNumberError = 10003;
        public static uint PortNumberError = 10004;
        public static uint InitError = 10007;
        public static uint SoftBufferIsEmpty = 10021;
        public static uint SoftBufferIsFull = 10022;
        public static uint TimeOut = 10023;
        public static uint SetCyclicMsgFailure = 10024;
        public static uint DpramOverRange = 10025;
        public static uint NoDpramCmd = 10026;
        public static uint ModeError = 10027;
        public static uint NoFileInside = 10030;
        public static uint DownloadFailure = 10031;
        public static uint EEPROMDamage = 10032;
        public static uint NotEnoughSpace = 10033;
        public static uint StillDownloading = 10034;
        public static uint BoardModeError = 10035;
        public static uint CardTypeError = 10036;



        /// <summary>
        /// Takes only the board number; because BoardNo is a byte, boards 0 to 255 are addressable
        /// through every import in this class.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_ActiveBoard(byte BoardNo);



        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_CloseBoard(byte BoardNo);


        /// <summary>
        /// The only import with no arguments; the version arrives as the uint return value itself.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetDLLVersion();



        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetFirmwareVersion(byte BoardNo);


        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_ResetFirmware(byte BoardNo);



        /// <summary>
        /// The ID comes back inside a uint result, but SetMasterMACID below accepts only a byte, so
        /// a returned value above 255 cannot be sent back unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetMasterMACID(byte BoardNo);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SetMasterMACID(byte BoardNo, byte MasterMACID);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetBaudRate(byte BoardNo);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SetBaudRate(byte BoardNo, byte BaudRate);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetMasterStatus(byte BoardNo);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetSlaveStatus(byte BoardNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_StartDevice(byte BoardNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_StopDevice(byte BoardNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_StartAllDevice(byte BoardNo);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_StopAllDevice(byte BoardNo);

        /// <summary>
        /// Explicit_EPR is a ushort, so it is limited to 0 to 65535.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_AddDevice(byte BoardNo, byte DesMACID, ushort Explicit_EPR);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_RemoveDevice(byte BoardNo, byte DesMACID);

        /// <summary>
        /// Members take the default values 0 to 4 in declaration order. The imports take a plain
        /// byte, so callers pass (byte)DNM100.ConType.ConType_Poll, which sends 1.
        /// </summary>
        public enum ConType {
        ConType_Explicit,
        ConType_Poll,
        ConType_BitStrobe,
        ConType_COS,
        ConType_Cyclic };

        /// <summary>
        /// The input length, output length and EPR are ushorts, each 0 to 65535; ConType is the
        /// byte form of the enum above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_AddIOConnection(byte   BoardNo, byte DesMACID, byte ConType, ushort DeviceInputLen, ushort DeviceOutputLen, ushort EPR);
              
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_RemoveIOConnection(byte BoardNo, byte DesMACID, byte ConType);

        /// <summary>
        /// Byte ClassID and InstanceID cap both at 255; GetAttributeW takes UInt16 IDs for larger
        /// numbers. Neither has an output buffer, so attribute bytes reach managed code through a
        /// separate call with DataLen and DATA parameters, such as GetAttributeValue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetAttribute(byte BoardNo,byte DesMACID,byte ClassID,byte InstanceID,byte AttributeID);      
   
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetAttributeW(byte BoardNo,byte DesMACID,UInt16 ClassID,UInt16 InstanceID, byte AttributeID);    

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_IsGetAttributeOK(byte BoardNo,byte DesMACID);

        /// <summary>
        /// DataLen is passed by reference so the native side can write a length back. DATA must be
        /// allocated by the caller and be large enough, because only its address crosses the
        /// boundary.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetAttributeValue(byte BoardNo,byte DesMACID, ref ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DATA);

        /// <summary>
        /// DATA is sent as a pinned pointer, with DataLen giving how many bytes count. The In/Out
        /// marking keeps any bytes the DLL writes into the array visible to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SetAttribute(byte BoardNo,byte DesMACID,byte  ClassID,byte InstanceID,byte AttributeID, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DATA);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SetAttributeW(byte BoardNo,byte DesMACID,UInt16 ClassID, UInt16 InstanceID,byte AttributeID, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DATA);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_IsSetAttributeOK(byte BoardNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_ClearAllConfig(byte BoardNo);
      
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SearchAllDevices(byte BoardNo);

        /// <summary>
        /// ListCount is passed by value next to the ID array, and the DLL never sees the array's
        /// own Length, so the two must agree.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SearchSpecificDevice(byte BoardNo,  ushort ListCount, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DesMACIDList);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_IsSearchOK(byte BoardNo);

        /// <summary>
        /// TotalDevices comes back by reference, and four caller-allocated arrays receive the
        /// results: two byte arrays and two ushort arrays. Each must be sized before the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetSearchedDevices(byte BoardNo, ref ushort TotalDevices,[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DesMACID,[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] Type,[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] DeviceInputLen,[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] DeviceOutputLen);

        /// <summary>
        /// Follows the same pattern for one DesMACID: ListCount by reference and four caller-sized
        /// arrays.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetDeviceInfoFromScanList(byte BoardNo, byte DesMACID, ref ushort ListCount, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] ConnectionTypeList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] InputDataLenList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] OutputDataLenList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] EPRList);

        
   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_GetScanList(byte BoardNo, ref ushort TotalDevices, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DesMACIDList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] ConnectionTypeList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] InputDataLenList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] OutputDataLenList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] EPR_List);

   /// <summary>
   /// Unlike the scan-list readers, ListCount is passed by value here, so the caller supplies the
   /// count and fills the five arrays before the call.
   /// </summary>
   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_ImportEEPROM(byte BoardNo, ushort ListCount, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DesMACIDList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] ConnectionTypeList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] InputDataLenList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] OutputDataLenList, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ushort[] EPR_List);

   /// <summary>
   /// IOLen is passed by reference, so after return it holds whatever length the DLL wrote.
   /// WriteOutputData below takes IOLen by value instead.
   /// </summary>
   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_ReadInputData(byte BoardNo,  byte DesMACID, byte ConType, ref ushort IOLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] IODATA);

   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_WriteOutputData(byte BoardNo, byte DesMACID, byte ConType, ushort IOLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] IODATA);

        /// <summary>
        /// ServiceID, ClassID and InstanceID are bytes here; the _W form widens ClassID and
        /// InstanceID to UInt16.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SendExplicitMSG(byte BoardNo,byte DesMACID,byte ServiceID,byte ClassID,byte InstanceID, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DATA);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_SendExplicitMSG_W(byte BoardNo, byte DesMACID, byte ServiceID, UInt16 ClassID, UInt16 InstanceID, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DATA);

        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_IsExplicitMSGRespOK(byte BoardNo, byte DesMACID);
        
        /// <summary>
        /// Has the same shape as GetAttributeValue: DataLen by reference and a caller-sized DATA
        /// buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DNM100.dll")]

        public static extern uint DNM100_GetExplicitMSGRespValue(byte BoardNo,byte DesMACID,ref ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DATA);




   /// <summary>
   /// Mirrors ReadInputData's signature, with IOLen by reference and a caller-sized IODATA buffer.
   /// </summary>
   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_ReadbackOutputData(byte BoardNo, byte DesMACID, byte ConType, ref ushort IOLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] IODATA);

   /// <summary>
   /// Offset and DataLen are ushorts. DataArray needs at least DataLen bytes, because the DLL
   /// receives only a pointer; the write and readback area calls below have the same requirement.
   /// </summary>
   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_ReadInputArea(byte BoardNo, ushort Offset, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DataArray);

   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_WriteOutputArea(byte BoardNo, ushort Offset, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DataArray);

   [System.Runtime.InteropServices.DllImport("DNM100.dll")]

   public static extern uint DNM100_ReadbackOutputArea(byte BoardNo, ushort Offset, ushort DataLen, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] byte[] DataArray);






        /// <summary>
        /// The second code group: zero, four bands from 1000 to 1154, and 5000 for UnKnowError,
        /// which is declared before 1000 despite its larger value. Like the group above, these are
        /// mutable static fields, not constants.
        /// </summary>
        public static uint DNMXS_NoError = 0;
        public static uint DNMXS_UnKnowError = 5000;
        public static uint DNMXS_BoardNotActive = 1000;
        public static uint DNMXS_OnlineError = 1001;
        public static uint DNMXS_CANBusError = 1002;
        public static uint DNMXS_Booting = 1003;
        public static uint DNMXS_MACIDError = 1050;
        public static uint DNMXS_BaudRateError = 1051;
        public static uint DNMXS_ConnectionTypeError = 1052;
        public static uint DNMXS_DuplicMasterMACID = 1053;
        public static uint DNMXS_EEPROMError = 1054;
        public static uint DNMXS_NowScanning = 1055;
        public static uint DNMXS_ScanListError = 1056;
        public static uint DNMXS_DeviceExist = 1057;
        public static uint DNMXS_DeviceNotExist = 1058;
        public static uint DNMXS_MapTableError = 1059;
        /// <summary>
        /// The numbering lines up with ConType. 1100 plus the enum value gives the NotAllocate
        /// code, and for Poll through Cyclic, 1104 plus the enum value gives the AlreadyExist code;
        /// for example, ConType_COS (3) gives 1103 and 1107.
        /// </summary>
        public static uint DNMXS_ExplicitNotAllocate = 1100;
        public static uint DNMXS_PollNotAllocate = 1101;
        public static uint DNMXS_BitStrobeNotAllocate = 1102;
        public static uint DNMXS_COSNotAllocate = 1103;
        public static uint DNMXS_CyclicNotAllocate = 1104;
        public static uint DNMXS_PollAlreadyExist = 1105;
        public static uint DNMXS_BitStrobeAlreadyExist = 1106;
        public static uint DNMXS_COSAlreadyExist = 1107;
        public static uint DNMXS_CyclicAlreadyExist = 1108;
        public static uint DNMXS_CommunicationPause = 1109;
        /// <summary>
        /// The last band runs from 1150 to 1154. Nothing in this class maps these codes to
        /// particular extern calls.
        /// </summary>
        public static uint DNMXS_SlaveNoResp = 1150;
        public static uint DNMXS_WaitForSlaveResp = 1151;
        public static uint DNMXS_SlaveRespError = 1152;
        public static uint DNMXS_OutputDataLenError = 1153;
        public static uint DNMXS_InputDataLenError = 1154;


    }
}
