using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BioMetrixCore.Service;
using Xunit;

namespace BioMetrixCore.Tests
{
    /// <summary>
    /// The device buttons on a connected clock (the clock stand-in's file at IPADDRESS).
    /// </summary>
    public class ClockTests : Harness
    {
        private readonly string file;

        public ClockTests()
        {
            Machine(1, "A1", "127.0.0.11", "127.0.0.111");
            // Users 42, 7 and 9 have privileges 0, 1 and 3. User 42 has fingers 0 and 1, user 7
            // has finger 3 and user 9 has finger 0. User 42 has two of the three punches.
            file = Clock("127.0.0.11",
                "user=42|Tran Van B|1|0|1", "template=42|0|TPL-42-0", "template=42|1|TPL-42-1",
                "user=7|An|2|1|1", "template=7|3|TPL-7-3",
                "user=9|Binh|3|3|1", "template=9|0|TPL-9-0",
                "punch=42|1|0|2026-12-01 08:00:00", "punch=7|1|0|2026-12-02 08:05:00", "punch=42|1|1|2026-12-01 17:00:00");
            Connect("127.0.0.111");
        }

        private List<T> Rows<T>()
        {
            // Throws an invalid cast if the grid is bound to a list of a different row type, so
            // each caller names the row type it expects.
            return ((IEnumerable<T>)Grid.DataSource).ToList();
        }

        private string[] Lines
        {
            get { return File.ReadAllLines(file); }
        }

        [Fact]
        public void SearchUsersListsTheIdsFingerprintsOrEveryUserByName()
        {
            Type("txtMSNV", "42");
            Click("btnSearchID");
            // Searching an ID gives one row per stored template, so user 42's fingers 0 and 1 give
            // two rows.
            Assert.Equal(new[] { 0, 1 }, Rows<UserInfo>().Select(u => u.FingerIndex));

            Type("txtMSNV", "");
            Click("btnSearchID");
            // An empty box lists every template row ordered by name, which puts Tran Van B twice
            // for his two fingers. Row 1 is Binh, who was seeded with privilege 3.
            Assert.Equal(new[] { "An", "Binh", "Tran Van B", "Tran Van B" }, Rows<UserInfo>().Select(u => u.Name));
            Assert.Equal(3, Rows<UserInfo>()[1].Privilege);

            Type("txtMSNV", "99");
            Click("btnSearchID");
            // ID 99 has no template on the clock, so the status turns red instead of showing a
            // grid.
            Assert.Equal("Không tìm thấy thông tin vân tay của người dùng!", Status.Text);
            Assert.True(StatusIsRed);
        }

        [Fact]
        public void AddWritesTheDatabaseFingerprintsWithEachButtonsPrivilege()
        {
            // Enroll number 42 is expected to map to employee DWG0042, just as the upload test
            // maps 7 to DWG0007.
            Sql("INSERT INTO HRDEMPLOYEE (EMPCODE) VALUES (@p0), (@p1), (@p2)", "DWG0042", "DWG0043", "DWG0050");
            // DWG0043's finger 1 must never be copied to user 42; only DWG0042's fingers 2 and 5
            // belong to that ID.
            Sql("INSERT INTO HRDEMPFINGERPRINT VALUES (@p0, 2, 'DB-2'), (@p0, 5, 'DB-5'), (@p1, 1, 'OTHER')", "DWG0042", "DWG0043");
            Type("txtMSNV", "42");
            // Clears 42's own templates (fingers 0 and 1) first, so the only templates left
            // afterwards are the ones copied from the database.
            Click("btnDeleteID");
            foreach (var add in new[] { new { Button = "btnAdd", Privilege = 0 }, new { Button = "btnAdmin", Privilege = 1 }, new { Button = "btnSuperAdmin", Privilege = 3 } })
            {
                Click(add.Button);
                Assert.Equal("Thêm mới thành công!", Messages.Last());
                // The user is written with an empty name and password, the button's privilege and
                // enabled set to 1.
                Assert.Contains("user=42|||" + add.Privilege + "|1", Lines);
                Assert.Equal(new[] { "template=42|2|DB-2", "template=42|5|DB-5" }, Lines.Where(l => l.StartsWith("template=42|")));

                // Clicking the same button again must be refused. The delete that follows makes
                // the next button's add start from the same state.
                Click(add.Button);
                Assert.Equal("Đã tồn tại user trong máy châm công này. Vui lòng xóa user trước khi thêm!", Messages.Last());
                Click("btnDeleteID");
            }
            Type("txtMSNV", "44");
            Click("btnAdd");
            // There is no DWG0044 employee, so the add fails.
            Assert.Equal("Thêm mới thất bại !", Messages.Last());
            Type("txtMSNV", "");
            Click("btnAdd");
            Assert.Equal("Vui lòng nhập mã số nhân viên !", Messages.Last());

            // An employee already on the machine keeps that ID, even with no fingerprints stored.
            Sql("INSERT INTO HRDEMPTIMERMACHINE VALUES (1, @p0, 5), (1, @p1, 9)", "DWG0050", "DWG0043");
            // DWG0050 has no fingerprint rows, yet its existing machine ID 5 is returned. The
            // DWG0043 mapping to ID 9 on the same machine must not be picked.
            Assert.Equal("5", new HRDRunTimerMachineService().SaveFingerIntoMachine(1, "DWG0050", 0).Rows[0]["ID"].ToString());
        }

