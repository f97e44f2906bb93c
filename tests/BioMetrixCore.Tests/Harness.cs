using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BioMetrixCore.DatabaseUtiliti;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BioMetrixCore.Tests
{
    /// <summary>
    /// Each test starts on empty tables and its own clock folder, with the main window shown. Buttons
    /// are clicked through the form's private fields; a message box is read and answered from a
    /// WinForms timer while it is open.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        protected readonly string ClockDir = Path.Combine(Path.GetTempPath(), "clocks-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Messages = new List<string>();
        protected readonly AttendenMachine Form;

        protected Harness()
        {
            Directory.CreateDirectory(ClockDir);
            Environment.SetEnvironmentVariable("ZKEM_CLOCK_DIR", ClockDir);
            foreach (string table in new[] { "HRDTIMERMACHINE", "HRDEMPLOYEE", "HRDEMPFINGERPRINT", "HRDEMPTIMERMACHINE", "HRDEmpRawTimer" })
                Sql("DELETE FROM " + table);
            Form = new AttendenMachine();
            Form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            Form.Dispose();
            Directory.Delete(ClockDir, true);
        }

        /// <summary>
        /// Values go as @p0, @p1, ...: int as Int, anything else as VarChar.
        /// </summary>
        protected static void Sql(string sql, params object[] values)
        {
            DatabaseAccessNonEntity.ExecuteCommandText(sql, values.Select((v, i) => new SqlDBParameter(
                "@p" + i, v is int ? SqlDbType.Int : SqlDbType.VarChar, v ?? DBNull.Value)).ToArray());
        }

        protected static DataTable Query(string sql)
        {
            return DatabaseAccessNonEntity.SearchCommandTextDataTable(sql);
        }

        protected static void Machine(int id, string code, string ip, string ip2, int active = 1)
        {
            Sql("INSERT INTO HRDTIMERMACHINE VALUES (@p0, @p1, @p2, @p3, 'Xưởng A', @p4)", id, code, ip, ip2, active);
        }

        /// <summary>
        /// A clock on port 4370 whose time runs an hour ahead, with the given user, template and punch lines.
        /// </summary>
        protected string Clock(string ip, params string[] lines)
        {
            string file = Path.Combine(ClockDir, ip + ".txt");
            File.WriteAllLines(file, new[] { "port=4370", "serial=SN-" + ip, "firmware=Ver 6.60", "offset=3600" }.Concat(lines));
            return file;
        }

        protected T Get<T>(string name, object form = null)
        {
            return (T)(form ?? Form).GetType().GetField(name, Private).GetValue(form ?? Form);
        }

        protected void Type(string box, string text)
        {
            Get<TextBox>(box).Text = text;
        }

        protected Label Status
        {
            get { return Get<Label>("lblStatus"); }
        }

        protected bool StatusIsRed
        {
            get { return Status.Visible && Status.BackColor == Color.FromArgb(230, 112, 134); }
        }

        protected DataGridView Grid
        {
            get { return Get<DataGridView>("dataGridView"); }
        }

        /// <summary>
        /// Clicks the button; every message box it opens is recorded in Messages and answered with reply.
        /// </summary>
        protected void Click(string button, string reply = "OK")
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        Messages.Add((string)box.GetType().GetField("msgbox_text", Private).GetValue(box));
                        box.Controls.OfType<Button>().First(b => b.Text == reply || b.Text == "OK").PerformClick();
                    }
                };
                timer.Start();
                Get<Button>(button).PerformClick();
            }
            Application.DoEvents();
        }

        protected void Connect(string ip, string machineId = "1")
        {
            Type("tbxDeviceIP", ip);
            Type("tbxMachineNumber", machineId);
            Click("btnConnectMachine");
        }

        protected bool Connected
        {
            get { return Get<Button>("btnConnectMachine").Text == "Hủy kết nối" && Get<Button>("btnAdd").Enabled; }
        }
    }
}
