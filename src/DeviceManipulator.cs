using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace BioMetrixCore
{
    /// <summary>
    /// Reads and writes one clock's device details, users, fingerprint templates and punch log
    /// through ZkemClient.
    /// </summary>
    public class DeviceManipulator
    {
        public DeviceManipulator()
        {
        }

        /// <summary>
        /// Text for the device-info label: serial number first, then firmware and the clock's time.
        /// </summary>
        public string FetchDeviceInfo(ZkemClient objZkeeper, int machineNumber)
        {
            string serialNumber, firmware = "";
            int year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0;
            objZkeeper.GetSerialNumber(machineNumber, out serialNumber);
            objZkeeper.GetFirmwareVersion(machineNumber, ref firmware);
            objZkeeper.GetDeviceTime(machineNumber, ref year, ref month, ref day, ref hour, ref minute, ref second);
            return string.Format("Serial No: {0}    Firmware: {1}    Device time: {2:0000}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}",
                serialNumber, firmware, year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Every punch in the clock's log, each tagged with machineNumber.
        /// </summary>
        public ICollection<MachineInfo> GetLogData(ZkemClient objZkeeper, int machineNumber)
        {
            string dwEnrollNumber;
            int dwVerifyMode, dwInOutMode, dwYear, dwMonth, dwDay, dwHour, dwMinute, dwSecond, dwWorkCode = 0;
            ICollection<MachineInfo> lstEnrollData = new List<MachineInfo>();
            objZkeeper.ReadAllGLogData(machineNumber);
            while (objZkeeper.SSR_GetGeneralLogData(machineNumber, out dwEnrollNumber, out dwVerifyMode, out dwInOutMode,
                out dwYear, out dwMonth, out dwDay, out dwHour, out dwMinute, out dwSecond, ref dwWorkCode))
            {
                DateTime date = new DateTime(dwYear, dwMonth, dwDay, dwHour, dwMinute, dwSecond);
                lstEnrollData.Add(new MachineInfo
                {
                    MachineNumber = machineNumber,
                    IndRegID = int.Parse(dwEnrollNumber),
                    RawDate = date.ToString("yyyy-MM-dd HH:mm:ss"),
                    Date = date
                });
            }
            return lstEnrollData;
        }

        /// <summary>
        /// One item per fingerprint template of that user; empty when the user is unknown or has
        /// none. name, password, privilege and enabled only receive the user's details.
        /// </summary>
        public ICollection<UserInfo> GetUser(ZkemClient objZkeeper, int machineNumber, string enrollNumber, string name, string password, int privilege, bool enabled)
        {
            ICollection<UserInfo> lstFPTemplates = new List<UserInfo>();
            if (objZkeeper.SSR_GetUserInfo(machineNumber, enrollNumber, out name, out password, out privilege, out enabled))
                AddTemplates(objZkeeper, machineNumber, enrollNumber, name, privilege, lstFPTemplates);
            return lstFPTemplates;
        }

        /// <summary>
        /// Every user of the clock, one item per fingerprint template.
        /// </summary>
        public ICollection<UserInfo> GetAllUserInfo(ZkemClient objZkeeper, int machineNumber)
        {
            string enrollNumber, name, password;
            int privilege;
            bool enabled;
            ICollection<UserInfo> lstFPTemplates = new List<UserInfo>();
            objZkeeper.ReadAllUserID(machineNumber);
            while (objZkeeper.SSR_GetAllUserInfo(machineNumber, out enrollNumber, out name, out password, out privilege, out enabled))
                AddTemplates(objZkeeper, machineNumber, enrollNumber, name, privilege, lstFPTemplates);
            return lstFPTemplates;
        }

        private static void AddTemplates(ZkemClient objZkeeper, int machineNumber, string enrollNumber, string name, int privilege, ICollection<UserInfo> lstFPTemplates)
        {
            int flag, tmpLength;
            string tmpData;
            for (int fingerIndex = 0; fingerIndex < 10; fingerIndex++)
            {
                if (objZkeeper.GetUserTmpExStr(machineNumber, enrollNumber, fingerIndex, out flag, out tmpData, out tmpLength))
                    lstFPTemplates.Add(new UserInfo
                    {
                        MachineNumber = machineNumber,
                        EnrollNumber = enrollNumber,
                        Name = name,
                        FingerIndex = fingerIndex,
                        Privilege = privilege
                    });
            }
        }

        /// <summary>
        /// Writes the user with that privilege, then the template at fingerIndex.
        /// </summary>
        public bool PushUserDataToDevice(ZkemClient objZkeeper, int machineNumber, string enrollNumber, string fingerTemplate, int fingerIndex, int privilege)
        {
            return objZkeeper.SSR_SetUserInfo(machineNumber, enrollNumber, "", "", privilege, true)
                && objZkeeper.SetUserTmpExStr(machineNumber, enrollNumber, fingerIndex, 1, fingerTemplate);
        }

        /// <summary>
        /// Removes the template at backupNumber (the finger index); true when one was removed.
        /// </summary>
        public bool DelUser(ZkemClient objZkeeper, int machineNumber, string enrollNumber, int eMachineNumber, int backupNumber)
        {
            return objZkeeper.SSR_DelUserTmpExt(machineNumber, enrollNumber, backupNumber);
        }
    }
}
