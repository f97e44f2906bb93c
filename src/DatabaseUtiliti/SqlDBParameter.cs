/*
 * Holds one command parameter's name, SQL Server type, optional size and value as a plain mutable
 * object. The service code builds arrays of these and passes them to DatabaseAccessNonEntity
 * methods. Every field can be set through a constructor or later through its property.
 */
using System;
using System.Data;

namespace BioMetrixCore.DatabaseUtiliti
{
    public class SqlDBParameter
    {
        private string parameterName ;
        private SqlDbType sqlDbType;
        /// <summary>
        /// Stays 0 when the three-argument constructor is used. Only the four-argument constructor
        /// or the Size setter changes it.
        /// </summary>
        private int size;
        private object value;

        public SqlDBParameter() { }

        public SqlDBParameter(string parameterName, SqlDbType type, object value)
        {
            this.parameterName = parameterName;
            this.sqlDbType = type;
            this.value = value;
        }
        public SqlDBParameter(string parameterName, SqlDbType type, int size, object value)
        {
            this.parameterName = parameterName;
            this.sqlDbType = type;
            this.value = value;
            this.size = size;
        }
        #region Accessors
        public string ParameterName
        {
            get
            {
                return parameterName;
            }
            set
            {
                parameterName = value;
            }
        }
        public System.Data.SqlDbType SqlDbType
        {
            get
            {
                return sqlDbType;
            }
            set
            {
                sqlDbType = value;
            }
        }
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        public Object Value
        {
            get
            {
                return value;
            }
            set
            {
                // The "this." is required here because the setter's implicit value parameter hides
                // the field of the same name.
                this.value = value;
            }
        }
        #endregion
    }
}
