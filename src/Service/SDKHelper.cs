using System.Windows.Forms;


namespace BioMetrixCore.Service
{
    /// <summary>
    /// Empty class with no members; its constructor does nothing either.
    /// </summary>
    public class SDKHelper
    {
        public SDKHelper()
        {
        }
    }
}
