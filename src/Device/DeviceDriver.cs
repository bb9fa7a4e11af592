/*
 * Binds functions exported by the native DongleInterface.dll, which is found by a relative path,
 * and wraps some of them in retry loops. GetSN reads a 64-bit value and unpacks its bits into a
 * string of two letters, a date and a number. The Param and Mem wrappers repeat a call until it
 * returns RB_NONE, a try limit is reached or RB_ABORT comes back. Upload and Download report
 * progress through ProgressHandler.
 */
using System;
using System.Runtime.InteropServices;

namespace IRConfigurator.Device
{
    public static class DeviceDriver
    {
        /// <summary>
        /// The marshaller keeps a delegate passed as an argument alive only for the duration of
        /// that call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressHandler(ref uint ByteCount);

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?Open@CRnetInterfacePublic@@QAEXXZ")]
        public static extern void Open();

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?GetCxtnStatus@CRnetInterfacePublic@@QAE?AW4CXTN_STATUS@1@XZ")]
        public static extern CXTN_STATUS GetCxtnStatus();

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?ReadDIME@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@EAA_K@Z")]
        public static extern RB_ERROR ReadDIME(byte Svr, out UInt64 DIME);

        #region SN methods
        /// <summary>
        /// ReadDIME runs up to six times, one call plus five retries; if none of them returns
        /// RB_NONE the result is an empty string.
        /// </summary>
        public static String GetSN(byte Svr)
        {
            RB_ERROR error;
            UInt64 dime;

            byte retryCount = 5;
            do
            {
                error = ReadDIME(Svr, out dime);
                if (error == RB_ERROR.RB_NONE)
                    break;
            } while (retryCount-- > 0);
            // A node that never answered has no serial number to decode.
            if (error != RB_ERROR.RB_NONE)
                return String.Empty;

            // BitConverter uses host byte order, so on little-endian machines odi[0] is the lowest
            // byte of dime.
            byte[] odi = BitConverter.GetBytes(dime);

            // 1st char part
            int _1stChar = (odi[1] & 0xC0) >> 6 | (odi[2] & 7) << 2;

            // 2nd char part
            int _2ndChar = (odi[2] & 0xFC) >> 3;

            // Each letter is a 5-bit value with 1 mapping to 'A', and _2ndChar is printed first.
            // _1stChar takes the top two bits of odi[1] as its low bits and the low three bits of
            // odi[2] above them, while _2ndChar is bits 3 to 7 of odi[2]. With odi[1] = 0x40 and
            // odi[2] = 0x0A, _1stChar is 1 | 8 = 9 and _2ndChar is 1, giving AI.
            String chars = String.Format("{0}{1}", (char)(_2ndChar - 1 + 'A'), (char)(_1stChar - 1 + 'A'));

            // machine date code
            string yy = String.Format("{0:D2}", odi[3] / 12 + 4);
            // odi[3] holds both parts: 30 gives yy 30 / 12 + 4 = 06 and mm 30 % 12 + 1 = 07, so mm
            // stays within 01 to 12.
            string mm = String.Format("{0:D2}", odi[3] % 12 + 1);

            // serial number
            string num = String.Format("{0:D4}", (odi[0] + ((odi[1] & 0x3F) << 8)));

            // The number is odi[0] plus the low six bits of odi[1] times 256, a value from 0 to
            // 16383 padded to four digits. With odi[1] = 0x40 and odi[0] = 42 it is 0042, so the
            // example reads AI06070042.
            return chars + yy + mm + num;
        }
        #endregion

        #region Get Product ID Methods
        [DllImport(".\\DongleInterface.dll", EntryPoint = "?ReadProductID@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@EAAG@Z")]
        public static extern RB_ERROR ReadProductID(byte Svr, out UInt16 ProdID);

        /// <summary>
        /// With retry false ReadProductID is called once, and with retry true up to six times; the
        /// last error is returned.
        /// </summary>
        public static RB_ERROR GetProductID(byte Svr, out UInt16 ProdID, bool retry)
        {
            RB_ERROR error;
            byte retryCount;

            if (retry)
                retryCount = 5;
            else
                retryCount = 0;

            do
            {
                error = ReadProductID(Svr, out ProdID);
                if (error == RB_ERROR.RB_NONE)
                    break;
            } while (retryCount-- > 0);

            return error;
        }
        #endregion

