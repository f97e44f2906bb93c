/*
 * Windows Forms screen that works with one fingerprint device at a time. The operator finds a
 * machine in the database through HRDRunTimerMachineService and connects to it with a ZkemClient.
 * Through DeviceManipulator the operator then reads, adds or deletes users, and reads the device's
 * punch logs or copies them into the database. Connection state lives in _isDeviceConnected and
 * changes through IsDeviceConnected, whose setter also swaps which controls are enabled and
 * whether grid selection fills the connection fields. All results share one grid, and messages go
 * to a status label whose colour depends on the outcome.
 */
using BioMetrixCore.Service;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BioMetrixCore
{
    public class AttendenMachine : Form
    {
        /// <summary>
        /// Created fresh on every connect attempt in btnConnectMachine_Click and null before the
        /// first one. Every device handler uses it, and ToggleControls keeps those buttons disabled
        /// until a connect succeeds.
        /// </summary>
        public ZkemClient objZkeeper;
        private Label lblDeviceInfo;
        private BackgroundWorker backgroundWorker1;
        private Label lblStatus;
        private DataGridView dataGridView;
        private Button btnRestart;
        private Button btnSuperAdmin;
        private Label label2;
        private TextBox tbxPort;
        private TextBox tbxDeviceIP;
        private Label label3;
        private Label label5;
        private TextBox txtMachineCode;
        private TableLayoutPanel tableLayoutPanel3;
        private Button btnSearchID;
        private Button btnUploadRawDate;
        private Button btnDeleteID;
        private Button btnAdd;
        private TextBox txtMSNV;
        private Label label8;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label7;

        /// <summary>
        /// _copySelectedMachine is true only while disconnected. Grid row selection copies machine
        /// details into the connection fields only while it is set.
        /// </summary>
        private bool _isDeviceConnected = false;
        private bool _copySelectedMachine = true;
        /// <summary>
        /// Device-side reads and writes, always called with objZkeeper and the machine number typed
        /// in tbxMachineNumber.
        /// </summary>
        private DeviceManipulator manipulator = new DeviceManipulator();
        /// <summary>
        /// Database side: machine lookup, fingerprint templates stored per employee, and punch-log
        /// checks and inserts.
        /// </summary>
        private HRDRunTimerMachineService runTimerService = new HRDRunTimerMachineService();
        private Label lbTimer;
        private Button btnRun;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox tbxMachineNumber;
        private TableLayoutPanel tableLayoutPanel7;
        private Button btnLogRawDate;
        private Button btnAdmin;
        private TableLayoutPanel tableLayoutPanel6;
        private Button btnConnectMachine;
        private Button btnSearchMachine;
        private TableLayoutPanel tableLayoutPanel8;
        private TableLayoutPanel tableLayoutPanel9;
        private Button btnDeviceTime;
        private Button btnClearLog;
        private Button btnClearAdmin;
        private IContainer components = null;

        /// <summary>
        /// Assigning this property reflects a connection result and does not open one. The setter's
        /// side effects (status text, button caption, enabled controls, the grid-copy flag) are
        /// what keep the form consistent, so code that changes connection state goes through it.
        /// RaiseDeviceEvent and Dispose are the exceptions.
        /// </summary>
        public bool IsDeviceConnected
        {
            get { return _isDeviceConnected; }
            set
            {
                _isDeviceConnected = value;
                if (_isDeviceConnected)
                {
                    ShowStatusBar("Đã kết nối đến máy chấm công !", true);
                    btnConnectMachine.Text = "Hủy kết nối";
                    ToggleControls(true);
                    _copySelectedMachine = false;
                }
                else
                {
                    this.ShowStatusBar("Hủy kết nối thành công !", true);
                    // Setting false closes the link on objZkeeper, so the property may only be set
                    // false once a client has been created.
                    this.objZkeeper.Disconnect();
                    btnConnectMachine.Text = "Kết nối";
                    ToggleControls(false);
                    _copySelectedMachine = true;
                }
            }
        }

        /// <summary>
        /// Machine list cached by the first connect attempt. Nothing shown ever resets it, so it
        /// stays for the form's lifetime and later connects reuse it.
        /// </summary>
        private DataTable dtMachine = null;
        public AttendenMachine()
        {
            // InitializeComponent must run first because the three calls after it touch the
            // controls it creates. Together they put the form in the disconnected state with a
            // hidden status bar and an empty-result placeholder.
            InitializeComponent();
            ToggleControls(false);
            ShowStatusBar(string.Empty, true);
            DisplayEmpty();
        }

        /// <summary>
        /// Two mutually exclusive groups. Device operations are enabled only while connected, and
        /// the connection inputs and machine search only while disconnected. btnConnectMachine and
        /// btnRun are not touched, so both stay usable in either state.
        /// </summary>
        private void ToggleControls(bool value)
        {
            btnClearAdmin.Enabled = value;
            btnClearLog.Enabled = value;
            btnDeviceTime.Enabled = value;
            btnSuperAdmin.Enabled = value;
            btnLogRawDate.Enabled = value;
            btnAdmin.Enabled = value;
            btnUploadRawDate.Enabled = value;
            btnAdd.Enabled = value;
            btnSearchID.Enabled = value;
            btnRestart.Enabled = value;
            btnDeleteID.Enabled = value;
            tbxMachineNumber.Enabled = !value;
            tbxPort.Enabled = !value;
            tbxDeviceIP.Enabled = !value;
            txtMachineCode.Enabled = !value;
            btnSearchMachine.Enabled = !value;
        }

        /// <summary>
        /// A blank or whitespace-only message hides the label instead of showing an empty bar. For
        /// any other message, type selects one of two background colours: true for success, false
        /// for failure.
        /// </summary>
        public void ShowStatusBar(string message, bool type)
        {
            if (message.Trim() == string.Empty)
            {
                this.lblStatus.Visible = false;
            }
            else
            {
                this.lblStatus.Visible = true;
                this.lblStatus.Text = message;
                this.lblStatus.ForeColor = Color.White;
                if (type)
                    this.lblStatus.BackColor = Color.FromArgb(79, 208, 154);
                else
                    this.lblStatus.BackColor = Color.FromArgb(230, 112, 134);
            }
        }

        /// <summary>
        /// Resets the grid before each new binding. A child control at index 2 is treated as the
        /// placeholder that DisplayEmpty added. The data source, rows and columns are then all
        /// dropped, so the next DataSource generates fresh columns.
        /// </summary>
        private void ClearGrid()
        {
            if (dataGridView.Controls.Count > 2)
            {
                dataGridView.Controls.RemoveAt(2);
            }
            dataGridView.DataSource = null;
            dataGridView.Controls.Clear();
            dataGridView.Rows.Clear();
            dataGridView.Columns.Clear();
        }
        /// <summary>
        /// Every list or table shown in the grid goes through here, so column sizing and
        /// UniversalStatic.ChangeGridProperties apply uniformly. Passing null simply leaves the
        /// grid empty.
        /// </summary>
        private void BindToGridView(object list)
        {
            ClearGrid();
            dataGridView.DataSource = list;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            UniversalStatic.ChangeGridProperties(dataGridView);
        }
        /// <summary>
        /// Used for "nothing found" and error paths. It removes only the placeholder control at
        /// index 2 and leaves the grid's current contents in place, then shows the message in the
        /// failure colour.
        /// </summary>
        private void DisplayListOutput(string message)
        {
            if (dataGridView.Controls.Count > 2)
            {
                dataGridView.Controls.RemoveAt(2);
            }
            this.ShowStatusBar(message, false);
        }
        /// <summary>
        /// Shows a DataEmpty control inside the emptied grid; ClearGrid and DisplayListOutput later
        /// remove it by its index.
        /// </summary>
        private void DisplayEmpty()
        {
            ClearGrid();
            this.dataGridView.Controls.Add(new DataEmpty());
        }

        #region Events
        /// <summary>
        /// Each edit of the port box is passed to UniversalStatic.ValidateInteger.
        /// </summary>
        private void tbxPort_TextChanged(object sender, EventArgs e)
        {
            UniversalStatic.ValidateInteger(this.tbxPort);
        }
        private void tbxMachineNumber_TextChanged(object sender, EventArgs e)
        {
            UniversalStatic.ValidateInteger(this.tbxMachineNumber);
        }
        /// <summary>
        /// Callback handed to ZkemClient. Only "Disconnected" is handled: it resets the buttons and the
        /// state as a disconnect does, without calling Disconnect on a link that is already gone.
        /// </summary>
        private void RaiseDeviceEvent(object sender, string actionType)
        {
            // Any other actionType value is ignored.
            switch (actionType)
            {
                //
                // Summary:
                //     UnConnected with Device
                //
                case "Disconnected":
                    {
                        this.ShowStatusBar("The device is switched off", true);
                        // The grid is emptied here, which also stops the selection handler from
                        // copying stale device rows once _copySelectedMachine is set again below.
                        this.DisplayEmpty();
                        btnConnectMachine.Text = "Kết nối";
                        ToggleControls(false);
                        _isDeviceConnected = false;
                        _copySelectedMachine = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Left-pads a positive employee number to at least four digits: 7 gives "0007", 42 gives
        /// "0042", 999 gives "0999", and 12345 stays "12345". Zero or a negative number gives an
        /// empty string. Callers prefix the result with "DWG" to form the database key.
        /// </summary>
        private static string XuLyMaNVThanhChuoi(int maNV)
        {
            string finalMa = "";
            if (maNV > 0)
            {
                if (maNV < 10)
                    finalMa += "000" + maNV.ToString();
                else if (maNV < 100)
                    finalMa += "00" + maNV.ToString();
                else if (maNV < 1000)
                    finalMa += "0" + maNV.ToString();
                else
                    finalMa += maNV.ToString();
            }
            return finalMa;
        }


        /// <summary>
        /// Filters machines by the typed machine code. Column 0 and columns 2 and 3 of the returned
        /// table are what dataGridView_SelectionChanged copies into the connection fields while
        /// disconnected.
        /// </summary>
        private void btnSearchMachine_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShowStatusBar(string.Empty, true);
                DataTable dt_RunTimer = runTimerService.SearchMachine(txtMachineCode.Text.Trim(), "", "", 1);
                if (dt_RunTimer != null && dt_RunTimer.Rows.Count > 0)
                {
                    dataGridView.DataSource = dt_RunTimer;
                    dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
                    dataGridView.DefaultCellStyle.ForeColor = Color.Teal;
                    // BindToGridView clears the grid and sets column sizing to Fill, so it decides
                    // the final sizing, not the DisplayedCells assignment above.
                    BindToGridView(dt_RunTimer);
                    this.ShowStatusBar(dt_RunTimer.Rows.Count.ToString() + " máy chấm công được tìm thấy !", true);
                }
                else
                    DisplayListOutput("Không tìm thấy thông tin máy chấm công");
            }
            catch (Exception ex)
            {
                this.DisplayListOutput(ex.Message);
            }
        }
        private void btnConnectMachine_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.ShowStatusBar(string.Empty, true);
                this.BindToGridView(new DataTable());
                // When already connected, the button acts as disconnect: assigning false runs the
                // setter's Disconnect and the UI reset, and the method returns early.
                if (this.IsDeviceConnected)
                {
                    this.IsDeviceConnected = false;
                    this.Cursor = Cursors.Default;
                    return;
                }
                string txtMachineIp = tbxDeviceIP.Text.Trim();
                bool isIp = UniversalStatic.ValidateIP(txtMachineIp);
                string MachineIp = "";
                // The machine table is loaded once with empty filters and reused on later clicks.
                // If the service returns null, MachineIp stays empty and the attempt fails with
                // the connection error below.
                if (dtMachine == null)
                {
                    dtMachine = runTimerService.SearchMachine("", "", "", 1);
                }
                if (dtMachine != null)
                {
                    // A valid IP is matched against the IPADDRESS2 column, and the connection uses
                    // that row's IPADDRESS value instead. A matching row with an empty IPADDRESS
                    // does not stop the scan, so a later matching row can still supply one. When
                    // no row gives a value, MachineIp stays empty.
                    if (isIp)
                    {
                        for (int i = 0; i < dtMachine.Rows.Count; i++)
                        {
                            string ip_Value = dtMachine.Rows[i]["IPADDRESS2"].ToString();
                            if (!string.IsNullOrEmpty(ip_Value) && ip_Value == txtMachineIp)
                            {
                                MachineIp = dtMachine.Rows[i]["IPADDRESS"].ToString();
                                if (!string.IsNullOrEmpty(MachineIp))
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Text that is not a valid IP is passed to the device unchanged.
                        MachineIp = txtMachineIp;
                    }
                }

                this.Cursor = Cursors.WaitCursor;

                string txtPort = tbxPort.Text.Trim();
                if (MachineIp == String.Empty || txtPort == String.Empty)
                    throw new Exception("Lỗi kết nối đến MCC !");
                // int.TryParse always overwrites its out argument, so 4370 is never used as a
                // fallback. A non-numeric port fails on the next line.
                int portNumber = 4370;
                if (!int.TryParse(txtPort, out portNumber))
                    throw new Exception("Thông tin port không hợp lệ !");

                // Passing RaiseDeviceEvent lets the client report an unexpected link loss back to
                // this form.
                objZkeeper = new ZkemClient(RaiseDeviceEvent);
                // Assigning the result runs the setter. A failed connect therefore goes through
                // the false branch, which calls Disconnect and resets the UI, then shows the error.
                IsDeviceConnected = objZkeeper.Connect_Net(MachineIp, portNumber);
                if (IsDeviceConnected)
                {
                    // A non-numeric machine number throws here after the connection is already
                    // open. The catch shows the message, but the form stays connected.
                    string deviceInfo = manipulator.FetchDeviceInfo(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()));
                    lblDeviceInfo.Text = deviceInfo;
                }
                else
                    throw new Exception("Lỗi kết nối đến MCC !");
            }
            catch (Exception ex)
            {
                this.ShowStatusBar(ex.Message, false);
            }
            // Placed after the try/catch so the cursor is restored on both success and error; the
            // early disconnect path restores it itself.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Adds the typed employee to the device with privilege argument 0. btnAdmin_Click and
        /// btnSuperAdmin_Click repeat this flow exactly and differ only in that last argument to
        /// PushUserDataToDevice (1 and 3), so a change to one handler normally belongs in all
        /// three.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                this.ShowStatusBar(string.Empty, true);
                if (!string.IsNullOrEmpty(txtMSNV.Text.Trim()))
                {
                    int machineNumber = int.Parse(tbxMachineNumber.Text.Trim());
                    // Existence check with the final flag false. Any entry already on the device
                    // for this number aborts the add, so the user must be deleted first.
                    var userList = this.manipulator.GetUser(objZkeeper, machineNumber, txtMSNV.Text.Trim(), null, null, 0, false);
                    if (userList != null && userList.Count > 0)
                    {
                        MessageBox.Show("Đã tồn tại user trong máy châm công này. Vui lòng xóa user trước khi thêm!");
                        return;
                    }
                    // The number is parsed and padded only to build the database key. For typed
                    // "42" the service is asked for "DWG0042", while the device is still given the
                    // raw text "42" as the enroll number. Non-numeric input throws and is shown by
                    // the catch.
                    int maNVInt = int.Parse(txtMSNV.Text.Trim());
                    string maNVString = XuLyMaNVThanhChuoi(maNVInt);
                    DataTable dt = runTimerService.SaveFingerIntoMachine(machineNumber, "DWG" + maNVString, 0);
                    if (dt != null)
                    {
                        int countWriteData = 0;
                        // One push per stored template row, each with its own FINGERID. Success is
                        // reported when at least one push worked, so 2 of 3 written still counts
                        // as success. A table with zero rows reports failure.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string fingerInf = dt.Rows[i]["FINGERINF"].ToString();
                            int fingerID = int.Parse(dt.Rows[i]["FINGERID"].ToString());
                            bool IsUserInfoWrittern = this.manipulator.PushUserDataToDevice(
                                objZkeeper, machineNumber, txtMSNV.Text.Trim(), fingerInf, fingerID, 0);
                            if (IsUserInfoWrittern)
                            {
                                countWriteData++;
                            }
                        }
                        MessageBox.Show(countWriteData > 0 ? "Thêm mới thành công!" : "Thêm mới thất bại !");
                    }
                    else
                    {
                        MessageBox.Show("Thêm mới thất bại !");
                    }
                }
                else
                {
                    MessageBox.Show("Vui lòng nhập mã số nhân viên !");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same flow as btnAdd_Click, but each template is pushed with 1 as the last argument.
        /// </summary>
        private void btnAdmin_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                this.ShowStatusBar(string.Empty, true);
                if (!string.IsNullOrEmpty(txtMSNV.Text.Trim()))
                {
                    int machineNumber = int.Parse(tbxMachineNumber.Text.Trim());
                    var userList = this.manipulator.GetUser(objZkeeper, machineNumber, txtMSNV.Text.Trim(), null, null, 0, false);
                    if (userList != null && userList.Count > 0)
                    {
                        MessageBox.Show("Đã tồn tại user trong máy châm công này. Vui lòng xóa user trước khi thêm!");
                        return;
                    }
                    int maNVInt = int.Parse(txtMSNV.Text.Trim());
                    string maNVString = XuLyMaNVThanhChuoi(maNVInt);
                    DataTable dt = runTimerService.SaveFingerIntoMachine(machineNumber, "DWG" + maNVString, 0);
                    if (dt != null)
                    {
                        int countWriteData = 0;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string fingerInf = dt.Rows[i]["FINGERINF"].ToString();
                            int fingerID = int.Parse(dt.Rows[i]["FINGERID"].ToString());
                            bool IsUserInfoWrittern = this.manipulator.PushUserDataToDevice(
                                objZkeeper, machineNumber, txtMSNV.Text.Trim(), fingerInf, fingerID, 1);
                            if (IsUserInfoWrittern)
                            {
                                countWriteData++;
                            }
                        }
                        MessageBox.Show(countWriteData > 0 ? "Thêm mới thành công!" : "Thêm mới thất bại !");
                    }
                    else
                    {
                        MessageBox.Show("Thêm mới thất bại !");
                    }
                }
                else
                {
                    MessageBox.Show("Vui lòng nhập mã số nhân viên !");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same flow as btnAdd_Click, but each template is pushed with 3 as the last argument.
        /// </summary>
        private void btnSuperAdmin_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                this.ShowStatusBar(string.Empty, true);
                if (!string.IsNullOrEmpty(txtMSNV.Text.Trim()))
                {
                    int machineNumber = int.Parse(tbxMachineNumber.Text.Trim());
                    var userList = this.manipulator.GetUser(objZkeeper, machineNumber, txtMSNV.Text.Trim(), null, null, 0, false);
                    if (userList != null && userList.Count > 0)
                    {
                        MessageBox.Show("Đã tồn tại user trong máy châm công này. Vui lòng xóa user trước khi thêm!");
                        return;
                    }
                    int maNVInt = int.Parse(txtMSNV.Text.Trim());
                    string maNVString = XuLyMaNVThanhChuoi(maNVInt);
                    DataTable dt = runTimerService.SaveFingerIntoMachine(machineNumber, "DWG" + maNVString, 0);
                    if (dt != null)
                    {
                        int countWriteData = 0;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string fingerInf = dt.Rows[i]["FINGERINF"].ToString();
                            int fingerID = int.Parse(dt.Rows[i]["FINGERID"].ToString());
                            bool IsUserInfoWrittern = this.manipulator.PushUserDataToDevice(
                                objZkeeper, machineNumber, txtMSNV.Text.Trim(), fingerInf, fingerID, 3);
                            if (IsUserInfoWrittern)
                            {
                                countWriteData++;
                            }
                        }
                        MessageBox.Show(countWriteData > 0 ? "Thêm mới thành công!" : "Thêm mới thất bại !");
                    }
                    else
                    {
                        MessageBox.Show("Thêm mới thất bại !");
                    }
                }
                else
                {
                    MessageBox.Show("Vui lòng nhập mã số nhân viên !");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Unlike the add handlers, this one does not check for empty input first. The typed number
        /// goes straight to GetUser with the final flag true, and only a null result leads to the
        /// "enter an employee code" message.
        /// </summary>
        private void btnDeleteID_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShowStatusBar(string.Empty, true);
                this.BindToGridView(null);

                int IsDeleteSuccess = 0;

                // An empty but non-null list still enters the loop below. The first pass deletes
                // nothing, deleteInfo ends false, and the not-found message is shown.
                var userList = this.manipulator.GetUser(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()), txtMSNV.Text.Trim(), null, null, 0, true);
                if (userList != null)
                {
                    bool deleteInfo = false;
                    int deletedBefore;
                    // Each pass deletes at most one entry, then reloads the list. This way the
                    // loop never iterates a list that the device has already changed, and it
                    // repeats until the device reports none left or refuses every entry in a pass.
                    do
                    {
                        deletedBefore = IsDeleteSuccess;
                        foreach (UserInfo user in userList)
                        {
                            bool IsUserInfoDeleted = this.manipulator.DelUser(
                                objZkeeper, user.MachineNumber, user.EnrollNumber, 0, user.FingerIndex);
                            if (IsUserInfoDeleted)
                            {
                                IsDeleteSuccess++;
                                break;
                            }
                        }
                        // deleteInfo reflects only whether the latest pass deleted something:
                        // IsDeleteSuccess counts across passes, so it is compared with its value
                        // at the start of the pass.
                        if (IsDeleteSuccess > deletedBefore)
                        {
                            BindToGridView(new DataTable());
                            deleteInfo = true;
                        }
                        else
                            deleteInfo = false;

                        userList = this.manipulator.GetUser(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()), txtMSNV.Text.Trim(), null, null, 0, true);
                    }
                    while (deleteInfo && userList != null && userList.Count > 0);
                    // deleteInfo is true only when the last pass deleted an entry and the reload
                    // that followed came back empty or null. Example: three entries are removed
                    // one per pass, and the third reload returns none.
                    if (deleteInfo)
                        MessageBox.Show("Xóa vân tay người dùng trên MCC thành công !");
                    else
                        MessageBox.Show("Không tìm thấy thông tin vân tay của người dùng");

                }
                else
                    MessageBox.Show("Vui lòng nhập mã số nhân viên !");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// With an employee number, only that user's entries are listed (GetUser with the final
        /// flag true). With an empty box, every user on the device is listed, sorted by Name.
        /// </summary>
        private void btnSearchID_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShowStatusBar(string.Empty, true);
                this.BindToGridView(null);

                if (!string.IsNullOrEmpty(txtMSNV.Text.Trim()))
                {
                    var userList = this.manipulator.GetUser(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()), txtMSNV.Text.Trim(), null, null,0, true);
                    if (userList != null && userList.Count > 0)
                    {
                        BindToGridView(userList);
                        this.ShowStatusBar("Tìm thấy " + userList.Count.ToString() + " vân tay người dùng trên máy chấm công !", true);
                    }
                    else
                        DisplayListOutput("Không tìm thấy thông tin vân tay của người dùng!");
                }
                else
                {
                    var userList = this.manipulator.GetAllUserInfo(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()));
                    if (userList != null && userList.Count > 0)
                    {
                        BindToGridView(userList.OrderBy(x => x.Name).ToList());
                        this.ShowStatusBar("Tìm thấy " + userList.Count.ToString() + " vân tay người dùng trên máy chấm công !", true);
                    }
                    else
                        DisplayListOutput("Không tìm thấy thông tin vân tay của người dùng!");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the device's punch log into the database one entry at a time. Each entry is first
        /// checked with CheckData and inserted only when no match comes back. The progress figure
        /// counts successful inserts against all log entries.
        /// </summary>
        private void btnUploadRawDate_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                this.ShowStatusBar(string.Empty, true);
                var machineRawDate = this.manipulator.GetLogData(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()));
                if (machineRawDate != null && machineRawDate.Count > 0)
                {
                    int count = 0;
                    int total = machineRawDate.Count;
                    foreach (var info in machineRawDate)
                    {
                        // The address stored with each punch is the text typed in tbxDeviceIP, not
                        // the IPADDRESS resolved at connect time.
                        string ipAddress = tbxDeviceIP.Text.Trim();
                        string maNVTuDong = "DWG";
                        // Same padding as XuLyMaNVThanhChuoi: IndRegID 42 becomes "DWG0042", and
                        // an ID of zero or less leaves just "DWG".
                        if (info.IndRegID > 0)
                        {
                            if (info.IndRegID < 10)
                                maNVTuDong += "000" + info.IndRegID.ToString();
                            else if (info.IndRegID < 100)
                                maNVTuDong += "00" + info.IndRegID.ToString();
                            else if (info.IndRegID < 1000)
                                maNVTuDong += "0" + info.IndRegID.ToString();
                            else
                                maNVTuDong += info.IndRegID.ToString();
                        }
                        // A punch already found by CheckData is skipped. Only misses are inserted
                        // and counted, and a failed insert is not counted, so count can be lower
                        // than total. For example, 120 logs with 100 already stored reports 20/120.
                        var dt_CheckData = runTimerService.CheckData(info.MachineNumber, info.IndRegID, info.RawDate, ipAddress, maNVTuDong);

                        if (dt_CheckData != null && dt_CheckData.Rows.Count > 0)
                        {

                        }
                        else
                        {
                            // The insert time is the local clock at upload, separate from the
                            // punch's own RawDate. An exception in any call ends the loop, and
                            // rows inserted before it stay in the database.
                            bool isSuccess = runTimerService.InsertLog(info.MachineNumber, info.IndRegID, info.RawDate, ipAddress, maNVTuDong, DateTime.Now);
                            if (isSuccess)
                                count++;
                            this.ShowStatusBar("Đã thêm mới  " + count.ToString() + "/" + total.ToString() + " dữ liệu chấm công !", true);
                        }

                    }
                    this.ShowStatusBar("Đã hoàn thành thêm mới  " + count.ToString() + "/" + total.ToString() + " dữ liệu chấm công !", true);
                }
                else
                    MessageBox.Show("Không tìm thấy dữ liệu chấm công !");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the device's punch log without writing anything, newest Date first.
        /// </summary>
        private void btnLogRawDate_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                this.ShowStatusBar(string.Empty, true);
                var machineRawDate = this.manipulator.GetLogData(objZkeeper, int.Parse(tbxMachineNumber.Text.Trim()));
                if (machineRawDate != null && machineRawDate.Count > 0)
                {
                    BindToGridView(machineRawDate.OrderByDescending(x => x.Date).ToList());
                    this.ShowStatusBar("Tìm thấy " + machineRawDate.Count.ToString() + " dữ liệu chấm công !", true);
                }
                else
                    DisplayListOutput("Không tìm thấy dữ liệu chấm công !");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Copying is allowed only while disconnected. With the shown handlers, the grid then
            // holds either the machine search table or nothing, so the fixed column indexes below
            // refer to that table.
            if (!_copySelectedMachine) return;
            if (dataGridView.SelectedRows.Count > 0)
            {

                // Column 3 takes priority, and column 2 is used when column 3 is empty. Column 0
                // fills the machine number.
                string deviceIP = this.dataGridView.SelectedRows[0].Cells[3].FormattedValue.ToString();
                if (string.IsNullOrEmpty(deviceIP))
                    deviceIP = this.dataGridView.SelectedRows[0].Cells[2].FormattedValue.ToString();
                tbxDeviceIP.Text = deviceIP.Trim();

                tbxMachineNumber.Text = this.dataGridView.SelectedRows[0].Cells[0].FormattedValue.ToString();
            }
        }

        /// <summary>
        /// After a confirmation, RestartDevice is called on the current client. The form's
        /// connection state is left as it is.
        /// </summary>
        private void btnRestart_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                DialogResult dialogResult = MessageBox.Show("Bạn có muốn khởi động lại thiết bị ngay bây giờ không ?", "Restart Device", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    bool isRestarted = this.objZkeeper.RestartDevice(int.Parse(tbxMachineNumber.Text.Trim()));
                    if (isRestarted)
                        this.ShowStatusBar("Thiết bị đang được khởi động lại, Vui lòng đợi ...", true);
                    else
                        this.ShowStatusBar("Thao tác không thành công, vui lòng thử lại", false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens frmRunMachine modally and disposes it once it closes. ToggleControls never
        /// disables this button, so it works with or without a device connection.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                frmRunMachine frm = new frmRunMachine();
                frm.ShowDialog();
                frm.Hide();
                frm.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After a confirmation, SetDeviceTime is called for the typed machine number. No time
        /// value is passed from the form.
        /// </summary>
        private void btnDeviceTime_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                DialogResult dialogResult = MessageBox.Show("Bạn có muốn khởi động lại Time trên thiết bị", "Sync Time", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    bool isTimeSetted = this.objZkeeper.SetDeviceTime(int.Parse(tbxMachineNumber.Text.Trim()));
                    if (isTimeSetted)
                        this.ShowStatusBar("Sync Time thành công", true);
                    else
                        this.ShowStatusBar("Lỗi, vui lòng thử lại", false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After a confirmation, ClearGLog removes the device's attendance log. Upload first to
        /// keep those punches in the database.
        /// </summary>
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                DialogResult dialogResult = MessageBox.Show("Bạn có muốn Xóa tất cả Att Log trên thiết bị", "Clear Att Log", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    bool isCleared = this.objZkeeper.ClearGLog(int.Parse(tbxMachineNumber.Text.Trim()));
                    if (isCleared)
                        this.ShowStatusBar("Clear Log MCC thành công", true);
                    else
                        this.ShowStatusBar("Lỗi, vui lòng thử lại", false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After a confirmation, ClearAdministrators is called for the typed machine number.
        /// </summary>
        private void btnClearAdmin_Click(object sender, EventArgs e)
        {
            try
            {
                this.BindToGridView(null);
                DialogResult dialogResult = MessageBox.Show("Bạn có muốn Clear Supper Admin trên thiết bị", "Clear Supper Admin", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    bool isCleared = this.objZkeeper.ClearAdministrators(int.Parse(tbxMachineNumber.Text.Trim()));
                    if (isCleared)
                        this.ShowStatusBar("Clear Supper Admin thành công", true);
                    else
                        this.ShowStatusBar("Lỗi, vui lòng thử lại", false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer components and ends a link that is still open.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Reads the field instead of the property, so disposal does not run the setter's
            // status and control updates on a form that is being torn down.
            if (disposing && _isDeviceConnected)
                objZkeeper.Disconnect();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a top group with the connection inputs and paired buttons in a
        /// six-row table, a bottom group holding the shared grid, the device-info label placed at a
        /// fixed position, and the status label docked at the bottom. The port box's default text
        /// is assigned before its TextChanged handler is attached, so that default does not pass
        /// through ValidateInteger.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDeviceInfo = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.lblStatus = new Label();
            this.dataGridView = new DataGridView();
            this.btnRestart = new Button();
            this.btnSuperAdmin = new Button();
            this.label2 = new Label();
            this.tbxPort = new TextBox();
            this.tbxDeviceIP = new TextBox();
            this.label3 = new Label();
            this.label5 = new Label();
            this.txtMachineCode = new TextBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.btnSearchID = new Button();
            this.btnUploadRawDate = new Button();
            this.btnDeleteID = new Button();
            this.btnAdd = new Button();
            this.txtMSNV = new TextBox();
            this.label8 = new Label();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.lbTimer = new Label();
            this.tableLayoutPanel7 = new TableLayoutPanel();
            this.btnLogRawDate = new Button();
            this.btnAdmin = new Button();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.btnConnectMachine = new Button();
            this.btnSearchMachine = new Button();
            this.label7 = new Label();
            this.tbxMachineNumber = new TextBox();
            this.tableLayoutPanel9 = new TableLayoutPanel();
            this.btnClearLog = new Button();
            this.btnDeviceTime = new Button();
            this.tableLayoutPanel8 = new TableLayoutPanel();
            this.btnClearAdmin = new Button();
            this.btnRun = new Button();
            this.groupBox2 = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)(this.dataGridView)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDeviceInfo
            // 
            this.lblDeviceInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDeviceInfo.Location = new Point(11, 45);
            this.lblDeviceInfo.Name = "lblDeviceInfo";
            this.lblDeviceInfo.Size = new Size(822, 13);
            this.lblDeviceInfo.TabIndex = 892;
            this.lblDeviceInfo.Text = "Serial No:";
            // 
            // lblStatus
            // 
            this.lblStatus.Dock = DockStyle.Bottom;
            this.lblStatus.Font = new Font("Segoe UI", 9F);
            this.lblStatus.Location = new Point(0, 578);
            this.lblStatus.Margin = new Padding(3, 5, 3, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Padding = new Padding(0, 5, 0, 5);
            this.lblStatus.Size = new Size(845, 25);
            this.lblStatus.TabIndex = 6;
            // 
            // dataGridView
            // 
            // No new-row line from the start: Mono's grid cannot size columns around it when rebinding.
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Dock = DockStyle.Fill;
            this.dataGridView.Location = new Point(3, 17);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new Size(833, 358);
            this.dataGridView.TabIndex = 0;
            this.dataGridView.SelectionChanged += new EventHandler(this.dataGridView_SelectionChanged);
            // 
            // btnRestart
            // 
            this.btnRestart.BackColor = Color.AliceBlue;
            this.btnRestart.Dock = DockStyle.Fill;
            this.btnRestart.FlatStyle = FlatStyle.Flat;
            this.btnRestart.Location = new Point(184, 1);
            this.btnRestart.Margin = new Padding(1);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new Size(162, 25);
            this.btnRestart.TabIndex = 5;
            this.btnRestart.Text = "Restart Device";
            this.btnRestart.UseVisualStyleBackColor = false;
            this.btnRestart.Click += new EventHandler(this.btnRestart_Click);
            // 
            // btnSuperAdmin
            // 
            this.btnSuperAdmin.BackColor = Color.AliceBlue;
            this.btnSuperAdmin.Dock = DockStyle.Fill;
            this.btnSuperAdmin.FlatStyle = FlatStyle.Flat;
            this.btnSuperAdmin.Location = new Point(1, 1);
            this.btnSuperAdmin.Margin = new Padding(1);
            this.btnSuperAdmin.Name = "btnSuperAdmin";
            this.btnSuperAdmin.Size = new Size(181, 25);
            this.btnSuperAdmin.TabIndex = 13;
            this.btnSuperAdmin.Text = "Add Super Admin";
            this.btnSuperAdmin.UseVisualStyleBackColor = false;
            this.btnSuperAdmin.Click += new EventHandler(this.btnSuperAdmin_Click);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(408, 6);
            this.label2.Name = "label2";
            this.label2.Size = new Size(62, 15);
            this.label2.TabIndex = 11;
            this.label2.Text = "IPAddress";
            // 
            // tbxPort
            // 
            this.tbxPort.Dock = DockStyle.Fill;
            this.tbxPort.Location = new Point(60, 28);
            this.tbxPort.Margin = new Padding(1);
            this.tbxPort.Name = "tbxPort";
            this.tbxPort.Size = new Size(344, 21);
            this.tbxPort.TabIndex = 3;
            this.tbxPort.Text = "4370";
            this.tbxPort.TextChanged += new EventHandler(this.tbxPort_TextChanged);
            // 
            // tbxDeviceIP
            // 
            this.tbxDeviceIP.Dock = DockStyle.Fill;
            this.tbxDeviceIP.Location = new Point(487, 1);
            this.tbxDeviceIP.Margin = new Padding(1);
            this.tbxDeviceIP.Name = "tbxDeviceIP";
            this.tbxDeviceIP.Size = new Size(345, 21);
            this.tbxDeviceIP.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new Size(51, 15);
            this.label3.TabIndex = 0;
            this.label3.Text = "Mã máy";
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(3, 33);
            this.label5.Name = "label5";
            this.label5.Size = new Size(29, 15);
            this.label5.TabIndex = 2;
            this.label5.Text = "Port";
            // 
            // txtMachineCode
            // 
            this.txtMachineCode.Dock = DockStyle.Fill;
            this.txtMachineCode.Location = new Point(60, 1);
            this.txtMachineCode.Margin = new Padding(1);
            this.txtMachineCode.Name = "txtMachineCode";
            this.txtMachineCode.Size = new Size(344, 21);
            this.txtMachineCode.TabIndex = 1;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 164F));
            this.tableLayoutPanel3.Controls.Add(this.btnSearchID, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnUploadRawDate, 0, 0);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(486, 81);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel3.Size = new Size(347, 27);
            this.tableLayoutPanel3.TabIndex = 10;
            // 
            // btnSearchID
            // 
            this.btnSearchID.BackColor = Color.AliceBlue;
            this.btnSearchID.Dock = DockStyle.Fill;
            this.btnSearchID.FlatStyle = FlatStyle.Flat;
            this.btnSearchID.Location = new Point(184, 1);
            this.btnSearchID.Margin = new Padding(1);
            this.btnSearchID.Name = "btnSearchID";
            this.btnSearchID.Size = new Size(162, 25);
            this.btnSearchID.TabIndex = 5;
            this.btnSearchID.Text = "Tìm kiếm";
            this.btnSearchID.UseVisualStyleBackColor = false;
            this.btnSearchID.Click += new EventHandler(this.btnSearchID_Click);
            // 
            // btnUploadRawDate
            // 
            this.btnUploadRawDate.BackColor = Color.AliceBlue;
            this.btnUploadRawDate.Dock = DockStyle.Fill;
            this.btnUploadRawDate.FlatStyle = FlatStyle.Flat;
            this.btnUploadRawDate.Location = new Point(1, 1);
            this.btnUploadRawDate.Margin = new Padding(1);
            this.btnUploadRawDate.Name = "btnUploadRawDate";
            this.btnUploadRawDate.Size = new Size(181, 25);
            this.btnUploadRawDate.TabIndex = 6;
            this.btnUploadRawDate.Text = "Upload";
            this.btnUploadRawDate.UseVisualStyleBackColor = false;
            this.btnUploadRawDate.Click += new EventHandler(this.btnUploadRawDate_Click);
            // 
            // btnDeleteID
            // 
            this.btnDeleteID.BackColor = Color.AliceBlue;
            this.btnDeleteID.Dock = DockStyle.Fill;
            this.btnDeleteID.FlatStyle = FlatStyle.Flat;
            this.btnDeleteID.Location = new Point(184, 1);
            this.btnDeleteID.Margin = new Padding(1);
            this.btnDeleteID.Name = "btnDeleteID";
            this.btnDeleteID.Size = new Size(162, 25);
            this.btnDeleteID.TabIndex = 5;
            this.btnDeleteID.Text = "Xóa";
            this.btnDeleteID.UseVisualStyleBackColor = false;
            this.btnDeleteID.Click += new EventHandler(this.btnDeleteID_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = Color.AliceBlue;
            this.btnAdd.Dock = DockStyle.Fill;
            this.btnAdd.FlatStyle = FlatStyle.Flat;
            this.btnAdd.Location = new Point(1, 1);
            this.btnAdd.Margin = new Padding(1);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(181, 25);
            this.btnAdd.TabIndex = 6;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // txtMSNV
            // 
            this.txtMSNV.Dock = DockStyle.Fill;
            this.txtMSNV.Location = new Point(60, 55);
            this.txtMSNV.Margin = new Padding(1);
            this.txtMSNV.Name = "txtMSNV";
            this.txtMSNV.Size = new Size(344, 21);
            this.txtMSNV.TabIndex = 14;
            // 
            // label8
            // 
            this.label8.Anchor = AnchorStyles.Left;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(3, 60);
            this.label8.Name = "label8";
            this.label8.Size = new Size(38, 15);
            this.label8.TabIndex = 15;
            this.label8.Text = "ID NV";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 164F));
            this.tableLayoutPanel4.Controls.Add(this.btnDeleteID, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnAdd, 0, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(486, 54);
            this.tableLayoutPanel4.Margin = new Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel4.Size = new Size(347, 27);
            this.tableLayoutPanel4.TabIndex = 16;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 164F));
            this.tableLayoutPanel5.Controls.Add(this.btnRestart, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.btnSuperAdmin, 0, 0);
            this.tableLayoutPanel5.Location = new Point(486, 135);
            this.tableLayoutPanel5.Margin = new Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel5.Size = new Size(347, 27);
            this.tableLayoutPanel5.TabIndex = 17;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 59F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 81F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.lbTimer, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel7, 3, 4);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel6, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.label2, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.tbxPort, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.tbxDeviceIP, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label5, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.txtMachineCode, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 3, 3);
            this.tableLayoutPanel2.Controls.Add(this.label7, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.txtMSNV, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.label8, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel4, 3, 2);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel5, 3, 5);
            this.tableLayoutPanel2.Controls.Add(this.tbxMachineNumber, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel9, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel8, 1, 5);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel2.ForeColor = Color.Black;
            this.tableLayoutPanel2.Location = new Point(3, 17);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 6;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new Size(833, 168);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // lbTimer
            // 
            this.lbTimer.Anchor = AnchorStyles.Left;
            this.lbTimer.AutoSize = true;
            this.lbTimer.Location = new Point(3, 144);
            this.lbTimer.Name = "lbTimer";
            this.lbTimer.Size = new Size(39, 15);
            this.lbTimer.TabIndex = 19;
            this.lbTimer.Text = "Timer";
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 164F));
            this.tableLayoutPanel7.Controls.Add(this.btnLogRawDate, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.btnAdmin, 0, 0);
            this.tableLayoutPanel7.Location = new Point(486, 108);
            this.tableLayoutPanel7.Margin = new Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel7.Size = new Size(347, 27);
            this.tableLayoutPanel7.TabIndex = 905;
            // 
            // btnLogRawDate
            // 
            this.btnLogRawDate.BackColor = Color.AliceBlue;
            this.btnLogRawDate.Dock = DockStyle.Fill;
            this.btnLogRawDate.FlatStyle = FlatStyle.Flat;
            this.btnLogRawDate.Location = new Point(184, 1);
            this.btnLogRawDate.Margin = new Padding(1);
            this.btnLogRawDate.Name = "btnLogRawDate";
            this.btnLogRawDate.Size = new Size(162, 25);
            this.btnLogRawDate.TabIndex = 5;
            this.btnLogRawDate.Text = "Log Raw Date";
            this.btnLogRawDate.UseVisualStyleBackColor = false;
            this.btnLogRawDate.Click += new EventHandler(this.btnLogRawDate_Click);
            // 
            // btnAdmin
            // 
            this.btnAdmin.BackColor = Color.AliceBlue;
            this.btnAdmin.Dock = DockStyle.Fill;
            this.btnAdmin.FlatStyle = FlatStyle.Flat;
            this.btnAdmin.Location = new Point(1, 1);
            this.btnAdmin.Margin = new Padding(1);
            this.btnAdmin.Name = "btnAdmin";
            this.btnAdmin.Size = new Size(181, 25);
            this.btnAdmin.TabIndex = 13;
            this.btnAdmin.Text = "Add Admin";
            this.btnAdmin.UseVisualStyleBackColor = false;
            this.btnAdmin.Click += new EventHandler(this.btnAdmin_Click);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 174F));
            this.tableLayoutPanel6.Controls.Add(this.btnConnectMachine, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.btnSearchMachine, 0, 0);
            this.tableLayoutPanel6.Location = new Point(59, 81);
            this.tableLayoutPanel6.Margin = new Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel6.Size = new Size(346, 27);
            this.tableLayoutPanel6.TabIndex = 905;
            // 
            // btnConnectMachine
            // 
            this.btnConnectMachine.BackColor = Color.AliceBlue;
            this.btnConnectMachine.Dock = DockStyle.Fill;
            this.btnConnectMachine.FlatStyle = FlatStyle.Flat;
            this.btnConnectMachine.Location = new Point(173, 1);
            this.btnConnectMachine.Margin = new Padding(1);
            this.btnConnectMachine.Name = "btnConnectMachine";
            this.btnConnectMachine.Size = new Size(172, 25);
            this.btnConnectMachine.TabIndex = 5;
            this.btnConnectMachine.Text = "Kết nối";
            this.btnConnectMachine.UseVisualStyleBackColor = false;
            this.btnConnectMachine.Click += new EventHandler(this.btnConnectMachine_Click);
            // 
            // btnSearchMachine
            // 
            this.btnSearchMachine.BackColor = Color.AliceBlue;
            this.btnSearchMachine.Dock = DockStyle.Fill;
            this.btnSearchMachine.FlatStyle = FlatStyle.Flat;
            this.btnSearchMachine.Location = new Point(1, 1);
            this.btnSearchMachine.Margin = new Padding(1);
            this.btnSearchMachine.Name = "btnSearchMachine";
            this.btnSearchMachine.Size = new Size(170, 25);
            this.btnSearchMachine.TabIndex = 13;
            this.btnSearchMachine.Text = "Tìm máy chấm công";
            this.btnSearchMachine.UseVisualStyleBackColor = false;
            this.btnSearchMachine.Click += new EventHandler(this.btnSearchMachine_Click);
            // 
            // label7
            // 
            this.label7.Anchor = AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Location = new Point(408, 33);
            this.label7.Name = "label7";
            this.label7.Size = new Size(49, 15);
            this.label7.TabIndex = 4;
            this.label7.Text = "ID MCC";
            // 
            // tbxMachineNumber
            // 
            this.tbxMachineNumber.Dock = DockStyle.Fill;
            this.tbxMachineNumber.Location = new Point(487, 28);
            this.tbxMachineNumber.Margin = new Padding(1);
            this.tbxMachineNumber.Name = "tbxMachineNumber";
            this.tbxMachineNumber.Size = new Size(345, 21);
            this.tbxMachineNumber.TabIndex = 22;
            this.tbxMachineNumber.TextChanged += new EventHandler(this.tbxMachineNumber_TextChanged);
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 2;
            this.tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 174F));
            this.tableLayoutPanel9.Controls.Add(this.btnClearLog, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.btnDeviceTime, 0, 0);
            this.tableLayoutPanel9.Location = new Point(59, 108);
            this.tableLayoutPanel9.Margin = new Padding(0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel9.Size = new Size(346, 27);
            this.tableLayoutPanel9.TabIndex = 907;
            // 
            // btnClearLog
            // 
            this.btnClearLog.BackColor = Color.AliceBlue;
            this.btnClearLog.Dock = DockStyle.Fill;
            this.btnClearLog.FlatStyle = FlatStyle.Flat;
            this.btnClearLog.Location = new Point(173, 1);
            this.btnClearLog.Margin = new Padding(1);
            this.btnClearLog.Name = "btnClearLog";
            this.btnClearLog.Size = new Size(172, 25);
            this.btnClearLog.TabIndex = 15;
            this.btnClearLog.Text = "Clear Att Log";
            this.btnClearLog.UseVisualStyleBackColor = false;
            this.btnClearLog.Click += new EventHandler(this.btnClearLog_Click);
            // 
            // btnDeviceTime
            // 
            this.btnDeviceTime.BackColor = Color.AliceBlue;
            this.btnDeviceTime.Dock = DockStyle.Fill;
            this.btnDeviceTime.FlatStyle = FlatStyle.Flat;
            this.btnDeviceTime.Location = new Point(1, 1);
            this.btnDeviceTime.Margin = new Padding(1);
            this.btnDeviceTime.Name = "btnDeviceTime";
            this.btnDeviceTime.Size = new Size(170, 25);
            this.btnDeviceTime.TabIndex = 14;
            this.btnDeviceTime.Text = "Sync Time";
            this.btnDeviceTime.UseVisualStyleBackColor = false;
            this.btnDeviceTime.Click += new EventHandler(this.btnDeviceTime_Click);
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 2;
            this.tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 174F));
            this.tableLayoutPanel8.Controls.Add(this.btnClearAdmin, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.btnRun, 1, 0);
            this.tableLayoutPanel8.Location = new Point(59, 135);
            this.tableLayoutPanel8.Margin = new Padding(0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel8.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel8.Size = new Size(346, 27);
            this.tableLayoutPanel8.TabIndex = 906;
            // 
            // btnClearAdmin
            // 
            this.btnClearAdmin.BackColor = Color.AliceBlue;
            this.btnClearAdmin.Dock = DockStyle.Fill;
            this.btnClearAdmin.FlatStyle = FlatStyle.Flat;
            this.btnClearAdmin.Location = new Point(1, 1);
            this.btnClearAdmin.Margin = new Padding(1);
            this.btnClearAdmin.Name = "btnClearAdmin";
            this.btnClearAdmin.Size = new Size(170, 25);
            this.btnClearAdmin.TabIndex = 22;
            this.btnClearAdmin.Text = "Clear Super Admin";
            this.btnClearAdmin.UseVisualStyleBackColor = false;
            this.btnClearAdmin.Click += new EventHandler(this.btnClearAdmin_Click);
            // 
            // btnRun
            // 
            this.btnRun.Dock = DockStyle.Fill;
            this.btnRun.Location = new Point(173, 1);
            this.btnRun.Margin = new Padding(1);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new Size(172, 25);
            this.btnRun.TabIndex = 21;
            this.btnRun.Text = "Chạy dữ liệu";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new EventHandler(this.btnRun_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel2);
            this.groupBox2.Dock = DockStyle.Fill;
            this.groupBox2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.ForeColor = Color.Teal;
            this.groupBox2.Location = new Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(839, 188);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Tìm kiếm";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.dataGridView);
            this.groupBox3.Dock = DockStyle.Fill;
            this.groupBox3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.ForeColor = Color.Teal;
            this.groupBox3.Location = new Point(3, 197);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(839, 378);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Kết quả";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 194F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(845, 578);
            this.tableLayoutPanel1.TabIndex = 894;
            // 
            // AttendenMachine
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(845, 603);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lblDeviceInfo);
            this.Controls.Add(this.lblStatus);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new Size(615, 425);
            this.Name = "AttendenMachine";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Operator.XY";
            ((ISupportInitialize)(this.dataGridView)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
