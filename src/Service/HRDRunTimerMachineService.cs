/*
 * Data-access service for time-clock machines. It searches machine records, selects the employees
 * and fingerprint templates to load onto a machine, registers or removes machine users, and stores
 * attendance, user and connection-log data. Each method builds either SQL text or a
 * stored-procedure name plus an array of SqlDBParameter, and hands them to
 * DatabaseAccessNonEntity; the class keeps no state between calls. Numeric arguments are formatted
 * straight into the SQL text, while strings go in as parameters, with null turned into ''. Errors
 * are handled unevenly: some methods rethrow, the query helpers return null, and InsertLog returns
 * false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BioMetrixCore.DatabaseUtiliti;
namespace BioMetrixCore.Service
{
    public class HRDRunTimerMachineService
    {
        public DataTable SearchMachine(string machineCode, string ipAddress, string location, int active)
        {
            var sqlSelect = string.Format(@"   SELECT	MACHINEID, MACHINECODE, IPADDRESS, IPADDRESS2, LOCATION, ACTIVE
	                                                    FROM	HRDTIMERMACHINE
	                                                    WHERE	(@MACHINECODE = '' OR MACHINECODE = @MACHINECODE)
	                                                    AND     (@IPADDRESS = '' OR IPADDRESS = @IPADDRESS)
	                                                    AND     (@LOCATION = '' OR LOCATION = @LOCATION)
	                                                    AND     ACTIVE = {0}
	                                                    ORDER   BY MACHINEID", active);
            SqlDBParameter[] inPara = new SqlDBParameter[3];
            inPara[0] = new SqlDBParameter("@MACHINECODE", SqlDbType.VarChar, machineCode ?? "");
            inPara[1] = new SqlDBParameter("@IPADDRESS", SqlDbType.VarChar, ipAddress ?? "");
            inPara[2] = new SqlDBParameter("@LOCATION", SqlDbType.VarChar, location ?? "");
            DataTable dt = DatabaseAccessNonEntity.SearchCommandTextDataTable(sqlSelect, inPara);
            return dt;
        }

        public bool UpdateEmployeeWorkingHour()
        {
            
            SqlDBParameter[] inPara = new SqlDBParameter[1];
            
            // @RESULT starts at Int64.MinValue. If the procedure leaves it unchanged, the parsed
            // value is negative and the method returns false.
            inPara[0] = new SqlDBParameter("@RESULT", SqlDbType.BigInt, Int64.MinValue);
            DatabaseAccessNonEntity.ExecuteStoreProcedure("spHRDEmployeeWorkingHour_Update", null, inPara);
            // Parsing the text of Value throws if Value is null (through ToString) or not numeric.
            // Nothing here catches that, so the exception reaches the caller.
            long recordAffect = long.Parse(inPara[0].Value.ToString());
            if (recordAffect > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool InsertUserAndFinger(DataTable dtUser, DataTable dtFinger, string machineIP)
        {
            try
            {

                SqlDBParameter[] inPara = new SqlDBParameter[3];
                inPara[0] = new SqlDBParameter("@DTUSER", SqlDbType.Structured, dtUser);
                inPara[1] = new SqlDBParameter("@DTFINGER", SqlDbType.Structured, dtFinger);
                inPara[2] = new SqlDBParameter("@MACHINEIP", SqlDbType.VarChar, 24, machineIP);
                SqlDBParameter[] outPara = new SqlDBParameter[1];
                outPara[0] = new SqlDBParameter("@RESULT", SqlDbType.BigInt, Int64.MinValue);
                DatabaseAccessNonEntity.ExecuteStoreProcedure("spHRDUserAndFinger_Update", inPara, outPara);
                long recordAffect = long.Parse(outPara[0].Value.ToString());
                if (recordAffect > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public long InsertAttendance(DataTable dtAttendance, string machineIP)
        {
            try
            {

                SqlDBParameter[] inPara = new SqlDBParameter[2];
                inPara[0] = new SqlDBParameter("@DTATTENDANCE", SqlDbType.Structured, dtAttendance);
                inPara[1] = new SqlDBParameter("@MACHINEIP", SqlDbType.VarChar, 24, machineIP);
                SqlDBParameter[] outPara = new SqlDBParameter[1];
                outPara[0] = new SqlDBParameter("@RESULT", SqlDbType.BigInt, Int64.MinValue);
                DatabaseAccessNonEntity.ExecuteStoreProcedure("spHRDRawTimer_Insert", inPara, outPara);
                long recordAffect = long.Parse(outPara[0].Value.ToString());
                return recordAffect;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public DataTable SaveFingerIntoMachine(long machineID, string empcode)
        {
            // machineID fills both {0} slots. The inner join drops anyone in the set who has no
            // fingerprint row, and an employee with several fingers appears once per finger, all
            // rows sharing one ID. PERMIS is 3 for anyone found in VHRDSHOPTEAMLEADER and 0
            // otherwise.
            var sqlSelect = string.Format(@"   SELECT	B.ID,
		                                                    A.EMPCODE,
		                                                    CASE WHEN TL.TEAMLEADER IS NOT NULL THEN 3
			                                                    ELSE 0 END PERMIS, 
		                                                    FINGERID, FINGERINF
                                                    FROM	HRDEMPFINGERPRINT A
                                                            INNER JOIN (
			                                                    SELECT	ROW_NUMBER() OVER (ORDER BY EMPCODE ASC) ID,
					                                                    EMPCODE
			                                                    FROM (
				                                                    SELECT	EMPCODE
				                                                    FROM	VHRDEMPPOSITION POS
						                                                    INNER JOIN HRDTIMERMACHINE TM
							                                                    ON	TM.MACHINECODE	= POS.SECTIONCODE
							                                                    AND	TM.MACHINEID	= {0}
				                                                    UNION
				                                                    SELECT	TEAMLEADER
				                                                    FROM	VHRDSHOPOBSERVER

                                                                    UNION
																									SELECT	EMPCODE
																									FROM	HRDEMPTIMERMACHINE
																									WHERE	MACHINEID = {0}
																									AND		EMPCODE IS NOT NULL
			                                                    )SHOP
                                                            ) B
			                                                    ON B.EMPCODE = A.EMPCODE
		                                                    LEFT JOIN VHRDSHOPTEAMLEADER TL
			                                                    ON TL.TEAMLEADER = A.EMPCODE
                                                    WHERE   @EMPCODE = '' OR B.EMPCODE = @EMPCODE", machineID);
            SqlDBParameter[] inPara = new SqlDBParameter[1];
            inPara[0] = new SqlDBParameter("@EMPCODE", SqlDbType.VarChar, empcode ?? "");

            try
            {
                DataTable dt = DatabaseAccessNonEntity.SearchCommandTextDataTable(sqlSelect, inPara);
                return dt;
            }
            catch (Exception)
            {

                // Any query error is swallowed and reported as a null table, so callers need to
                // test for null as well as for zero rows.
                return null;
            }

        }

        /// <summary>
        /// Has the same shape as the machine-specific overload, but the employee set is every
        /// HRDEMPLOYEE row with no resignation date or one after a fixed cutoff, numbered by
        /// EMPCODE. There is no machine or employee filter, and the SQL has no placeholders to
        /// fill. PERMIS is again 3 for team leaders and 0 otherwise, and any error returns null.
        /// </summary>
        public DataTable SaveFingerIntoMachine()
        {
            var sqlSelect = string.Format(@"   SELECT	B.ID,
		                                                    A.EMPCODE,
		                                                    CASE WHEN TL.TEAMLEADER IS NOT NULL THEN 3
			                                                    ELSE 0 END PERMIS, 
		                                                    FINGERID, FINGERINF
                                                    FROM	HRDEMPFINGERPRINT A
                                                            INNER JOIN (
			                                                    SELECT	ROW_NUMBER() OVER (ORDER BY EMPCODE ASC) ID,
					                                                    EMPCODE
			                                                    FROM (
				                                                    SELECT	EMPCODE
										                                    FROM	HRDEMPLOYEE
										                                    WHERE	SUBMITRESIGNATIONDATE IS NULL OR SUBMITRESIGNATIONDATE > '01/OCT/2016'
			                                                    )CTY
                                                            ) B
			                                                    ON B.EMPCODE = A.EMPCODE
		                                                    LEFT JOIN VHRDSHOPTEAMLEADER TL
			                                                    ON TL.TEAMLEADER = A.EMPCODE");

            try
            {
                DataTable dt = DatabaseAccessNonEntity.SearchCommandTextDataTable(sqlSelect);
                return dt;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Builds the record used to register one employee on a machine. ID reuses the employee's
        /// existing EMPIDINMACHINE for that machine when there is one. Otherwise it is one more
        /// than the machine's current highest ID, or 1 for a machine with none. For example, a new
        /// employee on a machine whose highest ID is 17 gets 18, while an employee already stored
        /// as 5 keeps 5.
        /// </summary>
        public DataTable SaveFingerIntoMachine(long machineID, string empcode, int admin)
        {
            // The admin value is written into PERMIS for every row. Because the fingerprint join
            // is a LEFT JOIN, an employee with no stored fingers still yields one row with null
            // FINGERID and FINGERINF; otherwise there is one row per finger. An EMPCODE not in
            // HRDEMPLOYEE yields no rows.
            var sqlSelect = string.Format(@"   SELECT	CASE WHEN OLD.EMPIDINMACHINE IS NOT NULL THEN OLD.EMPIDINMACHINE ELSE MAXID.NID END ID,
		                                                    EMP.EMPCODE,
		                                                    {1} PERMIS,
		                                                    FIN.FINGERID,
		                                                    FIN.FINGERINF
                                                    FROM	HRDEMPLOYEE EMP
		                                                    LEFT JOIN HRDEMPFINGERPRINT FIN
			                                                    ON	FIN.EMPCODE	= EMP.EMPCODE
		                                                    LEFT JOIN (
			                                                    SELECT	*
			                                                    FROM	HRDEMPTIMERMACHINE
			                                                    WHERE	MACHINEID = {0}
			                                                    AND		EMPCODE = @EMPCODE
		                                                    ) OLD
			                                                    ON	OLD.EMPCODE	= EMP.EMPCODE
		                                                    LEFT JOIN (
			                                                    SELECT	@EMPCODE EMPCODE,
					                                                    ISNULL(MAX(EMPIDINMACHINE), 0) + 1 NID
			                                                    FROM	HRDEMPTIMERMACHINE
			                                                    WHERE	MACHINEID = {0}
		                                                    )MAXID
			                                                    ON	MAXID.EMPCODE	= EMP.EMPCODE
                                                    WHERE	EMP.EMPCODE = @EMPCODE", machineID, admin);
            SqlDBParameter[] inPara = new SqlDBParameter[1];
            // Unlike the other overloads, this query has no '' shortcut, so the code must match an
            // employee exactly.
            inPara[0] = new SqlDBParameter("@EMPCODE", SqlDbType.VarChar, empcode ?? "");

            try
            {
                DataTable dt = DatabaseAccessNonEntity.SearchCommandTextDataTable(sqlSelect, inPara);
                return dt;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Passes the machine, employee code, ID and permission value to spHRDAddNewMachineUser.
        /// Nothing is read back, and errors propagate to the caller.
        /// </summary>
        public void AddNewMachineUser(long machineID, string empcode, int id, int admin)
        {
            SqlDBParameter[] inPara = new SqlDBParameter[4];
            inPara[0] = new SqlDBParameter("@MACHINEID", SqlDbType.BigInt, machineID);
            inPara[1] = new SqlDBParameter("@EMPCODE", SqlDbType.VarChar, empcode);
            inPara[2] = new SqlDBParameter("@ID", SqlDbType.Int, id);
            inPara[3] = new SqlDBParameter("@PERMIS", SqlDbType.Int, admin);

            DatabaseAccessNonEntity.ExecuteStoreProcedure("spHRDAddNewMachineUser", inPara);
        }
        /// <summary>
        /// Removes a user by machine ID and user ID through spHRDTimerMachineDeleteUser. Unlike
        /// AddNewMachineUser, it takes no employee code.
        /// </summary>
        public void DeleteMachineUser(long machineID, int user)
        {
            SqlDBParameter[] inPara = new SqlDBParameter[2];
            inPara[0] = new SqlDBParameter("@MACHINEID", SqlDbType.BigInt, machineID);
            inPara[1] = new SqlDBParameter("@USERID", SqlDbType.Int, user);

            DatabaseAccessNonEntity.ExecuteStoreProcedure("spHRDTimerMachineDeleteUser", inPara);
        }

        /// <summary>
        /// Looks up the employee with the three-argument SaveFingerIntoMachine, then registers each
        /// returned row through AddNewMachineUser with that row's EMPCODE and ID and the given
        /// permission. Because the query returns one row per finger, an employee with three fingers
        /// triggers three identical registration calls. Any failure on a row, including an ID that
        /// int.Parse rejects, is swallowed and the loop moves on.
        /// </summary>
        public void AddAdmin(long machineID, string empcode, int admin)
        {
            DataTable dt = this.SaveFingerIntoMachine(machineID, empcode, admin);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    try
                    {
                        this.AddNewMachineUser(machineID, dt.Rows[i]["EMPCODE"].ToString(), int.Parse(dt.Rows[i]["ID"].ToString()), admin);
                    }
                    catch
                    { }
                    
                    
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Writes one connection-log row stamped with the database server's GETDATE(). The success
        /// value is formatted into the SQL as a number, while the IP and message go in as
        /// parameters with null turned into ''. Any exception is rethrown to the caller.
        /// </summary>
        public void TraceLogConnectTimerMachine(string machineIP, int success, string message)
        {
            try
            {
                var sqlInsert = string.Format(@"   INSERT INTO HRDTIMERMACHINECONNECTLOG (
                                                            LOGTIME,
                                                            MACHINEIP,
                                                            SUCCESS,
                                                            ERRORMESSAGE
                                                        ) VALUES (
                                                            GETDATE(),
                                                            @MACHINEIP,
                                                            {0},
                                                            @ERRORMESSAGE
                                                        )", success);
                SqlDBParameter[] inPara = new SqlDBParameter[2];
                inPara[0] = new SqlDBParameter("@MACHINEIP", SqlDbType.VarChar, machineIP ?? "");
                inPara[1] = new SqlDBParameter("@ERRORMESSAGE", SqlDbType.VarChar, message ?? "");
                DatabaseAccessNonEntity.ExecuteCommandText(sqlInsert, inPara);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Inserts one raw attendance row. machineID and empIDinMachine are written into the SQL as
        /// numbers, and upLoadTime goes in as quoted text in the form yyyy-MM-dd HH:mm:ss, so
        /// fractions of a second are dropped. Returns true once the command runs and false on any
        /// exception, without reporting the cause.
        /// </summary>
        public bool InsertLog(int machineID, int empIDinMachine, string rawDate, string iPAddress, string empCode, DateTime upLoadTime)
        {
            try
            {
                var strSQL = string.Format(@"  INSERT INTO HRDEmpRawTimer (
                                                                MachineID,
                                                                EmpIDinMachine,
                                                                RawDate,
                                                                IPAddress,
                                                                EmpCode,
                                                                UpLoadTime
                                                        ) VALUES (          
		                                                        {0},
                                                                {1},
                                                                @RAWDATE,
                                                                @IPADDRESS,
                                                                @EMPCODE,
                                                                '{2}'
                                                                )", machineID, empIDinMachine, upLoadTime.ToString("yyyy-MM-dd HH:mm:ss"));
                SqlDBParameter[] inPara = new SqlDBParameter[3];
                inPara[0] = new SqlDBParameter("@RAWDATE", SqlDbType.VarChar, rawDate ?? "");
                inPara[1] = new SqlDBParameter("@IPADDRESS", SqlDbType.VarChar, iPAddress ?? "");
                inPara[2] = new SqlDBParameter("@EMPCODE", SqlDbType.VarChar, empCode ?? "");
                DatabaseAccessNonEntity.ExecuteCommandText(strSQL, inPara);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



        /// <summary>
        /// Finds HRDEmpRawTimer rows that match on MachineID, EmpIDinMachine, the RawDate text,
        /// IPAddress and EmpCode. These are the columns InsertLog fills except UpLoadTime, so an
        /// empty table means no such row is stored yet. Returns null on any exception.
        /// </summary>
        public DataTable CheckData(int machineID, int empIDinMachine, string rawDate, string iPAddress, string empCode)
        {
            try
            {
                var strSQL = string.Format(@"  SELECT EmpIDinMachine
                                                                FROM HRDEmpRawTimer
                                                                WHERE 
	                                                                MachineID = {0} and
	                                                                EmpIDinMachine = {1} and
	                                                                RawDate = @RAWDATE and
	                                                                IPAddress = @IPADDRESS and
	                                                                EmpCode = @EMPCODE", machineID, empIDinMachine);
                SqlDBParameter[] inPara = new SqlDBParameter[3];
                inPara[0] = new SqlDBParameter("@RAWDATE", SqlDbType.VarChar, rawDate ?? "");
                inPara[1] = new SqlDBParameter("@IPADDRESS", SqlDbType.VarChar, iPAddress ?? "");
                inPara[2] = new SqlDBParameter("@EMPCODE", SqlDbType.VarChar, empCode ?? "");
                DataTable dt = DatabaseAccessNonEntity.SearchCommandTextDataTable(strSQL, inPara);
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
