using System;

namespace BioMetrixCore
{
    /// <summary>
    /// One punch of a clock's log. RawDate is the punch time as yyyy-MM-dd HH:mm:ss text, the form
    /// in which it is stored and compared in HRDEmpRawTimer.
    /// </summary>
    public class MachineInfo
    {
        public int MachineNumber { get; set; }
        public int IndRegID { get; set; }
        public string RawDate { get; set; }
        public DateTime Date { get; set; }
    }
}
