// Stand-in for the clock maker's SDK (COM zkemkeeper), not the real one. Each clock is a text file
// <ip>.txt in the folder named by ZKEM_CLOCK_DIR (default: clocks under the working directory), one
// record a line, for example:
//   port=4370
//   serial=AB12345
//   firmware=Ver 6.60
//   offset=0                                 (seconds the clock runs ahead of this computer)
//   user=42|Nguyen Van A|1234|0|1            (enroll number|name|password|privilege|enabled)
//   template=42|0|TEMPLATE-TEXT              (enroll number|finger index|template)
//   punch=42|1|0|2026-12-01 08:00:00         (enroll number|verify mode|in/out mode|date-time)
// Lines starting with # are kept as they are. Every change is saved to the file at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace zkemkeeper
{
    public delegate void _IZKEMEvents_OnDisConnectedEventHandler();

    public class CZKEMClass
    {
        private string path;
        private List<string[]> records = new List<string[]>();
        private List<string[]> cursor = new List<string[]>();

        public event _IZKEMEvents_OnDisConnectedEventHandler OnDisConnected;

        /// <summary>
        /// Succeeds only when the clock's file exists and its port matches.
        /// </summary>
        public bool Connect_Net(string IPAdd, int Port)
        {
            string folder = Environment.GetEnvironmentVariable("ZKEM_CLOCK_DIR") ?? "clocks";
            string file = Path.Combine(folder, IPAdd + ".txt");
            path = null;
            if (!File.Exists(file)) return false;
            records = File.ReadAllLines(file).Select(Parse).ToList();
            if (Setting("port") != Port.ToString(CultureInfo.InvariantCulture)) return false;
            path = file;
            return true;
        }

        public void Disconnect()
        {
            path = null;
        }

        /// <summary>
        /// The clock goes off to restart, so the link drops. OnDisConnected follows through the
        /// caller's message loop, as a COM event does (at once where there is no loop).
        /// </summary>
        public bool RestartDevice(int dwMachineNumber)
        {
            if (path == null) return false;
            path = null;
            SendOrPostCallback raise = state => { if (OnDisConnected != null) OnDisConnected(); };
            if (SynchronizationContext.Current == null) raise(null);
            else SynchronizationContext.Current.Post(raise, null);
            return true;
        }

        public bool SetDeviceTime(int dwMachineNumber)
        {
            return Change(() => { records.RemoveAll(r => r[0] == "offset"); records.Add(new[] { "offset", "0" }); });
        }

        public bool ClearGLog(int dwMachineNumber)
        {
            return Change(() => records.RemoveAll(r => r[0] == "punch"));
        }

        public bool ClearAdministrators(int dwMachineNumber)
        {
            return Change(() => { foreach (string[] user in Records("user")) user[4] = "0"; });
        }

        public bool GetSerialNumber(int dwMachineNumber, out string dwSerialNumber)
        {
            dwSerialNumber = Setting("serial") ?? "";
            return path != null;
        }

        public bool GetFirmwareVersion(int dwMachineNumber, ref string strVersion)
        {
            strVersion = Setting("firmware") ?? "";
            return path != null;
        }

        public bool GetDeviceTime(int dwMachineNumber, ref int dwYear, ref int dwMonth, ref int dwDay, ref int dwHour, ref int dwMinute, ref int dwSecond)
        {
            // The time here is this computer's clock shifted by the file's offset in seconds, so
            // the offset=3600 that the tests' clocks start with reads an hour ahead; the real SDK
            // reads the clock of the device itself.
            DateTime now = DateTime.Now.AddSeconds(double.Parse(Setting("offset") ?? "0", CultureInfo.InvariantCulture));
            dwYear = now.Year; dwMonth = now.Month; dwDay = now.Day;
            dwHour = now.Hour; dwMinute = now.Minute; dwSecond = now.Second;
            return path != null;
        }

        public bool ReadAllGLogData(int dwMachineNumber)
        {
            cursor = Records("punch").ToList();
            return path != null;
        }

        public bool SSR_GetGeneralLogData(int dwMachineNumber, out string dwEnrollNumber, out int dwVerifyMode, out int dwInOutMode, out int dwYear, out int dwMonth, out int dwDay, out int dwHour, out int dwMinute, out int dwSecond, ref int dwWorkCode)
        {
            string[] punch = Next();
            DateTime date = punch == null ? DateTime.MinValue : DateTime.ParseExact(punch[4], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            dwEnrollNumber = punch == null ? "" : punch[1];
            dwVerifyMode = punch == null ? 0 : int.Parse(punch[2]);
            dwInOutMode = punch == null ? 0 : int.Parse(punch[3]);
            dwYear = date.Year; dwMonth = date.Month; dwDay = date.Day;
            dwHour = date.Hour; dwMinute = date.Minute; dwSecond = date.Second;
            return punch != null;
        }

        public bool ReadAllUserID(int dwMachineNumber)
        {
            cursor = Records("user").ToList();
            return path != null;
        }

        public bool SSR_GetAllUserInfo(int dwMachineNumber, out string dwEnrollNumber, out string Name, out string Password, out int Privilege, out bool Enabled)
        {
            string[] user = Next();
            dwEnrollNumber = user == null ? "" : user[1];
            return ReadUser(user, out Name, out Password, out Privilege, out Enabled);
        }

        public bool SSR_GetUserInfo(int dwMachineNumber, string dwEnrollNumber, out string Name, out string Password, out int Privilege, out bool Enabled)
        {
            return ReadUser(Records("user").FirstOrDefault(r => r[1] == dwEnrollNumber), out Name, out Password, out Privilege, out Enabled);
        }

        public bool SSR_SetUserInfo(int dwMachineNumber, string dwEnrollNumber, string Name, string Password, int Privilege, bool Enabled)
        {
            return Change(() => Put("user", 1, dwEnrollNumber, Name, Password, Privilege.ToString(CultureInfo.InvariantCulture), Enabled ? "1" : "0"));
        }

        public bool GetUserTmpExStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, out int Flag, out string TmpData, out int TmpLength)
        {
            string[] template = Template(dwEnrollNumber, dwFingerIndex);
            TmpData = template == null ? "" : template[3];
            TmpLength = TmpData.Length;
            Flag = template == null ? 0 : 1;
            return template != null;
        }

        public bool SetUserTmpExStr(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex, int Flag, string TmpData)
        {
            return Change(() => Put("template", 2, dwEnrollNumber, dwFingerIndex.ToString(CultureInfo.InvariantCulture), TmpData));
        }

        public bool SSR_DelUserTmpExt(int dwMachineNumber, string dwEnrollNumber, int dwFingerIndex)
        {
            string[] template = Template(dwEnrollNumber, dwFingerIndex);
            return template != null && Change(() => records.Remove(template));
        }

        private static string[] Parse(string line)
        {
            int eq = line.IndexOf('=');
            if (line.TrimStart().StartsWith("#") || eq < 0) return new[] { line };
            return new[] { line.Substring(0, eq).Trim() }.Concat(line.Substring(eq + 1).Split('|').Select(f => f.Trim())).ToArray();
        }

        private IEnumerable<string[]> Records(string kind)
        {
            return path == null ? Enumerable.Empty<string[]>() : records.Where(r => r.Length > 1 && r[0] == kind);
        }

        private string Setting(string kind)
        {
            return records.Where(r => r.Length > 1 && r[0] == kind).Select(r => r[1]).FirstOrDefault();
        }

        private string[] Template(string enrollNumber, int fingerIndex)
        {
            return Records("template").FirstOrDefault(r => r[1] == enrollNumber && r[2] == fingerIndex.ToString(CultureInfo.InvariantCulture));
        }

        private string[] Next()
        {
            if (path == null || cursor.Count == 0) return null;
            string[] first = cursor[0];
            cursor.RemoveAt(0);
            return first;
        }

        private static bool ReadUser(string[] user, out string Name, out string Password, out int Privilege, out bool Enabled)
        {
            Name = user == null ? "" : user[2];
            Password = user == null ? "" : user[3];
            Privilege = user == null ? 0 : int.Parse(user[4]);
            Enabled = user != null && user[5] == "1";
            return user != null;
        }

        /// <summary>
        /// Replaces the record of that kind whose first keyLength fields match, or adds it.
        /// </summary>
        private void Put(string kind, int keyLength, params string[] fields)
        {
            string[] record = new[] { kind }.Concat(fields).ToArray();
            int index = records.FindIndex(r => r.Length > keyLength && r[0] == kind && r.Skip(1).Take(keyLength).SequenceEqual(fields.Take(keyLength)));
            if (index < 0) records.Add(record);
            else records[index] = record;
        }

        private bool Change(Action change)
        {
            if (path == null) return false;
            change();
            File.WriteAllLines(path, records.Select(r => r.Length == 1 ? r[0] : r[0] + "=" + string.Join("|", r.Skip(1))));
            return true;
        }
    }
}
