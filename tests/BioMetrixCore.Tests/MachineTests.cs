/*
 * Tests the machine list, selection, port and ID boxes, connecting and database errors. The tests
 * use four machine rows. Machines 1 and 3 have an IPADDRESS2, machine 2 has none and machine 4 is
 * inactive. Each test drives the main window through Harness and checks the grid, the text boxes,
 * the status label and the connection state.
 */
using System.Linq;
using System.Windows.Forms;
using BioMetrixCore.Service;
using Xunit;

namespace BioMetrixCore.Tests
{
    /// <summary>
    /// Finding machines in the database, picking one, the numeric boxes and connecting.
    /// </summary>
    public class MachineTests : Harness
    {
        public MachineTests()
        {
            Machine(1, "A1", "127.0.0.11", "127.0.0.111");
            Machine(2, "A2", "127.0.0.12", "");
            Machine(3, "A3", "127.0.0.13", "127.0.0.113");
            // The final 0 marks machine 4 as inactive, so no search may list it.
            Machine(4, "A4", "127.0.0.14", "127.0.0.114", 0);
        }

        [Fact]
        public void SearchMachinesListsActiveMachinesByCode()
        {
            Click("btnSearchMachine");
            // The inactive machine 4 is left out, and the rest are listed by ID.
            Assert.Equal(new[] { "1", "2", "3" }, Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].FormattedValue.ToString()));
            Assert.Equal("3 máy chấm công được tìm thấy !", Status.Text);

            Type("txtMachineCode", "A2");
            Click("btnSearchMachine");
            // A code filter narrows the list to the one matching row, with the code in column 1.
            Assert.Equal("A2", Grid.Rows.Cast<DataGridViewRow>().Single().Cells[1].FormattedValue);

            Type("txtMachineCode", "ZZ");
            Click("btnSearchMachine");
            Assert.Equal("Không tìm thấy thông tin máy chấm công", Status.Text);
            Assert.True(StatusIsRed);
        }

        [Fact]
        public void SelectingAMachinePrefersIpAddress2()
        {
            Click("btnSearchMachine");
            // Row 3 has an IPADDRESS2, so that address fills the IP box.
            Grid.Rows[2].Selected = true;
            Assert.Equal("127.0.0.113", Get<TextBox>("tbxDeviceIP").Text);
            Assert.Equal("3", Get<TextBox>("tbxMachineNumber").Text);
            Grid.Rows[1].Selected = true;
            // Row 2's IPADDRESS2 is empty, so its IPADDRESS is used instead.
            Assert.Equal("127.0.0.12", Get<TextBox>("tbxDeviceIP").Text);
            Assert.Equal("2", Get<TextBox>("tbxMachineNumber").Text);
        }

        [Fact]
        public void PortAndMachineIdKeepDigitsOnly()
        {
            Type("tbxPort", "43a70");
            Type("tbxMachineNumber", "1x2");
            // Non-digit characters are dropped as they are typed, so "43a70" becomes 4370.
            Assert.Equal("4370", Get<TextBox>("tbxPort").Text);
            Assert.Equal("12", Get<TextBox>("tbxMachineNumber").Text);
        }

        [Fact]
        public void ConnectUsesIpAddressOfTheRowMatchingIpAddress2()
        {
            Clock("127.0.0.11");
            Connect("127.0.0.111");
            Assert.True(Connected);
            Assert.StartsWith("Serial No: SN-127.0.0.11", Get<Label>("lblDeviceInfo").Text);
            Assert.False(Get<TextBox>("tbxDeviceIP").Enabled);

            Click("btnConnectMachine");
            Assert.False(Connected);
            Assert.Equal("Hủy kết nối thành công !", Status.Text);

            // The address "clock-a" is in no row, and it is expected to open the clock file of
            // that name directly.
            Clock("clock-a");
            Connect("clock-a");
            Assert.True(Connected);
        }

        [Fact]
        public void ConnectFailuresEndInRed()
        {
            Clock("127.0.0.11");
            // An IP in no IPADDRESS2, a wrong port, no port, and a row whose clock has no file.
            foreach (var attempt in new[] { new { Ip = "127.0.0.11", Port = "4370" }, new { Ip = "127.0.0.111", Port = "4371" },
                                            new { Ip = "127.0.0.111", Port = "" }, new { Ip = "127.0.0.113", Port = "4370" } })
            {
                Type("tbxPort", attempt.Port);
                Connect(attempt.Ip);
                // Each of the four attempts must end in the same red message and leave the form
                // disconnected.
                Assert.Equal("Lỗi kết nối đến MCC !", Status.Text);
                Assert.True(StatusIsRed);
                Assert.False(Connected);
            }
        }

        [Fact]
        public void DatabaseErrorsReachTheCallerAsTheServiceExpects()
        {
            // Both tables are renamed so the database calls fail. The finally block puts them
            // back, because later tests share the same database.
            Sql("ALTER TABLE HRDEmpRawTimer RENAME TO HRDEmpRawTimerGone");
            Sql("ALTER TABLE HRDTIMERMACHINE RENAME TO HRDTIMERMACHINEGONE");
            try
            {
                var service = new HRDRunTimerMachineService();
                // A failed query is expected to come back as null or false rather than as an
                // exception.
                Assert.Null(service.CheckData(1, 42, "2026-12-01 08:00:00", "127.0.0.111", "DWG0042"));
                Assert.False(service.InsertLog(1, 42, "2026-12-01 08:00:00", "127.0.0.111", "DWG0042", System.DateTime.Now));
                Click("btnSearchMachine");
                // The database's own error text is expected to reach the status label.
                Assert.Contains("no such table: HRDTIMERMACHINE", Status.Text);
                Assert.True(StatusIsRed);
            }
            finally
            {
                Sql("ALTER TABLE HRDEmpRawTimerGone RENAME TO HRDEmpRawTimer");
                Sql("ALTER TABLE HRDTIMERMACHINEGONE RENAME TO HRDTIMERMACHINE");
            }
        }
    }
}
