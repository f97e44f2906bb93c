using System.Drawing;
using System.Windows.Forms;

namespace BioMetrixCore
{
    /// <summary>
    /// Placeholder laid in an empty grid.
    /// </summary>
    public class DataEmpty : Label
    {
        public DataEmpty()
        {
            this.Text = "Không có dữ liệu";
            this.AutoSize = true;
            this.ForeColor = Color.Gray;
        }
    }
}