        #region ODI Quick Read/Write Methods

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?QuickUploadDWORD@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@EKAAK@Z")]
        public static extern RB_ERROR QuickUpload(byte Svr, UInt32 odi, out UInt32 rDWord);

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?QuickUpload@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@EW4ODI_CLASS@@KQAEK_N@Z")]
        public static extern RB_ERROR QuickUpload(Byte Svr, ODI_CLASS Class, UInt32 dwStartLoc, Byte[] Buffer, UInt32 bufSz, Boolean bSingleByte);

        /// <summary>
        /// nTry counts every call, so QuickUpload runs at most ten times, and RB_ABORT returns at
        /// once without another try.
        /// </summary>
        public static RB_ERROR ParamRead(byte OmniNodeID, uint param, out uint value)
        {
            RB_ERROR error;
            byte nTry = 0;

            do
            {
                error = QuickUpload(OmniNodeID, param, out value);
                if (error == RB_ERROR.RB_ABORT)
                    return error;
                ++nTry;
            } while (error != RB_ERROR.RB_NONE && nTry < 10);

            return error;
        }

        /// <summary>
        /// size is handed to native code as the buffer length, so it should not exceed
        /// buffer.Length. The byte array is pinned rather than copied for the call, so bytes the
        /// native side writes land directly in buffer.
        /// </summary>
        public static RB_ERROR MemRead(byte OmniNodeID, uint startAddr, uint size, Byte[] buffer, Boolean single)
        {
            RB_ERROR error = RB_ERROR.RB_NONE;
            byte nTry = 0;
            do
            {
                error = QuickUpload(OmniNodeID, ODI_CLASS.ODI_CLASS_E2, startAddr, buffer, size, single);
                if (error == RB_ERROR.RB_ABORT)
                    return error;
                if (error != RB_ERROR.RB_NONE)
                    ++nTry;
            } while (error != RB_ERROR.RB_NONE && nTry < 10);

            return error;
        }


        [DllImport(".\\DongleInterface.dll", EntryPoint = "?QuickDownloadDWORD@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@EKK@Z")]
        public static extern RB_ERROR QuickDownload(byte Svr, UInt32 odi, UInt32 DWord);

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?QuickDownload@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@EW4ODI_CLASS@@KPAEK_N@Z")]
        public static extern RB_ERROR QuickDownload(byte Svr, ODI_CLASS Class, UInt32 dwStartAddr, Byte[] Buffer, UInt32 bufSz, Boolean bSingleByte);

        /// <summary>
        /// nTry counts only failures, which still caps QuickDownload at ten calls, as in MemWrite.
        /// </summary>
        public static RB_ERROR ParamWrite(byte OmniNodeID, uint param, uint value)
        {
            RB_ERROR error;
            byte nTry = 0;

            do
            {
                error = QuickDownload(OmniNodeID, param, value);
                if (error == RB_ERROR.RB_ABORT)
                    return error;
                if (error != RB_ERROR.RB_NONE)
                    ++nTry;
            } while (error != RB_ERROR.RB_NONE && nTry < 10);

            return error;
        }

        public static RB_ERROR MemWrite(byte OmniNodeID, uint startAddr, uint size, Byte[] buffer, Boolean single)
        {
            RB_ERROR error = RB_ERROR.RB_NONE;
            byte nTry = 0;
            do 
            { 
                error = QuickDownload(OmniNodeID, ODI_CLASS.ODI_CLASS_E2, startAddr, buffer, size, single);
                if (error == RB_ERROR.RB_ABORT)
                    return error;
                if (error != RB_ERROR.RB_NONE)
                    ++nTry;
            } while (error != RB_ERROR.RB_NONE && nTry < 10);

            return error;
        }
        #endregion

        #region Upload/Download methodss using CRnetInterface

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?Upload@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@HKAAVCByteArray@@_NKAAKP6AXABK@Z@Z")]
        public static extern RB_ERROR Upload(Int32 server, UInt32 odi, Byte[] Data, Boolean bCRC, UInt32 block, out UInt32 abortCode, [MarshalAs(UnmanagedType.FunctionPtr)] ProgressHandler functionCallback);

        [DllImport(".\\DongleInterface.dll", EntryPoint = "?Download@CRnetInterfacePublic@@QAE?AW4RB_ERROR@@HKAAVCByteArray@@_NAAKP6AXABK@Z@Z")]
        public static extern RB_ERROR Download(Int32 server, UInt32 odi, Byte[] Data, Boolean bCRC, out UInt32 abortCode, [MarshalAs(UnmanagedType.FunctionPtr)] ProgressHandler functionCallback);

        #endregion
    }
}