        [Fact]
        public void DeleteRemovesEveryFingerprintOfTheId()
        {
            Type("txtMSNV", "42");
            Click("btnDeleteID");
            Assert.Equal("Xóa vân tay người dùng trên MCC thành công !", Messages.Last());
            Assert.DoesNotContain(Lines, l => l.StartsWith("template=42|"));
            // The delete is limited to ID 42; user 7's template line survives unchanged.
            Assert.Contains("template=7|3|TPL-7-3", Lines);

            Click("btnDeleteID");
            Assert.Equal("Không tìm thấy thông tin vân tay của người dùng", Messages.Last());
        }

        [Fact]
        public void LogRawDateListsPunchesNewestFirst()
        {
            Click("btnLogRawDate");
            // The grid is sorted by date-time, latest first, whatever the order of the punch lines
            // in the file.
            Assert.Equal(new[] { "2026-12-02 08:05:00", "2026-12-01 17:00:00", "2026-12-01 08:00:00" }, Rows<MachineInfo>().Select(p => p.RawDate));
            Assert.Equal("Tìm thấy 3 dữ liệu chấm công !", Status.Text);
        }

        [Fact]
        public void UploadStoresEachPunchOnce()
        {
            // With the raw table renamed every insert fails, so the first upload counts 0 of the 3
            // punches read.
            Sql("ALTER TABLE HRDEmpRawTimer RENAME TO HRDEmpRawTimerGone");
            Click("btnUploadRawDate");
            Sql("ALTER TABLE HRDEmpRawTimerGone RENAME TO HRDEmpRawTimer");
            Assert.Equal("Đã hoàn thành thêm mới  0/3 dữ liệu chấm công !", Status.Text);

            Click("btnUploadRawDate");
            Assert.Equal("Đã hoàn thành thêm mới  3/3 dữ liệu chấm công !", Status.Text);
            Click("btnUploadRawDate");
            // The third upload finds all three punches already stored and adds none.
            Assert.Equal("Đã hoàn thành thêm mới  0/3 dữ liệu chấm công !", Status.Text);

            var stored = Query("SELECT MachineID, EmpIDinMachine, RawDate, IPAddress, EmpCode FROM HRDEmpRawTimer ORDER BY RawDate").Rows;
            Assert.Equal(3, stored.Count);
            // The stored IPAddress is the typed IPADDRESS2, not the address that named the clock
            // file.
            Assert.Equal("1|42|2026-12-01 08:00:00|127.0.0.111|DWG0042", string.Join("|", stored[0].ItemArray));
            Assert.Equal("1|7|2026-12-02 08:05:00|127.0.0.111|DWG0007", string.Join("|", stored[2].ItemArray));
        }

        [Fact]
        public void RestartDropsTheLinkAndOneClickConnectsAgain()
        {
            Click("btnRestart", "Yes");
            Assert.Equal("The device is switched off", Status.Text);
            Assert.False(Connected);
            Assert.True(Get<TextBox>("tbxDeviceIP").Enabled);

            // After the restart the button is back in its connect state, so a single click
            // reconnects.
            Click("btnConnectMachine");
            Assert.True(Connected);
        }

        [Fact]
        public void DeviceCommandsChangeTheClockOnlyAfterYes()
        {
            string before = File.ReadAllText(file);
            foreach (string button in new[] { "btnRestart", "btnDeviceTime", "btnClearLog", "btnClearAdmin" })
                Click(button, "No");
            // Answering No leaves the file byte for byte unchanged, and the restart prompt leaves
            // the link up.
            Assert.Equal(before, File.ReadAllText(file));
            Assert.True(Connected);

            Click("btnDeviceTime", "Yes");
            Assert.Equal("Sync Time thành công", Status.Text);
            // The clock starts with offset=3600 from Harness.Clock, so offset=0 shows the sync
            // ran.
            Assert.Contains("offset=0", Lines);

            Click("btnClearLog", "Yes");
            Assert.Equal("Clear Log MCC thành công", Status.Text);
            Assert.DoesNotContain(Lines, l => l.StartsWith("punch="));

            Click("btnClearAdmin", "Yes");
            Assert.Equal("Clear Supper Admin thành công", Status.Text);
            // Users 7 and 9 drop from privileges 1 and 3 to 0. All other fields and the line order
            // stay as they were.
            Assert.Equal(new[] { "user=42|Tran Van B|1|0|1", "user=7|An|2|0|1", "user=9|Binh|3|0|1" }, Lines.Where(l => l.StartsWith("user=")));
        }
    }
}
