using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace BioMetrixCore.DatabaseUtiliti
{
    /// <summary>
    /// Runs SQL text and stored procedures on the HR database named "HRDConnection" in App.config.
    /// Each call opens and closes its own connection. Errors are not caught here: the service
    /// decides what a failure means.
    /// </summary>
    public static class DatabaseAccessNonEntity
    {
        public static DataTable SearchCommandTextDataTable(string sql)
        {
            return SearchCommandTextDataTable(sql, null);
        }

        public static DataTable SearchCommandTextDataTable(string sql, SqlDBParameter[] inPara)
        {
            using (SqlConnection cn = CreateConnection())
            using (SqlCommand cm = CreateCommand(cn, CommandType.Text, sql, inPara))
            {
                DataTable dt = new DataTable();
                new SqlDataAdapter(cm).Fill(dt);
                return dt;
            }
        }

        public static void ExecuteCommandText(string sql, SqlDBParameter[] inPara)
        {
            Execute(CommandType.Text, sql, inPara, null);
        }

        public static void ExecuteStoreProcedure(string name, SqlDBParameter[] inPara)
        {
            Execute(CommandType.StoredProcedure, name, inPara, null);
        }

        /// <summary>
        /// inPara may be null. outPara go as output parameters, and each one's Value is replaced by
        /// what the procedure returned.
        /// </summary>
        public static void ExecuteStoreProcedure(string name, SqlDBParameter[] inPara, SqlDBParameter[] outPara)
        {
            Execute(CommandType.StoredProcedure, name, inPara, outPara);
        }

        private static void Execute(CommandType type, string text, SqlDBParameter[] inPara, SqlDBParameter[] outPara)
        {
            using (SqlConnection cn = CreateConnection())
            using (SqlCommand cm = CreateCommand(cn, type, text, inPara))
            {
                foreach (SqlDBParameter para in outPara ?? new SqlDBParameter[0])
                    AddParameter(cm, ParameterDirection.Output, para);
                cm.ExecuteNonQuery();
                foreach (SqlDBParameter para in outPara ?? new SqlDBParameter[0])
                    para.Value = cm.Parameters[para.ParameterName].Value;
            }
        }

        private static SqlConnection CreateConnection()
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["HRDConnection"].ConnectionString);
            cn.Open();
            return cn;
        }

        private static SqlCommand CreateCommand(SqlConnection cn, CommandType type, string text, SqlDBParameter[] inPara)
        {
            SqlCommand cm = new SqlCommand(text, cn);
            cm.CommandType = type;
            foreach (SqlDBParameter para in inPara ?? new SqlDBParameter[0])
                AddParameter(cm, ParameterDirection.Input, para);
            return cm;
        }

        /// <summary>
        /// The size overload is used only when Size is set.
        /// </summary>
        private static void AddParameter(SqlCommand cm, ParameterDirection direction, SqlDBParameter para)
        {
            if (para.Size > 0)
                SqlDataParameter.AddParameter(cm, direction, para.ParameterName, para.SqlDbType, para.Size, para.Value);
            else
                SqlDataParameter.AddParameter(cm, direction, para.ParameterName, para.SqlDbType, para.Value);
        }
    }
}
