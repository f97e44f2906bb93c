using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BioMetrixCore
{
    /// <summary>
    /// Helpers shared by the forms: input checks and grid settings.
    /// </summary>
    public static class UniversalStatic
    {
        /// <summary>
        /// True only for a dotted IPv4 address of four numbers from 0 to 255, such as 192.168.1.201.
        /// </summary>
        public static bool ValidateIP(string addr)
        {
            return Regex.IsMatch(addr ?? "", @"^((25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.){3}(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])$");
        }

        /// <summary>
        /// Keeps only the digits of the box, so "43a70" becomes "4370", with the caret at the end.
        /// </summary>
        public static void ValidateInteger(TextBox textBox)
        {
            string digits = Regex.Replace(textBox.Text, "[^0-9]", "");
            if (digits != textBox.Text)
            {
                textBox.Text = digits;
                textBox.SelectionStart = digits.Length;
            }
        }

        /// <summary>
        /// Whole rows are selected, nothing is edited and there is no new-row line, so SelectedRows
        /// always holds the picked record.
        /// </summary>
        public static void ChangeGridProperties(DataGridView dgv)
        {
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.ReadOnly = true;
            dgv.AllowUserToAddRows = false;
        }
    }
}
