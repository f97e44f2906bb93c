/*
 * Declares an empty service class with only a parameterless constructor.
 */
using BioMetrixCore.DatabaseUtiliti;

namespace BioMetrixCore.Service
{
    public class HRDShopAttendanceMachineService
    {
        public HRDShopAttendanceMachineService()
        { 
        }
    }
}
