/*
 * Runs on a one-minute timer and, three times a day, pulls attendance records from each listed
 * time clock and stores the ones not yet saved. Load wires and starts the timer. Each tick checks
 * whether 09:00, 16:00 or 23:00 was crossed since the previous tick, and if so shows the form and
 * calls DownloadData. DownloadData gets the machine list from the service, connects to each
 * machine with a new ZkemClient, reads its log through DeviceManipulator and keeps records from
 * the last 30 days. It then inserts each record that CheckData does not already find. Progress
 * goes to the first label through SetLabel and to a daily text file through GhiLog.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BioMetrixCore.Service;
using System.Threading;

namespace BioMetrixCore
{
    public class frmRunMachine : Form
    {
        /// <summary>
        /// Holds the client for the machine currently being processed; the per-machine catch
        /// disconnects whatever client this field holds at that moment.
        /// </summary>
        public ZkemClient objZkeeper;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Label line2;
        private System.Windows.Forms.Timer myTimer;
        private DeviceManipulator manipulator = new DeviceManipulator();
        private static bool exitFlag = false;
        private static int alarmCounter = 1;
        /// <summary>
        /// Starts at construction time, so a mark that passed before the form was created is not
        /// run that day: created at 10:15, the first tick at 10:16 sees a previous tick of 10:15,
        /// which is not before 09:00, so nothing runs until 16:00.
        /// </summary>
        private DateTime lastTick = DateTime.Now;
        private HRDRunTimerMachineService runTimerService = new HRDRunTimerMachineService();

        public frmRunMachine()
        {
            InitializeComponent();
        }

        private void DownloadData()
        {
            try
            {
                GhiLog(string.Format("Bắt đầu lúc: {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
                // The returned table must carry the IPADDRESS, IPADDRESS2 and MACHINEID columns
                // read below.
                var dtMachine = runTimerService.SearchMachine("", "", "", 1);

                if (dtMachine != null && dtMachine.Rows.Count > 0)
                {
                    var rows = dtMachine.Rows;
                    var ip = "";
                    var port = "4370";

                    for (var i = 0; i < rows.Count; i++)
                    {
                        // The second address is preferred; when both addresses are empty, the
                        // check at the next step skips the machine without logging anything.
                        ip = rows[i]["IPADDRESS2"].ToString();
                        if (string.IsNullOrEmpty(ip))
                        {
                            ip = rows[i]["IPADDRESS"].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(ip))
                            {
                                if (ip == string.Empty || port == string.Empty)
                                {
                                    GhiLog(string.Format("Lỗi kết nối MachineID: {1}, IP: {0} ", ip, rows[i]["MACHINEID"].ToString()));
                                }

                                // The port always comes from the fixed "4370" set above, so this
                                // parse succeeds and yields 4370.
                                int portNumber = 0;
                                if (!int.TryParse(port, out portNumber))
                                {
                                    GhiLog(string.Format("Lỗi kết nối port MachineID: {0}, IP: {1}, port:{2} ", rows[i]["MACHINEID"].ToString(), ip, port));
                                }

                                // Each machine gets a fresh client that reports device events back
                                // through RaiseDeviceEvent.
                                objZkeeper = new ZkemClient(RaiseDeviceEvent);
                                bool isDeviceConnected = objZkeeper.Connect_Net(ip, portNumber);
                                if (isDeviceConnected)
                                {
                                    // MACHINEID goes through int.Parse, so a value that is not a
                                    // number throws; the per-machine catch logs it and the loop
                                    // moves on to the next machine.
                                    ICollection<MachineInfo> info = manipulator.GetLogData(objZkeeper, int.Parse(rows[i]["MACHINEID"].ToString()));

                                    if (info != null && info.Count > 0)
                                    {
                                        SetLabel(line1, string.Format("Đang kết nối IP: {0}, MachineID: {1}, MCC thứ: {2}/{3}", ip, rows[i]["MACHINEID"].ToString(), i + 1, rows.Count));
                                        Int32 songay = -30;

                                        // The cutoff is midnight 30 days before now: a run at
                                        // 16:00 keeps a record from 29 days ago at 08:00 and drops
                                        // one from 31 days ago. The added/total figure logged
                                        // later counts only these filtered records.
                                        info = info.Where(x => x.Date >= DateTime.Parse(DateTime.Now.AddDays(songay).ToString("yyyy-MM-dd 00:00:00"))).ToList();

                                        var tongsodong = info.Count;
                                        var dongdathem = 0;
                                        foreach (MachineInfo element in info)
                                        {
                                            // The employee code is "DWG" plus IndRegID padded to
                                            // four digits: 7 gives DWG0007, 123 gives DWG0123 and
                                            // 12345 gives DWG12345. An IndRegID of zero or less
                                            // leaves just "DWG".
                                            string maNVTuDong = "DWG";
                                            if (element.IndRegID > 0)
                                            {
                                                if (element.IndRegID < 10) maNVTuDong += "000" + element.IndRegID.ToString();
                                                else if (element.IndRegID < 100) maNVTuDong += "00" + element.IndRegID.ToString();
                                                else if (element.IndRegID < 1000) maNVTuDong += "0" + element.IndRegID.ToString();
                                                else maNVTuDong += element.IndRegID.ToString();
                                            }
                                            // A returned row means a record with the same machine
                                            // number, ID, raw date, IP and code is already stored,
                                            // so the empty branch skips it. Only inserts that
                                            // report success are counted.
                                            DataTable dtCheckData = runTimerService.CheckData(element.MachineNumber, element.IndRegID, element.RawDate, ip, maNVTuDong.Trim());
                                            if (dtCheckData != null && dtCheckData.Rows.Count > 0)
                                            {

                                            }
                                            else
                                            {
                                                var newEntry = runTimerService.InsertLog(element.MachineNumber, element.IndRegID, element.RawDate, ip, maNVTuDong.Trim(), DateTime.Now);
                                                if (newEntry)
                                                    dongdathem++;
                                            }

                                        }
                                        // Every path that connected disconnects before the next
                                        // machine gets a new client.
                                        objZkeeper.Disconnect();
                                        // The log line records how many of the filtered records
                                        // were new and stored, e.g. 12/340.
                                        GhiLog(string.Format("Kết nối IP: {0}, MachineID: {1} Đã hoàn thành thêm mới " + dongdathem.ToString() + "/" + tongsodong.ToString()+" dữ liệu chấm công !", ip, rows[i]["MACHINEID"].ToString()));
                                    }
                                    else
                                    {
                                        // A null or empty log still needs a disconnect before the
                                        // loop creates the next machine's client.
                                        objZkeeper.Disconnect();
                                        SetLabel(line1, "Không tìm thấy dữ liệu chấm công !");
                                        GhiLog(string.Format("IP:{0}, MachineID: {1} Không tìm thấy dữ liệu chấm công !", ip, rows[i]["MACHINEID"].ToString()));
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catching per machine keeps one unreachable or failing device from
                            // stopping the rest of the list.
                            if (objZkeeper != null)
                                objZkeeper.Disconnect();
                            GhiLog(string.Format("IP:{0}, MachineID: {1} Lỗi xử lý! {2}", ip, rows[i]["MACHINEID"].ToString(), ex.Message));
                        }
                    }
                    // Reached after every machine has been tried, whether or not each one
                    // succeeded.
                    SetLabel(line1, "Đã hoàn thành chạy dữ liệu chấm công");
                    GhiLog(string.Format("Hoàn thành lúc: {0}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")));
                }
                else
                {
                    // Reached when the service returns null or no rows, so no device is contacted.
                    SetLabel(line1, "Lỗi");
                    GhiLog(string.Format("Không tìm thấy danh sách máy chấm công !"));
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-machine block, such as the machine lookup
                // itself.
                SetLabel(line1, ex.Message);
                GhiLog(string.Format("Lỗi xử lý! {0}", ex.Message));
            }
        }


        /// <summary>
        /// Writes one line to LogData\GhiLog_yyyyMMdd.txt, resolved against the working directory,
        /// so each day gets its own file. The directory and file are created on first use and
        /// appended to afterwards. Each writer is closed by its using block before the method
        /// returns.
        /// </summary>
        private static void GhiLog(string s)
        {
            string path = "LogData\\";
            string fileName = "GhiLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            fileName = Path.Combine(path, fileName);

            if (!File.Exists(fileName))
            {
                using (StreamWriter sw = File.CreateText(fileName))
                {
                    sw.WriteLine(s);
                }
            }
            else
            {
                using (StreamWriter sw = File.AppendText(fileName))
                {
                    sw.WriteLine(s);
                }
            }
        }


        /// <summary>
        /// Refresh repaints the label at once. This is needed because DownloadData runs on the UI
        /// thread, so queued paint messages would not be handled until the whole run ends.
        /// </summary>
        public void SetLabel(Label label, String text)
        {
            label.Text = text;
            label.Refresh();
            this.Invalidate();
        }

        /// <summary>
        /// Ticks every 60000 ms once loaded; any exception while wiring the timer is swallowed,
        /// leaving the form without scheduled runs.
        /// </summary>
        private void frmRunMachine_Load(object sender, EventArgs e)
        {
            try
            {
                myTimer.Tick += new EventHandler(MyTimer_Tick);
                myTimer.Interval = 60000; // 1 phut
                myTimer.Start();
            }
            catch (Exception)
            {

            }
        }

        private void MyTimer_Tick(object sender, EventArgs e)
        {
            DateTime chon = DateTime.Now;
            // Each mark is today's date at a fixed hour, rebuilt on every tick, so the comparison
            // follows the current day.
            DateTime mocthunhat = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 09:00:00"));
            DateTime mocthuhai = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 16:00:00"));
            DateTime mocthuba = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 23:00:00"));

            // A run starts on the first tick at or after 09:00, 16:00 or 23:00 (the previous tick
            // came before it), so a tick that drifts past the minute still starts it. DownloadData
            // runs on the UI thread, so a long run holds the form until it returns.
            DateTime truoc = lastTick;
            lastTick = chon;
            // A tick at 16:00:40 after one at 15:59:40 starts a run; the next tick at 16:01:40
            // does not, because its previous tick was already past 16:00.
            if ((chon >= mocthunhat && truoc < mocthunhat) || (chon >= mocthuhai && truoc < mocthuhai) || (chon >= mocthuba && truoc < mocthuba))
            {
                // Restores and shows the window so the progress labels are visible during the run.
                WindowState = FormWindowState.Normal;
                Show();
                line1.Text = "Đang tải dữ liệu cho máy chấm công ";
                SetLabel(line1, line1.Text);
                line2.Text = "Vui lòng đợi trong giây lát ...";
                SetLabel(line2, line2.Text);
                // These pauses, like DownloadData, block the UI thread, so no other tick is
                // handled until the run finishes.
                System.Threading.Thread.Sleep(1000);
                DownloadData();
                System.Threading.Thread.Sleep(1000);
            }
        }

        #region Fetch and Process data

        /// <summary>
        /// Passed to every ZkemClient as its event callback; only the "Disconnected" action is
        /// matched, and its case does nothing.
        /// </summary>
        private void RaiseDeviceEvent(object sender, string actionType)
        {
            switch (actionType)
            {
                case "Disconnected":
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Owns the timer created in InitializeComponent, so disposing this container also disposes
        /// the timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the form releases the timer through components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.line1 = new System.Windows.Forms.Label();
            this.line2 = new System.Windows.Forms.Label();
            this.myTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // line1
            // 
            this.line1.AutoSize = true;
            this.line1.Location = new System.Drawing.Point(36, 39);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(0, 13);
            this.line1.TabIndex = 0;
            // 
            // line2
            // 
            this.line2.AutoSize = true;
            this.line2.Location = new System.Drawing.Point(36, 91);
            this.line2.Name = "line2";
            this.line2.Size = new System.Drawing.Size(0, 13);
            this.line2.TabIndex = 1;
            // 
            // myTimer
            // 
            this.myTimer.Interval = 60000;
            // 
            // frmRunMachine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 151);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.line1);
            this.Name = "frmRunMachine";
            this.Text = "Chạy dữ liệu";
            this.Load += new System.EventHandler(this.frmRunMachine_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
