/*
 * Checks the form that downloads punches from machines. The test sets the working directory to the
 * test's clock folder and opens frmRunMachine. It then calls the private DownloadData method three
 * times: first with the raw-punch table renamed so every insert fails, then twice with the table
 * restored. Finally it checks which punches were stored and the day's log file that the downloads
 * wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BioMetrixCore.Tests
{
    /// <summary>
    /// "Chạy dữ liệu" downloads the last 30 days of every active machine's punches.
    /// </summary>
    public class RunDataTests : Harness
    {
        [Fact]
        public void DownloadStoresRecentPunchesOfEveryActiveMachineOnceAndLogsIt()
        {
            string recent = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 08:00:00");
            // Forty days back lies outside the 30 days the download covers, so this punch must
            // never be stored.
            string old = DateTime.Now.AddDays(-40).ToString("yyyy-MM-dd 08:00:00");
            Machine(1, "A1", "127.0.0.11", "127.0.0.111");
            Machine(2, "A2", "127.0.0.12", "");
            Machine(3, "A3", "127.0.0.13", "127.0.0.113");
            Machine(4, "A4", "127.0.0.14", "", 0);
            // Machine 3 has no clock file under either of its addresses, so it adds no rows and no
            // log lines.
            Clock("127.0.0.111", "punch=42|1|0|" + recent, "punch=42|1|0|" + old);
            Clock("127.0.0.12", "punch=7|1|0|" + recent, "punch=8|1|0|" + recent);
            // Machine 4 is inactive, so its recent punch must not be stored.
            Clock("127.0.0.14", "punch=9|1|0|" + recent);
            string cwd = Environment.CurrentDirectory;
            // The log folder is expected under the working directory, so the directory points at
            // ClockDir while the form runs and is restored in finally.
            Environment.CurrentDirectory = ClockDir;
            try
            {
                using (var form = new frmRunMachine())
                {
                    form.Show();
                    Assert.True(Get<Timer>("myTimer", form).Enabled);
                    // DownloadData is called directly instead of waiting for the timer to fire.
                    MethodInfo download = typeof(frmRunMachine).GetMethod("DownloadData", BindingFlags.NonPublic | BindingFlags.Instance);
                    Sql("ALTER TABLE HRDEmpRawTimer RENAME TO HRDEmpRawTimerGone");
                    download.Invoke(form, null);
                    Sql("ALTER TABLE HRDEmpRawTimerGone RENAME TO HRDEmpRawTimer");
                    download.Invoke(form, null);
                    download.Invoke(form, null);
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            var stored = Query("SELECT MachineID, EmpIDinMachine, RawDate, IPAddress, EmpCode FROM HRDEmpRawTimer ORDER BY MachineID, EmpIDinMachine").Rows;
            // The old punch and the inactive machine's punch are missing. Each punch appears once
            // after three downloads.
            Assert.Equal(new[] { "1|42|" + recent + "|127.0.0.111|DWG0042", "2|7|" + recent + "|127.0.0.12|DWG0007", "2|8|" + recent + "|127.0.0.12|DWG0008" },
                stored.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));

            string[] log = File.ReadAllLines(Path.Combine(ClockDir, "LogData\\", "GhiLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            // Twelve lines are three downloads of four lines each: a start line, one line each for
            // machines 1 and 2, and a finish line.
            Assert.Equal(12, log.Length);
            Assert.Equal("Kết nối IP: 127.0.0.111, MachineID: 1 Đã hoàn thành thêm mới 0/1 dữ liệu chấm công !", log[1]);
            Assert.StartsWith("Bắt đầu lúc: ", log[4]);
            Assert.Equal("Kết nối IP: 127.0.0.111, MachineID: 1 Đã hoàn thành thêm mới 1/1 dữ liệu chấm công !", log[5]);
            Assert.Equal("Kết nối IP: 127.0.0.12, MachineID: 2 Đã hoàn thành thêm mới 2/2 dữ liệu chấm công !", log[6]);
            Assert.StartsWith("Hoàn thành lúc: ", log[7]);
            // The third download finds machine 2's two punches already stored.
            Assert.Equal("Kết nối IP: 127.0.0.12, MachineID: 2 Đã hoàn thành thêm mới 0/2 dữ liệu chấm công !", log[10]);
        }
    }
}
