/*
 * Every method hands its arguments straight to one SDK object and returns that object's bool
 * result and out or ref values unchanged, with no checks or retries of its own. The read methods
 * work in pairs over that object's buffer: ReadAllGLogData or ReadAllUserID loads the clock's
 * records, then SSR_GetGeneralLogData or SSR_GetAllUserInfo is called again and again, giving one
 * record per call until it returns false. DeviceManipulator drives the reads this way.
 */
using System;

namespace BioMetrixCore
{
    /// <summary>
    /// Wraps one zkemkeeper.CZKEMClass of the clock maker's SDK and hands each call on to it. When the
    /// SDK reports that the link dropped, the form's callback gets "Disconnected".
    /// </summary>
    public class ZkemClient
    {
        /// <summary>
        /// This single SDK instance holds the connection and the buffered records for every call on
        /// this wrapper, so a read loop depends on the load call made through the same object.
        /// </summary>
        private readonly zkemkeeper.CZKEMClass objCZKEM = new zkemkeeper.CZKEMClass();
        private readonly Action<object, string> raiseDeviceEvent;

        /// <summary>
        /// RaiseDeviceEvent must not be null, because the disconnect handler calls it with no
        /// check.
        /// </summary>
        public ZkemClient(Action<object, string> RaiseDeviceEvent)
        {
            this.raiseDeviceEvent = RaiseDeviceEvent;
            objCZKEM.OnDisConnected += ObjCZKEM_OnDisConnected;
        }

        private void ObjCZKEM_OnDisConnected()
        {
            raiseDeviceEvent(this, "Disconnected");
        }

        public bool Connect_Net(string IPAdd, int Port)
        {
            return objCZKEM.Connect_Net(IPAdd, Port);
        }

        public void Disconnect()
        {
            objCZKEM.Disconnect();
        }

        public bool RestartDevice(int dwMachineNumber)
        {
            return objCZKEM.RestartDevice(dwMachineNumber);
        }

        /// <summary>
        /// Sets the clock to this computer's time.
        /// </summary>
        public bool SetDeviceTime(int dwMachineNumber)
        {
            return objCZKEM.SetDeviceTime(dwMachineNumber);
        }

        public bool ClearGLog(int dwMachineNumber)
        {
            return objCZKEM.ClearGLog(dwMachineNumber);
        }

        public bool ClearAdministrators(int dwMachineNumber)
        {
            return objCZKEM.ClearAdministrators(dwMachineNumber);
        }

        /// <summary>
        /// The serial number is an out argument but the firmware version is ref, so a caller must
        /// initialise the version string first, as FetchDeviceInfo does with an empty string.
        /// </summary>
        public bool GetSerialNumber(int dwMachineNumber, out string dwSerialNumber)
        {
            return objCZKEM.GetSerialNumber(dwMachineNumber, out dwSerialNumber);
        }

        public bool GetFirmwareVersion(int dwMachineNumber, ref string strVersion)
        {
            return objCZKEM.GetFirmwareVersion(dwMachineNumber, ref strVersion);
        }

        public bool GetDeviceTime(int dwMachineNumber, ref int dwYear, ref int dwMonth, ref int dwDay, ref int dwHour, ref int dwMinute, ref int dwSecond)
        {
            return objCZKEM.GetDeviceTime(dwMachineNumber, ref dwYear, ref dwMonth, ref dwDay, ref dwHour, ref dwMinute, ref dwSecond);
        }

        public bool ReadAllGLogData(int dwMachineNumber)
        {
            return objCZKEM.ReadAllGLogData(dwMachineNumber);
        }

        /// <summary>
        /// Each call gives the next punch loaded by ReadAllGLogData, and a false result ends the
        /// read loop in GetLogData. dwWorkCode is ref, so it must be assigned before the call.
        /// </summary>
        public bool SSR_GetGeneralLogData(int dwMachineNumber, out string dwEnrollNumber, out int dwVerifyMode, out int dwInOutMode, out int dwYear, out int dwMonth, out int dwDay, out int dwHour, out int dwMinute, out int dwSecond, ref int dwWorkCode)
        {
            return objCZKEM.SSR_GetGeneralLogData(dwMachineNumber, out dwEnrollNumber, out dwVerifyMode, out dwInOutMode, out dwYear, out dwMonth, out dwDay, out dwHour, out dwMinute, out dwSecond, ref dwWorkCode);
        }

        public bool ReadAllUserID(int dwMachineNumber)
        {
            return objCZKEM.ReadAllUserID(dwMachineNumber);
        }

        /// <summary>
        /// This walks the users loaded by ReadAllUserID, one per call, in the same way as the log
        /// read above.
        /// </summary>
        public bool SSR_GetAllUserInfo(int dwMachineNumber, out string dwEnrollNumber, out string Name, out string Password, out int Privilege, out bool Enabled)
        {
            return objCZKEM.SSR_GetAllUserInfo(dwMachineNumber, out dwEnrollNumber, out Name, out Password, out Privilege, out Enabled);
        }

        public bool SSR_GetUserInfo(int dwMachineNumber, string dwEnrollNumber, out string Name, out string Password, out int Privilege, out bool Enabled)
        {
            return objCZKEM.SSR_GetUserInfo(dwMachineNumber, dwEnrollNumber, out Name, out Password, out Privilege, out Enabled);
        }

        public bool SSR_SetUserInfo(int dwMachineNumber, string dwEnrollNumber, string Name, string Password, int Privilege, bool Enabled)
        {
            return objCZKEM.SSR_SetUserInfo(dwMachineNumber, dwEnrollNumber, Name, Password, Privilege, Enabled);
        }

        /// <summary>
        /// A false result means there is no template at that finger index. AddTemplates relies on
        /// this to keep only the enrolled fingers among indexes 0 to 9.
        /// </summary>
        public bool GetUserTmpExStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, out int Flag, out string TmpData, out int TmpLength)
        {
            return objCZKEM.GetUserTmpExStr(dwMachineNumber, dwEnrollNumber, dwFingerIndex, out Flag, out TmpData, out TmpLength);
        }

        public bool SetUserTmpExStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, int Flag, string TmpData)
        {
            return objCZKEM.SetUserTmpExStr(dwMachineNumber, dwEnrollNumber, dwFingerIndex, Flag, TmpData);
        }

        /// <summary>
        /// DelUser passes its backupNumber here as the finger index.
        /// </summary>
        public bool SSR_DelUserTmpExt(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex)
        {
            return objCZKEM.SSR_DelUserTmpExt(dwMachineNumber, dwEnrollNumber, dwFingerIndex);
        }
    }
}
