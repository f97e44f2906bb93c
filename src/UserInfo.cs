namespace BioMetrixCore
{
    /// <summary>
    /// One fingerprint template of a clock's user; the properties are the columns of the user grid.
    /// </summary>
    public class UserInfo
    {
        public UserInfo()
        {
        }
        public int MachineNumber { get; set; }
        public string EnrollNumber { get; set; }
        public string Name { get; set; }
        public int FingerIndex { get; set; }
        public int Privilege { get; set; }
    }
}
