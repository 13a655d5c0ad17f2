using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Lorrerex.DataUtil;
using Advantage.Data.Provider;

namespace Lorrerex.DbUtil 
{
    /// <summary>
    /// 데이터 소스 정의
    /// </summary>
    public class DBSource
    {
        /// <summary>
        /// MS-SQL 서버
        /// </summary>
        public const int MSSQL = 1;
        /// <summary>
        /// Oracle 서버
        /// </summary>
        public const int Oracle = 2;
        /// <summary>
        /// 어드벤티지 서버
        /// </summary>
        public const int Advantage = 3;
        /// <summary>
        /// Azure 서버
        /// </summary>
        public const int Azure = 4;
    }
    
    /// <summary>
    /// DB Adapter 제어 클래스
    /// </summary>
    public class DbAdapter
    {
        /// <summary>
        /// 마지막 오류 메시지
        /// </summary>
        public static string errMsg = "";

        public DbAdapter()
        {
        }
        /// <summary>
        /// DB Adapter 생성
        /// </summary>
        /// <param name="ad">Data Adapter 객체</param>
        /// <param name="con">Connection 객체</param>
        /// <param name="dbSource">데이터소스</param>
        /// <param name="cmdInsert">Insert 명령어 객체</param>
        /// <param name="cmdUpdate">Update 명령어 객체</param>
        /// <param name="cmdDelete">Delete 명령어 객체</param>
        /// <returns>성공여부</returns>
        public static bool SetAdapter(ref IDbDataAdapter ad, ref IDbConnection con, int dbSource, ref IDbCommand cmdInsert, ref IDbCommand cmdUpdate, ref IDbCommand cmdDelete)
        {
            // Stays false on any exception, including a null deref when the source matches no
            // case; the cause is left in the shared static errMsg.
            bool bo = false;
            try
            {
                // MSSQL and Azure (a SQL Server), Oracle and Advantage are handled. Any other value
                // leaves ad and the commands as passed in, so the wiring below works only if the
                // caller already supplied them.
                switch (dbSource)
                {
                    case DBSource.MSSQL:
                    case DBSource.Azure:
                        ad = new SqlDataAdapter();
                        cmdInsert = new SqlCommand();
                        cmdUpdate = new SqlCommand();
                        cmdDelete = new SqlCommand();
                        break;
                    // The Oracle source is served through the generic OLE DB adapter and commands,
                    // not a dedicated Oracle provider.
                    case DBSource.Oracle:
                        ad = new OleDbDataAdapter();
                        cmdInsert = new OleDbCommand();
                        cmdUpdate = new OleDbCommand();
                        cmdDelete = new OleDbCommand();
                        break;
                    case DBSource.Advantage:
                        ad = new AdsDataAdapter();
                        cmdInsert = new AdsCommand();
                        cmdUpdate = new AdsCommand();
                        cmdDelete = new AdsCommand();
                        break;
                }
                // This wiring must follow the switch, because the switch replaces ad and the
                // commands through ref. Wiring first would attach the caller's old objects.
                ad.InsertCommand = cmdInsert;
                ad.UpdateCommand = cmdUpdate;
                ad.DeleteCommand = cmdDelete;
                // All three commands share the one connection passed in. Its opening and closing
                // stay with the caller.
                cmdInsert.Connection = con;
                cmdUpdate.Connection = con;
                cmdDelete.Connection = con;
                bo = true;
            }
            catch (Exception e)
            {
                // errMsg is static, so concurrent callers overwrite each other's message. Only the
                // last failure is kept.
                errMsg = e.Source + ", " + e.Message;
            }
            return bo;
        }
    }

    /// <summary>
    /// DBUtil 래퍼 클래스
    /// </summary>
    public class DBUtil : DbAdapter
    {
        public DBUtil()
            : base()
        {
        }
    }
}
